/*
 * Static helpers keep a shared score in currScore and animate UI Text counters as coroutines,
 * which callers must start with StartCoroutine. onAddScore and the (Text, float, int) overload
 * change currScore first and then animate the display. onRemoveScore updates the score and text at
 * once. The other numeric overloads and onRandomNumericScore only animate text and leave the score
 * alone.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {
	
	public static int currScore = 0;
	
	public static void InitializeScore () {
		currScore = 0;
	}
	
	public static IEnumerator onAddScore(int qtt, Text p_textToModify, float p_duration = 1f){
		
		int TweenInt = 0;
		float startTime = Time.time;
		int finalValue = Mathf.Abs(qtt);

		p_textToModify.text = TweenInt.ToString();
		currScore += qtt;

		while (TweenInt < finalValue){
			
			// Progress is the square root of elapsed/duration, so counting is fast and then slows.
			// With duration 1 and qtt 100, it shows 50 at 0.25s and 100 at 1s. If qtt is 0 the
			// loop never runs.
			TweenInt = Mathf.RoundToInt(Mathf.Pow((Time.time - startTime) / p_duration, 0.5f) * finalValue);
			
			if (TweenInt > finalValue){
				TweenInt = finalValue;	
			}
			
			// Shows the pre-add score plus or minus the tweened amount, so a negative qtt counts
			// down from the old score.
			p_textToModify.text = (currScore - qtt + (qtt < 0 ? -TweenInt : TweenInt)).ToString("0000");
			
			yield return new WaitForEndOfFrame();
		}
		
		yield break;
	}
	
	public static void onRemoveScore(int qtt, Text p_textToModify){
		currScore -= qtt;

		// Clamps at zero and shows the score at once, without tweening.
		if(currScore <= 0){
			currScore = 0;
		}
		p_textToModify.text = currScore.ToString("0000");
	}
	
	public static IEnumerator onAddNumericScore(int qtt, Text p_textToModify, float p_duration = 1f, string p_def = "0000"){

		int TweenInt = 0;
		float startTime = Time.time;
		int finalValue = Mathf.Abs(qtt);
	
		p_textToModify.text = TweenInt.ToString(p_def);

		while (TweenInt < finalValue){
		
			TweenInt = Mathf.RoundToInt(Mathf.Pow((Time.time - startTime) / p_duration, 0.5f) * finalValue);
		
			if (TweenInt > finalValue){
				TweenInt = finalValue;	
			}
		
			p_textToModify.text = TweenInt.ToString(p_def);
		
			yield return new WaitForEndOfFrame();
		}
	
		yield break;
	}
	
	public static IEnumerator onAddNumericScore(int tweenStart, int qttFinal, Text p_textToModify, float p_duration = 1f){
		
		int TweenInt = 0;
		float startTime = Time.time;
		int finalValue = Mathf.Abs(qttFinal);
		
		p_textToModify.text = (tweenStart + TweenInt).ToString("0000");
		
		while (TweenInt < finalValue){
			
			TweenInt = Mathf.RoundToInt(Mathf.Pow((Time.time - startTime) / p_duration, 0.5f) * finalValue);
			
			if (TweenInt > finalValue){
				TweenInt = finalValue;	
			}
			
			p_textToModify.text = (tweenStart + TweenInt).ToString("0000");
			
			yield return new WaitForEndOfFrame();
		}
		
		yield break;
	}

	public static IEnumerator onAddNumericScore(Text target, float duration, int qttFinal){

		// Starts from the number on screen, not from currScore, so the text must parse as an int.
		int current = int.Parse(target.text);
		int start   = current;

		currScore += qttFinal;
		if(currScore <= 0){
			currScore = 0;
		}
		int final = currScore;

		Color32 normalColor = new Color32(37,27,27,255);
		Color32 errorColor  = new Color32(225,43,43,255);
		// A negative change shows in red until the tween ends.
		if(qttFinal < 0){
			target.color = errorColor;
		} else {
			target.color = normalColor;
		}

		float timer = 0;
		while(timer < duration) {
		
			float progress = timer / duration;
			
			// Linear and truncated by the cast. The loop ends before progress reaches 1, so the
			// final value is written after it.
			current = (int) Mathf.Lerp(start, final, progress);
			target.text = current.ToString();
		
			yield return null;
		
			timer += Time.deltaTime;
		}
		current = final;
		target.text = current.ToString();
		target.color = normalColor;
	}
	
	public static IEnumerator onRandomNumericScore(int min, int max, int end, Text p_textToModify, float p_duration = 1f){
		string format = string.Empty;
		// Builds a zero-padded format as wide as max. For example, max 250 gives "000", so every
		// digit position exists.
		int maxLength = max.ToString("0").Length;
		for(int a = 0; a < maxLength; a++){
			format += "0";
		}
		
		string currentValue = UnityEngine.Random.Range(min, max).ToString(format);
		float endTime = Time.time + p_duration;
		string newValue = string.Empty;
		int randIndex = 0;
		do{
	
			newValue = UnityEngine.Random.Range(min, max).ToString(format);
			randIndex = UnityEngine.Random.Range(0, maxLength);
			
			// Swaps one random digit position per step and waits two frames each time. After the
			// duration it shows end, regardless of the scrambled digits.
			currentValue = currentValue.Remove(randIndex, 1).Insert(randIndex, newValue[randIndex].ToString());
	
			p_textToModify.text = int.Parse(currentValue).ToString("0");
			
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		} while(Time.time < endTime);
		
		p_textToModify.text = end.ToString("0");
	}
	
	
}
