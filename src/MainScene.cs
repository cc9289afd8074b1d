/*
 * Builds the whole game scene in code. It creates a camera, the sound and music objects, the store
 * and push handlers and a GameController with its global values. It then builds every screen and
 * popup under one Canvas and links each to its controller's fields and to the click handlers of
 * its buttons. Of the Canvas's direct children only Loading starts active. Load does all its
 * building between Host.BeginScene and Host.EndScene and returns the GameController. Small helpers
 * create named child objects with one component each; their sprites are plain 1×1 textures and
 * their audio clips are empty clips of a set length.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's start. There are no scene or prefab files: Load builds in code what the scene holds,
/// with its inspector values and button wiring, then sets it going as loading the scene would.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// One clip of one second is made for each name and handed to SoundManager.defaultClips in this
    /// order.
    /// </summary>
    static readonly string[] soundNames =
    {
        "FS_Botao_Clique", "FS_Botao_Voltar", "FS_Cronometro_Alerta", "FS_Moeda_Grande_Contador",
        "FS_Comemoracao_Simples", "FS_Pontuacao_Total_Loop", "FS_Moedas_Ganhas_Loop", "FS_Relogio",
        "FS_Comemoracao_PvP", "FS_Vinheta_Comemoracao", "FS_Dica_1", "FS_Usar Dinheiro",
        "FS_Pontos_Contagem_Durante_Jogo_Loop", "FS_Acerto_1", "FS_Acerto_2", "FS_Acerto_3",
        "FS_Acerto_1_var1", "FS_Acerto_1_var2", "FS_Acerto_2_var1", "FS_Acerto_2_var2",
        "FS_Acerto_3_var1", "FS_Acerto_3_var2", "FS_Erro_1", "FS_Erro_2", "FS_Erro_3"
    };

    /// <summary>
    /// Gives one logo sprite per language, named like "logo_pt", for both the loading screen and
    /// the home screen.
    /// </summary>
    static readonly string[] languageCodes = { "pt", "en", "es", "fr", "de", "it" };

    public static GameController Load()
    {
        LayerMask.layerNames[8] = "ObjToClick";
        // Every object in Load is created between this call and Host.EndScene at the end.
        Host.BeginScene();

        Node("Main Camera", null).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

        List<AudioClip> clips = new List<AudioClip>();
        foreach (string n in soundNames)
        {
            clips.Add(Clip(n, 1));
        }
        Node("SoundManager", null).AddComponent<SoundManager>().defaultClips = clips.ToArray();

        // The three music sources share one object and loop; each music clip lasts 120 seconds.
        GameObject music = Node("BGM", null);
        BGM bgm = music.AddComponent<BGM>();
        bgm.homeSource = Source(music);
        bgm.gameSource = Source(music);
        bgm.endSource = Source(music);
        bgm.homeBgm = Clip("BGM_Home", 120);
        bgm.gameBgm = Clip("BGM_Game", 120);
        bgm.endBgm = Clip("BGM_End", 120);

        Node("InAppHandler", null).AddComponent<InAppHandler>();
        Node("PushController", null).AddComponent<PushController>();

        GameController gc = Node("GameController", null).AddComponent<GameController>();
        gc.Global = new Global_Values();
        gc.Global.StartCoins = 300;
        gc.Global.hintStartValue = 20;
        gc.Global.hintCostMultiplier = 20;
        gc.Global.CoinsMultiplier = 0.1f;
        gc.Global.coinsToEarnRate = 50;

        GameObject canvas = Node("Canvas", null);
        // The Canvas is scaled by 0.01 and sized to the screen, so a 600-unit grid spans 6 world
        // units.
        canvas.transform.localScale = Vector3.one * 0.01f;
        Size(canvas, Screen.width, Screen.height);
        Transform ui = canvas.transform;

        // The shared cell template for every board holds a DoodleObject, a 1.8 × 1.8 collider, a
        // child "sprite" with the renderer, and two explosion prefabs that each get a
        // SpriteRenderer.
        GameObject doodle = Host.Prefab("Doodle");
        DoodleObject doodleObj = doodle.AddComponent<DoodleObject>();
        doodle.AddComponent<BoxCollider2D>().size = new Vector2(1.8f, 1.8f);
        GameObject doodleSprite = new GameObject("sprite");
        doodleSprite.transform.SetParent(doodle.transform, false);
        doodleObj.sptRenderer = doodleSprite.AddComponent<SpriteRenderer>();
        doodleObj.ease = NightTween.EaseType.CubicEaseInOut;
        doodleObj.explosionRef = Host.Prefab("Explosion");
        doodleObj.explosionRef.AddComponent<SpriteRenderer>();
        doodleObj.explosionBigRef = Host.Prefab("ExplosionBig");
        doodleObj.explosionBigRef.AddComponent<SpriteRenderer>();

        // Loading
        GameObject loading = Node("Loading", ui);
        LoadingScreen loadingScreen = loading.AddComponent<LoadingScreen>();
        loadingScreen._myLogo = Picture("logo", loading.transform);
        loadingScreen._logoImages = Sprites("logo_", languageCodes);
        gc.loadingScreen = loading;

        // Pause, built early: the games wire their pause buttons to it
        GameObject pauseObj = Node("Pause", ui, false);
        PauseUI pause = pauseObj.AddComponent<PauseUI>();
        pause._coinsText = Label("coins", pauseObj.transform, "0");
        // resume only deactivates the popup; leave and mute go to PauseUI's own handlers.
        Button("resume", pauseObj.transform, () => pauseObj.SetActive(false));
        Button("leave", pauseObj.transform, pause.OnBack);
        pause._btnMute = Switch("mute", pauseObj.transform, pause.onClickMute);

        // Home
        GameObject homeObj = Node("Home", ui, false);
        HomeScreen home = homeObj.AddComponent<HomeScreen>();
        gc.homeScreen = homeObj;
        // The coins label is the "text" child of a "coins" node, not a direct child of Home.
        home.coinsTxt = Label("text", Node("coins", homeObj.transform).transform, "0");
        Node("TopMenuBack", homeObj.transform);
        Node("DownMenuBack", homeObj.transform);
        Label("TextMix", homeObj.transform, "Mix");
        home._btnMixImg = Picture("btnMix", homeObj.transform);
        // The Mix button is added to the picture's own object rather than to a new child.
        Button(home._btnMixImg.gameObject, home.OnClickMix);
        Button("btnMixCancel", homeObj.transform, () => home.onCancelMix());
        home._myLogo = Picture("logo", homeObj.transform);
        home._mixImg = Sprites("mix_", new[] { "off", "on" });
        home._logoImg = Sprites("logo_", languageCodes);
        GameObject packsContainer = Node("Packs_Container", homeObj.transform);
        // Six packs, pack01 to pack06, each take the product id at the same index, so
        // InAppHandler.prodIds needs at least six entries. Each pack's toggle calls
        // home.onCheckMixToggle on every change.
        for (int i = 0; i < 6; i++)
        {
            GameObject packObj = Node("pack0" + (i + 1), packsContainer.transform);
            Packs pack = packObj.AddComponent<Packs>();
            pack.prodId = InAppHandler.prodIds[i];
            pack.packAtlas = new Texture2D(1, 1);
            Button(packObj, pack.OnClickPack);
            Tween(packObj);
            Toggle toggle = Node("Toggle", packObj.transform).AddComponent<Toggle>();
            toggle.onValueChanged.AddListener(on => home.onCheckMixToggle());
            Node("lock", packObj.transform);
            Node("unlock", packObj.transform);
            pack.nextPackTimer = Node("timer", packObj.transform);
            pack._hoursToNextFreePack = Label("time", pack.nextPackTimer.transform);
            pack._freeSign = Node("free", packObj.transform);
        }
        // The tweens of info, leaderboard, moreGames, quit and mute are collected in that order.
        home._btnsToLeave = new List<BtnTween>();
        home._btnsToLeave.Add(Tween(Button("info", homeObj.transform, home.OnClickInfo).gameObject));
        home._btnsToLeave.Add(Tween(Button("leaderboard", homeObj.transform, home.clickShowLead).gameObject));
        home._btnsToLeave.Add(Tween(Button("moreGames", homeObj.transform, home.OnClickMoreGames).gameObject));
        home._btnQuit = Button("quit", homeObj.transform, home.BtnQuit).gameObject;
        home._btnsToLeave.Add(Tween(home._btnQuit));
        home.btnMute = Switch("btnMute", homeObj.transform, home.onClickMute);
        home._btnsToLeave.Add(Tween(home.btnMute.gameObject));
        home.tutorial = Node("tutorial", homeObj.transform, false).AddComponent<TutorialHome>();

        // Buy popup
        GameObject buyObj = Node("PopupBuy", ui, false);
        PopupBuy buy = buyObj.AddComponent<PopupBuy>();
        home._popupBuy = buy;
        buy.txtTitle = Label("title", buyObj.transform);
        buy._packImg = Picture("pack", buyObj.transform);
        buy.txtCoins = Label("coins", buyObj.transform, "0");
        buy.packInvalid = Node("packInvalid", buyObj.transform, false);
        SimpleButton buyByCoin = Button("btnCoins", buyObj.transform, buy.onClickBuyByCoin);
        buy._btnPlayCoins = buyByCoin.gameObject.AddComponent<CanvasGroup>();
        buy.txtPriceCoins = Label("price", buyByCoin.transform);
        buy.btnPlayWithAds = Button("btnAds", buyObj.transform, buy.onClickSeeAd).gameObject;
        buy.txtPrice = Label("price", Button("btnBuy", buyObj.transform, buy.onClickBuy).transform);
        buy._btnBuyAll = Button("btnBuyAll", buyObj.transform, buy.onClickBuyAll).gameObject;
        buy.txtPriceAll = Label("price", buy._btnBuyAll.transform);
        Button("back", buyObj.transform, buy.onClickBack, true);
        buy.tutorial = Node("tutorial", buyObj.transform, false).AddComponent<TutorialBuy>();
        // The pack sprites are named "pack_" plus the first six product ids; GetRange(0, 6) throws
        // when there are fewer than six.
        buy._packSpt = Sprites("pack_", new List<string>(InAppHandler.prodIds).GetRange(0, 6));

        // Open packs popup
        GameObject openObj = Node("OpenPacks", ui, false);
        OpenPacks open = openObj.AddComponent<OpenPacks>();
        home.openPack = open;
        open.packTitle = Label("title", openObj.transform);
        open.animator = openObj.AddComponent<Animator>();
        // The popup's Animator gets one event tied to the trigger "clicked" at time 1.5 that names
        // EndAnimation; the pack button calls open.Clicked.
        AnimatorEvent end = new AnimatorEvent();
        end.trigger = "clicked";
        end.time = 1.5f;
        end.function = "EndAnimation";
        open.animator.events.Add(end);
        Button("pack", openObj.transform, open.Clicked);

        // Game mode
        GameObject modeObj = Node("GameMode", ui, false);
        GameMode mode = modeObj.AddComponent<GameMode>();
        gc.gameMode = modeObj;
        mode.titlePackText = Label("title", modeObj.transform);
        mode.Coins = Label("coins", modeObj.transform);
        mode._icon = Picture("icon", modeObj.transform);
        // _mix is a loose sprite that is not attached to any object in the hierarchy.
        mode._mix = Blank("icon_mix");
        mode.feedbackTimer = Node("timer", modeObj.transform, false);
        mode.timerTxt = Label("time", mode.feedbackTimer.transform);
        mode.languagesTxt = Label("language", modeObj.transform);
        // Both language buttons use one handler: true steps to the next language, false to the
        // previous.
        Button("btnNextLang", modeObj.transform, () => mode.OnClickChangeLanguages(true));
        Button("btnPrevLang", modeObj.transform, () => mode.OnClickChangeLanguages(false));
        Button("btnEasy", modeObj.transform, mode.OnClickEasy);
        Button("btnHard", modeObj.transform, mode.OnClickHard);
        Button("btnMultiplayer", modeObj.transform, mode.OnClickMultiplayer);
        Button("back", modeObj.transform, mode.onBack, true);
        mode.tutorial = Node("tutorial", modeObj.transform, false).AddComponent<TutorialGameMode>();

        // Single player games and their end screen
        GameObject endSingleObj = Node("EndGameSingle", ui, false);
        EndGameSingle endSingle = endSingleObj.AddComponent<EndGameSingle>();
        endSingle.currScore = Label("score", endSingleObj.transform);
        endSingle.bestScore = Label("best", endSingleObj.transform);
        endSingle.bestScoreType = Label("packBest", endSingleObj.transform);
        endSingle._earnedCoins = Label("earned", endSingleObj.transform);
        endSingle._coinEarned = Picture("coin", endSingleObj.transform);
        endSingle.TotalCoins = Label("total", endSingleObj.transform);
        endSingle.bestFeedback = Node("bestFeedback", endSingleObj.transform, false);
        // The coin particles fly toward the earned-coin picture.
        endSingle.coinFeedbackCreator = Coins("coinFeedback", endSingleObj.transform, endSingle._coinEarned.transform);
        endSingle.videoBtn = Button("btnVideo", endSingleObj.transform, endSingle.OnWatchVideo).gameObject;
        endSingle.videoAdBtn = Button("btnReplayAds", endSingleObj.transform, endSingle.OnClickReplayAds).gameObject;
        endSingle.replayBtn = Button("btnReplay", endSingleObj.transform, endSingle.OnClickReplay).gameObject;
        Button("back", endSingleObj.transform, endSingle.OnBack, true);

        // Easy plays on a 3 × 3 grid and Hard on 6 × 6; both share the doodle template, the pause
        // popup and the end screen.
        gc.gameSingleEasy = SingleGame("GameSingleEasy", ui, GameType.Easy, 3, doodle, pause, endSingle);
        gc.gameSingleHard = SingleGame("GameSingleHard", ui, GameType.Hard, 6, doodle, pause, endSingle);

        // Two player game, its lobby and its end screen
        GameObject endMultiObj = Node("EndGameMulti", ui, false);
        EndGameMulti endMulti = endMultiObj.AddComponent<EndGameMulti>();
        endMulti.scoreA = Label("scoreA", endMultiObj.transform);
        endMulti.scoreB = Label("scoreB", endMultiObj.transform);
        endMulti._earnedCoins = Label("earned", endMultiObj.transform);
        endMulti.TotalCoins = Label("total", endMultiObj.transform);
        endMulti.ballAImg = Picture("ballA", endMultiObj.transform);
        endMulti.ballBImg = Picture("ballB", endMultiObj.transform);
        // The ball transforms are those of the two ball pictures, not separate objects.
        endMulti.ballA = endMulti.ballAImg.transform;
        endMulti.ballB = endMulti.ballBImg.transform;
        endMulti.trophyA = Node("trophyA", endMultiObj.transform, false);
        endMulti.trophyB = Node("trophyB", endMultiObj.transform, false);
        Node("glow", endMulti.trophyA.transform).AddComponent<trophyGlow>();
        Node("glow", endMulti.trophyB.transform).AddComponent<trophyGlow>();
        endMulti.party = Node("party", endMultiObj.transform, false);
        // The confetti emitter makes 10 particles with an offset of (300, 300).
        SpriteParticle party = endMulti.party.AddComponent<SpriteParticle>();
        party._spt = Blank("confetti");
        party._qttParticles = 10;
        party._offset = new Vector2(300, 300);
        endMulti.Victory = "victory";
        endMulti.Defeat = "defeat";
        endMulti.skeletonAnimationP1 = Node("playerA", endMultiObj.transform).AddComponent<SkeletonGraphic>();
        endMulti.skeletonAnimationP2 = Node("playerB", endMultiObj.transform).AddComponent<SkeletonGraphic>();
        // Both players' coin particles fly to the same TotalCoins label.
        endMulti.coinFeedbackCreatorA = Coins("coinFeedbackA", endMultiObj.transform, endMulti.TotalCoins.transform);
        endMulti.coinFeedbackCreatorB = Coins("coinFeedbackB", endMultiObj.transform, endMulti.TotalCoins.transform);
        endMulti.videoBtn = Button("btnVideo", endMultiObj.transform, endMulti.OnWatchVideo).gameObject;
        endMulti.videoAdBtn = Button("btnReplayAds", endMultiObj.transform, endMulti.OnClickReplayAds).gameObject;
        endMulti.replayBtn = Button("btnReplay", endMultiObj.transform, endMulti.OnClickReplay).gameObject;
        Button("back", endMultiObj.transform, endMulti.OnBack, true);

        GameObject multiObj = Node("GameMultiplayer", ui, false);
        GameMultiplayer multi = multiObj.AddComponent<GameMultiplayer>();
        gc.gameMultiplayer = multiObj;
        // Board adds the "word" and "score" labels for player A; the lines after it add the B
        // labels, the two clocks and the two feedbacks.
        Board(multi, GameType.Multiplayer, 4, doodle, pause);
        multi.GameTime = 60;
        multi._endGameScreen = endMulti;
        multi._objToFindB = Label("wordB", multiObj.transform);
        multi._scoreTextB = Label("scoreB", multiObj.transform);
        multi.gameTimeControllerA = Clock("timerA", multiObj.transform);
        multi.gameTimeControllerB = Clock("timerB", multiObj.transform);
        multi._feedbackScoreA = Feedback("feedbackA", multiObj.transform);
        multi._feedbackScoreB = Feedback("feedbackB", multiObj.transform);
        multi.spineEndAnimation = Node("endAnimation", multiObj.transform, false).AddComponent<SkeletonAnimation>();
        // Each pause button pauses the game and points the pause popup at it; only pauseA gets
        // AndroidBackBtn.
        SimpleButton pauseA = Button("btnPauseA", multiObj.transform, () => { multi.onPauseGame(); pause.onSetGC(multi); });
        pauseA.gameObject.AddComponent<AndroidBackBtn>();
        SimpleButton pauseB = Button("btnPauseB", multiObj.transform, () => { multi.onPauseGame(); pause.onSetGC(multi); });
        multi.Lobby = Node("Lobby", multiObj.transform, false);
        MultiplayerLobbyScreen lobby = multi.Lobby.AddComponent<MultiplayerLobbyScreen>();
        lobby.idleWaiting = "idle_waiting";
        lobby.idle = "idle";
        lobby.idleBtn = "idle_button";
        lobby.btnClick = "button_click";
        lobby.skeletonAnimationP1 = Node("playerA", multi.Lobby.transform).AddComponent<SkeletonGraphic>();
        lobby.skeletonAnimationP2 = Node("playerB", multi.Lobby.transform).AddComponent<SkeletonGraphic>();
        // Each player button calls its click handler, then sets that player's ready flag; the
        // button object also carries a SkeletonGraphic.
        lobby.btnP1 = Button("btnPlayerA", multi.Lobby.transform, () => { lobby.clickPlayer1(); lobby.Player1Ready = true; }).gameObject.AddComponent<SkeletonGraphic>();
        lobby.btnP2 = Button("btnPlayerB", multi.Lobby.transform, () => { lobby.clickPlayer2(); lobby.Player2Ready = true; }).gameObject.AddComponent<SkeletonGraphic>();
        lobby._p1State = Label("stateA", multi.Lobby.transform);
        lobby._p2State = Label("stateB", multi.Lobby.transform);
        lobby._btnHome = Button("home", multi.Lobby.transform, multi.onBack, true);
        // The lobby's GameStart event starts the match through multi.onGameReady, and the lobby
        // keeps both pause buttons.
        lobby.GameStart.AddListener(multi.onGameReady);
        lobby.pauseA = pauseA;
        lobby.pauseB = pauseB;

        // Options and the speech menu
        GameObject optionsObj = Node("Options", ui, false);
        Options options = optionsObj.AddComponent<Options>();
        gc.optionScreen = optionsObj;
        options.btnRecover = Node("btnRecover", optionsObj.transform);
        Button("back", optionsObj.transform, options.onBack, true);
        Button("btnRate", optionsObj.transform, options.OnClickRate);
        Button("btnMoreGames", optionsObj.transform, options.OnClickMoreGames);
        Button("btnRestore", optionsObj.transform, options.OnClickRestore);
        Button("btnTTS", optionsObj.transform, options.OnClickTTS);
        Button("btnAchievements", optionsObj.transform, options.OnShowAchieves);
        Button("btnClearIAP", optionsObj.transform, options.OnClearIAP);
        // The button is made with no click first, because its listener passes the label, which is
        // created on the button afterwards.
        SimpleButton language = Button("btnLanguage", optionsObj.transform, null);
        Text languageText = Label("text", language.transform, "Mudar idioma");
        language.onClick.AddListener(() => options.OnChangeLanguage(languageText));

        GameObject ttsObj = Node("MenuTTS", optionsObj.transform, false);
        MenuTTS tts = ttsObj.AddComponent<MenuTTS>();
        options.menuTTS = tts;
        gc.MenuTTS = ttsObj;
        tts.ttsToggle = Node("ttsToggle", ttsObj.transform).AddComponent<Toggle>();
        tts.ttsToggle.onValueChanged.AddListener(on => tts.OnClickToggle());
        tts._containerBtn = Node("engines", ttsObj.transform).transform;
        tts._prefabBtn = Host.Prefab("engineButton");
        // The engine button template calls OnSelectTTS through a persistent listener, with the
        // template's own transform as the argument.
        tts._prefabBtn.AddComponent<SimpleButton>().onClick.AddPersistentListener(tts, "OnSelectTTS", tts._prefabBtn.transform);
        Label("name", tts._prefabBtn.transform);
        Button("close", ttsObj.transform, tts.OnClose);

        // Rate prompt, push prize, parental gate
        GameObject rateObj = Node("AppRate", ui, false);
        AppRate rate = rateObj.AddComponent<AppRate>();
        gc._popRate = rate;
        Transform rateBg = Node("bg", rateObj.transform).transform;
        Toggle never = Node("neverToggle", rateBg).AddComponent<Toggle>();
        Button("btnRate", rateBg, rate.OnClickRate);
        // Not now passes the never toggle so that OnClickNo can read its state.
        Button("btnNotNow", rateBg, () => rate.OnClickNo(never));
        Button("btnLater", rateBg, rate.OnClickRateLater);

        GameObject prizeObj = Node("PopupPrize", ui, false);
        PopupPrize prize = prizeObj.AddComponent<PopupPrize>();
        gc._popPrizePush = prize;
        prize._title = Label("title", prizeObj.transform);
        prize._coinsEarned = Label("coins", prizeObj.transform);
        Button("close", prizeObj.transform, prize.OnClose, true);

        GameObject gateObj = Node("ParentGate", ui, false);
        ParentGate gate = gateObj.AddComponent<ParentGate>();
        gc.pGate = gate;
        gate.sortedNumbersText = Label("numbers", gateObj.transform);
        gate.resultText = Label("typed", gateObj.transform);
        gate.containerButtons = Node("buttons", gateObj.transform).transform;
        // The digits are named btn1 to btn9, then btn0, because (i + 1) % 10 gives 0 for i = 9.
        // Each lambda captures its own digit, since digit is declared inside the loop.
        for (int i = 0; i < 10; i++)
        {
            SimpleButton digit = Button("btn" + ((i + 1) % 10), gate.containerButtons, null);
            Label("text", digit.transform);
            digit.onClick.AddListener(() => gate.onClickBtn(digit.transform));
        }
        Button("back", gateObj.transform, gate.onClickBack, true);

        Host.EndScene();
        return gc;
    }

    /// <summary>
    /// SingleGame builds a GameSingle on a shared Board, with 60 seconds of play, the given end
    /// screen, a clock, coins, a hint button with its cost label, and a word button. Its pause
    /// button pauses the game, points the pause popup at it and carries AndroidBackBtn.
    /// </summary>
    static GameObject SingleGame(string name, Transform ui, GameType type, int size, GameObject doodle, PauseUI pause, EndGameSingle end)
    {
        GameObject gameObj = Node(name, ui, false);
        GameSingle game = gameObj.AddComponent<GameSingle>();
        Board(game, type, size, doodle, pause);
        game.GameTime = 60;
        game._endGameScreen = end;
        game.gameTimeController = Clock("timer", gameObj.transform);
        game._coinText = Label("coins", gameObj.transform, "0");
        game.hintRefPos = Node("hintPos", gameObj.transform).transform;
        game.btnHint = Button("btnHint", gameObj.transform, game.OnClickHint).gameObject;
        // The hint button gets a CanvasGroup in the same way as the buy-by-coins button.
        game.btnHint.AddComponent<CanvasGroup>();
        game._hintCostText = Label("cost", game.btnHint.transform);
        Button("btnWord", gameObj.transform, game.OnClickWord);
        Button("btnPause", gameObj.transform, () => { game.onPauseGame(); pause.onSetGC(game); }).gameObject.AddComponent<AndroidBackBtn>();
        game._feedbackScore = Feedback("feedback", gameObj.transform);
        game.spineEndAnimation = Node("endAnimation", gameObj.transform, false).AddComponent<SkeletonAnimation>();
        game.tutorial = Node("tutorial", gameObj.transform, false).AddComponent<TutorialGame>();
        return gameObj;
    }

    /// <summary>The grid and the inspector values every game shares.</summary>
    static void Board(DoodleGame game, GameType type, int size, GameObject doodle, PauseUI pause)
    {
        // Every board is square, with Lines equal to Columns, and sets the same item count, find
        // limit and hint delay.
        game._myType = type;
        game.ObjGenerator = doodle;
        game.Lines = size;
        game.Columns = size;
        game._qttItens = 8;
        game._limitTofind = 3;
        game.timeToHint = 5;
        // Each board is given two square colors.
        game._squareColor = new[] { new Color(0.95f, 0.95f, 0.9f), new Color(0.85f, 0.9f, 0.95f) };
        game._objToFind = Label("word", game.transform);
        game._scoreText = Label("score", game.transform);
        GameObject grid = Node("grid", game.transform);
        grid.AddComponent<VerticalLayoutGroup>();
        // The grid is 600 × 600 and sits 100 units below the game's center.
        Size(grid, 600, 600);
        grid.transform.localPosition = new Vector3(0, -100, 0);
        game.grid = grid.transform;
        // When the game loses focus, the pause popup is pointed at this game.
        game.onLostFocus.AddListener(() => pause.onSetGC(game));
    }

    /// <summary>
    /// A null parent leaves the object at the root. SetParent with false keeps the local values,
    /// and the active flag is applied only after parenting.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// This cast needs the object's transform to be a RectTransform.
    /// </summary>
    static void Size(GameObject go, float width, float height)
    {
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Node(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The sprite covers the full 1×1 texture with a centered pivot and takes the given name.
    /// </summary>
    static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// Each name is joined to the prefix, so ("mix_", off, on) gives mix_off and mix_on.
    /// </summary>
    static List<Sprite> Sprites(string prefix, IEnumerable<string> names)
    {
        List<Sprite> sprites = new List<Sprite>();
        foreach (string n in names)
        {
            sprites.Add(Blank(prefix + n));
        }
        return sprites;
    }

    /// <summary>
    /// The image's sprite takes the object's name.
    /// </summary>
    static Image Picture(string name, Transform parent)
    {
        Image image = Node(name, parent).AddComponent<Image>();
        image.sprite = Blank(name);
        return image;
    }

    /// <summary>
    /// The clip is mono and not streamed, at 44100 samples a second, so 120 seconds gives 5,292,000
    /// samples.
    /// </summary>
    static AudioClip Clip(string name, int seconds)
    {
        return AudioClip.Create(name, 44100 * seconds, 1, 44100, false);
    }

    static AudioSource Source(GameObject go)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.loop = true;
        return source;
    }

    /// <summary>
    /// A null click adds no listener, so the caller can add one later, as the language and digit
    /// buttons do. back also sets soundBack and adds AndroidBackBtn.
    /// </summary>
    static SimpleButton Button(GameObject go, UnityAction click, bool back = false)
    {
        SimpleButton button = go.AddComponent<SimpleButton>();
        if (click != null)
        {
            button.onClick.AddListener(click);
        }
        if (back)
        {
            button.soundBack = true;
            go.AddComponent<AndroidBackBtn>();
        }
        return button;
    }

    static SimpleButton Button(string name, Transform parent, UnityAction click, bool back = false)
    {
        return Button(Node(name, parent), click, back);
    }

    /// <summary>
    /// A switch starts with its "on" child active and its "off" child inactive.
    /// </summary>
    static SimpleToggle Switch(string name, Transform parent, UnityAction click)
    {
        GameObject go = Node(name, parent);
        SimpleToggle toggle = go.AddComponent<SimpleToggle>();
        toggle.onClick.AddListener(click);
        toggle.onState = Node("on", go.transform);
        toggle.offState = Node("off", go.transform, false);
        return toggle;
    }

    /// <summary>
    /// Every tween lasts 0.3 seconds, easing in with BackEaseOut and out with BackEaseIn.
    /// </summary>
    static BtnTween Tween(GameObject go)
    {
        BtnTween tween = go.AddComponent<BtnTween>();
        tween._duration = 0.3f;
        tween._easingIn = NightTween.EaseType.BackEaseOut;
        tween._easingOut = NightTween.EaseType.BackEaseIn;
        return tween;
    }

    /// <summary>
    /// The clock's slider bar is a "bar" picture under the clock.
    /// </summary>
    static TimeController Clock(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        TimeController clock = go.AddComponent<TimeController>();
        clock.sliderBar = Picture("bar", go.transform);
        return clock;
    }

    /// <summary>
    /// The CanvasGroup and the "+" label are added before feedbackScore, which comes last.
    /// </summary>
    static feedbackScore Feedback(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<CanvasGroup>();
        Label("text", go.transform, "+");
        return go.AddComponent<feedbackScore>();
    }

    /// <summary>
    /// The coin emitter starts inactive, 100 units down, and makes 5 coin particles aimed at the
    /// target.
    /// </summary>
    static GameObject Coins(string name, Transform parent, Transform target)
    {
        GameObject go = Node(name, parent, false);
        go.transform.localPosition = new Vector3(0, -100, 0);
        SpriteParticleTarget particles = go.AddComponent<SpriteParticleTarget>();
        particles._spt = Blank("coin");
        particles._qttParticles = 5;
        particles.target = target;
        return go;
    }
}
