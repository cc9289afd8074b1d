/*
 * Popup that offers a locked pack four ways: in-app purchase, coins, a video ad, or a bundle of
 * all remaining packs. onShow fills texts, prices and button states from the selected pack and
 * looks up the bundle that matches how many packs are still unbought. The coin and ad paths give
 * timed access by setting the pack's expire ticks and go straight to the game. Purchases go
 * through InAppHandler and unlock either the single pack or all packs. Every path ends in OnClose,
 * which hides the popup and reactivates and refreshes the home screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupBuy : SimplePopup
{
    private string productID;

    private Packs _selectedPack;
    public Text txtTitle;
    public Text txtPriceCoins;
    public Text txtCoins;

    public Text txtPrice;
    public Text txtPriceAll;

    public GameObject packInvalid;

    public GameObject btnPlayWithAds;

    private PackInfo allPacksInfo;
    public Image _packImg;

    public CanvasGroup _btnPlayCoins;

    public TutorialBuy tutorial;
    public GameObject _btnBuyAll;

    /// <summary>
    /// Seconds of access granted by a coin or ad play, passed to FreePack.CalcFutureTicks.
    /// </summary>
    public int coinPurchaseSeconds = 60;
    public int AdsPurchaseSeconds = 60;

    /// <summary>
    /// Indexed by the pack's sibling index, so the order must follow the packs' order under their
    /// parent.
    /// </summary>
    public List<Sprite> _packSpt = new List<Sprite>();
    private Coroutine coinsRoutine;

    private void Awake()
    {
        // Registered in Awake, so the coin text follows coin changes even while the popup is
        // hidden.
        CoinController.registerEvent(setCoinText);
    }

    public void onShow(Packs pack)
    {
        AnalyticsController.sendEvent("Home_pack_locked_info", 
            new AParameter("pacote", pack.prodId),
            new AParameter("AdsLoaded", (AdController.canShowVideo) ? "yes" : "false"));

        this.gameObject.SetActive(true);
        this.productID = pack.prodId;
        this._selectedPack = pack;

        // Starts from one less than the pack info count and subtracts each bought pack; for
        // example, 6 infos with 2 bought gives 3 and the bundle id 3packs.
        int total = GameController.instance.listPackInfo.Count - 1;
        foreach (Packs p in HomeScreen.Instance._packs)
        {
            if (p._isBought)
            {
                total--;
            }
        }

        string prodIDAll = total + "packs";
        // If no bundle id matches, this fresh PackInfo is kept, and an empty price on it shows the
        // missing-price text.
        this.allPacksInfo = new PackInfo();
        foreach (PackInfo i in GameController.instance.listAllPacksInfo)
        {
            if (prodIDAll == i.id)
            {
                this.allPacksInfo = i;
                break;
            }
        }

        // A bundle is only offered when more than one pack remains.
        if (total <= 1)
        {
            _btnBuyAll.SetActive(false);
        }

        txtTitle.text = pack.getName.ToUpper();
        txtPriceCoins.text = pack._priceCoins.ToString();
        setCoinText();

        if (!string.IsNullOrEmpty(pack._info.priceLocalized))
        {
            txtPrice.text = pack._info.priceLocalized;
        }
        else
        {
            txtPrice.text = LanguageManager.GetWord("txt_missing_price");
        }

        if (!string.IsNullOrEmpty(this.allPacksInfo.priceLocalized))
        {
            txtPriceAll.text = this.allPacksInfo.priceLocalized;
        }
        else
        {
            txtPriceAll.text = LanguageManager.GetWord("txt_missing_price");
        }

        // The coin button is only dimmed when coins fall short; it stays clickable, and
        // onClickBuyByCoin checks the balance again.
        if (!CoinController.hasEnoughCoins(pack._priceCoins))
        {
            _btnPlayCoins.alpha = 0.6f;
        }
        else
        {
            _btnPlayCoins.alpha = 1f;
        }

        if (!AdController.canShowVideo)
        {
            btnPlayWithAds.SetActive(false);
        }
        else
        {
            btnPlayWithAds.SetActive(true);
        }

        _packImg.sprite = _packSpt[pack.transform.GetSiblingIndex()];

        tutorial.OnShow();
    }

    public void onClickBuy()
    {
        callbackSuccessParentGate();
    }

    public void onClickBuyByCoin()
    {
        if (CoinController.hasEnoughCoins(_selectedPack._priceCoins))
        {
            AnalyticsController.sendEvent("Home_pack_locked_info_play_via_coins",
                new AParameter("pacote", _selectedPack.prodId));
            CoinController.RemoveCoins(_selectedPack._priceCoins);
            // Access lasts coinPurchaseSeconds from now, 60 by default.
            _selectedPack.expire = FreePack.CalcFutureTicks(coinPurchaseSeconds);
            OnClose();
            _selectedPack.OnGoToGame(GameAccessType.Coin);
        }
    }

    private void setCoinText()
    {
        if (this.gameObject.activeSelf)
        {
            if (coinsRoutine != null)
            {
                StopCoroutine(coinsRoutine);
            }

            coinsRoutine = StartCoroutine(CoinController.animateNumber(txtCoins, 0.5f));
        }
        else
        {
            txtCoins.text = CoinController.MY_COINS.ToString();
        }
    }

    public void onClickBuyAll()
    {
        callbackSuccessParentGateAll();
    }

    public void onClickSeeAd()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info-watch_ADs");
        // The callback is stored on AdController before the ad starts, so callbackEndAd runs when
        // the video finishes.
        AdController.callbackFinishVideo = new Delegates.Simple(callbackEndAd);
        AdController.OnShowVideoAd();
    }

    private void callbackEndAd()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info_play_via_ADs", new AParameter("pacote", _selectedPack.prodId));
        _selectedPack.expire = FreePack.CalcFutureTicks(AdsPurchaseSeconds);
        OnClose();
        _selectedPack.OnGoToGame(GameAccessType.Ads);
    }

    public override void onClickBack()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info_click_back");
        OnClose();
    }

    private void callbackSuccessParentGate()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info_ask_for_buy", new AParameter("pack", _selectedPack.prodId));
        InAppHandler.onPurchase(productID, onPurchaseSuccess);
    }

    private void callbackSuccessParentGateAll()
    {
        AnalyticsController.sendEvent("Home_pack_locked_info_ask_for_buyAll", new AParameter("pack", _selectedPack.prodId));
        InAppHandler.onPurchase(allPacksInfo.id, onPurchaseSuccess);
    }

    private void onPurchaseSuccess(object id)
    {
        string str = id.ToString();
        // Removes InAppHandler._prodBaseAndroid from the returned id, leaving the short id for the
        // bundle check below.
        string strID = str.Replace(InAppHandler._prodBaseAndroid, string.Empty);

        AnalyticsController.sendEvent("Home_pack_locked_info_purchase_success", new AParameter("pack", strID));

        // Ids 2packs to 5packs are bundles and unlock every pack; any other id opens only the
        // selected pack.
        if (strID != "2packs" && strID != "3packs" && strID != "4packs" && strID != "5packs")
        {
            HomeScreen.Instance.openPacks(new List<Packs>() { _selectedPack });
        }
        else
        {
            HomeScreen.Instance.OnUnlockAllPacks();
        }

        OnClose();
    }

    /// <summary>
    /// Replaces the base OnClose: besides hiding, it reactivates the home screen if needed and
    /// refreshes its coin display.
    /// </summary>
    public override void OnClose()
    {
        this.gameObject.SetActive(false);

        if (!HomeScreen.Instance.gameObject.activeSelf) HomeScreen.Instance.gameObject.SetActive(true);

        HomeScreen.Instance.onSetCoins();
    }
}
