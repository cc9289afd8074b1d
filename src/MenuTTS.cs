/*
 * Popup for text-to-speech settings. It mirrors and saves the CAN_USE_TTS flag, initializes
 * EasyTTS for the game's speech language, and builds one button per TTS engine under
 * _containerBtn. Picking a button re-initializes EasyTTS with that engine's package. Closing
 * destroys the buttons, so the next OnShow builds a fresh list.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTTS : SimplePopup
{
    public Toggle ttsToggle;
    public Transform _containerBtn;
    public GameObject _prefabBtn;

    public override void OnShow()
    {
        base.OnShow();

        ttsToggle.isOn = GameController.CAN_USE_TTS;
        EasyTTSUtil.Initialize(GameController.instance.Global.speechLang[GameController.instance.Global.gameLanguage], null);

        Debug.Log(EasyTTSUtil.GetDefaultEngineName());

        string[] names = EasyTTSUtil.GetEngineNameArray();

        // Buttons are created in GetEngineNameArray order, and OnSelectTTS relies on each button's
        // sibling index matching its position in GetEnginePkgArray.
        foreach (string engineName in names)
        {
            GameObject obj = Instantiate(_prefabBtn);
            obj.transform.SetParent(_containerBtn);
            obj.transform.localScale = Vector3.one;

            Text label = obj.transform.GetChild(0).GetComponent<Text>();
            label.text = engineName;
            Debug.Log("-> " + engineName);
        }
    }

    public void OnClickToggle()
    {
        GameController.CAN_USE_TTS = ttsToggle.isOn;

        // Stored as an int, 1 for on and 0 for off, because PlayerPrefs has no bool type.
        int value = GameController.CAN_USE_TTS ? 1 : 0;
        PlayerPrefs.SetInt("CAN_USE_TTS", value);
        PlayerPrefs.Save();
    }

    public override void OnClose()
    {
        base.OnClose();

        AnalyticsController.sendEvent("Options_TTS", new AParameter("usingTTS", ttsToggle.isOn ? 1 : 0));

        for (int i = 0; i < _containerBtn.childCount; i++)
        {
            Destroy(_containerBtn.GetChild(i).gameObject);
        }
    }

    public void OnDestroyThis()
    {
        Destroy(this.gameObject);
    }

    public void OnSelectTTS(Transform t)
    {
        string[] pacNames = EasyTTSUtil.GetEnginePkgArray();
        // The clicked button's sibling index picks the package, so _containerBtn must hold only
        // the engine buttons, in creation order.
        string pacName = pacNames[t.GetSiblingIndex()];
        EasyTTSUtil.Initialize(GameController.instance.Global.speechLang[GameController.instance.Global.gameLanguage], pacName);
    }

}
