/*
 * Shows the logo that matches the current language and, on Start, registers this object as
 * GameController's current active screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour
{
    public Image _myLogo;
    public List<Sprite> _logoImages;

    void Start()
    {
        GameController.instance._currentActive = gameObject;
    }

    void OnEnable()
    {
        // _logoImages is indexed by LanguageManager.currentLanguageIndex, so it needs one entry
        // for every language index.
        _myLogo.sprite = _logoImages[LanguageManager.currentLanguageIndex];
    }

    void OnDestroy()
    {
        _myLogo = null;
        _logoImages.Clear();
        _logoImages = null;
    }
}
