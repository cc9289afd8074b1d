/*
 * Checks the home screen: the buttons that open other screens, the mute switch, the pack locks
 * that follow from saved purchases and expiry times, and the Mix mode where packs are picked.
 * Saved state is written to PlayerPrefs and made live by Restart, which keeps the saves. Home
 * waits half a second and checks that the home screen is back after another screen closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    static void Home()
    {
        Host.Run(0.5f);
        Assert.True(Active("Home"));
    }

    [Fact]
    public void Home_LockedPackOpensBuy_ButtonsWork_QuitEnds()
    {
        Start();
        Assert.Equal("300", TextOf("Home/coins/text"));

        // Pack(1) is the pack after the day's free pack and is locked on a fresh start, so it
        // opens the buy popup instead of the game mode screen.
        Press(Pack(1));
        Assert.True(Active("PopupBuy"));
        Assert.False(Active("Home"));
        Press("PopupBuy/back");
        Home();

        Press("Home/info");
        Assert.True(Active("Options"));
        Press("Options/back");
        Home();

        Press("Home/btnMute");
        Assert.True(GameController.IS_MUTE);
        Assert.False(Active("Home/btnMute/on"));
        Assert.True(Active("Home/btnMute/off"));
        // The music volume reaches 0 within a second of muting.
        Host.Run(1);
        Assert.Equal(0f, Host.Find("BGM").GetComponent<BGM>().homeSource.volume);
        Press("Home/btnMute");
        Assert.False(GameController.IS_MUTE);

        // Printed captures the console, which is where the leaderboard and more-apps output
        // appears.
        Assert.Contains("Leaderboards:", Printed("Home/leaderboard"));
        Assert.Contains("more-apps", Printed("Home/moreGames"));

        Press("Home/quit");
        Assert.True(Host.HasQuit);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PackLocks_Bought_FreeToday_TimeLeft_Expired_AndCoinsKept()
    {
        Start();
        // A value of 1 under the product id marks a pack as bought. An _expDate of future ticks
        // gives a pack time left, here 600 seconds, and a past one makes it expired.
        PlayerPrefs.SetInt(PackOf(1).prodId, 1);
        PlayerPrefs.SetString(PackOf(2).prodId + "_expDate", FreePack.CalcFutureTicks(600).ToString());
        PlayerPrefs.SetString(PackOf(3).prodId + "_expDate", FreePack.CalcFutureTicks(-5).ToString());
        CoinController.AddCoins(25);
        Restart();

        // The 25 added coins survive the restart: 300 + 25 = 325.
        Assert.Equal("325", TextOf("Home/coins/text"));
        // n: 0 free today, 1 bought, 2 time left, 3 expired, 4 never opened
        bool[] locked = { false, false, false, true, true };
        bool[] timer = { true, false, true, false, false };
        for (int n = 0; n < 5; n++)
        {
            Assert.Equal(locked[n], PackOf(n)._isLocked);
            Assert.Equal(locked[n], Active(Pack(n) + "/lock"));
            Assert.Equal(!locked[n], Active(Pack(n) + "/unlock"));
            Assert.Equal(timer[n], Active(Pack(n) + "/timer"));
            Assert.Equal(n == 0, Active(Pack(n) + "/free"));
        }
        // The free pack's timer ends in seconds, and 600 seconds left shows as 9 or 10 minutes
        // depending on the time passed.
        Assert.Matches("[0-9]+s$", TextOf(Pack(0) + "/timer/time"));
        Assert.Matches("^(9|10)m [0-9]+s$", TextOf(Pack(2) + "/timer/time"));

        Press(Pack(1));
        Assert.True(Active("GameMode"));
        // A bought pack opens as Purchased with no timer, while a pack with time left opens as
        // Coin with its timer showing.
        Assert.Equal(GameAccessType.Purchased, GameController.instance.accessType);
        Assert.False(Active("GameMode/timer"));
        Press("GameMode/back");
        Home();

        Press(Pack(2));
        Assert.Equal(GameAccessType.Coin, GameController.instance.accessType);
        Assert.True(Active("GameMode/timer"));
        // its time runs out while the game mode screen is open: back home, it is locked again
        PackOf(2).expire = FreePack.CalcFutureTicks(-1);
        Press("GameMode/back");
        Home();
        Assert.True(PackOf(2)._isLocked);
        Assert.True(Active(Pack(2) + "/lock"));

        Press(Pack(3));
        Assert.True(Active("PopupBuy"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Mix_TogglesUnlockedOnly_NoneWaits_ChoiceRemembered_OpensMix_CancelRestores()
    {
        Start();
        PlayerPrefs.SetInt(PackOf(1).prodId, 1);
        Restart();
        Host.Run(0.5f);

        Press("Home/btnMix");
        Host.Run(1);
        // During Mix choosing, locked Pack(3) shrinks to zero scale and has no toggle, while
        // unlocked packs start toggled on.
        Assert.Equal(0f, Find(Pack(3)).transform.localScale.x);
        Assert.False(Active(Pack(3) + "/Toggle"));
        Assert.True(Find(Pack(0) + "/Toggle").GetComponent<Toggle>().isOn);
        Assert.True(Find(Pack(1) + "/Toggle").GetComponent<Toggle>().isOn);

        Press(Pack(0) + "/Toggle");
        Press(Pack(1) + "/Toggle");
        // With every unlocked pack toggled off, Mix does nothing and stays on the home screen. The
        // off choice is saved under the pack name plus "_toggle".
        Press("Home/btnMix");
        Assert.True(Active("Home"));
        Assert.False(Active("GameMode"));
        Assert.Equal(0, PlayerPrefs.GetInt(Find(Pack(0)).name + "_toggle", 1));

        // Cancel restores the locked packs' scale and hides the toggles.
        Press("Home/btnMixCancel");
        Host.Run(1);
        Assert.Equal(1f, Find(Pack(3)).transform.localScale.x);
        Assert.False(Active(Pack(0) + "/Toggle"));

        Press("Home/btnMix");
        Host.Run(1);
        // The saved choice keeps Pack(0) off when choosing opens again.
        Assert.False(Find(Pack(0) + "/Toggle").GetComponent<Toggle>().isOn);
        Press(Pack(1) + "/Toggle");
        Press("Home/btnMix");
        Assert.True(Active("GameMode"));
        Assert.Equal("MIX", TextOf("GameMode/title"));
        Assert.Equal(GameAccessType.Mix, GameController.instance.accessType);
        // A Mix of Pack(1) alone still opens with accessType Mix and SELECTED_PACK set to ALL.
        Assert.Equal(gamePacks.ALL, GameMode.SELECTED_PACK);

        Press("GameMode/back");
        Host.Run(1);
        Assert.Equal(1f, Find(Pack(3)).transform.localScale.x);
        Assert.False(Active(Pack(1) + "/Toggle"));
        Assert.Equal("mix_off", Find("Home/btnMix").GetComponent<Image>().sprite.name);

        // a chosen pack whose time runs out leaves the Mix
        PackOf(2).expire = FreePack.CalcFutureTicks(600);
        Restart();
        Press("Home/btnMix");
        Host.Run(1);
        Press("Home/btnMix");
        // Pack(2), which is on in the Mix, runs out while the game mode screen is open; on the
        // next choosing its toggle is off.
        PackOf(2).expire = FreePack.CalcFutureTicks(-1);
        Press("GameMode/back");
        Host.Run(1);
        Press("Home/btnMix");
        Assert.False(Find(Pack(2) + "/Toggle").GetComponent<Toggle>().isOn);
        Assert.Empty(Host.Errors);
    }
}
