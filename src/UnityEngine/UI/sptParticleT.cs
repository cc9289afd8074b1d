/*
 * Moves a particle toward its target each frame. Within 0.2 units of the target it plays a coin
 * sound, leaves the parent SpriteParticleTarget's list and destroys itself.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class sptParticleT : MonoBehaviour
	{
		Transform myTarget;
		float speed;

		void Update()
		{
			// Each frame covers a deltaTime × speed share of the remaining distance, so the
			// particle slows as it nears the target.
			this.transform.position = Vector2.Lerp(this.transform.position, myTarget.position, Time.deltaTime * speed);
			if(Vector2.Distance(this.transform.position, myTarget.position) <= 0.2f)
			{
				SetDestroy();
			}
		}

		public void OnSet(Transform targetPos)
		{
			myTarget = targetPos;
			// Each particle gets its own speed between 2.5 and 4, so they arrive at different
			// times.
			speed = Random.Range(2.5f, 4);
		}

		void SetDestroy()
		{
			SoundManager.PlaySound("FS_Moeda_Grande_Contador");
			transform.parent.GetComponent<SpriteParticleTarget>()._currParticles.Remove(this.gameObject);
			Destroy(this.gameObject);
		}
	}
}
