/*
 * Timed banner kept across scene loads. Show sets the text, fires the Show animator trigger and
 * starts a countdown, and Update fires FadeOut when the countdown reaches zero. Root stays active
 * after the fade. TriggerNeonLamp reaches the last instance that ran Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class NeonLamp : MonoBehaviour
{

    [SerializeField]
    private Text lamp;

    [SerializeField]
    private GameObject Root;

    [SerializeField]
    private Animator animator;

    [HideInInspector]
    public bool isShow = false;

    [HideInInspector]
    public float timer = 0;

    static NeonLamp Instance = null;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        Root.gameObject.SetActive(isShow);
    }

    void Update()
    {
        if (isShow)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                // isShow is cleared first so FadeOut fires once per Show. A new Show during the
                // countdown just restarts the timer.
                isShow = false;
                animator.SetTrigger("FadeOut");
            }
        }
    }

    void ABC()
    {
        TriggerNeonLamp("abc", 3f);
    }

    public static void TriggerNeonLamp(string text, float duration)
    {
        Instance.Show(text, duration);
    }

    public void Show(string text, float duration)
    {
        timer = duration;
        lamp.text = text;
        animator.SetTrigger("Show");
        isShow = true;
        Root.gameObject.SetActive(isShow);
    }
}
