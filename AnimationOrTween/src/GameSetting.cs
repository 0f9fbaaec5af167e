/*
 * Settings panel that mirrors and saves the audio state. OnEnable copies the listener's current
 * volume and enabled flag into the controls. The change handlers write the controls back to the
 * audio and save them to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class GameSetting : MonoBehaviour {

    public Button SettingBtn;//设置按钮

    public Toggle volumeToggle;//背景音乐开关
    public Slider volumeSlider;

	void OnEnable () {
        volumeSlider.value = AudioListener.volume;
        volumeToggle.isOn = AudioTool.Instance.audioListener.enabled;
	}

    public void volunmeToggleChange()
    {
        
        AudioTool.Instance.audioListener.enabled = volumeToggle.isOn;
        // The value is stored inverted: "mute" is 1 when the toggle is off.
        PlayerPrefs.SetInt("mute",volumeToggle.isOn?0:1);
        PlayerPrefs.Save();
    }

    public void volumeSliderChange()
    {
        AudioListener.volume = volumeSlider.value;
        PlayerPrefs.SetFloat("volume", volumeSlider.value);
        PlayerPrefs.Save();
    }

    public void QuitLoginOnClick()
    {
        // Only the OK button loads the Title scene; cancel gets an empty delegate. If a message
        // box is already showing, the call does nothing.
        MessageBox.ShowMessage("退出登录", "即将退出游戏，返回登录页面", MessageBoxButtonChoice.OkAndCancel, QuitLogin,
            delegate { });

    }

    public void QuitLogin()
    {
        SceneManager.LoadSceneAsync("Title",LoadSceneMode.Single);
    }
}
