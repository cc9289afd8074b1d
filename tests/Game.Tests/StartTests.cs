/*
 * A single start test checks that Home shows six packs and the 300-coin balance. It also checks
 * that the free pack opens game mode with its localized upper-case title and FreeOfDay access.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartShowsHomeWithPacksAndCoins_AndTheFreePackOpensGameMode()
    {
        Start();

        Assert.False(Active("Loading"));
        // Turning Loading on and off again must leave Home active.
        Find("Loading").SetActive(true);
        Find("Loading").SetActive(false);
        Assert.True(Active("Home"));
        Assert.Equal("300", TextOf("Home/coins/text"));
        for (int i = 1; i <= 6; i++)
        {
            Assert.True(Active("Home/Packs_Container/pack0" + i));
        }

        Press(Pack(0));

        Assert.True(Active("GameMode"));
        Assert.Equal(LanguageManager.GetWord("txt_pack_" + PackOf(0).prodId).ToUpper(), TextOf("GameMode/title"));
        Assert.Equal(GameAccessType.FreeOfDay, GameController.instance.accessType);
        Assert.Empty(Host.Errors);
    }
}
