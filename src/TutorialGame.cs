/*
 * Shows the game tutorial only the first time, records that in PlayerPrefs, and returns whether it
 * was shown.
 */
using UnityEngine;

public class TutorialGame : MonoBehaviour
{
    public bool OnShow()
    {
        if (this.gameObject.activeSelf) this.gameObject.SetActive(false);
        if (PlayerPrefs.GetInt("tutorialGameState", 0) == 1) return false;

        this.gameObject.SetActive(true);
        PlayerPrefs.SetInt("tutorialGameState", 1);

        return true;
    }
}
