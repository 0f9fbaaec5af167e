/*
 * Keeps one persistent object that ticks Network every frame. It shows a canvas while a logged-in
 * session is disconnected and hides it again on reconnect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NetworkSystem : MonoBehaviour {
    public Canvas canvas;
    private float disconnectTime;

	private void Start () {
        DontDestroyOnLoad(gameObject);
        // Network broadcasts both events from its Update, which this component drives.
        PRITALIAEventDispatch.RegisterEvent("OnDisconnect", OnDisconnect);
        PRITALIAEventDispatch.RegisterEvent("OnConnect", OnConnect);
    }

    private void Update()
    {
        Network.Instance.Update();
    }

    private void OnDisconnect(System.Object ob)
    {
        if (!Network.Instance.isLogin) return;
        canvas.gameObject.SetActive(true);
        disconnectTime = Time.time;
    }

    private void OnConnect(System.Object ob)
    {
        canvas.gameObject.SetActive(false);
    }
}
