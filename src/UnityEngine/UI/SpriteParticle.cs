/*
 * While enabled, keeps up to _qttParticles fading image particles as children, adding at most one
 * per frame while the list is short. Each particle gets a random lifetime, scale and position and
 * is destroyed when its lifetime ends. On destroy, sptParticle removes it from _currParticles,
 * which makes room for a new one.
 */
using UnityEngine;
using System.Collections.Generic;
namespace UnityEngine.UI
{
	public class SpriteParticle : MonoBehaviour
	{

		public Sprite _spt;
		public int _qttParticles;
		private bool canUse;
		public Vector2 _size = new Vector2(0.3f, 0.7f);
		public float _lifeTime = 1;
		public Vector2 _offset;
		public List<GameObject> _currParticles = new List<GameObject>();

		void Update()
		{
			if(!canUse)
				return;
			if(_currParticles.Count < _qttParticles)
			{
				GameObject obj = new GameObject("particle");
				obj.transform.SetParent(this.transform);
				Image img = obj.AddComponent<Image>();
				img.sprite = _spt;
				img.SetNativeSize();
				// With _lifeTime 1, each particle lives between 0.33 s and 1 s.
				float destroyTime = Random.Range(_lifeTime / 3, _lifeTime);
				obj.AddComponent<sptParticle>().OnSet(destroyTime);
				// _size.x is the smallest scale and _size.y the largest; the same value is used on
				// both axes.
				float initScale = Random.Range(_size.x, _size.y);
				obj.transform.localScale = new Vector3(initScale, initScale, 1);
				Vector3 createPos = Vector3.zero;
				createPos.x += Random.Range(-_offset.x, _offset.x);
				createPos.y += Random.Range(-_offset.y, _offset.y);
				obj.transform.localPosition = createPos;
				// The fade and this destroy share destroyTime, so the object is removed just as
				// its fade-out reaches 0.
				Destroy(obj, destroyTime);
		        _currParticles.Add(obj);
			}

		}

		public void OnEnable()
		{
			canUse = true;
		}

		public void OnDisable()
		{
			canUse = false;
			
		}
		
	}
}
