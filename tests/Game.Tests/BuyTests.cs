/*
 * Drives the buy popup through simulated presses and frames and checks screens, PlayerPrefs and
 * pack state: an ad or enough coins opens a pack for a time, a declined purchase changes nothing,
 * a paid one marks packs bought and plays their opening, and restore marks packs bought.
 * StartWithBought writes each given pack's product id as bought between Start and Restart, and Pay
 * completes a purchase by calling InAppHandler.Instance.ProcessPurchase itself. Every test ends by
 * requiring Host.Errors to be empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class BuyTests : GameTest
{
    static void StartWithBought(params int[] bought)
    {
        // The prefs are written after Start and before Restart, so the restarted game begins with
        // these packs bought; the 0.5 s run then passes its first frames.
        Start();
        foreach (int n in bought)
        {
            PlayerPrefs.SetInt(PackOf(n).prodId, 1);
        }
        Restart();
        Host.Run(0.5f);
    }

    /// <summary>A paying store: the purchase the stand-in declined goes through.</summary>
    static void Pay(string id)
    {
        // Looks the product up by definition id in InAppHandler._listPackInfos; one Host.Frame
        // afterwards lets the screens respond before the caller asserts.
        InAppHandler.Instance.ProcessPurchase(new PurchaseEventArgs(InAppHandler._listPackInfos.Find(p => p.definition.id == id)));
        Host.Frame();
    }

    [Fact]
    public void BuyPopup_ShowsPack_AdOpensItForAWhile_TutorialOnce_BackHome()
    {
        StartWithBought();
        Press(Pack(1));
        Assert.True(Active("PopupBuy"));
        Assert.Equal(PackOf(1).getName.ToUpper(), TextOf("PopupBuy/title"));
        // Pack 1 costs 200 coins in this test, the price the coin check further down depends on.
        Assert.Equal("200", TextOf("PopupBuy/btnCoins/price"));
        // The buy button is expected to show the localised missing-price word, not a number.
        Assert.Equal(LanguageManager.GetWord("txt_missing_price"), TextOf("PopupBuy/btnBuy/price"));
        Assert.True(Active("PopupBuy/btnBuyAll"));
        Assert.True(Active("PopupBuy/btnAds"));
        Assert.True(Active("PopupBuy/tutorial"));
        Assert.Equal(1f, Find("PopupBuy/btnCoins").GetComponent<CanvasGroup>().alpha);
        // The coin count is read only after this further 0.6 s; 300 is the starting balance these
        // tests expect, and the Home check below finds it unchanged because the ad costs nothing.
        Host.Run(0.6f);
        Assert.Equal("300", TextOf("PopupBuy/coins"));

        Press("PopupBuy/btnAds");
        Assert.False(Active("PopupBuy"));
        Assert.True(Active("GameMode"));
        Assert.Equal(GameAccessType.Ads, GameController.instance.accessType);
        Assert.True(Active("GameMode/timer"));
        // The timer must read digits followed by "s", e.g. "59s".
        Assert.Matches("^[0-9]+s$", TextOf("GameMode/timer/time"));
        Press("GameMode/back");
        Host.Run(0.5f);
        Assert.False(PackOf(1)._isLocked);

        // The tutorial was shown for pack 1, so it must be hidden on the second popup.
        Press(Pack(2));
        Assert.False(Active("PopupBuy/tutorial"));
        Press("PopupBuy/back");
        Assert.True(Active("Home"));
        Host.Run(0.6f);
        Assert.Equal("300", TextOf("Home/coins/text"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Coins_EnoughOpensPackForAWhile_TooFewDoNothing()
    {
        StartWithBought();
        Press(Pack(1));
        Press("PopupBuy/btnCoins");
        Assert.True(Active("GameMode"));
        Assert.Equal(PackOf(1).getName.ToUpper(), TextOf("GameMode/title"));
        Assert.Equal(GameAccessType.Coin, GameController.instance.accessType);
        Assert.Equal("100", TextOf("GameMode/coins"));
        Assert.Matches("^[0-9]+s$", TextOf("GameMode/timer/time"));
        // 300 coins less the price of 200 leaves 100, both on screen and in "totalCoins".
        Assert.Equal(100, PlayerPrefs.GetInt("totalCoins", 0));
        Press("GameMode/back");
        Host.Run(0.5f);
        Assert.False(PackOf(1)._isLocked);
        Assert.True(Active(Pack(1) + "/timer"));

        Press(Pack(2));
        // With 100 coins against a 200 price the coin button is dimmed to 0.6, and pressing it
        // leaves the popup open, the coins at 100 and pack 2 locked.
        Assert.Equal(0.6f, Find("PopupBuy/btnCoins").GetComponent<CanvasGroup>().alpha);
        Press("PopupBuy/btnCoins");
        Assert.True(Active("PopupBuy"));
        Assert.False(Active("GameMode"));
        Assert.Equal(100, CoinController.MY_COINS);
        Assert.True(PackOf(2)._isLocked);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Buy_UnpaidUnlocksNothing_PaidOpensThePackWithItsAnimation()
    {
        StartWithBought();
        string id = PackOf(1).prodId;
        Press(Pack(1));
        Press("PopupBuy/btnBuy");
        // Without Pay the store declines, so nothing is written under the product id or
        // "hasBuyAnything".
        Host.Run(0.2f);
        Assert.True(Active("PopupBuy"));
        Assert.Equal(0, PlayerPrefs.GetInt(id, 0));
        Assert.Equal(0, PlayerPrefs.GetInt("hasBuyAnything", 0));

        Pay(id);
        Assert.False(Active("PopupBuy"));
        Assert.True(Active("Home"));
        Assert.True(Active("OpenPacks"));
        Assert.Equal(PackOf(1).getName.ToUpper(), TextOf("OpenPacks/title"));
        Assert.Equal(1, PlayerPrefs.GetInt(id, 0));
        Assert.Equal(1, PlayerPrefs.GetInt("hasBuyAnything", 0));
        Assert.True(PackOf(1)._isBought);
        Assert.False(Active(Pack(1) + "/lock"));

        // The open-pack screen is still up after 2 s and closes only after "OpenPacks/pack" is
        // pressed and another 2 s pass.
        Host.Run(2);
        Assert.True(Active("OpenPacks"));
        Press("OpenPacks/pack");
        Host.Run(2);
        Assert.False(Active("OpenPacks"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BuyAll_PaidBundleOpensEveryUnboughtPack()
    {
        // Packs 1, 2 and 3 start bought, so the bundle must open exactly the other three, 0, 4 and
        // 5, one per loop pass.
        StartWithBought(1, 2, 3);
        Press(Pack(4));
        Press("PopupBuy/btnBuyAll");
        Pay("2packs");
        List<string> opened = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Active("OpenPacks"));
            opened.Add(TextOf("OpenPacks/title"));
            Press("OpenPacks/pack");
            Host.Run(1.6f);
        }
        Assert.False(Active("OpenPacks"));
        foreach (int n in new[] { 0, 4, 5 })
        {
            Assert.Contains(PackOf(n).getName.ToUpper(), opened);
            Assert.True(PackOf(n)._isBought);
            Assert.Equal(1, PlayerPrefs.GetInt(PackOf(n).prodId, 0));
        }
        // The bundle also sets "allPacks" to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("allPacks", 0));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Restore_MarksTheRestoredPackBought_ABundleEveryPack()
    {
        StartWithBought();
        Press("Home/info");
        Press("Options/btnRestore");
        // After the restore button, paying for pack 1's id marks only that pack, not pack 2.
        Pay(PackOf(1).prodId);
        Assert.Equal(1, PlayerPrefs.GetInt(PackOf(1).prodId, 0));
        Assert.Equal(0, PlayerPrefs.GetInt(PackOf(2).prodId, 0));
        Assert.Equal(1, PlayerPrefs.GetInt("hasBuyAnything", 0));
        Press("Options/back");
        Assert.True(PackOf(1)._isBought);
        Assert.False(PackOf(1)._isLocked);

        // Restoring the "3packs" bundle must mark all six packs, 0 to 5, as bought.
        GameController.instance.restoreSucess("3packs");
        for (int n = 0; n < 6; n++)
        {
            Assert.Equal(1, PlayerPrefs.GetInt(PackOf(n).prodId, 0));
        }
        Assert.Empty(Host.Errors);
    }
}
