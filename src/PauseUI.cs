/*
 * Pause panel for DoodleGame. onSetGC stores the game, updates the coin display and mute toggle,
 * and shows the panel unless the game is over. Hiding the panel by any path resumes the game
 * through OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : MonoBehaviour
{
    public DoodleGame _gameController;
    public Text _coinsText;
    public SimpleToggle _btnMute;
    private Coroutine coinsRoutine;

    void Awake()
    {
        if (_coinsText != null)
        {
            CoinController.registerEvent(onSetCoins);
        }
    }

    public void OnDisable()
    {
        AnalyticsController.sendEvent("Pause_Resume");
        _gameController.onResumeGame();
    }

    public void OnBack()
    {
        AnalyticsController.sendEvent("Pause_Leave");
        _gameController.onLeave();
        _gameController.onBack();
        // Deactivating here also triggers OnDisable, so the Pause_Resume event and onResumeGame
        // follow onLeave and onBack.
        this.gameObject.SetActive(false);
    }

    public void onSetGC(DoodleGame p)
    {
        AnalyticsController.sendEvent("Pause");

        // Runs before the panel is activated, so while hidden it takes the direct-text branch.
        onSetCoins();

        _gameController = p;
        _btnMute.isOn = !GameController.IS_MUTE;

        if (!DoodleGame.GAME_OVER)
        {
            this.gameObject.SetActive(true);
        }
    }

    public void onSetCoins()
    {
        if (_coinsText == null) return;

        if (this.gameObject.activeSelf)
        {
            if (coinsRoutine != null)
            {
                StopCoroutine(coinsRoutine);
            }

            // Any running count animation is stopped first, so two never write the text at once.
            coinsRoutine = StartCoroutine(CoinController.animateNumber(_coinsText, 0.5f));
        }
        else
        {
            _coinsText.text = CoinController.MY_COINS.ToString();
        }
    }

    public void onClickMute()
    {
        // The toggle is on when sound is on, so the mute state is its inverse.
        BGM.instance.SetMuteState(!_btnMute.isOn);
    }
}
