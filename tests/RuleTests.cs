/*
 * Tests for the thresholds and branches behind the jobs: tween timing, targeting limits, missed
 * and killing hits, the rage and oxygen cut-offs, damage sprites, a missing audio mapping and the
 * one-time K fall. Several set fields directly to land exactly on a boundary before stepping the
 * game forward.
 */
using AYellowpaper.SerializedCollections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : Play
{
    /// <summary>
    /// At 0.4 s the scale is partway, between 1.1 and 1.19, and by 0.55 s it has reached 1.2.
    /// </summary>
    [Fact]
    public void HoverScalesSmoothlyOverTransformTime()
    {
        Start(0);
        Do("enter Start", "wait 0.4");
        var start = GameObject.Find("Start").transform;
        Assert.InRange(start.localScale.x, 1.1f, 1.19f);
        Do("wait 0.15");
        Assert.Equal(1.2f, start.localScale.x, 3);
    }

    /// <summary>
    /// Squid has no outline, and NormalFish is made untargetable. After the player moves to x 1.8,
    /// SmallFish loses its outline. None of the three clicks posts a dash.
    /// </summary>
    [Fact]
    public void OnlyTargetableFishInRangeCanBeDashedAtAndOutlined()
    {
        Start(1);
        Assert.NotNull(GameObject.Find("SmallFishOutline"));
        Assert.Null(GameObject.Find("SquidOutline"));
        Do("point Squid", "lmb", "wait 0.3");

        Get<FishScript>("NormalFish")._targetable = false;
        Do("point NormalFish", "lmb", "wait 0.3");
        Assert.Null(GameObject.Find("NormalFishOutline"));

        Player.transform.position = new Vector3(1.8f, 0);
        Do("wait 0.1", "point SmallFish", "lmb", "wait 0.3");
        Assert.Null(GameObject.Find("SmallFishOutline"));
        Assert.DoesNotContain("PPlayDash", Printed);
    }

    /// <summary>
    /// A left click when a right click is asked posts the indicator and hurt events and leaves the
    /// fish at 2 health. The push toward +x is still growing half a second later. Giving no second
    /// press on SmallFish also hurts and leaves it at 1 health.
    /// </summary>
    [Fact]
    public void AWrongOrMissingButtonMissesAndPushesThePlayerBack()
    {
        Start(1);
        Do("point NormalFish", "lmb", "wait 0.2", "lmb", "wait 0.5");
        Assert.Contains("wwise PIndicatorRC on Player", Printed);
        Assert.Contains("wwise PPlayHurt on Player", Printed);
        Assert.Equal(2, Get<FishScript>("NormalFish")._fishhealth);
        var pushed = Player._rb.linearVelocity.x;
        Assert.True(pushed > 0);
        Do("wait 0.5");
        Assert.True(Player._rb.linearVelocity.x > pushed, "the push goes on over a second");

        Do("point SmallFish", "lmb", "wait 2");
        Assert.Equal(2, Printed.Split("wwise PPlayHurt").Length - 1);
        Assert.Equal(1, Get<FishScript>("SmallFish")._fishhealth);
    }

    /// <summary>
    /// The tutorial text prompts during the hit window. The killing hit plays the explosion at (3,
    /// 0, -10) and removes both the fish and the Tutorial object.
    /// </summary>
    [Fact]
    public void TheKillingHitExplodesTheFishAndEndsTheTutorial()
    {
        Start(1);
        Do("point SmallFish", "lmb", "wait 0.2");
        Assert.Equal("Press the button it shows", Get<FishScript>("SmallFish")._TutorialText.text);
        Do("lmb", "wait 1");
        Assert.Contains("particle Explode play at (3.00, 0.00, -10.00)", Printed);
        Assert.Null(GameObject.Find("SmallFish"));
        Assert.Null(GameObject.Find("Tutorial"));
    }

    /// <summary>
    /// 9.7 (1.94 × 5) stays out of rage mode and 9.75 (1.95 × 5) enters it. 5.1 stays in, and 4.99
    /// leaves and resets rage to 0.
    /// </summary>
    [Fact]
    public void RageModeStartsAt195TimesMaxAndEndsBelowMax()
    {
        Start(1);
        Player._rage = 1.94f * 5;
        Do("wait 0.02");
        Assert.False(Player._inRageMode);
        Player._rage = 1.95f * 5;
        Do("wait 0.02");
        Assert.True(Player._inRageMode);
        Player._rage = 5.1f;
        Do("wait 0.02");
        Assert.True(Player._inRageMode);
        Player._rage = 4.99f;
        Do("wait 0.02");
        Assert.False(Player._inRageMode);
        Assert.Equal(0, Player._rage);
    }

    [Fact]
    public void OxygenRimShowsTheQuarter()
    {
        Start(1);
        // Out of 20 oxygen, 0.76 gives rim sprite 0, 0.74 and 0.51 give 1, 0.49 and 0.26 give 2,
        // and 0.24 gives 3.
        foreach (var (fraction, sprite) in new[] { (0.76f, 0), (0.74f, 1), (0.51f, 1), (0.49f, 2), (0.26f, 2), (0.24f, 3) })
        {
            Player._oxygen = fraction * 20;
            Do("wait 0.02");
            Assert.Equal("OxygenRimm" + sprite, Get<Image>("OxygenRimm").sprite.name);
        }
    }

    [Fact]
    public void EachCreatureShowsItsDamageSprites()
    {
        Start(1);
        // Moves the fish into the hazard at (0, -4) and back out to (0, 8), so each call counts as
        // one separate hit.
        string HitByHazard(string name)
        {
            var fish = Get<FishScript>(name);
            fish.transform.position = new Vector3(0, -4);
            Do("wait 0.05");
            fish.transform.position = new Vector3(0, 8);
            Do("wait 0.05");
            return fish._fishrend.sprite.name;
        }
        // Turtle shows sprite 1 and then 2. Squid goes straight to sprite 2, NormalFish to 1, and
        // SmallFish is destroyed.
        Assert.Equal("turtleSprite1", HitByHazard("Turtle"));
        Assert.Equal("turtleSprite2", HitByHazard("Turtle"));
        Assert.Equal("squidSprite2", HitByHazard("Squid"));
        Assert.Equal("normalFishSprite1", HitByHazard("NormalFish"));
        HitByHazard("SmallFish");
        Assert.Null(GameObject.Find("SmallFish"));
    }

    [Fact]
    public void AnUnmappedAudioEventWarnsAndPostsNothing()
    {
        Start(0);
        // Reflection reaches the private akEvents map so that the hover event can be removed from
        // it.
        var events = (SerializedDictionary<AudioEvent, AK.Wwise.Event>)typeof(AudioManager)
            .GetField("akEvents", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AudioManager._instance);
        events.Remove(AudioEvent.MPlayHoverOverButton);
        Do("enter Shelf");
        Assert.Contains("warning MPlayHoverOverButton does not have an assigned AKEvent when tried to play", Printed);
        Assert.DoesNotContain("wwise MPlayHoverOverButton", Printed);
    }

    [Fact]
    public void TheKFallsOnlyOnce()
    {
        Start(0);
        Do("point K", "lmb", "wait 5.2");
        var k = GameObject.Find("K").transform;
        var fallen = k.position.y;
        // A second click on the fallen K leaves its height unchanged.
        Do("point K", "lmb", "wait 1");
        Assert.Equal(fallen, k.position.y);
    }
}
