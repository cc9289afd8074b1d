/*
 * Base controller for a find-the-item game. onInit resets state, and createGrid builds a
 * Lines×Columns board of alternating-colour blocks before handing off to the onGameStart coroutine
 * that derived games override; onFinishSetup then lets Update start handling input. Each round,
 * onFindStuff picks a random on-board object and counts how many share its category. Touches are
 * hit-tested in Update and sent to OnClickDoodleObj, which scores the hit, removes matched objects
 * and has them refill their column through OnAddNewObj. When the count reaches zero a new round
 * begins, while an idle timer shakes matching objects as a hint and a decaying multiplier rewards
 * quick hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DoodleGame : MonoBehaviour
{
    public GameType _myType;
    public GameObject ObjGenerator;
    public int _qttItens;
    public int _limitTofind;
    public List<GameObject> _packs;
    public Transform grid;
    protected List<GameObject> gridBlocks;
    public Color[] _squareColor;
    protected GameObject _objsContainer;
    protected DoodleObject sortedObj;
    protected int totalToFind;
    protected int _qttToFind;
    public Text _objToFind;
    public Text _scoreText;

    /// <summary>
    /// Static, so the pause and game-over flags are shared by every game instance and are checked
    /// at the top of each Update.
    /// </summary>
    public static bool GAME_PAUSED;
    public static bool GAME_OVER;

    public float timeToHint;
    /// <summary>
    /// Time.time deadline after which Update shows a hint; onHideHints pushes it timeToHint seconds
    /// ahead.
    /// </summary>
    protected float currTimeToHint;
    protected bool isShowingHint;

    protected List<AssetCategory> _gameItens = new List<AssetCategory>();

    public List<DoodleObject> _doodleObjs = new List<DoodleObject>();


    protected string _packName;

    public int Lines = 3;
    public int Columns = 3;

    public int points = 50;
    /// <summary>
    /// Score multiplier: each correct hit adds 0.5, it decays by 0.5 per second back toward 1, and
    /// a miss sets it to 0.
    /// </summary>
    protected float timerBonus = 1;

    /// <summary>
    /// Vertical world offset above an object at which OnAddNewObj spawns its replacement.
    /// </summary>
    protected float distBlocks;

    protected bool _gameStarted;

    public UnityEngine.Events.UnityEvent onLostFocus;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus pauses the game and then raises onLostFocus.
        if(!hasFocus)
        {
            onPauseGame();
            onLostFocus.Invoke();
        }
            
    }

    
    public virtual void onInit(string packName)
    {
        
        BGM.instance.SetState(BGM.State.Game);

        GAME_OVER = false;
        GAME_PAUSED = false;

        _packName = packName;
        
        _scoreText.text = "0000";
        _objToFind.text = string.Empty;
        _objToFind.gameObject.transform.localScale = Vector3.one;
        _gameStarted = false;
    }


    protected virtual void Update()
    {
        // Input is ignored until onFinishSetup sets _gameStarted, and also while the game is
        // paused or over.
        if (GAME_PAUSED || GAME_OVER || !_gameStarted)
            return;

        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    Vector3 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    Vector2 touchPos = new Vector2(wp.x, wp.y);

                    // NameToLayer returns a layer index, which is compared with the collider's
                    // layer, so only objects placed on that layer by OnAddNewObj count as hits.
                    int Mask = LayerMask.NameToLayer("ObjToClick");

                    // OverlapPoint returns a single collider, so each touch can hit at most one
                    // object.
                    var hit2D = Physics2D.OverlapPoint(touchPos);

                    if (hit2D != null && hit2D.gameObject.layer == Mask)
                    {
                        OnClickDoodleObj(hit2D.gameObject.GetComponent<DoodleObject>());
                    }
                }
            }
        }

        // isShowingHint keeps onGiveHint from restarting the shakes every frame; only onHideHints
        // clears it.
        if (!isShowingHint && Time.time >= currTimeToHint)
        {
            onGiveHint();
        }

        // Decay runs after clicks in the same frame, so a miss's 0 is raised back to 1 here and
        // only cancels the built-up bonus; for example, a bonus of 1.5 left for 0.4 s falls to
        // 1.3.
        if (timerBonus > 1)
        {
            timerBonus -= Time.deltaTime / 2;
        }
        else
        {
            timerBonus = 1;
        }
    }

    protected IEnumerator createGrid()
    {
        gridBlocks = new List<GameObject>();
        int blockCount = 0;

        for (int i = 0; i < Lines; i++)
        {
            GameObject line = new GameObject("Line " + i);
            HorizontalLayoutGroup layout = line.AddComponent<HorizontalLayoutGroup>();

            line.transform.SetParent(grid);
            line.transform.localScale = Vector3.one;
            line.transform.localPosition = Vector3.zero;

            layout.childAlignment = TextAnchor.UpperLeft;
            layout.childForceExpandWidth = layout.childForceExpandHeight = true;

            for (int j = 0; j < Columns; j++)
            {
                GameObject block = new GameObject("Block " + j);

                block.transform.SetParent(line.transform);
                block.transform.localScale = Vector3.one;
                block.transform.localPosition = Vector3.zero;
                // Colours alternate by running block count, so with 3 columns row 0 is 0,1,0 and
                // row 1 starts at count 3, giving 1,0,1; _squareColor needs at least two entries.
                block.AddComponent<Image>().color = _squareColor[blockCount % 2];

                blockCount++;

                gridBlocks.Add(block);
            }
        }

        // The subclass's onGameStart begins only after the end of the frame in which the blocks
        // were created.
        yield return new WaitForEndOfFrame();
        StartCoroutine(onGameStart(_packName, grid));
    }

    protected virtual IEnumerator onGameStart(string _packToLoad, Transform containerGrid)
    {
        yield break;
    }

    protected virtual void onFinishSetup()
    {
        _gameStarted = true;
    }

    protected virtual void onFindStuff()
    {

        // _doodleObjs must be non-empty here.
        sortedObj = _doodleObjs[Random.Range(0, _doodleObjs.Count)];

        int numOfFinds = 0;
        for (int i = 0; i < _doodleObjs.Count; i++)
        {
            // Categories are matched by their name at index 0, and the picked object matches
            // itself, so numOfFinds is at least 1.
            if (sortedObj._myCategory.localized_name[0] == _doodleObjs[i]._myCategory.localized_name[0])
            {
                numOfFinds++;
            }
        }
        // A positive _limitTofind caps the round; for example, 5 matches with a limit of 3 give 3.
        if (_limitTofind > 0 && numOfFinds > _limitTofind)
            numOfFinds = _limitTofind;

        totalToFind = numOfFinds;

        _qttToFind = totalToFind;

        StartCoroutine(changeWordRoutine(null));
    }

    protected virtual IEnumerator changeWordRoutine(Text obj)
    {
        NightTweenParams parm = new NightTweenParams()
        .Ease(NightTween.EaseType.BackEaseIn)
        .Property(NTPropType.transformLocalScale, Vector3.zero);

        // The label shrinks to zero over 0.25 s, its text is swapped while hidden, and then it
        // grows back.
        NightTween.Create(_objToFind.gameObject, 0.25f, parm);
        yield return new WaitForSeconds(0.25f);

        // The label shows the count followed by the item name in the current game language,
        // uppercased.
        _objToFind.text = totalToFind.ToString() + "x " + sortedObj._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();

        parm = new NightTweenParams()
        .Ease(NightTween.EaseType.BackEaseOut)
        .Property(NTPropType.transformLocalScale, Vector3.one);

        NightTween.Create(_objToFind.gameObject, 0.25f, parm);

        // When TTS is allowed, any speech in progress is stopped before the new item name is
        // spoken.
        if(GameController.CAN_USE_TTS)
        {
            EasyTTSUtil.StopSpeech();
            EasyTTSUtil.SpeechAdd(sortedObj._myCategory.localized_name[GameController.instance.Global.gameLanguage], 1, 0.4f, 1);
        }
    }

    protected virtual void onFindStuff(ref DoodleObject parm)
    {

    }

    protected virtual void onGiveHint()
    {
        // The flag stays set until onHideHints runs, which happens on a correct hit or on resume.
        isShowingHint = true;

        for (int i = 0; i < _doodleObjs.Count; i++)
        {
            if (sortedObj._myCategory.localized_name[0] == _doodleObjs[i]._myCategory.localized_name[0])
            {
                _doodleObjs[i].onShake();
            }
        }
    }

    protected virtual void onHideHints()
    {
        // The deadline is renewed even when no hint is showing, so each correct hit or resume
        // restarts the idle wait.
        currTimeToHint = Time.time + timeToHint;

        if (!isShowingHint)
            return;

        isShowingHint = false;

        for (int i = 0; i < _doodleObjs.Count; i++)
        {
            if (sortedObj._myCategory.localized_name[0] == _doodleObjs[i]._myCategory.localized_name[0])
            {
                _doodleObjs[i].onStopShake();
            }
        }
    }


    public virtual void OnClickDoodleObj(DoodleObject obj)
    {

        // A hit is correct when the touched object's index-0 category name matches the sought one.
        if (sortedObj._myCategory.localized_name[0] == obj._myCategory.localized_name[0])
        {
            // Hints are stopped while the object is still in _doodleObjs, so its own shake is
            // stopped as well.
            onHideHints();

            totalToFind--;
            _objToFind.text = totalToFind.ToString() + "x " +
            sortedObj._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();
            onAddPoints();
            _doodleObjs.Remove(obj);

            // The neighbours are first joined around the clicked object; onTalkToRef then shifts
            // the objects above it down and spawns a new one at the top.
            obj.setNeighborsToNewStatus();

            obj.onTalkToRef(obj);
            obj.AnimateGoodClickFeedback();
        }
        else
        {
            onRemovePoints();
            obj.AnimateBadClickFeedback();

        }

        // Reaching zero ends the round: onFindAll runs, then onFindStuff picks a new item and
        // recounts.
        if (totalToFind == 0)
        {
            onFindAll();
            onFindStuff();
        }
    }

    public virtual DoodleObject OnAddNewObj(DoodleObject obj)
    {
        // Objects shrink as columns are added: 3 columns give scale 1, 6 give 0.5.
        float newSize = 3.0f / Columns;

        if (_objsContainer == null)
        {
            _objsContainer = new GameObject("Doodles Container");
        }

        GameObject newTempObj = Instantiate(ObjGenerator);

        // Placed on the layer that Update's touch test accepts.
        newTempObj.layer = LayerMask.NameToLayer("ObjToClick");

        newTempObj.transform.SetParent(_objsContainer.transform);
        newTempObj.transform.localScale = new Vector3(newSize, newSize, newSize);
        newTempObj.transform.GetChild(0).localScale = new Vector3(0.6f, 0.6f, 0.6f);

        DoodleObject g = newTempObj.GetComponent<DoodleObject>();

        g._myController = this;
        // The category is drawn at random from _gameItens, so a refill may or may not match the
        // current round.
        g._myCategory = _gameItens[Random.Range(0, _gameItens.Count)];

        g.indexColumn = obj.indexColumn;

        // Spawned distBlocks above the object it replaces, in the same column; onTalkToRef sets
        // its move target afterwards.
        float posY = obj.transform.position.y + distBlocks;
        Transform t = obj.transform;

        newTempObj.transform.position = new Vector3(t.position.x, posY, t.position.z);

        _doodleObjs.Add(g);
        g.onInitObj();

        return g;
    }

    protected virtual void onRemoveAll()
    {
        Destroy(_objsContainer);

        // Destroy is deferred to the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int child = 0; child < grid.childCount; child++)
        {
            Transform t = grid.GetChild(child);
            Destroy(t.gameObject);
        }

        sortedObj = null;

        if (_gameItens != null) _gameItens.Clear();
        if (gridBlocks != null) gridBlocks.Clear();
        if (_doodleObjs != null) _doodleObjs.Clear();
        if (_packs != null) _packs.Clear();

    }

    protected Coroutine scoreAddPoints;
    protected virtual void onAddPoints()
    {
        // Any counting coroutine left from an earlier hit is stopped before a new one starts on
        // the same label.
        if(scoreAddPoints != null)
            StopCoroutine(scoreAddPoints);

        // Points scale with the multiplier: with 50 points, a multiplier of 1.0 gives 50 and 1.5
        // gives 75.
        int valueToAdd = Mathf.RoundToInt(points * timerBonus);

        scoreAddPoints = StartCoroutine(ScoreManager.onAddNumericScore(_scoreText, 1, valueToAdd));
        timerBonus += 0.5f;
    }
    protected virtual void onAddPoints(bool isPlayer1)
    {

    }

    protected virtual void onRemovePoints()
    {
        timerBonus = 0;
    }

    protected virtual void onFindAll()
    {

    }
    protected virtual void onFindAll(ref TimeController parm)
    {

    }

    public virtual void onPauseGame()
    {
        GAME_PAUSED = true;
    }

    public virtual void onResumeGame()
    {
        GAME_PAUSED = false;
        // Resuming restarts the hint timer and stops any hint that was showing.
        onHideHints();
    }

    public virtual void onLeave()
    {
        AnalyticsController.stopTimedEvent("PlayGame_Single",
            new AParameter[]{
            new AParameter("EndGame","Leave"),
            new AParameter("Tipo",_myType.ToString()),
            new AParameter("Pacote",_packName),
            new AParameter("Modo_De_Acesso",GameController.instance.accessType.ToString())});
    }

    public virtual void onEndGame()
    {
        // GAME_OVER makes Update return at once, so input, hints and bonus decay all stop.
        GAME_OVER = true;
        SoundManager.PlaySound("FS_Relogio", true);
        StartCoroutine(timeoutEndGame());
    }

    protected virtual IEnumerator timeoutEndGame(float p_timeToEnd = 2)
    {
        // The base version only waits p_timeToEnd seconds; derived games can override it to act
        // after the delay.
        yield return new WaitForSeconds(p_timeToEnd);
    }

    public virtual void onBack()
    {
        // Board objects and lists are released before unused assets are unloaded; then this screen
        // is hidden and the home screen shown.
        onRemoveAll();
        UnityEngine.Resources.UnloadUnusedAssets();
        GameController.instance.onAddScreen(gameObject, GameController.instance.homeScreen);
    }
}
