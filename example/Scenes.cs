using AK.Wwise;
using AYellowpaper.SerializedCollections;
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The three scenes of the build list, built in code as the scene files hold them: the objects,
/// their components and field values (private [SerializeField] fields set by reflection, as the
/// engine's loader does). Sprites are blank placeholders.
/// </summary>
public static class Scenes
{
    const int FishLayer = 6;

    public static void Register()
    {
        if (Engine.scenes.Count > 0) return;
        Engine.scenes.Add(("MainMenu", MainMenu));
        Engine.scenes.Add(("GameScene", GameScene));
        Engine.scenes.Add(("Credits", Credits));
    }

    static GameObject Obj(string name, float x = 0, float y = 0, int layer = 0)
    {
        var gameObject = new GameObject(name) { layer = layer };
        gameObject.transform.position = new Vector3(x, y);
        return gameObject;
    }

    public static void Set(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    static SpriteRenderer Renderer(string name, float x = 0, float y = 0)
    {
        var renderer = Obj(name, x, y).AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(name);
        return renderer;
    }

    static Image Image(string name) => Obj(name).AddComponent<Image>();

    static void Bind(string name, Action call) => Obj(name).AddComponent<Button>().onClick = call;

    static void Camera() => Obj("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

    static void Audio()
    {
        var events = new SerializedDictionary<AudioEvent, AK.Wwise.Event>();
        foreach (var audio in Enum.GetValues<AudioEvent>()) events[audio] = new AK.Wwise.Event { Name = audio.ToString() };
        var rtpcs = new SerializedDictionary<AudioRTPC, RTPC>();
        foreach (var rtpc in Enum.GetValues<AudioRTPC>()) rtpcs[rtpc] = new RTPC { Name = rtpc.ToString() };
        var manager = Obj("AudioManager").AddComponent<AudioManager>();
        Set(manager, "akEvents", events);
        Set(manager, "akRTPC", rtpcs);
    }

    static ButtonHover MenuButton(string name, float x, float y, ButtonHover.ButtonType type)
    {
        var gameObject = Obj(name);
        gameObject.AddComponent<RectTransform>().position = new Vector3(x, y);
        gameObject.AddComponent<Button>();
        var button = gameObject.AddComponent<ButtonHover>();
        Set(button, "buttonType", type);
        Set(button, "hoverScale", new Vector3(1.2f, 1.2f, 1));
        Set(button, "clickScale", new Vector3(0.9f, 0.9f, 1));
        button._unselected = new Sprite(name + "Unselected");
        button._selected = new Sprite(name + "Selected");
        button._image = gameObject.AddComponent<Image>();
        button._image.sprite = button._unselected;
        return button;
    }

    static void MainMenu()
    {
        Camera();
        Audio();
        var menu = Obj("MenuManager").AddComponent<MenuManager>();
        Set(menu, "blackScreen", Obj("BlackScreen"));
        menu._leftGlove = Obj("LeftGlove", -6, 0).transform;
        menu._rightGlove = Obj("RightGlove", 6, 0).transform;
        menu._gloveMover = Obj("GloveMover", -7, 0).transform;
        menu._shadow = Obj("Shadow", -7, 0).transform;
        menu._startParticle = Obj("StartParticle").AddComponent<ParticleSystem>();
        menu._theK = Obj("K", -3, 3);
        menu._theK.AddComponent<Rigidbody2D>().gravityScale = 0;
        menu._theK.AddComponent<CircleCollider2D>();
        menu._startSequence = Obj("StartSequence").AddComponent<VideoPlayer>();
        menu._startClip = new VideoClip { name = "StartClip" };
        MenuButton("Start", 0, 1, ButtonHover.ButtonType.Start);
        MenuButton("Fish", 0, -1, ButtonHover.ButtonType.Fish);
        var shelf = MenuButton("Shelf", 4, 2, ButtonHover.ButtonType.Shelf);
        shelf.GetComponent<Button>().onClick = () => menu.StartCoroutine(menu.ButtonGame(shelf.transform, true, "MainMenu"));
        var credits = MenuButton("Credits", 4, 0, ButtonHover.ButtonType.Shelf);
        credits.GetComponent<Button>().onClick = credits.CreditFunction;
        Bind("Quit", menu.Quit);
    }

    static FishScriptObj Creature(FishScriptObj.WhatCreature creature, int health, float radius, params bool[] rightClickAtHealth)
    {
        var asset = ScriptableObject.CreateInstance<FishScriptObj>();
        asset.name = creature.ToString();
        asset._whatFish = creature;
        asset._fishhealth = health;
        asset._coliderRadius = radius;
        asset._mouseHitLeft = rightClickAtHealth;
        asset._fishSprites = Enumerable.Range(0, 3).Select(i => new Sprite(creature + "Sprite" + i)).ToArray();
        return asset;
    }

    static FishScript Fish(string name, float x, float y, FishScriptObj asset, ParticleSystem explode, ParticleSystem blood)
    {
        var gameObject = Obj(name, x, y, FishLayer);
        gameObject.AddComponent<SpriteRenderer>();
        var fish = gameObject.AddComponent<FishScript>();
        fish._fishScriptobj = asset;
        fish._explode = explode;
        fish._hurtBlood = blood;
        fish._rb = gameObject.AddComponent<Rigidbody2D>();
        fish._rb.gravityScale = 0;
        fish._rb.linearDamping = 1;
        fish._col = gameObject.AddComponent<CircleCollider2D>();
        fish._clickUI = new[] { new Sprite("LeftClick"), new Sprite("RightClick") };
        fish._mouseUIRenderer = Renderer(name + "Indicator", x, y + 1);
        fish._outlineRend = Renderer(name + "Outline", x, y);
        fish._outline = fish._outlineRend.gameObject;
        return fish;
    }

    static void GameScene()
    {
        Camera();
        Audio();
        var player = Obj("Player");
        var camera = Obj("CinemachineCamera").AddComponent<CinemachineCamera>();
        camera.Target.TrackingTarget = player.transform;
        camera.Lens.OrthographicSize = 5;
        var script = player.AddComponent<PlayerScript>();
        player.AddComponent<PlayerInput>();
        player.AddComponent<CircleCollider2D>();
        script._rb = player.AddComponent<Rigidbody2D>();
        script._rb.gravityScale = 0;
        script._rb.linearDamping = 5;
        script._spriteRend = player.AddComponent<SpriteRenderer>();
        script._spriteRend.sprite = script._normalSprite = new Sprite("Diver");
        script._punchSprite = new Sprite("DiverPunch");
        script._gameSpeed = 1;
        script._screenShake = player.AddComponent<CinemachineImpulseSource>();
        script._cinemachineCamera = camera;
        script._camTarget = player.transform;
        script._maxOxygen = 20;
        script._oxygenBar = Image("OxygenBar");
        script._oxygenRimm = Image("OxygenRimm");
        script._oxygenBarSprites = Enumerable.Range(0, 4).Select(i => new Sprite("OxygenRimm" + i)).ToArray();
        script._maxRage = 5;
        script._rageBar = Image("RageBar");
        script._rageRimm = Image("RageRimm");
        script._rageBackground = Obj("RageBackground").transform;
        script._eye1 = Renderer("Eye1");
        script._eye2 = Renderer("Eye2");
        script._dashZoom = 3;
        script._fishLayerMask = 1 << FishLayer;

        var explode = Obj("Explode").AddComponent<ParticleSystem>();
        var blood = Obj("HurtBlood").AddComponent<ParticleSystem>();
        var tutorial = Fish("SmallFish", 3, 0, Creature(FishScriptObj.WhatCreature.smallFish, 1, 0.5f, false, false), explode, blood);
        tutorial._isTutorialFish = true;
        tutorial._tutorial = Obj("Tutorial");
        tutorial._TutorialText = tutorial._tutorial.AddComponent<TMP_Text>();
        tutorial._TutorialText.text = "Click a fish to dash at it";
        tutorial._nextText = "Press the button it shows";
        Fish("NormalFish", -4, 2, Creature(FishScriptObj.WhatCreature.normalFish, 2, 0.6f, false, false, true), explode, blood);
        Fish("Turtle", 6, 0, Creature(FishScriptObj.WhatCreature.turtle, 4, 1, false, false, true, false, true), explode, blood);
        Fish("Squid", 12, 2, Creature(FishScriptObj.WhatCreature.squid, 3, 1, false, true, false, true), explode, blood);

        Obj("Hazard", 0, -4, 7).AddComponent<CircleCollider2D>().radius = 1;
        Obj("Exit", -8, -4, 10).AddComponent<CircleCollider2D>().radius = 1;

        var parallax = Obj("Parrallax").AddComponent<Parrallax>();
        parallax._player = player.transform;
        parallax._moveResistance = 0.5f;
        parallax._YIsLocked = true;
        parallax._backgroundImages = new Parrallax.Bachgroundimage[3];
        for (int i = 0; i < 3; i++)
        {
            var layer = Renderer("Background" + i, 20 * i - 20);
            layer.sprite = new Sprite("Background", 20, 12);
            parallax._backgroundImages[i]._backgroundImagestransforms = layer.transform;
        }

        var pause = Obj("PauseMenu").AddComponent<PauseMenu>();
        pause.gameObject.AddComponent<Animator>();
        Bind("Resume", pause.TogglePause);
        Bind("Menu", pause.ReturnToMainMenu);
        Bind("Quit", pause.Quit);
    }

    static void Credits()
    {
        Camera();
        var menu = Obj("MenuManager").AddComponent<MenuManager>();
        Bind("Back", () => menu.LoadScene("MainMenu"));
    }
}
