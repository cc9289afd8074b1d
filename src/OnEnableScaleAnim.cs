/*
 * Each time the object is enabled, every non-null entry of objToAnimate has its local scale
 * collapsed and is tweened back through NightTween to the scale it held when OnEnable ran. Names
 * starting with "@x" collapse only x, names starting with "@y" collapse only y, and all others
 * collapse both x and y while keeping z.
 */
using UnityEngine;

public class OnEnableScaleAnim : MonoBehaviour {

	public float duration = 1F;
	public float delay;
	public float inbetweenDelay;
	public NightTween.EaseType easeType;
	public GameObject[] objToAnimate = new GameObject[0];

	void OnEnable() {

		Vector3 initScale = Vector3.zero;
		Vector3 finalScale = Vector3.zero;
		// Counts only non-null entries, so gaps in the array add no delay. For example, with delay
		// 0.2 and inbetweenDelay 0.1, the third non-null object starts at 0.4.
		int staggerIndex = 0;

		for(int i = 0; i < objToAnimate.Length; i++){

			if(objToAnimate[i] != null){

				// The tween target is whatever scale the object has at enable time.
				finalScale = objToAnimate[i].transform.localScale;

				initScale = finalScale;
				if(objToAnimate[i].name.StartsWith("@x")){
					initScale.x = 0F;
				} else if(objToAnimate[i].name.StartsWith("@y")){
					initScale.y = 0F;
				} else {
					initScale = new Vector3(0F, 0F, initScale.z);
				}
				objToAnimate[i].transform.localScale = initScale;

				NightTween.Create(
					objToAnimate[i],
					duration,
					NightTweenParams.New
						.Delay(delay + staggerIndex * inbetweenDelay)
						.Ease(easeType)
						.Property(NTPropType.transformLocalScale, finalScale)
					);

				staggerIndex++;
			}
		}
	}

}
