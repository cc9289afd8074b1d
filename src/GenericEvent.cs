/*
 * Lets other code fire a UnityEvent wired in the inspector through Dispatch, and play a named
 * sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericEvent : MonoBehaviour
{
		public UnityEvent evt = new UnityEvent ();

		public void Dispatch ()
		{
				this.evt.Invoke ();
		}

		public void PlaySound (string soundName)
		{
				SoundManager.PlaySound (soundName);
		}
}
