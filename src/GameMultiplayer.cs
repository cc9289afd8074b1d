/*
 * Runs a two-player, same-screen version of the doodle search game, where each player has their
 * own target category, score, timer, time bonus and hit-sound streak. onGameStart loads the chosen
 * packs, drops a grid of random doodles column by column and gives each player a target through
 * onFindStuff. Each touch goes to OnClickDoodleObj, which credits whichever player's target the
 * doodle matches, and a player who finds every match gains time, costs the rival time and gets a
 * new target. When a timer ends, onEndGame logs both scores, and timeoutEndGame plays the closing
 * animation before handing both scores to the end screen.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameMultiplayer : DoodleGame
{
    public TimeController gameTimeControllerA;
    public TimeController gameTimeControllerB;
    public int GameTime;
    public EndGameMulti _endGameScreen;
    public Text _objToFindB;
    public Text _scoreTextB;
    public SkeletonAnimation spineEndAnimation;

    /// <summary>
    /// Running totals used for analytics and the end screen, while the score texts are animated
    /// separately by ScoreManager.
    /// </summary>
    private int _currScoreA;
    private int _currScoreB;
    private DoodleObject sortedObjA;
    private DoodleObject sortedObjB;
    /// <summary>
    /// Matches player B still has to tap for the current target, counting down on each hit;
    /// _qttToFindB keeps the starting count for the time reward in onFindAll.
    /// </summary>
    private int totalToFindB;
    private int _qttToFindB;
    public GameObject Lobby;
    public feedbackScore _feedbackScoreA;
    public feedbackScore _feedbackScoreB;
    private AssetCategory sortedACat;
    private AssetCategory sortedBCat;
    /// <summary>
    /// Handle to player B's score-count coroutine, so a new hit can stop the old count before
    /// starting another.
    /// </summary>
    protected Coroutine scoreAddPointsB;
    /// <summary>
    /// Hit streak since the current target was chosen; it picks the plain hit sound at 0 and a
    /// variant, capped at 2, after that.
    /// </summary>
    private int currCorrectSoundA;
    private int currCorrectSoundB;
    /// <summary>
    /// Score multipliers that each good hit raises by 0.5 and that Update brings back down to 1 at
    /// 0.5 per second.
    /// </summary>
    private float timerBonusA = 1;
    private float timerBonusB = 1;

    public override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        if (DoodleGame.GAME_PAUSED || DoodleGame.GAME_OVER || !_gameStarted) return;

        // Every touch that begins in this frame is handled, so both players can tap at the same
        // moment.
        if (Input.touchCount > 0)
            for (int i = 0; i < Input.touchCount; i++)
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    Vector2 rayPos = new Vector2(pos.x, pos.y);
                    int layerObj = LayerMask.NameToLayer("ObjToClick");
                    Collider2D touchedCollider = Physics2D.OverlapPoint(rayPos);
                    // Only colliders on the ObjToClick layer count, which is the layer every
                    // spawned doodle is given.
                    if (touchedCollider != null && touchedCollider.gameObject.layer == layerObj)
                        OnClickDoodleObj(touchedCollider.gameObject.GetComponent<DoodleObject>());
                }

        // Example: after two quick hits the bonus is 2.0, and with no more hits it falls back to 1
        // in about two seconds.
        if (timerBonusA > 1f) timerBonusA -= Time.deltaTime / 2;
        else timerBonusA = 1;

        if (timerBonusB > 1f) timerBonusB -= Time.deltaTime / 2;
        else timerBonusB = 1;
    }

    public override void onInit(string packName)
    {
        base.onInit(packName);
        AnalyticsController.sendTimedEvent("PlayGame_Multiplayer");
        spineEndAnimation.gameObject.SetActive(false);
        Lobby.SetActive(true);
        // Resets both players for a new round and turns both clocks off; they only start again
        // when onGameReady is called.
        _currScoreA = _currScoreB = 0;
        _objToFindB.text = string.Empty;
        _objToFindB.gameObject.transform.localScale = Vector3.one;
        _scoreText.text = "0000";
        _scoreTextB.text = "0000";
        gameTimeControllerA.turnOffClock();
        gameTimeControllerB.turnOffClock();
    }

    public void onGameReady()
    {
        StartCoroutine(createGrid());
        gameTimeControllerA.StartTimer(GameTime);
        // Both timers share the same end handler, so whichever runs out first ends the game for
        // both players.
        gameTimeControllerA.onEndTimer.AddListener(onEndGame);
        gameTimeControllerB.StartTimer(GameTime);
        gameTimeControllerB.onEndTimer.AddListener(onEndGame);
        _feedbackScoreA.setAlpha = 0;
        _feedbackScoreB.setAlpha = 0;
    }

    public override void onEndGame()
    {
        base.onEndGame();
        string pontos_RangeA = "0";
        string pontos_RangeB = "0";
        // Groups each score into a labelled range for analytics, e.g. 150 goes into the 101 to 200
        // bucket and 0 gets its own bucket.
        if (_currScoreA == 0)
            pontos_RangeA = "0";
        else if (_currScoreA <= 100)
            pontos_RangeA = "1 a 100";
        else if (_currScoreA <= 200)
            pontos_RangeA = "101 a 200";
        else if (_currScoreA <= 500)
            pontos_RangeA = "200 a 500";
        else if (_currScoreA <= 1000)
            pontos_RangeA = "501 a 1000";
        else if (_currScoreA <= 2000)
            pontos_RangeA = "1001 a 2000";
        else if (_currScoreA <= 3000)
            pontos_RangeA = "2001 a 3000";
        else if (_currScoreA <= 10000)
            pontos_RangeA = "3001 a 10000";
        else
            pontos_RangeA = "10000+";

        if (_currScoreB == 0)
            pontos_RangeB = "0";
        else if (_currScoreB <= 100)
            pontos_RangeB = "1 a 100";
        else if (_currScoreB <= 200)
            pontos_RangeB = "101 a 200";
        else if (_currScoreB <= 500)
            pontos_RangeB = "200 a 500";
        else if (_currScoreB <= 1000)
            pontos_RangeB = "501 a 1000";
        else if (_currScoreB <= 2000)
            pontos_RangeB = "1001 a 2000";
        else if (_currScoreB <= 3000)
            pontos_RangeB = "2001 a 3000";
        else if (_currScoreB <= 10000)
            pontos_RangeB = "3001 a 10000";
        else
            pontos_RangeB = "10000+";
        AnalyticsController.stopTimedEvent("PlayGame_Multiplayer", new AParameter("EndGame", "Normal"),
            new AParameter("pontos_Range A", pontos_RangeA), new AParameter("pontos_Range B", pontos_RangeB),
            new AParameter("Pacote", _packName),
            new AParameter("Modo_De_Acesso", GameController.instance.accessType.ToString()));
        // Listeners are removed so the second timer cannot call onEndGame again once the game is
        // over.
        gameTimeControllerA.onEndTimer.RemoveAllListeners();
        gameTimeControllerB.onEndTimer.RemoveAllListeners();
    }

    protected override IEnumerator timeoutEndGame(float p_timeToEnd = 2f)
    {
        // The animation is set before the object is shown, and the frame wait lets it start
        // playing before it appears.
        spineEndAnimation.AnimationState.SetAnimation(0,"entrada",false);
        yield return new WaitForEndOfFrame();
        spineEndAnimation.gameObject.SetActive(true);
        bool finishedAnimation = false;
        Spine.AnimationState.StartEndDelegate deleg = (Spine.AnimationState state, int trackIndex) => {
            finishedAnimation = true;
        };
        // The End event sets the flag, and the loop checks it once per frame, so the end screen
        // waits until the entry animation has finished.
        spineEndAnimation.AnimationState.End+= deleg;
        while(!finishedAnimation)
        {
            yield return new WaitForEndOfFrame();
        }
        spineEndAnimation.AnimationState.End-= deleg;
        onRemoveAll();
        gameObject.SetActive(false);
        _endGameScreen.onInit(_currScoreA, _currScoreB);
        // The replay button calls onRestartGame, which brings this object back and runs onInit
        // again.
        _endGameScreen.onReplay.AddListener(onRestartGame);
        GameController.instance._currentActive = _endGameScreen.gameObject;
    }

    private void onRestartGame()
    {
        GameController.instance._currentActive = gameObject;
        gameObject.SetActive(true);
        onInit(_packName);
        _endGameScreen.gameObject.SetActive(false);
    }

    protected override void onRemoveAll()
    {
        base.onRemoveAll();
        gameTimeControllerA.onEndTimer.RemoveAllListeners();
        gameTimeControllerB.onEndTimer.RemoveAllListeners();
    }

    /// <summary>
    /// Rewards the player who cleared their target with seconds equal to their starting count and
    /// takes half of that, rounded down by integer division, from the rival. Example: A clears a
    /// target of 5, so A's clock gets +5 and B's gets -2.
    /// </summary>
    protected override void onFindAll(ref TimeController parm)
    {
        base.onFindAll();
        var timeToAdd = 0;
        if (parm == gameTimeControllerA)
        {
            timeToAdd = _qttToFind;
            gameTimeControllerB.setNewTime(-(_qttToFind / 2));
        }
        else
        {
            timeToAdd = _qttToFindB;
            gameTimeControllerA.setNewTime(-(_qttToFindB / 2));
        }

        parm.setNewTime(timeToAdd);
    }

    protected override IEnumerator onGameStart(string _packToLoad, Transform containerGrid)
    {
        GameController.instance.packsInUse.Clear();
        _gameItens.Clear();

        // allPacks builds the item pool from every pack whose toggle is on, while any other value
        // loads only the pack with that name.
        if (_packToLoad == "allPacks")
        {
            var packsToLoad = new List<string>();

            var allPacks = HomeScreen.Instance._packs;
            for (var i = 0; i < allPacks.Count; i++)
                if (allPacks[i]._myToggle.isOn)
                {
                    packsToLoad.Add(allPacks[i].gameObject.name);
                    GameController.instance.packsInUse.Add(allPacks[i]);
                }

            foreach (var pack in packsToLoad)
            {
                // Each pack prefab is loaded from Resources at the path name/name.
                var p = Resources.Load<GameObject>(pack + "/" + pack);
                _packs.Add(p);
            }

            for (var a = 0; a < _qttItens; a++)
            {
                var bundle = _packs[Random.Range(0, _packs.Count)].GetComponent<PackBundle>();
                var asset = bundle._assets[Random.Range(0, bundle._assets.Count)];

                // Duplicates are rerolled only when _qttItens is smaller than the asset count of
                // the bundle drawn for this slot; otherwise an asset already in the pool may be
                // added again.
                if (_qttItens < bundle._assets.Count)
                    while (_gameItens.Contains(asset))
                    {
                        bundle = _packs[Random.Range(0, _packs.Count)].GetComponent<PackBundle>();
                        asset = bundle._assets[Random.Range(0, bundle._assets.Count)];
                    }

                _gameItens.Add(asset);
            }
        }
        else
        {
            var pack = Resources.Load<GameObject>(_packToLoad + "/" + _packToLoad);
            _packs.Add(pack);

            foreach (var asset in _packs[0].GetComponent<PackBundle>()._assets)
                _gameItens.Add(asset);
            var allPacks = HomeScreen.Instance._packs;
            for (var i = 0; i < allPacks.Count; i++)
                if (allPacks[i].gameObject.name == _packToLoad)
                    GameController.instance.packsInUse.Add(allPacks[i]);
        }

        // Doodle scale shrinks with the column count, e.g. 6 columns give a scale of 0.5.
        var scaleSize = 3f / Columns;
        _doodleObjs.Clear();
        if (_objsContainer == null)
            _objsContainer = new GameObject("Doodles Container");

        // Row spacing is the vertical gap between the first block of the bottom row and the first
        // block of the row above it.
        distBlocks = Mathf.Abs(gridBlocks[gridBlocks.Count - Columns].transform.position.y -
                               gridBlocks[gridBlocks.Count - Columns * 2].transform.position.y);
        yield return new WaitForEndOfFrame();
        // Columns are filled one at a time, bottom row first, and one doodle is spawned per frame.
        for (var c = 0; c < Columns; c++)
        {
            for (var l = 0; l < Lines; l++)
            {
                var g = Instantiate(ObjGenerator);
                g.transform.SetParent(_objsContainer.transform);
                g.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);

                g.transform.GetChild(0).localScale = new Vector3(0.6f, 0.6f, 0.6f);
                // Random.Range with ints leaves out the upper bound, so the turn is 0, 90, 180,
                // 270 or 360 degrees.
                g.transform.GetChild(0).eulerAngles = new Vector3(0f, 0f, 90 * Random.Range(0, 5));
                var dObj = g.GetComponent<DoodleObject>();
                dObj._myController = this;
                dObj._myCategory = _gameItens[Random.Range(0, _gameItens.Count)];
                dObj.indexColumn = c;
                g.layer = LayerMask.NameToLayer("ObjToClick");
                var columnBlock = containerGrid.GetChild(0).GetChild(c);


                // Each doodle starts above the top of the screen, stacked by row, and falls toward
                // its target block.
                g.transform.position =
                    new Vector3(columnBlock.position.x,
                        Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height, 0f)).y + distBlocks * l,
                        columnBlock.position.z);

                // Row 0 maps to the last row of gridBlocks. Example: 24 blocks and 4 columns give
                // column 1 index 21 at row 0 and 17 at row 1.
                dObj.target = gridBlocks[gridBlocks.Count - l * Columns - Columns + c].transform.position;
                // The previous list entry is the doodle just below in the same column, because
                // rows are the inner loop; row 0 gets no link, so columns stay unlinked from each
                // other.
                if (l != 0)
                {
                    _doodleObjs[_doodleObjs.Count - 1].topRef = dObj;
                    dObj.downRef = _doodleObjs[_doodleObjs.Count - 1];
                }

                dObj.onInitObj();
                _doodleObjs.Add(dObj);
                yield return new WaitForEndOfFrame();
            }
        }

        // Player A is given a target first, so player B's choice can avoid A's category.
        onFindStuff(ref sortedObjA);
        onFindStuff(ref sortedObjB);
        onFinishSetup();
    }

    /// <summary>
    /// Picks a random doodle on the board as the new target for whichever player parm refers to.
    /// The branch is chosen by comparing parm with sortedObjA, and the same test after assignment
    /// picks which counter and label get updated.
    /// </summary>
    protected override void onFindStuff(ref DoodleObject parm)
    {
        var rnd = _doodleObjs[Random.Range(0, _doodleObjs.Count)];

        if (ReferenceEquals(parm, sortedObjA))
        {
            sortedACat = rnd._myCategory;
            var contador = 0;

            // The target is rerolled while its first name entry equals the rival's, for at most 10
            // tries; after that a warning is logged and the last pick is kept, even if it matches.
            if (sortedBCat.localized_name != null)
                while (sortedACat.localized_name[0] == sortedBCat.localized_name[0])
                {
                    rnd = _doodleObjs[Random.Range(0, _doodleObjs.Count)];

                    sortedACat = rnd._myCategory;
                    contador++;

                    if (contador >= 10)
                    {
                        Debug.LogWarning("problema no while");
                        break;
                    }
                }
        }
        else
        {
            sortedBCat = rnd._myCategory;
            var contador = 0;

            while (sortedBCat.localized_name[0] == sortedACat.localized_name[0])
            {
                rnd = _doodleObjs[Random.Range(0, _doodleObjs.Count)];

                sortedBCat = rnd._myCategory;
                contador++;

                if (contador >= 10)
                {
                    Debug.LogWarning("problema no while");
                    break;
                }
            }
        }

        // Counts the doodles on the board that share the target's first name entry, including the
        // picked one, so the count is at least 1. Example: 7 matches with _limitTofind 5 gives 5,
        // and a limit of 0 or less means no cap.
        var count = 0;
        for (var i = 0; i < _doodleObjs.Count; i++)
            if (rnd._myCategory.localized_name[0] == _doodleObjs[i]._myCategory.localized_name[0])
                count++;

        if (_limitTofind > 0)
            if (count > _limitTofind)
                count = _limitTofind;

        parm = rnd;

        Text wordText = null;
        var word = string.Empty;
        if (parm == sortedObjA)
        {
            totalToFind = count;
            _qttToFind = totalToFind;
            word = totalToFind + "x " + parm._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();
            wordText = _objToFind;

            // A new target resets that player's hit-sound streak.
            currCorrectSoundA = 0;
        }
        else
        {
            totalToFindB = count;
            _qttToFindB = totalToFindB;
            word = totalToFindB + "x " + parm._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();
            wordText = _objToFindB;

            currCorrectSoundB = 0;
        }

        StartCoroutine(changeWordMultiRoutine(wordText, word));
    }

    /// <summary>
    /// Shrinks the label to zero over 0.25 seconds, swaps the text while it is hidden, and then
    /// grows it back to full size.
    /// </summary>
    private IEnumerator changeWordMultiRoutine(Text wordText, string word)
    {
        var param = new NightTweenParams()
            .Ease(NightTween.EaseType.BackEaseIn)
            .Property(NTPropType.transformLocalScale, Vector3.zero);
        NightTween.Create(wordText.gameObject, 0.25f, param);
        yield return new WaitForSeconds(0.25f);
        wordText.text = word;
        param = new NightTweenParams()
            .Ease(NightTween.EaseType.BackEaseOut)
            .Property(NTPropType.transformLocalScale, Vector3.one);
        NightTween.Create(wordText.gameObject, 0.25f, param);
    }

    public override void OnClickDoodleObj(DoodleObject obj)
    {
        // Player A's target is checked first, so if both targets share a category, the hit goes to
        // A.
        if (sortedObjA._myCategory.localized_name[0] == obj._myCategory.localized_name[0])
        {
            totalToFind--;
            _objToFind.text = totalToFind + "x " + sortedObjA._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();
            onAddPoints(true);

            // The hit doodle leaves the board list and tells its neighbours and links, so the
            // column can refill.
            _doodleObjs.Remove(obj);
            obj.setNeighborsToNewStatus();
            obj.onTalkToRef(obj, true);
            obj.AnimateGoodClickFeedback();
        }
        else if (sortedObjB._myCategory.localized_name[0] == obj._myCategory.localized_name[0])
        {
            totalToFindB--;
            _objToFindB.text = totalToFindB + "x " + sortedObjB._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();
            onAddPoints(false);

            _doodleObjs.Remove(obj);
            obj.setNeighborsToNewStatus();
            obj.onTalkToRef(obj, true);
            obj.AnimateGoodClickFeedback();
        }
        else
        {
            obj.AnimateBadClickFeedback();
            // Random.Range with ints leaves out 4, so one of three error sounds plays.
            SoundManager.PlaySound("FS_Erro_" + Random.Range(1, 4));
        }

        // Each counter is checked on its own after every click, and a counter at zero triggers
        // that player's time reward and a new target.
        if (totalToFind == 0)
        {
            onFindAll(ref gameTimeControllerA);
            onFindStuff(ref sortedObjA);
        }

        if (totalToFindB == 0)
        {
            onFindAll(ref gameTimeControllerB);
            onFindStuff(ref sortedObjB);
        }
    }

    /// <summary>
    /// Spawns a replacement doodle in the same column as obj, one row spacing above it, with a
    /// random category from the item pool.
    /// </summary>
    public override DoodleObject OnAddNewObj(DoodleObject obj)
    {
        var scaleSize = 3f / Columns;
        if (_objsContainer == null)
            _objsContainer = new GameObject("Doodles Container");

        var g = Instantiate(ObjGenerator);
        g.layer = LayerMask.NameToLayer("ObjToClick");
        g.transform.SetParent(_objsContainer.transform);
        g.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);

        g.transform.GetChild(0).localScale = new Vector3(0.6f, 0.6f, 0.6f);
        g.transform.GetChild(0).eulerAngles = new Vector3(0f, 0f, 90 * Random.Range(0, 5));
        var dObj = g.GetComponent<DoodleObject>();
        dObj._myController = this;
        dObj._myCategory = _gameItens[Random.Range(0, _gameItens.Count)];
        dObj.indexColumn = obj.indexColumn;
        var posY = obj.transform.position.y + distBlocks;
        var t = obj.transform;
        g.transform.position = new Vector3(t.position.x, posY, t.position.z);

        // Unlike the grid setup, the new doodle is added to the list before onInitObj runs.
        _doodleObjs.Add(dObj);
        dObj.onInitObj();

        return dObj;
    }

    protected override void onAddPoints(bool isPlayer1)
    {
        SoundManager.PlaySound("FS_Pontos_Contagem_Durante_Jogo_Loop");
        if (isPlayer1)
        {
            // A running count is stopped before the next one starts, so the text counts up from
            // the stored total.
            if (scoreAddPoints != null)
                StopCoroutine(scoreAddPoints);

            // Example: points of 10 with a bonus of 1.5 gives 15, and the bonus then rises to 2.0.
            var score = Mathf.RoundToInt(points * timerBonusA);
            scoreAddPoints =
                StartCoroutine(ScoreManager.onAddNumericScore(_currScoreA, score, _scoreText));
            _currScoreA += score;

            timerBonusA += 0.5f;
            _feedbackScoreA.onShow();
            if (currCorrectSoundA == 0)
            {
                SoundManager.PlaySound("FS_Acerto_1");
            }
            else
            {
                // Streak 1 plays variant 1, and streak 2 or higher plays variant 2.
                if(currCorrectSoundA >= 2)
                {
                    currCorrectSoundA = 2;
                }
                SoundManager.PlaySound("FS_Acerto_1_var"+ currCorrectSoundA);
            }
            currCorrectSoundA++;
        }
        else
        {
            if (scoreAddPointsB != null)
                StopCoroutine(scoreAddPointsB);

            var scoreB = Mathf.RoundToInt(points * timerBonusB);
            scoreAddPointsB =
                StartCoroutine(ScoreManager.onAddNumericScore(_currScoreB, scoreB, _scoreTextB));
            _currScoreB += scoreB;

            timerBonusB += 0.5f;
            _feedbackScoreB.onShow();

            if (currCorrectSoundB == 0)
            {
                SoundManager.PlaySound("FS_Acerto_2");
            }
            else
            {
                if(currCorrectSoundB >= 2)
                {
                    currCorrectSoundB = 2;  
                }
                SoundManager.PlaySound("FS_Acerto_2_var"+ currCorrectSoundB);
            }
            currCorrectSoundB++;
        }
    }

    public override void onLeave()
    {
        // Logs the timed session as left early rather than ended by the clock.
        AnalyticsController.stopTimedEvent("PlayGame_Multiplayer", new AParameter("EndGame","Leave"),new AParameter("Tipo",_myType.ToString()), 
                                            new AParameter("Pacote", _packName),
                                            new AParameter("Modo_De_Acesso", GameController.instance.accessType.ToString()));
    }
    /// <summary>
    /// Only clears the pause flag, and Update picks up input again on the next frame.
    /// </summary>
    public override void onResumeGame()
    {
        GAME_PAUSED = false;
    }
}
