/*
 * Tests exercise visual components one by one. Add builds each component on a new object, often
 * inactive, so its fields can be set before activation runs its enable logic. Clip registers a
 * silent ten-second clip so that sounds started during a test stay in SoundManager's list long
 * enough to be counted.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VisualTests : GameTest
{
    static T Add<T>(string name, bool active = true) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    static void Clip(string name)
    {
        // 441000 samples at 44100 Hz give ten seconds.
        SoundManager.RegisterClip(AudioClip.Create(name, 441000, 1, 44100, false));
    }

    [Fact]
    public void FreePackOfTheDay_ExpiredTime_AndTheScoreFeedbackFades()
    {
        PlayerPrefs.SetInt("tutorialGameState", 1);
        Start();
        int day = DateTime.Now.Day % 5;
        // The pack id is the day of the month mod 5, with 4 mapped to 5. Day 14 gives 5, and day
        // 13 gives 3.
        Assert.Equal(day == 4 ? 5 : day, FreePack.getDayFreePackID());
        Assert.Equal("Expired", FreePack.PrintDeltaTime(FreePack.ticks - 1));

        Press(Pack(0));
        Press("GameMode/btnEasy");
        Host.Run(2.5f);
        string word = TextOf("GameSingleEasy/word");
        // This taps the doodle whose category name, upper-cased, ends the shown word, which is the
        // answer the round asks for.
        Host.Tap(Find("GameSingleEasy").GetComponent<GameSingle>()._doodleObjs.First(d => word.EndsWith(" " + d._myCategory.localized_name[1].ToUpper())).gameObject);
        Host.Run(1.1f);
        CanvasGroup feedback = Find("GameSingleEasy/feedback").GetComponent<CanvasGroup>();
        // The feedback is fully visible 1.1 s after the tap and has faded to zero one second
        // later.
        Assert.Equal(1f, feedback.alpha);
        Host.Run(1);
        Assert.Equal(0f, feedback.alpha);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ButtonPopsGrowsClicksOrCancels_ScaleAnimAxes()
    {
        SimpleButton button = Add<SimpleButton>("btn", false);
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        button.gameObject.AddComponent<BtnTween>()._duration = 0.3f;
        button.gameObject.SetActive(true);
        Host.Press(button.gameObject);
        Host.Run(0.4f);
        button.OnPointerDown(null);
        Host.Run(0.6f);
        // Holding the pointer grows the button to 1.1 without a click. Release fires one click.
        Assert.True(clicks == 0 && Mathf.Abs(button.transform.localScale.x - 1.1f) < 0.001f);
        button.OnPointerUp(null);
        Assert.True(clicks == 1);
        button.OnPointerDown(null);
        // Leaving the button before release cancels the click, and the scale returns to 1 within
        // 0.3 s.
        button.OnPointerExit(null);
        button.OnPointerUp(null);
        Host.Run(0.3f);
        Assert.True(clicks == 1 && button.transform.localScale == Vector3.one);

        Vector3 size = new Vector3(2, 3, 1);
        GameObject[] o = { new GameObject("@x"), null, new GameObject("@y"), new GameObject("xy") };
        Func<int, Vector3> s = i => o[i].transform.localScale;
        Array.ForEach(new[] { 0, 2, 3 }, i => o[i].transform.localScale = size);
        OnEnableScaleAnim anim = Add<OnEnableScaleAnim>("anim", false);
        anim.objToAnimate = o;
        anim.duration = 0.5f;
        anim.inbetweenDelay = 0.6f;
        anim.gameObject.SetActive(true);
        // Enabling collapses axes by name: "@x" zeroes only x, "@y" only y, and other names both.
        // The null entry is skipped without error.
        Assert.True(s(0) == new Vector3(0, 3, 1) && s(2) == new Vector3(2, 0, 1) && s(3) == new Vector3(0, 0, 1));
        Host.Run(0.6f);
        // With a 0.5 s duration the first object is whole by 0.6 s, while the delay keeps the next
        // one still small.
        Assert.True(s(0) == size && s(2).y < 0.5f);
        Host.Run(1.5f);
        Assert.True(s(2) == size && s(3) == size);
    }

    [Fact]
    public void ParticlesKeepTheirCount_CoinsReachTarget()
    {
        Clip("FS_Moeda_Grande_Contador");
        SpriteParticle party = Add<SpriteParticle>("party");
        party._qttParticles = 4;
        var seen = new System.Collections.Generic.HashSet<GameObject>();
        for (int i = 0; i < 90; i++)
        {
            Host.Frame();
            // SpriteParticle keeps between one and four children alive at once. At least nine
            // distinct objects over 90 frames show that particles are replaced with new ones.
            Assert.InRange(party.transform.childCount, 1, 4);
            seen.UnionWith(party._currParticles);
        }
        Assert.InRange(seen.Count, 9, 99);

        SpriteParticleTarget coins = Add<SpriteParticleTarget>("coins", false);
        coins._qttParticles = 3;
        coins.target = new GameObject("target").transform;
        coins.target.position = new Vector3(3, 3, 0);
        coins.gameObject.SetActive(true);
        Host.Run(0.2f);
        Assert.Equal(3, coins.transform.childCount);
        Host.Run(2);
        // All three target particles are gone after 2.2 s. Each played the coin sound once, and
        // the ten-second clip keeps all three in the list to be counted.
        Assert.Equal(0, coins.transform.childCount + coins._currParticles.Count);
        Assert.Equal(3, SoundManager.sounds.Count(x => x.name == "FS_Moeda_Grande_Contador"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CountersEndOnTheirNumbers()
    {
        Text[] t = Enumerable.Range(0, 4).Select(i => Add<Text>("t" + i)).ToArray();
        MonoBehaviour run = t[0].gameObject.AddComponent<DummyMono>();
        ScoreManager.currScore = 200;
        run.StartCoroutine(ScoreManager.onAddScore(50, t[0]));
        run.StartCoroutine(ScoreManager.onAddNumericScore(75, t[1], 1, "00"));
        run.StartCoroutine(ScoreManager.onAddNumericScore(30, 75, t[2], 1));
        run.StartCoroutine(ScoreManager.onRandomNumericScore(0, 500, 321, t[3], 1));
        Host.Run(1.2f);
        // Each counter ends on its number. The plain and two-number forms pad to four digits, so
        // 200 + 50 gives "0250" and 30 + 75 gives "0105".
        Assert.Equal(new[] { "0250", "75", "0105", "321" }, t.Select(x => x.text));
        ScoreManager.onRemoveScore(300, t[0]);
        // Removing 300 from 250 shows "0000", not a negative count.
        Assert.Equal("0000", t[0].text);
    }

    [Fact]
    public void BackgroundColours_BatTransitionProgress()
    {
        Add<Camera>("cam");
        Color black = new Color(0, 0, 0);
        BackgroundColor bg = Add<BackgroundColor>("bg", false);
        bg.useColorB = true;
        bg.color = Color.red;
        bg.colorB = black;
        bg.gameObject.SetActive(true);
        GameObject back = Host.Find("BackgroundColor");
        Mesh mesh = back.GetComponent<MeshFilter>().mesh;
        // With a second colour the background mesh carries 25 colours. It drops to 4 once
        // useColorB is off.
        Assert.True(mesh.colors.Length == 25);
        bg.SetColor(Color.white);
        Host.Run(0.5f);
        // SetColor fades over about a second, so halfway from red to white green is near 0.5,
        // while colorB stays black.
        Assert.True(bg.colorB == black && bg.color.g > 0.4f && bg.color.g < 0.6f);
        Host.Run(0.6f);
        Assert.Equal(Color.white, bg.color);
        bg.SetColor(black, Color.red, true);
        bg.useColorB = false;
        Host.Frame();
        Assert.True(bg.colorB == Color.red && mesh.colors.Length == 4 && mesh.colors.All(c => c == black));
        bg.gameObject.SetActive(false);
        Host.Frame();
        // Disabling the component hides the background object it created.
        Assert.False(back.activeSelf);

        BatTransition bat = Add<BatTransition>("bat", false);
        bat.canvas = (RectTransform)Add<Image>("canvas").transform;
        bat.canvas.sizeDelta = new Vector2(720, 1280);
        bat.colorImage = Add<Image>("color");
        bat.batMaterial = new Material(null);
        bat.position = (RectTransform)new GameObject("centre").transform;
        bat.animationSpeed = 2;
        bat.gameObject.SetActive(true);
        bat.Animate(true);
        Host.Run(0.2f);
        // At speed 2, progress moves 2 per second: 0.4 after 0.2 s, held at 1 by 0.6 s.
        Assert.True(Math.Abs(bat.progress - 0.4f) < 0.01f && bat.colorImage.gameObject.activeSelf);
        Host.Run(0.4f);
        Assert.Equal(1f, bat.progress);
        bat.colorImage.transform.position = new Vector3(36, 0, 0);
        bat.SetTarget(bat.colorImage.transform);
        bat.Animate(false);
        Host.Frame();
        Assert.Equal(-0.1f, bat.batMaterial.GetFloat("_OffsetX"), 4);
        Host.Run(0.6f);
        // Running back out at the same speed returns progress to 0 and hides the colour image
        // within 0.6 s.
        Assert.False(bat.progress > 0 || bat.colorImage.gameObject.activeSelf);
    }
}
