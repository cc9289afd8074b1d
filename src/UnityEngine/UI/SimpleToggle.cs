/*
 * A button that flips a boolean on each click and shows one of two objects for it. The release
 * handler keeps the base tween but, instead of playing a sound, toggles isOn and then invokes
 * onClick. Setting isOn through the property activates onState or offState to match.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    public class SimpleToggle : SimpleButton
    {
        /// <summary>
        /// Awake is empty and SetState is not called on start, so both objects keep their scene
        /// state until isOn is first assigned.
        /// </summary>
        public bool myState = true;
        public bool isOn
        {
            get{ return myState;}
            set 
            {
                myState = value;
                SetState();
            }
        }

        public GameObject onState;
        public GameObject offState;

        void Awake()
        {
        }
        public override void OnPointerUp( PointerEventData eventData )
        {
            if (!interactable)
                return;

            if ( _isPressed )
            {
                if ( useTween )
                {
                    transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                    if (tweenObj != null)
                        Destroy(tweenObj);
                    NightTweenParams ntparam = new NightTweenParams ();
                    ntparam.Property(NTPropType.transformLocalScale, Vector3.one);
                    ntparam.Ease(NightTween.EaseType.CubicEaseOut);
                    tweenObj =  NightTween.Create(gameObject, 0.25f, ntparam);
                }
                // Toggled before onClick, so listeners read the new value.
                OnValueChange();
                onClick.Invoke();
            }

            _isPressed = false;
        }

        public void OnValueChange()
        {
            // Goes through the property so SetState updates the objects.
            isOn = !isOn;
        }
        public  void SetState()
        {
            // Each object is null-checked, so either can be left unassigned.
            if (onState != null)
			    onState.SetActive(isOn);
            if (offState != null)
			    offState.SetActive(!isOn);
        }
    }
}
