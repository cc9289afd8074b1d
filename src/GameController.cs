/*
 * Acts as the startup and navigation hub, reached through the static instance. Awake reads
 * settings, picks the UI language and starts loading, which shows the loading screen and starts
 * the in-app store. Whichever comes first (the store's success callback, its failure callback or a
 * five-second timeout) opens the home screen. On success, the store products are turned into pack
 * lists and ownership flags in PlayerPrefs. onAddScreen swaps the active screen, and focus changes
 * mute and restore the background music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other classes reach the controller through this field.
    /// </summary>
    public static GameController instance = null;

    public Global_Values Global;

    //UI Screens
    public GameObject loadingScreen;
    public GameObject homeScreen;
    public GameObject optionScreen;
    public GameObject gameMode;
    public GameObject gameSingleEasy;
    public GameObject gameSingleHard;
    public GameObject gameMultiplayer;
    public SimplePopup _popRate;
    public SimplePopup _popPrizePush;

    public GameObject _currentActive;

    public ParentGate pGate;

    public List<Packs> packsInUse = new List<Packs>();
    public List<PackInfo> listPackInfo; // pacotes não comprados ainda, ou consumiveis
    public List<PackInfo> listAllPacksInfo; // todos os pacotes (compilado)

    GameObject dummyLoading;

    public GameObject MenuTTS;
    public GameAccessType accessType;

    public static bool CAN_USE_TTS;
    public static bool IS_MUTE;
    bool muteStatus;

    void Awake()
    {
        instance = this;

        // Stored as an int; a missing key defaults to 1, so TTS is on unless it was saved as 0.
        CAN_USE_TTS = PlayerPrefs.GetInt("CAN_USE_TTS", 1) == 0 ? false : true;
        
        // Order matches the language indices set in onSetUpLanguage, from Portuguese at 0 to
        // Italian at 5.
        Global.speechLang = new List<string>(new string[] { "pt-BR", "en-US", "es-ES", "fr-FR", "de-DE", "it-IT" });

        LanguageManager.Init();
        onSetUpLanguage();

        StartCoroutine(startLoading());
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        AnalyticsController.Init();
        CoinController.Init();
        AdController.Init();

        StartCoroutine(GameCenterController.onStartGameCenter());
    }

    
    public void OnApplicationFocus(bool hasFocus)
    {
        if(!hasFocus)
        {
            // Records whether the game was muted when focus was lost, so regaining focus does not
            // unmute music the player had muted.
            if(IS_MUTE)
            {
                muteStatus = true;
            }
            else
            {
                muteStatus = false;
            }
            BGM.instance.SetMuteState(true);
        }
        else 
        {
            if(!muteStatus)
                BGM.instance.SetMuteState(false);
        }            
    }

    IEnumerator startLoading()
    {
        if (!loadingScreen.activeSelf)
            loadingScreen.SetActive(true);

        yield return new WaitForEndOfFrame();

        // The timeout runs on a separate object so the store callbacks can cancel it by destroying
        // that object, since its coroutines stop with it.
        dummyLoading = new GameObject();
        dummyLoading.name = "DummyObjGC";
        dummyLoading.AddComponent<DummyMono>();
        dummyLoading.GetComponent<DummyMono>().StartCoroutine(CallBackTimeout());

        InAppHandler.onStartIAP( new Delegates.Simple(onInitStoreSuccess), new Delegates.Simple(onInitStoreFail));
    }

    IEnumerator CallBackTimeout()
    {
        yield return new WaitForSeconds(5);
        
        // After 5 s the store's init callbacks are cleared and the home screen opens anyway.
        InAppHandler.callbackInit = null;
        InAppHandler.callbackInitFail = null;
        onFinishSetup();
    }
    
    public void onAddScreen(GameObject curr, GameObject target)
    {
        // curr may be null, in which case only target is shown.
        if (curr != null)
            curr.SetActive(false);

        target.SetActive(true);
        _currentActive = target;
    }
    
    private void onInitStoreSuccess()
    {
        // The pack lists are built before the home screen opens.
        OnGetPacksRequestCallbackSucess();
        
        if (dummyLoading != null)
            Destroy(dummyLoading);
        
        onFinishSetup();
    }
    
    private void onInitStoreFail()
    {
        if (dummyLoading != null)
            Destroy(dummyLoading);

        onFinishSetup();
    }

    void onFinishSetup()
    {
        onAddScreen(_currentActive, homeScreen);
    }

    public void OnGetPacksRequestCallbackSucess()
    {
        //Lista de pacotes ainda nao comprados
        listPackInfo = new List<PackInfo>();
        //Lista completa de pacotes
        listAllPacksInfo = new List<PackInfo>();

        //todos os pacotes
        foreach (Product p in InAppHandler._listPackInfos)
        {
            PackInfo pack;
            pack = new PackInfo();
            pack.id = p.definition.id;
            pack.productId = p.definition.storeSpecificId;
            pack.description = p.metadata.localizedDescription;
            pack.price = p.metadata.localizedPrice.ToString();
            pack.priceLocalized = p.metadata.localizedPriceString;
            pack.priceCurrencyCode = p.metadata.isoCurrencyCode;
            pack.title = p.metadata.localizedTitle;
            pack.type = p.definition.type;

            //verifica se o pacote eh 'pacotão'
            if (pack.id == "2packs" || pack.id == "3packs" || pack.id == "4packs"|| pack.id == "5packs")
            {
                pack.available = true;
                listAllPacksInfo.Add(pack);

                if (p.hasReceipt)
                {
                    Debug.Log("todos pacotes comprados");

                    foreach (string pIds in InAppHandler.prodIds)
                    {
                        PlayerPrefs.SetInt(pIds, 1);
                    }

                    PlayerPrefs.SetInt("hasBuyAnything", 1);
                }
            }
            else
            {
                // Single packs go into this list whether or not they have a receipt; a receipt
                // only sets their owned flag.
                listPackInfo.Add(pack);
                if (p.hasReceipt)
                {
                    PlayerPrefs.SetInt(pack.id, 1);
                    PlayerPrefs.SetInt("hasBuyAnything", 1);
                }
            }
        }
    }

    public void restoreSucess(object p_id)
    {
        // Afterwards the id's flag is 1 either way.
        if (PlayerPrefs.GetInt(p_id.ToString(), 0) == 0)
            PlayerPrefs.SetInt(p_id.ToString(), 1);

        // A restored bundle marks every product id as owned, the same way
        // OnGetPacksRequestCallbackSucess does.
        if (p_id.ToString() == "2packs" || p_id.ToString() == "3packs" || p_id.ToString() == "4packs" || p_id.ToString() == "5packs")
        {
            foreach (string pIds in InAppHandler.prodIds)
            {
                PlayerPrefs.SetInt(pIds, 1);
            }
        }

        PlayerPrefs.SetInt("hasBuyAnything", 1);
    }

    void onSetUpLanguage()
    {
        SystemLanguage currentLang = Application.systemLanguage;
        int languageIndex = 0;
        switch (currentLang)
        {
            case SystemLanguage.Portuguese:
                languageIndex = 0;
                break;
            case SystemLanguage.English:
                languageIndex = 1;
                break;
            case SystemLanguage.Spanish:
                languageIndex = 2;
                break;
            case SystemLanguage.French:
                languageIndex = 3;
                break;
            case SystemLanguage.German:
                languageIndex = 4;
                break;
            case SystemLanguage.Italian:
                languageIndex = 5;
                break;
            // Any other system language falls back to English, index 1.
            default:
                languageIndex = 1;
                break;
        }

        Debug.Log("lang - " + currentLang);

        LanguageManager.SetLanguage(languageIndex);
    }
}
