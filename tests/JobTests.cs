/*
 * End-to-end tests that load the menu scene (0) or the game scene (1) with Start, drive it through
 * Play's text commands, and check object state, the time scale, the active scene and the captured
 * log. Several tests call Start again partway through to try a second path. Waits are in game
 * seconds and are set to land just after a timed step, so changing a duration in the scripts means
 * moving the matching wait. Wwise calls appear as "wwise <event> on <object>" log lines, and RTPC
 * values are read back from the stub's static dictionary.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test for each job the scripts offer, from the menu into the game.</summary>
public class JobTests : Play
{
    /// <summary>
    /// A pointer at (100, 810) puts the glove mover at y 2.5 and its shadow at y 0.25. The K drops
    /// below y 0 within 2 s, and by 5.1 s it has stopped with gravity off, shown by its height
    /// staying the same one second later.
    /// </summary>
    [Fact]
    public void GlovesFollowThePointerAndTheKFallsForFiveSeconds()
    {
        Start(0);
        Do("mouse 100 810");
        Assert.Equal(2.5f, Get<Transform>("GloveMover").position.y, 3);
        Assert.Equal(0.25f, Get<Transform>("Shadow").position.y, 3);

        Do("point K", "lmb", "wait 2");
        var k = Get<Rigidbody2D>("K");
        Assert.True(k.transform.position.y < 0);
        Do("wait 3.1");
        var stopped = k.transform.position.y;
        Do("wait 1");
        Assert.Equal(stopped, k.transform.position.y);
        Assert.Equal(0, k.gravityScale);
    }

    /// <summary>
    /// Each stage waits 0.6 s so the scale tween can finish. Hovering gives scale 1.2 and the
    /// selected sprite, leaving gives 1 and the unselected sprite, and pressing gives 0.9.
    /// </summary>
    [Fact]
    public void MenuButtonsHoverLeaveAndPress()
    {
        Start(0);
        Do("enter Shelf", "wait 0.6");
        var shelf = Get<ButtonHover>("Shelf");
        Assert.Contains("wwise MPlayHoverOverButton on Shelf", Printed);
        Assert.Equal("ShelfSelected", shelf._image.sprite.name);
        Assert.Equal(1.2f, shelf.transform.localScale.x, 3);

        Do("exit Shelf", "wait 0.6");
        Assert.Contains("wwise MPlayHoverOffButton on Shelf", Printed);
        Assert.Equal("ShelfUnselected", shelf._image.sprite.name);
        Assert.Equal(1f, shelf.transform.localScale.x, 3);

        Do("click Shelf", "wait 0.6");
        Assert.Contains("wwise MPlayPressButton on Shelf", Printed);
        Assert.Equal(0.9f, shelf.transform.localScale.x, 3);
    }

    /// <summary>
    /// At 0.2 s the left glove and the particle are at (0, 1, 0). At 2.2 s the voice-over and the
    /// video have started. At 29.2 s the black screen is showing but the menu is still active, and
    /// by 30.2 s the game scene is loaded.
    /// </summary>
    [Fact]
    public void StartPlaysTheSequenceThenLoadsTheGame()
    {
        Start(0);
        Do("click Start", "wait 0.2");
        Assert.Equal(new Vector3(0, 1, 0).ToString(), Get<Transform>("LeftGlove").position.ToString());
        Assert.Contains("particle StartParticle play at (0.00, 1.00, 0.00)", Printed);
        Assert.Contains("wwise MPlayPressStartGame on MenuManager", Printed);
        Do("wait 2");
        Assert.Contains("wwise PlayVoiceOver on MenuManager", Printed);
        Assert.Contains("video StartSequence play StartClip", Printed);
        Do("wait 27");
        Assert.NotNull(GameObject.Find("BlackScreen"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Do("wait 1");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);

        // A menu without a black screen still loads the game.
        Start(0);
        Scenes.Set(MenuManager._instance, "blackScreen", null);
        // 31 s covers the whole 30.2 s sequence.
        Do("click Start", "wait 31");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Fish moves the right glove to (0, -1, 0) and removes the Fish object. Even after 31 s, which
    /// is longer than the Start sequence, the menu stays loaded.
    /// </summary>
    [Fact]
    public void FishButtonPopsWithoutLoading()
    {
        Start(0);
        Do("click Fish", "wait 0.2");
        Assert.Equal(new Vector3(0, -1, 0).ToString(), Get<Transform>("RightGlove").position.ToString());
        Assert.Contains("particle StartParticle play at (0.00, -1.00, 0.00)", Printed);
        Assert.Null(GameObject.Find("Fish"));
        Do("wait 31");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Credits loads without any video log line, and Back returns to the menu. ButtonGame, started
    /// directly with a scene name, puts the left glove at (4, 2, 0) by 0.2 s, shows the black
    /// screen by 1.5 s and loads Credits by 3 s.
    /// </summary>
    [Fact]
    public void SceneButtonsLoadTheirScenesOrQuit()
    {
        Start(0);
        Do("click Credits", "wait 2");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("video", Printed);
        Do("click Back", "wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        var menu = Object.FindAnyObjectByType<MenuManager>();
        menu.StartCoroutine(menu.ButtonGame(GameObject.Find("Shelf").transform, true, "Credits"));
        Do("wait 0.2");
        Assert.Equal(new Vector3(4, 2, 0).ToString(), Get<Transform>("LeftGlove").position.ToString());
        Do("wait 1.3");
        Assert.NotNull(GameObject.Find("BlackScreen"));
        Do("wait 1.5");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);

        Start(0);
        Do("click Quit");
        Assert.True(Engine.quit);
    }

    /// <summary>
    /// While paused, both position and oxygen hold still for a second. Resume gives time scale 1
    /// and more than 2 units of movement in half a second. Leaving through Menu must also leave
    /// time scale at 1.
    /// </summary>
    [Fact]
    public void EscapePausesAndResumesAndTheMenuLeavesAtNormalSpeed()
    {
        Start(1);
        Do("move 1 0", "wait 0.5", "key Escape");
        Assert.Contains("animator PauseMenu trigger PauseTrigger", Printed);
        var x = Player.transform.position.x;
        var oxygen = Player._oxygen;
        Do("wait 1");
        Assert.Equal(x, Player.transform.position.x, 2);
        Assert.Equal(oxygen, Player._oxygen, 2);

        Do("click Resume", "wait 0.5");
        Assert.True(Player.transform.position.x > x + 2);
        Assert.Equal(1, Time.timeScale);

        Do("key Escape", "click Menu", "wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);

        Start(1);
        Do("key Escape", "click Quit");
        Assert.True(Engine.quit);
    }

    /// <summary>
    /// The velocity bound works out to 12, that is 10 plus 100 × 0.02. Moving right leaves the
    /// sprite unflipped, and moving left flips it.
    /// </summary>
    [Fact]
    public void SwimmingIsCappedAndFacesTheWayItMoves()
    {
        Start(1);
        Do("move 1 1", "wait 1");
        Assert.Equal(1f, AK.Wwise.RTPC.values[(Player.gameObject, "Movespeed")], 3);
        Assert.True(Player._rb.linearVelocity.magnitude <= 10 + 100 * 0.02f);
        Assert.False(Player._spriteRend.flipX);
        Do("move -1 0", "wait 1");
        Assert.True(Player._spriteRend.flipX);
    }

    /// <summary>
    /// One second drains 0.75 oxygen from 20. The bar fills to oxygen / 20, and the Health RTPC is
    /// oxygen × 5, so full oxygen maps to 100.
    /// </summary>
    [Fact]
    public void OxygenRunsDownAndAtZeroTheSceneReloads()
    {
        Start(1);
        Do("wait 1");
        Assert.Equal(20 - 0.75f, Player._oxygen, 1);
        Assert.Equal(Player._oxygen / 20, Get<UnityEngine.UI.Image>("OxygenBar").fillAmount, 1);
        Assert.Equal(Player._oxygen * 5, AK.Wwise.RTPC.values[(Player.gameObject, "Health")], 1);

        // From 0.01 oxygen, 0.1 s is enough to run out, stop breathing and reload. Split yields
        // one more piece than there are matches, so this checks for exactly two logged loads, with
        // oxygen back at 20.
        Player._oxygen = 0.01f;
        Do("wait 0.1");
        Assert.Contains("wwise PStopBreathing on Player", Printed);
        Assert.Equal(2, Printed.Split("scene load GameScene").Length - 1);
        Assert.Equal(20, Player._oxygen, 0);
    }

    /// <summary>
    /// Oxygen starts at 10 so that the gain from the hit shows. Within 0.2 s the game runs at time
    /// scale 0.2 and the fish asks for a right click. The right click leaves the fish at 1 health,
    /// adds 2.5 rage, scares the fish and hands the camera back to the player.
    /// </summary>
    [Fact]
    public void AttackWithTheAskedButtonHitsTheFish()
    {
        Start(1);
        Player._oxygen = 10;
        Do("point NormalFish", "lmb");
        var fish = Get<FishScript>("NormalFish");
        Assert.Contains("wwise PPlayDash on Player", Printed);
        Assert.Equal("DiverPunch", Player._spriteRend.sprite.name);
        Assert.Same(fish.transform, Player._cinemachineCamera.Target.TrackingTarget);
        Do("wait 0.2");
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(fish._mouseUIRenderer.enabled);
        Assert.Equal("RightClick", fish._mouseUIRenderer.sprite.name);

        Do("rmb", "wait 1");
        Assert.Equal(1, fish._fishhealth);
        Assert.Equal("normalFishSprite1", fish._fishrend.sprite.name);
        Assert.True(Player._oxygen > 10);
        Assert.Equal(2.5f, Player._rage);
        Assert.True(fish._isScared);
        Assert.Same(Player.transform, Player._cinemachineCamera.Target.TrackingTarget);
    }

    /// <summary>
    /// The dash toward Turtle passes through SmallFish, which is destroyed, and Turtle ends at 4
    /// health.
    /// </summary>
    [Fact]
    public void DashingThroughAFishHurtsIt()
    {
        Start(1);
        Do("point Turtle", "lmb", "wait 1");
        Assert.Contains("wwise PPlayAttack on SmallFish", Printed);
        Assert.Null(GameObject.Find("SmallFish"));
        Assert.Equal(4, Get<FishScript>("Turtle")._fishhealth);
    }

    /// <summary>
    /// Rage 10 starts rage mode, and after a second the rage bar scale is down to 0.5. In rage mode
    /// a single left click destroys the small fish and takes the normal fish to 1 health. Four more
    /// seconds end rage mode with rage at 0.
    /// </summary>
    [Fact]
    public void RageModeHitsWithoutAClickAndDrains()
    {
        Start(1);
        Player._rage = 10;
        Do("wait 1");
        Assert.True(Player._inRageMode);
        Assert.True(Player._eye1.enabled);
        Assert.Equal(0.5f, Player._rageBackground.localScale.x, 2);

        Do("point SmallFish", "lmb", "wait 1");
        Assert.Null(GameObject.Find("SmallFish"));
        Player.transform.position = new Vector3(0, 0);
        Do("wait 0.1", "point NormalFish", "lmb", "wait 1");
        Assert.Equal(1, Get<FishScript>("NormalFish")._fishhealth);
        Do("wait 4");
        Assert.False(Player._inRageMode);
        Assert.Equal(0, Player._rage);
    }

    /// <summary>
    /// After a second the left fish is past x -4.1 and unflipped, and the right fish is past 6.1
    /// and flipped. The left fish's y stays exactly 2, so the fish flee along x only.
    /// </summary>
    [Fact]
    public void ScaredFishSwimAwayAlongX()
    {
        Start(1);
        var left = Get<FishScript>("NormalFish");
        var right = Get<FishScript>("Turtle");
        left._isScared = right._isScared = true;
        Do("wait 1");
        Assert.True(left.transform.position.x < -4.1f);
        Assert.False(left._fishrend.flipX);
        Assert.True(right.transform.position.x > 6.1f);
        Assert.True(right._fishrend.flipX);
        Assert.Equal(2, left.transform.position.y);
    }

    /// <summary>
    /// Standing at (0, -4) costs 2 oxygen within 0.1 s, and a turtle there drops to 3 health. At
    /// (-8, -4) the player reaches the exit and the menu loads.
    /// </summary>
    [Fact]
    public void HazardsHurtAndTheExitLeads()
    {
        Start(1);
        Player.transform.position = new Vector3(0, -4);
        Do("wait 0.1");
        Assert.Equal(18, Player._oxygen, 0);

        var turtle = Get<FishScript>("Turtle");
        turtle.transform.position = new Vector3(1, -4);
        Do("wait 0.1");
        Assert.Equal(3, turtle._fishhealth);

        Player.transform.position = new Vector3(-8, -4);
        Do("wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// With the player at x 10 the three layers sit 20 apart at -15, 5 and 25. At x 80 they have
    /// wrapped to 60, 80 and 100.
    /// </summary>
    [Fact]
    public void ParallaxFollowsThePlayerAndWraps()
    {
        Start(1);
        string Layers() => string.Join(" ", Enumerable.Range(0, 3).Select(i => Get<Transform>("Background" + i).position.x).OrderBy(x => x));
        Player.transform.position = new Vector3(10, 0);
        Do("wait 0.1");
        Assert.Equal("-15 5 25", Layers());
        Player.transform.position = new Vector3(80, 0);
        Do("wait 0.1");
        Assert.Equal("60 80 100", Layers());
    }

    /// <summary>
    /// The menu's AudioManager stays the same instance after the game scene loads, and only one
    /// object of that name exists. Breathing is not posted in the menu, but the breathing, move and
    /// ambiance loops are posted once the game is up.
    /// </summary>
    [Fact]
    public void OneAudioManagerServesAllScenesAndStartsTheLoops()
    {
        Start(0);
        var first = AudioManager._instance;
        Assert.DoesNotContain("PPlayBreathing", Printed);
        SceneManager.LoadScene("GameScene");
        Do("wait 0.1");
        Assert.Same(first, AudioManager._instance);
        Assert.Single(Engine.Live(), o => o.name == "AudioManager");
        Assert.Contains("wwise PPlayBreathing on Player", Printed);
        Assert.Contains("wwise PPlayMove on Player", Printed);
        Assert.Contains("wwise PPlayAmbiance on", Printed);
    }
}
