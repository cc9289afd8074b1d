/*
 * Tests check localized word lookup and language switching, plus NightTween's delay, easing,
 * single finish callback and stop on destroy.
 */
using UnityEngine;
using Xunit;

public class TweenAndLanguageTests : GameTest
{
    [Fact]
    public void WordsInEachLanguage_AndSetLanguage()
    {
        Start();
        // Index 5 looks up a single word without changing the current language. SetLanguage(4)
        // then switches it to "de".
        Assert.Equal("Scaduto", LanguageManager.GetWord(5, "txt_time_expired"));
        LanguageManager.SetLanguage(4);
        Assert.Equal("de", LanguageManager.currentLanguage);
        Assert.Equal("Abgelaufen", LanguageManager.GetWord("txt_time_expired"));
    }

    [Fact]
    public void TweenHoldsItsDelay_ReachesItsEnd_FinishesOnce_AndStopsWhenDestroyed()
    {
        GameObject target = new GameObject("target");
        int finished = 0;
        NightTween.Create(target, 1, NightTweenParams.New.Delay(0.5f)
            .Property(NTPropType.transformLocalPosition, new Vector3(10, 0, 0))
            .Ease(NightTween.EaseType.CubicEaseOut)
            .OnFinish(() => finished++));
        Host.Run(0.4f);
        Assert.Equal(0f, target.transform.localPosition.x);
        target.transform.localPosition = new Vector3(4, 0, 0);
        Host.Run(0.6f);
        // The tween starts from wherever the target is when the delay ends, not from where it was
        // at creation. At 0.5 s into the one-second move, cubic ease-out gives 1 - 0.5³ = 0.875,
        // so 4 + 6 × 0.875 = 9.25.
        Assert.InRange(target.transform.localPosition.x, 9f, 9.5f);
        Host.Run(0.6f);
        Assert.Equal(10f, target.transform.localPosition.x);
        Host.Run(1);
        Assert.Equal(1, finished);

        GameObject tween = NightTween.Create(target, 1, NightTweenParams.New.Property(NTPropType.transformLocalPosition, Vector3.zero).OnFinish(() => finished++));
        Host.Run(0.3f);
        // Destroying the object that Create returned freezes the target where it is and skips
        // OnFinish.
        Object.Destroy(tween);
        Host.Frame();
        float x = target.transform.localPosition.x;
        Host.Run(1);
        Assert.Equal(x, target.transform.localPosition.x);
        Assert.Equal(1, finished);
        Assert.Empty(Host.Errors);
    }
}
