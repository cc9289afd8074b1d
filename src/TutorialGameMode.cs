/*
 * Shows the game-mode tutorial only on its first call, using the tutorialGameModeState PlayerPrefs
 * flag, and keeps it hidden otherwise.
 */
using UnityEngine;

public class TutorialGameMode : MonoBehaviour
{
    public void OnShow()
    {
        if (this.gameObject.activeSelf) this.gameObject.SetActive(false);
        if (PlayerPrefs.GetInt("tutorialGameModeState", 0) == 1) return;

        this.gameObject.SetActive(true);
        PlayerPrefs.SetInt("tutorialGameModeState", 1);
    }
}
