/*
 * Shows the purchase tutorial only once: the first call activates it and stores the
 * tutorialBuyState flag, and later calls just keep it hidden.
 */
using UnityEngine;

public class TutorialBuy : MonoBehaviour
{
    public void OnShow()
    {
        if (this.gameObject.activeSelf) this.gameObject.SetActive(false);
        if (PlayerPrefs.GetInt("tutorialBuyState", 0) == 1) return;

        this.gameObject.SetActive(true);
        PlayerPrefs.SetInt("tutorialBuyState", 1);
    }
}
