/*
 * Parent gate popup that shows three randomly chosen number words in the current language and asks
 * for the matching buttons in order. OnEnable reloads the word lists from the parentGate JSON
 * resource, labels the buttons once, and picks new words. Each click records the pressed button's
 * sibling index; after the third, the sequence is compared and callResult runs the success or fail
 * callback once. Callbacks are cleared on disable, so callers must set them for each showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ParentGate : SimplePopup
{
    public Text sortedNumbersText;
    public Text resultText;

    public Transform containerButtons;

    public Delegates.Simple callbackSuccess;
    public Delegates.Simple callbackFail;

    public UnityEvent onReturn;

    public ParentGateLocalized numLocalized = new ParentGateLocalized();

    private List<int> _sortedIndex = new List<int>();
    private List<int> _typedIndex = new List<int>();

    private bool isInitialized;

    private void OnEnable()
    {
        resultText.text = string.Empty;
        _sortedIndex.Clear();
        _typedIndex.Clear();

        string json = Resources.Load<TextAsset>("parentGate").ToString();
        numLocalized = JsonUtility.FromJson<ParentGateLocalized>(json);

        setButtonsText();
        sortWords();
    }

    private void setButtonsText()
    {
        if (this.isInitialized) return;

        for (int i = 0; i < containerButtons.childCount; i++)
        {
            Transform t = containerButtons.GetChild(i);
            Text txt = t.GetChild(0).GetComponent<Text>();
            // The first nine buttons show their sibling index plus one (1 to 9) and any later ones
            // show 0; the check compares sibling indices, so value index k is entered with the
            // button at sibling position k.
            txt.text = (i < 9) ? (t.GetSiblingIndex() + 1) + "" : "0";
        }

        this.isInitialized = true;
    }

    void sortWords()
    {
        int currentIndex = 0;
        // Falls back to the first language entry when none matches
        // LanguageManager.currentLanguage.
        for (int i = 0; i < numLocalized.Languages.Count; i++)
        {
            if (numLocalized.Languages[i].language == LanguageManager.currentLanguage)
            {
                currentIndex = i;
                break;
            }
        }

        // Each pick is independent, so the same word can come up more than once.
        this._sortedIndex.Add(Random.Range(0, numLocalized.Languages[currentIndex].values.Count));
        this._sortedIndex.Add(Random.Range(0, numLocalized.Languages[currentIndex].values.Count));
        this._sortedIndex.Add(Random.Range(0, numLocalized.Languages[currentIndex].values.Count));

        sortedNumbersText.text = numLocalized.Languages[currentIndex].values[_sortedIndex[0]] + ", " +
                                 numLocalized.Languages[currentIndex].values[_sortedIndex[1]] + ", " +
                                 numLocalized.Languages[currentIndex].values[_sortedIndex[2]];
    }

    public void onClickBtn(Transform t)
    {
        // After three presses, further clicks are ignored until OnEnable clears the lists, and
        // this also holds after a failed attempt.
        if (_typedIndex.Count == 3) return;

        this.resultText.text += t.GetChild(0).GetComponent<Text>().text;
        this._typedIndex.Add(t.GetSiblingIndex());

        if (_typedIndex.Count >= 3)
        {
            bool success = true;
            // Compares position by position; for example, sorted [4, 0, 7] needs the buttons at
            // siblings 4, 0 and 7 in that order.
            for (int i = 0; i < this._typedIndex.Count; i++)
            {
                if (this._typedIndex[i] != this._sortedIndex[i])
                {
                    success = false;
                }
            }

            this.callResult(success);
        }
    }

    public void callResult(bool res)
    {
        if (res)
        {
            if (this.callbackSuccess != null)
            {
                this.callbackSuccess();
                // Each callback is cleared after its call so it fires only once.
                this.callbackSuccess = null;
            }

            this.gameObject.SetActive(false);
        }
        else
        {
            if (this.callbackFail != null)
            {
                this.callbackFail();
                this.callbackFail = null;
            }
        }
    }

    /// <summary>
    /// Back hides the gate without calling either callback and drops the onReturn listeners.
    /// </summary>
    public override void onClickBack()
    {
        this.gameObject.SetActive(false);
        this.onReturn.RemoveAllListeners();
    }

    private void OnDisable()
    {
        this.callbackSuccess = null;
        this.callbackFail = null;
    }

}

/// <summary>
/// Shape of the parentGate JSON for JsonUtility; the field names here must match the keys in the
/// file.
/// </summary>
[System.Serializable]
public class ParentGateLocalized
{
    public List<ParentGateNumbersLanguage> Languages;

    public ParentGateLocalized()
    { }
}

[System.Serializable]
public class ParentGateNumbersLanguage
{
    public string language;
    public List<string> values;
}
