/*
 * A UI button driven by pointer down, up and exit. Pressing tweens its scale up to 1.1 with an
 * elastic ease. Releasing while still pressed tweens it back to 1, plays the click or back sound
 * and invokes onClick. Leaving while pressed cancels the click and restores the scale. Only one
 * tween object is kept, and each new tween destroys the previous one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
namespace UnityEngine.UI
{
	public class SimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		public bool soundBack = false;
		public bool interactable = true;
		public bool useSound = true;
		public bool useTween = true;
		public bool setScaleOnEnable = true;

		/// <summary>
		/// Set interactable status.
		/// </summary>
		/// <value>if set to <c>true</c> interectable status. </value>
		public bool _Interectable
		{
			set {interactable = value;}
			get {return interactable;}
		}

		public UnityEvent onClick;

		protected GameObject tweenObj = null;
		/// <summary>
		/// Links down and up: it is set on an interactable press and cleared on release or exit, so
		/// releasing after dragging off the button does not click.
		/// </summary>
		protected bool _isPressed = false;

		public virtual void OnPointerDown( PointerEventData eventData )
		{
			if (!interactable)
				return;

			_isPressed = true;
			if ( useTween )
			{
				if (tweenObj != null)
					Destroy(tweenObj);
				NightTweenParams ntparam = new NightTweenParams ();
				ntparam.Property (NTPropType.transformLocalScale, new Vector3(1.1f, 1.1f, 1.1f));
				ntparam.Ease( NightTween.EaseType.ElasticEaseOut);
				tweenObj = NightTween.Create(gameObject, 0.5f, ntparam);
			}
		}

		public virtual void OnPointerUp( PointerEventData eventData )
		{
			if (!interactable)
				return;

			if ( _isPressed )
			{
				if ( useTween )
				{
					// Snapping to 1.1 makes the shrink start from the full pressed size even if
					// the elastic grow had not finished.
					transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
					if (tweenObj != null)
						Destroy(tweenObj);
					NightTweenParams ntparam = new NightTweenParams ();
					ntparam.Property(NTPropType.transformLocalScale, Vector3.one);
					ntparam.Ease(NightTween.EaseType.CubicEaseOut);
					tweenObj =  NightTween.Create(gameObject, 0.25f, ntparam);
				}
				if(useSound){
					if(!soundBack)
					   SoundManager.PlaySound("FS_Botao_Clique");
					else
					   SoundManager.PlaySound("FS_Botao_Voltar");
				}
				// onClick fires even when both tween and sound are turned off.
				onClick.Invoke();
			}

			_isPressed = false;
		}

		protected virtual void OnEnable()
		{
			if ( setScaleOnEnable )
			{
				// Resets the scale so a button disabled mid-tween reappears at normal size.
				transform.localScale = Vector3.one;
			}
		}

		public virtual void OnPointerExit( PointerEventData eventData )
		{
			// Exit does not check interactable, so a press can still be cancelled after the button
			// is turned off.
			if ( _isPressed )
			{
				_isPressed = false;
				if ( useTween )
				{
					transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
					if (tweenObj != null)
						Destroy(tweenObj);
					NightTweenParams ntparam = new NightTweenParams ();
					ntparam.Property(NTPropType.transformLocalScale, Vector3.one);
					ntparam.Ease(NightTween.EaseType.CubicEaseOut);
					tweenObj = NightTween.Create(gameObject, 0.25f, ntparam);
				}
			}
		}

		public virtual void turnOnInterectable()
		{
			interactable = true;
		}

		public virtual void turnOffInterectable()
		{
			interactable = false;
		}
	}
}
