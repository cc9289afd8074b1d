/*
 * Fades a particle image in over the first half of its lifetime and out over the second half.
 * OnSet must run right after the component is added, since it captures the Image, hides it and
 * sets the timings. Update uses isNew to switch phase, and on destroy the particle removes its
 * object from the parent SpriteParticle's list.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UnityEngine.UI
{
	public class sptParticle : MonoBehaviour
	{

		Image myImg;
		Color _myCol;
		bool isNew = true;
		float _totalFadeIn,_totalFadeOut,lifeTime,tweenTime;

		public void OnSet(float destroyTime)
		{
			myImg = this.GetComponent<Image>();
			_myCol = myImg.color;
			_myCol.a = 0;
			lifeTime = destroyTime;
			_totalFadeIn = Time.time + lifeTime / 2;
			myImg.color = _myCol;
			tweenTime = lifeTime / 2;
		}

		void Update()
		{
			if(isNew)
			{
				if(Time.time < _totalFadeIn)
				{
					// With lifeTime 1 and OnSet at t = 10, the fade-in ends at 10.5 and tweenTime
					// is 0.5. At t = 10.25 the alpha is (0.5 − 0.25) / 0.5 = 0.5.
					_myCol.a = (tweenTime - Mathf.Abs(Time.time - _totalFadeIn)) / tweenTime;
				}
				else
				{
					_myCol.a = 1;
					// The fade-out deadline is set on the frame the fade-in ends, so the second
					// half is measured from there.
					_totalFadeOut = Time.time + lifeTime / 2;
					isNew = false;
				}
			}
			else
			{
				if(Time.time < _totalFadeOut)
				{
					// Falls from 1 to 0 as the second half passes.
					_myCol.a = Mathf.Abs(Time.time - _totalFadeOut) / tweenTime;
				}
				else
				{
					_myCol.a = 0;
				}

			}
			myImg.color = _myCol;
		}

		void OnDestroy()
		{
			// Assumes the parent holds a SpriteParticle.
			transform.parent.GetComponent<SpriteParticle>()._currParticles.Remove(this.gameObject);
		}
	}

}
