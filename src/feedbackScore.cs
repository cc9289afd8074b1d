/*
 * Fades a CanvasGroup in when onShow is called and back out 1.5 seconds after the last call,
 * tweening its alpha with NightTween.
 */
using UnityEngine;

public class feedbackScore : MonoBehaviour
{
    private CanvasGroup cGroup;
    private bool isShowing;

    float finalTime;
    float timerShowing = 1.5f;

    /// <summary>
    /// Takes an int, so 0 and 1 are the only alpha values it can set.
    /// </summary>
    public int setAlpha { set { cGroup.alpha = value; } }

    void Awake()
    {
        cGroup = this.GetComponent<CanvasGroup>();
    }

    void Update()
    {
        if (isShowing && Time.time > finalTime)
        {
            onHide();
        }
    }

    public void onShow()
    {
        // Each call pushes the hide time back, so repeated calls keep it visible; the fade-in only
        // starts while alpha is below 1.
        finalTime = Time.time + timerShowing;
        if (cGroup.alpha < 1)
        {
            NightTweenParams _param = new NightTweenParams();
            _param.Property(NTPropType.canvasGroupAlpha, 1f);
            NightTween.Create(gameObject, 0.5f, _param);
            isShowing = true;
        }
    }

    public void onHide()
    {
        NightTweenParams _param = new NightTweenParams();
        _param.Property(NTPropType.canvasGroupAlpha, 0f);
        NightTween.Create(gameObject, 0.5f, _param);
        isShowing = false;
    }
}
