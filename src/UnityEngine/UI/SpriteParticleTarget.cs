/*
 * When enabled, spawns _qttParticles image particles around its center, one every 0.1 s. Each one
 * flies toward target and removes itself from _currParticles when it arrives. Disabling stops the
 * spawning, and enabling again starts a new run of the full count, whatever particles are still in
 * flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{

	public class SpriteParticleTarget : MonoBehaviour
	{
		public Sprite _spt;
		public int _qttParticles;
		private bool canUse;
		public Vector2 _size = new Vector2(0.3f, 0.7f);
		public Vector2 _offset;
		public List<GameObject> _currParticles = new List<GameObject>();
		public Transform target;

		void Start()
		{
			
		}
		public void OnEnable()
		{
			canUse = true;
			StartCoroutine(createParticle());
		}

		public void OnDisable()
		{
			canUse = false;
			StopAllCoroutines();
		}

		IEnumerator createParticle()
		{

			// The count is copied at start, so with 5 particles the last one appears 0.4 s after
			// enabling.
			int totalToCreate = _qttParticles;
			while(totalToCreate > 0)
			{
				GameObject ptc = new GameObject("particle - target");
				ptc.transform.SetParent(transform);
				Image img = ptc.AddComponent<Image>();
				img.sprite = _spt;
				img.SetNativeSize();
				// Each particle keeps this Transform and follows it every frame, so target must be
				// set before enabling.
				ptc.AddComponent<sptParticleT>().OnSet(target);
				float initScale = Random.Range(_size.x, _size.y);
				ptc.transform.localScale = new Vector3(initScale, initScale, 1);
				Vector3 createPos = Vector3.zero;
				createPos.x += Random.Range(-_offset.x, _offset.x);
				createPos.y += Random.Range(-_offset.y, _offset.y);
				ptc.transform.localPosition = createPos;
				_currParticles.Add(ptc);
				totalToCreate --;

				yield return new WaitForSeconds(0.1f);
			}
		}
	}
	
}
