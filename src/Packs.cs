/*
 * Drives one content pack button and decides whether the pack is bought, open for now, or locked.
 * Purchase state is stored in PlayerPrefs under the product id, and the expiry under that id plus
 * "_expDate". UpdateIsLockedState reads both, and UpdatePacks applies the result to the lock,
 * unlock, timer and free-sign objects each time the object is enabled. Clicking an open pack
 * records an access type and starts game mode with this pack. Clicking a locked one opens the buy
 * popup, and onUnlock stores a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class Packs : MonoBehaviour
{
    public bool _isLocked;
    public bool _isBought;
    public string prodId;
    public PackInfo _info;
    public Texture2D packAtlas;
    public int _priceCoins = 200;
    public GameObject nextPackTimer;
    public GameObject _freeSign;
    public Text _hoursToNextFreePack;

    /// <summary>
    /// PlayerPrefs value for prodId: 0 means not bought, 1 is set by onUnlock, and 2 is set when a
    /// bought pack is played. Any value above 0 counts as bought.
    /// </summary>
    int _state = 0;
    /// <summary>
    /// Sibling index, compared with FreePack.getDayFreePackID to find the pack of the day; it stays
    /// -1 until UpdatePacks reads it.
    /// </summary>
    private int myIndex = -1;
    private bool updateTime = false;
    private float updateTimeCd;
    GameObject _lock, _unlock;

    [HideInInspector]
    public Toggle _myToggle;

    public long expire
    {
        // Compared against FreePack.ticks; a missing key reads as 0.
        get { return long.Parse(PlayerPrefs.GetString(prodId + "_expDate", "0")); }
        set { PlayerPrefs.SetString(prodId + "_expDate", value.ToString()); }
    }

    public string getName { get { return LanguageManager.GetWord("txt_pack_" + prodId); } }

    // Use this for initialization
    void Start()
    {
        Invoke("onSetInfo", 0.5f);
    }

    void Update()
    {
        // Refreshes the countdown once per second. Subtracting 1 instead of zeroing keeps the
        // leftover fraction, so 1.03 becomes 0.03.
        if (updateTime && updateTimeCd >= 1.0f)
        {
            UpdateTime();
            updateTimeCd--;
        }
        updateTimeCd += Time.deltaTime;
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void OnEnable()
    {
        UpdatePacks();
    }

    private void UpdateTime()
    {
        _hoursToNextFreePack.text = FreePack.PrintDeltaTime(expire);
    }

    public bool UpdateIsLockedState()
    {
        _state = PlayerPrefs.GetInt(prodId, 0);
        _isBought = _state > 0;
        // While this pack is the free one of the day, its expiry is pushed to FreePack.nextDay, so
        // it stays open at least until then.
        bool wasFree = myIndex == FreePack.getDayFreePackID();
        if (wasFree)
        {
            expire = FreePack.nextDay;
        }
        bool isItFree = FreePack.ticks > expire;
        // Locked only when the pack is not bought and FreePack.ticks has passed the stored expiry.
        _isLocked = !_isBought && isItFree;
        return _isLocked;
    }

    void UpdatePacks()
    {
        CancelInvoke();
        if (_myToggle == null)
        {
            // Child objects are looked up once and cached; the toggle starts off and hidden.
            _myToggle = transform.FindChild("Toggle").GetComponent<Toggle>();
            _myToggle.isOn = false;
            if (_myToggle.gameObject.activeSelf)
            {
                _myToggle.gameObject.SetActive(false);
            }
        }
        if (myIndex == -1)
        {
            myIndex = transform.GetSiblingIndex();
        }
        if (_lock == null)
        {
            _lock = transform.FindChild("lock").gameObject;
        }
        if (_unlock == null)
        {
            _unlock = transform.FindChild("unlock").gameObject;
        }

        UpdateIsLockedState();
        // The countdown runs only while the pack is open without having been bought.
        updateTime = !_isBought && !_isLocked;
        if (updateTime)
        {
            updateTimeCd = 0.0f;
            UpdateTime();
        }

        if (_freeSign != null)
        {
            if (myIndex == FreePack.getDayFreePackID())
            {
				
                _freeSign.SetActive(true);
            }
            else
            {
                _freeSign.SetActive(false);
            }
        }
        if (_lock != null)
        {
            _lock.SetActive(_isLocked);
        }
        if (_unlock != null)
        {
            _unlock.SetActive(!_isLocked);
        }
        if (nextPackTimer != null)
        {
            nextPackTimer.SetActive(!_isLocked && !_isBought);
        }
    }

    public void onSetInfo()
    {
        var _productList = GameController.instance.listPackInfo;
        foreach (PackInfo i in _productList)
        {
            if (i.id == this.prodId)
            {
                _info = i;
                _info.available = true;
                break;
            }
        }
    }

    public void OnClickPack()
    {

        if (!_isLocked)
        {
            GameAccessType _accessType = GameAccessType.Purchased;
            if (_isBought)
            {
                PlayerPrefs.SetInt(prodId, 2);
                _accessType = GameAccessType.Purchased;
            }
            else
            {
                if (myIndex == FreePack.getDayFreePackID())
                {
                    _accessType = GameAccessType.FreeOfDay;
                }
                else
                {
                    _accessType = GameAccessType.Coin;
                }
            }

            OnGoToGame(_accessType);
        }
        else {

            onCheckForBuy();
        }

        // If productId is still empty, for example before the delayed onSetInfo from Start has
        // run, the info lookup is repeated.
        if (_info.productId == string.Empty) onSetInfo();
    }

    public void OnGoToGame(GameAccessType type = GameAccessType.Purchased)
    {
        GameController.instance.accessType = type;

        // A registrar sempre que o jogador apertar o botão de jogar no pacote em questão. Deve-se incluir os parâmetros: 
        AnalyticsController.sendEvent("Home_Play", 
            new AParameter("pacote", prodId)
        );
        GameController.instance.onAddScreen(GameController.instance.homeScreen, GameController.instance.gameMode);
        // Uses the sibling index to pick this pack's sprite from the buy popup, so the order of
        // the pack list must match the order of _packSpt.
        GameController.instance.gameMode.GetComponent<GameMode>().OnInit(this.gameObject.name, getName, HomeScreen.Instance._popupBuy._packSpt[this.transform.GetSiblingIndex()], this);
    }

    public void onCheckForBuy()
    {
        // Home stays hidden while the popup is open; onUnlock shows it again.
        HomeScreen.Instance.gameObject.SetActive(false);
        HomeScreen.Instance._popupBuy.onShow(this);
    }

    public void onUnlock()
    {

        _isLocked = false;
        _isBought = true;

        PlayerPrefs.SetInt(prodId, 1);
        PlayerPrefs.SetInt("hasBuyAnything", 1);

        if (_lock != null) _lock.SetActive(false);
        if (_unlock != null) _unlock.SetActive(true);
        if (nextPackTimer.activeSelf) nextPackTimer.SetActive(false);

        if (!HomeScreen.Instance.gameObject.activeSelf) HomeScreen.Instance.gameObject.SetActive(true);
    }
}
