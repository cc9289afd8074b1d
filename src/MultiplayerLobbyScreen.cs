/*
 * Lobby for a two-player round. Each player taps a Spine-animated ready button, and once both
 * ready flags are true the game starts one second later and the lobby hides itself. Spine
 * animation states are fetched lazily, and idle animations are started from LateUpdate through a
 * one-shot event queued in OnEnable. Only the Ready property setters run the start check; the
 * click handlers change animations, labels and button state. While the lobby is up, the pause
 * buttons are off and the home button is on; gameReady and OnDisable reverse this.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MultiplayerLobbyScreen : MonoBehaviour
{
    private bool _player1Ready, _player2Ready;
    public bool Player1Ready
    {
        get { return _player1Ready; }
        // Setting either flag rechecks whether both players are ready.
        set
        {
            _player1Ready = value;
            this.checkIfCanStart();
        }
    }

    public bool Player2Ready
    {
        get { return _player2Ready; }
        set
        {
            _player2Ready = value;
            this.checkIfCanStart();
        }
    }

    [SpineAnimation]
    public string idleWaiting;

    [SpineAnimation]
    public string idle;

    [SpineAnimation]
    public string idleBtn;

    [SpineAnimation]
    public string btnClick;

    public SkeletonGraphic skeletonAnimationP1;
    public SkeletonGraphic skeletonAnimationP2;

    public SkeletonGraphic btnP1;
    public SkeletonGraphic btnP2;

    /// <summary>
    /// Filled from the SkeletonGraphic components by onPlayAnim the first time it runs; null until
    /// then.
    /// </summary>
    public Spine.AnimationState spineAnimationStateP1;
    public Spine.AnimationState spineAnimationStateP2;
    public Spine.AnimationState spineAnimStateBtnP1;
    public Spine.AnimationState spineAnimStateBtnP2;

    public Spine.Skeleton skeletonP1;
    public Spine.Skeleton skeletonP2;
    public Spine.Skeleton skelBtnP1;
    public Spine.Skeleton skelBtnP2;

    public Text _p1State;
    public Text _p2State;

    public SimpleButton _btnHome;
    public UnityEvent GameStart;

    public SimpleButton pauseA;
    public SimpleButton pauseB;

    /// <summary>
    /// One-shot queue: OnEnable adds onPlayAnim, and the next LateUpdate invokes it and then
    /// removes every listener.
    /// </summary>
    private UnityEvent delayedEvent = new UnityEvent();

    private void OnEnable()
    {
        delayedEvent.AddListener(onPlayAnim);
        btnP1.gameObject.GetComponent<SimpleButton>().interactable = true;
        btnP2.gameObject.GetComponent<SimpleButton>().interactable = true;

        // Both setters run checkIfCanStart, but with both flags false nothing is scheduled.
        this.Player1Ready = this.Player2Ready = false;
        _p1State.text = LanguageManager.GetWord("txt_game_multi_lobby_waitState");
        _p2State.text = LanguageManager.GetWord("txt_game_multi_lobby_waitState");
        pauseA.interactable = false;
        pauseB.interactable = false;
        _btnHome.interactable = true;
    }

    private void LateUpdate()
    {
        // Runs whatever was queued once, then clears the queue, so later frames invoke nothing
        // until the next OnEnable.
        delayedEvent.Invoke();
        delayedEvent.RemoveAllListeners();
    }

    private void onPlayAnim()
    {
        if (spineAnimationStateP1 == null)
        {
            spineAnimationStateP1 = skeletonAnimationP1.AnimationState;
            skeletonP1 = skeletonAnimationP1.Skeleton;
        }
        if (spineAnimationStateP2 == null)
        {
            spineAnimationStateP2 = skeletonAnimationP2.AnimationState;
            skeletonP2 = skeletonAnimationP2.Skeleton;
        }

        if (spineAnimStateBtnP1 == null)
        {
            spineAnimStateBtnP1 = btnP1.AnimationState;
            skelBtnP1 = btnP1.Skeleton;
        }
        if (spineAnimStateBtnP2 == null)
        {
            spineAnimStateBtnP2 = btnP2.AnimationState;
            skelBtnP2 = btnP2.Skeleton;
        }


        spineAnimationStateP1.SetAnimation(0, idleWaiting, true);
        spineAnimationStateP2.SetAnimation(0, idleWaiting, true);
        spineAnimStateBtnP1.SetAnimation(0, idleBtn, true);
        spineAnimStateBtnP2.SetAnimation(0, idleBtn, true);
    }

    void OnDisable()
    {
        _btnHome.interactable = false;
    }

    void checkIfCanStart()
    {
        if (Player1Ready && Player2Ready)
        {
            // gameReady runs one second after the check finds both players ready.
            Invoke("gameReady", 1f);
        }
    }

    void gameReady()
    {
        GameStart.Invoke();

        pauseA.interactable = true;
        pauseB.interactable = true;

        // Deactivating the lobby runs OnDisable, which turns the home button off.
        gameObject.SetActive(false);
    }

    public void clickPlayer1()
    {
        // Uses the states cached by onPlayAnim, so it must not run before the first LateUpdate
        // after enabling; readiness itself is only recorded through Player1Ready.
        spineAnimationStateP1.SetAnimation(0, idle, true);
        spineAnimStateBtnP1.SetAnimation(0, btnClick, false);
        btnP1.gameObject.GetComponent<SimpleButton>().interactable = false;
        _p1State.text = LanguageManager.GetWord("txt_game_multi_lobby_readyState");
    }

    public void clickPlayer2()
    {
        // Same steps as clickPlayer1, applied to the second player's skeleton, button and label.
        spineAnimationStateP2.SetAnimation(0, idle, true);
        spineAnimStateBtnP2.SetAnimation(0, btnClick, false);
        btnP2.gameObject.GetComponent<SimpleButton>().interactable = false;
        _p2State.text = LanguageManager.GetWord("txt_game_multi_lobby_readyState");
    }
}
