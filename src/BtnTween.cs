/*
 * Pops a UI object in from zero scale each time it is enabled by tweening its local scale with
 * NightTween. While a tween runs, the attached SimpleButton, if there is one, is made
 * non-interactable. When the grow tween finishes, it turns the button back on (if setInterectable
 * is set) and raises _onComplete. onShow and onHide let other code replay the grow tween or run a
 * shrink tween, and disabling the object leaves it at zero scale.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BtnTween : MonoBehaviour
{
    public NightTween.EaseType _easingIn;
    public NightTween.EaseType _easingOut;

    public float _duration;
    public float _delay;
    /// <summary>
    /// Upper bound in seconds of the random delay used when _randomizeDelay is on.
    /// </summary>
    public float _randomTime = 0.5f;

    public bool _randomizeDelay;

    public UnityEvent _onComplete;
    public bool setInterectable = true;
    private SimpleButton _mybtn;

    private void OnEnable()
    {
        if (_mybtn == null)
        {
            _mybtn = GetComponent<SimpleButton>();
        }

        // With _randomizeDelay, an even frame count uses the fixed _delay and an odd one a random
        // delay between 0 and _randomTime.
        if (_randomizeDelay)
        {
            if (Time.frameCount % 2 == 0)
            {
                onTweenIn(_delay);
            }
            else
            {
                onTweenIn(Random.Range(0, _randomTime));
            }
        }
        else
        {
            onTweenIn(_delay);
        }
    }

    private void onTweenIn(float p_delay)
    {
        if (_mybtn != null)
        {
            _mybtn.interactable = false;
        }

        // Scale is reset to zero before tweening, so the grow starts from nothing even if an
        // earlier tween was cut short.
        transform.localScale = Vector3.zero;

        NightTweenParams _param = new NightTweenParams();
        _param.Delay(p_delay);
        _param.Property(NTPropType.transformLocalScale, Vector3.one);
        _param.Ease(_easingIn);
        _param.OnFinish(completeTween);

        NightTween.Create(gameObject, _duration, _param);
    }

    private void onTweenOut(float p_delay)
    {
        if (_mybtn != null)
        {
            _mybtn.interactable = false;
        }

        transform.localScale = Vector3.one;

        NightTweenParams _param = new NightTweenParams();
        _param.Delay(p_delay);
        _param.Property(NTPropType.transformLocalScale, Vector3.zero);
        _param.Ease(_easingOut);
        // completeHide is empty, so after a hide the button stays non-interactable and _onComplete
        // is not raised.
        _param.OnFinish(completeHide);

        NightTween.Create(gameObject, _duration, _param);
    }

    private void completeTween()
    {
        if(_mybtn != null && setInterectable)
        {
            _mybtn.interactable = true;
        }

        if(_onComplete != null)
        {
            _onComplete.Invoke();
        }
    }

    private void completeHide()
    {
    }

    public void onShow(float p_delay = 0)
    {
        onTweenIn(p_delay);
    }

    public void onHide(float p_delay = 0)
    {
        onTweenOut(p_delay);
    }

    private void OnDisable()
    {
        transform.localScale = Vector3.zero; //just for safety
    }
}
