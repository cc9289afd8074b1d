/*
 * Prize popup. OnShow takes the coin amount and title from its parameters and counts the amount up
 * on screen; the coins are added to the balance only when the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopupPrize : SimplePopup
{
    public Text _coinsEarned;
    public Text _title;

    private int prize;

    public override void OnShow(params object[] parm)
    {
        this.gameObject.SetActive(true);

        // parm[0] must be a boxed int and parm[1] the title; any other input throws here.
        prize = (int)parm[0];
        _title.text = parm[1].ToString();

        this.StopAllCoroutines();
        StartCoroutine(animateNumber(_coinsEarned, prize, 0.5f));
    }

    public override void OnClose()
    {
        CoinController.AddCoins(prize);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts from 0 to total over duration seconds; with total 100 and duration 0.5, at 0.25 s the
    /// text reads + 50, and the final assignment makes it end on the exact total.
    /// </summary>
    public static IEnumerator animateNumber(Text target, int total, float duration)
    {
        int current = 0;
        int start = current;
        float timer = 0;

        while (timer < duration)
        {
            float progress = timer / duration;
            current = (int)Mathf.Lerp(start, total, progress);

            target.text = "+ " + current;

            yield return null;
            timer += Time.deltaTime;

        }

        current = total;
        target.text = "+ " + current;

    }
}
