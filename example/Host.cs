/*
 * Runs the Game scene headless. Start registers Build as Engine's scene builder, loads the scene
 * and runs its first frame. Run turns each typed command into engine input plus one or more
 * Engine.Frame calls, or into a text dump of the screen. Build recreates every object and all
 * wiring of the scene in code, and Set fills private serialized fields through reflection. The
 * loaded flag links them: Build raises it whenever a scene is built, including reloads that Engine
 * performs at a frame's end, and FirstFrame, called after Start and after every command, spends it
 * on one extra frame.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// The host's part of the game: it builds the Game scene in code as the Unity scene holds it, runs
/// frames of 0.02 s and takes the typed commands. The tests run the jobs through it too.
/// </summary>
public static class Host
{
    /// <summary>Loads the Game scene and runs its first frame.</summary>
    public static void Start()
    {
        // A fixed seed gives Random.Range the same sequence on each run, so the same commands give
        // the same output.
        Random.InitState(1);
        // Time.timeScale is static, so it is set before loading; at 0, Engine.Frame skips
        // FixedUpdate and the physics step.
        Time.timeScale = 1;
        // This must be set before LoadScene, which calls SceneBuilder; Engine calls it again for
        // every SceneManager.LoadScene later in the run.
        Engine.SceneBuilder = Build;
        Engine.LoadScene("Game");
        FirstFrame();
    }

    /// <summary>
    /// Build raises this flag and FirstFrame clears it, so a scene built during a command gets its
    /// Start frame before Run returns.
    /// </summary>
    static bool loaded;

    /// <summary>A scene that was just built runs its first frame, where its Start calls fill the screens.</summary>
    static void FirstFrame()
    {
        // With no new scene since the last call this does nothing, so calling it after every
        // command costs no frame.
        if (!loaded) return;
        loaded = false;
        // This frame calls Start on each active behaviour that has not started yet, before any
        // FixedUpdate or Update.
        Engine.Frame();
    }

    static void Frames(float seconds)
    {
        // The frame count is seconds over the 0.02 s frame, rounded: wait 1 runs 50 frames, wait
        // 0.5 runs 25, and waits under 0.01 s run none.
        for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.FrameTime); i++) Engine.Frame();
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Run(string line)
    {
        // Removing empty entries lets extra spaces pass; an empty line gives no words, so
        // FirstOrDefault returns null and the null case prints nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string output = "";
        switch (words.FirstOrDefault())
        {
            case "click":
                // Buttons are matched by GameObject name and the first match is taken; names such
                // as Info, Sound and Menu occur on more than one screen.
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[1]);
                // An inactive or non-interactable button counts as a miss; Invoke runs the click
                // sound listener first, then the calls that Button added, in their order.
                if (button != null && button.interactable) button.onClick.Invoke();
                else output = "nothing was hit: " + words[1] + "\n";
                // A frame runs even after a miss, so every click command advances the game one
                // step.
                Engine.Frame();
                break;
            case "down":
                // Coordinates are pixels on the 1080 by 1920 screen, parsed with the invariant
                // culture, so a decimal point works under any locale.
                Engine.Touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Engine.Frame();
                break;
            case "up":
                // Engine.Frame clears down, up and back at its end, so each touch, release or back
                // command is seen by exactly one frame.
                Engine.Release();
                Engine.Frame();
                break;
            case "back":
                Engine.Back();
                Engine.Frame();
                break;
            case "pause":
            case "resume":
                // No frame follows: OnApplicationPause reaches each started behaviour at once, and
                // the next command's frame shows the effect.
                Engine.ApplicationPause(words[0] == "pause");
                break;
            case "wait":
                Frames(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                // Show only reads the scene and runs no frame.
                output = Show();
                break;
            case null:
                break;
            default:
                output = "unknown command: " + line + "\n";
                break;
        }
        // A frame run by this command may have asked for a scene load; Engine performs it at the
        // frame's end, and Build sets loaded, so the new scene gets its Start frame here.
        FirstFrame();
        return output;
    }

    /// <summary>The screen as text.</summary>
    static string Show()
    {
        StringBuilder s = new StringBuilder();
        foreach (TMP_Text t in Object.FindObjectsOfType<TMP_Text>())
            s.Append(t.name).Append(": ").Append(t.text.Replace("\n", "\\n")).Append('\n');
        s.Append("buttons: ").Append(string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.name))).Append('\n');
        UIManager ui = Object.FindObjectOfType<UIManager>();
        // soundIcons holds the images of the menu's and the pause screen's Sound buttons, so both
        // are listed even while their screen is hidden.
        s.Append("sound icons: ").Append(string.Join(", ", ui.soundIcons.Select(i => i.sprite.name))).Append('\n');
        // Only rows whose buy button is active and enabled are listed, so this prints nothing
        // while the shop screen is hidden.
        foreach (UIManager.PowerUpsShop row in ui.PowerUpsInfo.Where(r => r.coinBtn.isActiveAndEnabled))
            s.Append(row.coinBtn.transform.parent.name).Append(": ").Append(string.Join(" ", row.stars.Select(i => i.sprite.name)))
                .Append(", ").Append(row.coinBtn.name).Append(row.coinBtn.interactable ? " interactable" : " not interactable").Append('\n');
        // The bar line appears only while the bar and all its parents are active; the fill is
        // printed with two decimals.
        if (ui.powerUp.activeInHierarchy)
            s.Append($"power-up bar: {ui.powerUpFill.sprite.name}, fill {ui.powerUpFill.fillAmount:0.00}, time {ui.powerUpTimeText.text}\n");
        LevelManager level = LevelManager.Instance;
        Camera camera = Camera.main;
        // The stage line needs a live LevelManager, the Player and the main camera; the player's
        // position is shown in screen pixels.
        if (level != null && level.isActiveAndEnabled)
        {
            Player player = Object.FindObjectOfType<Player>();
            Vector3 p = camera.WorldToScreenPoint(player.transform.position);
            s.Append($"stage {level.CurrentStage}, camera y {camera.transform.position.y:0.0}, player at {p.x:0},{p.y:0}, velocity {player.Rb.velocity}\n");
        }
        s.Append("sees:");
        // Only renderers that Engine marked visible at the end of the last frame are listed, each
        // by sprite name and the screen pixel of its object's position.
        foreach (SpriteRenderer r in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.isVisible))
        {
            Vector3 p = camera.WorldToScreenPoint(r.transform.position);
            s.Append($" {r.sprite.name} {p.x:0},{p.y:0};");
        }
        return s.Append('\n').ToString();
    }

    /// <summary>The Game scene, as the Unity scene holds it.</summary>
    static void Build(string scene)
    {
        // This tells FirstFrame that a freshly built scene is waiting for its first frame.
        loaded = true;
        string[] layers = { "Coin", "Platform", "Spike", "Debuff", "Power-up" };
        // The five names go into layer slots 8 to 12, Coin at 8 and Power-up at 12, and this runs
        // before any Pickup looks up a layer by name.
        layers.CopyTo(Engine.LayerNames, 8);

        // The managers come first: GameManager's Awake initialises the localization the labels use.
        GameObject managers = new GameObject("GameManager");
        GameManager gameManager = managers.AddComponent<GameManager>();
        managers.AddComponent<SaveSystem>();
        AudioManager audio = managers.AddComponent<AudioManager>();
        audio.musicSource = managers.AddComponent<AudioSource>();
        audio.soundsSource = managers.AddComponent<AudioSource>();
        audio.soundsSource2 = managers.AddComponent<AudioSource>();
        ButtonsManager buttons = managers.AddComponent<ButtonsManager>();
        buttons.clickSound = Clip("click");
        buttons.menuMusic = Clip("menuMusic");
        buttons.gameMusic = Clip("gameMusic");

        // The camera sits at (0, 5, -10) with orthographic size 20; CameraFollow and
        // BackgroundGeneration start disabled.
        GameObject cameraObject = Make("Main Camera", null, 0, 5, -10);
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 20;
        camera.backgroundColor = new Color(0.55f, 0.8f, 1f);
        CameraFollow follow = cameraObject.AddComponent<CameraFollow>();
        follow.enabled = false;
        follow.speed = 20;
        follow.YOffset = 5;
        BackgroundGeneration background = cameraObject.AddComponent<BackgroundGeneration>();
        background.enabled = false;

        // The screens.
        Transform canvas = Make("Canvas").transform;
        // The same UIManager instance is handed to ButtonsManager.
        UIManager ui = buttons._ui = canvas.gameObject.AddComponent<UIManager>();
        ui.soundOn = new Sprite("soundOn", 1, 1);
        ui.soundOff = new Sprite("soundOff", 1, 1);
        ui.starOnSprite = new Sprite("starOn", 1, 1);
        ui.powerUpFillBlueSprite = new Sprite("powerBar_modra", 4, 1);
        ui.powerUpFillRedSprite = new Sprite("powerBar_red", 4, 1);
        ui.coinsText = Text("Coins", canvas);
        ui.coinsText.gameObject.AddComponent<Animator>();

        // Only the menu and end-game screens start active; GameStartObjs is a root object kept
        // inactive, so the launcher, player and level scripts stay out of the frame loop until
        // Play activates it.
        GameObject menu = ui.MenuScreen = Make("MenuScreen", canvas);
        GameObject shop = ui.ShopScreen = Make("ShopScreen", canvas, active: false);
        ui.InfoScreen = Make("InfoScreen", canvas, active: false);
        GameObject gameScreen = Make("GameScreen", canvas, active: false);
        ui.PauseScreen = Make("PauseScreen", canvas, active: false);
        ui.EndGameScreen = Make("EndGameScreen", canvas);
        GameObject gameStartObjs = Make("GameStartObjs", active: false);

        Label("BestLabel", menu.transform, LString.BEST, CASE_TYPE.UPPER).string1Bold = true;
        ui.highScoreText = Text("HighScore", menu.transform);
        Label("LastLabel", menu.transform, LString.LAST, CASE_TYPE.UPPER_FIRST);
        ui.lastScoreText = Text("LastScore", menu.transform);
        // After the click sound the listeners run in this order: the menu hides, the game screen
        // and GameStartObjs appear, and only then does PlayGame run.
        Button("Play", menu.transform, () => menu.SetActive(false), () => gameScreen.SetActive(true), () => gameStartObjs.SetActive(true), buttons.PlayGame);
        Button("Shop", menu.transform, () => menu.SetActive(false), () => shop.SetActive(true));
        Button("Info", menu.transform, buttons.DisplayInfo);
        ui.soundIcons[0] = Button("Sound", menu.transform, buttons.ToggleSound).gameObject.AddComponent<Image>();

        SetLocalizedText shopLabel = Label("ShopLabel", shop.transform, LString.SHOP, CASE_TYPE.UPPER);
        shopLabel.string1Colored = true;
        shopLabel.String1Color = new Color(1, 0.8f, 0);
        string[] rows = { "Rocket", "Magnet", "Ballon", "Glasses" };
        ui.PowerUpsInfo = new UIManager.PowerUpsShop[rows.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            // This copies the loop index for the closure; capturing i itself would make every Buy
            // button pass 4, the value i holds when the loop ends.
            int row = i;
            Transform rowObject = Make(rows[i], shop.transform).transform;
            ui.PowerUpsInfo[i].number = i;
            // Each row gets five star images, all starting with the starOff sprite; the row's
            // price text is a child of its buy button.
            ui.PowerUpsInfo[i].stars = Enumerable.Range(0, 5).Select(n => Make("Star" + n, rowObject).AddComponent<Image>()).ToArray();
            foreach (Image star in ui.PowerUpsInfo[i].stars) star.sprite = new Sprite("starOff", 1, 1);
            ui.PowerUpsInfo[i].coinBtn = Button("Buy" + i, rowObject, () => buttons.BuyBoostPower(row));
            ui.PowerUpsInfo[i].text = Text("Price" + i, ui.PowerUpsInfo[i].coinBtn.transform);
        }
        Button("Back", shop.transform, buttons.Back);

        Label("InfoLabel", ui.InfoScreen.transform, LString.INFO, CASE_TYPE.UPPER).string1ExtraBold = true;
        Label("Instructions", ui.InfoScreen.transform, LString.INSTRUCTIONS, CASE_TYPE.UNFORMATTED);
        Button("Close", ui.InfoScreen.transform, buttons.HideInfo);

        ui.spaceBtn = Make("SpaceBtn", gameScreen.transform);
        ui.spaceBtn.AddComponent<Image>();
        ui.tutorialAnim = Make("Tutorial", gameScreen.transform, active: false);
        ui.tutorialAnim.AddComponent<Animator>();
        ui.GamePlayScreen = Make("GamePlayScreen", gameScreen.transform, active: false);
        ui.CoinsScoreText = Text("CoinsScore", ui.GamePlayScreen.transform, "0");
        ui.MetersScoreText = Text("MetersScore", ui.GamePlayScreen.transform, "0 m");
        Button("Pause", ui.GamePlayScreen.transform, buttons.Pause);
        ui.powerUp = Make("PowerUpBar", ui.GamePlayScreen.transform, active: false);
        ui.powerUpFill = Make("Fill", ui.powerUp.transform).AddComponent<Image>();
        ui.powerUpFill.sprite = ui.powerUpFillBlueSprite;
        ui.powerUpTimeText = Text("PowerUpTime", ui.powerUp.transform);

        // After the click sound, Resume runs PauseResumeGame and then Back.
        Button("Resume", ui.PauseScreen.transform, buttons.PauseResumeGame, buttons.Back);
        Button("Info", ui.PauseScreen.transform, buttons.DisplayInfo);
        ui.soundIcons[1] = Button("Sound", ui.PauseScreen.transform, buttons.ToggleSound).gameObject.AddComponent<Image>();
        Button("Menu", ui.PauseScreen.transform, buttons.GotToMainMenu);

        Label("ResultLabel", ui.EndGameScreen.transform, LString.RESULT, CASE_TYPE.LOWER);
        ui.EndGameScoreText = Text("EndScore", ui.EndGameScreen.transform);
        ui.HighScoreFolder = Make("HighScoreFolder", ui.EndGameScreen.transform);
        Label("TopScoreLabel", ui.HighScoreFolder.transform, LString.TOP_SCORE, CASE_TYPE.UPPER_FIRST);
        ui.HighScoreText = Text("BestScore", ui.HighScoreFolder.transform);
        SetLocalizedText newRecord = Label("NewRecord", ui.EndGameScreen.transform, LString.NEW_RECORD, CASE_TYPE.UPPER);
        newRecord.joinAtEnd = "!";
        newRecord.String2ID = LString.TOP_SCORE;
        newRecord.string2Bold = true;
        ui.NewHighScoreText = newRecord.GetComponent<TMP_Text>();
        Button("Menu", ui.EndGameScreen.transform, buttons.GotToMainMenu);

        // The world: a folder a stage, each with its Background of three tiles; the first two are active.
        Sprite tree = new Sprite("tree", 22.5f, 40);
        string[] stages = { "tree", "rock", "whiteRock", "clouds", "space", "stars" };
        int[] folderHeights = { 0, 200, 0, 130, 230, 690 };
        GameObject[] folders = new GameObject[stages.Length];
        for (int i = 0; i < stages.Length; i++)
        {
            // Each stage folder sits at its own height, and only the tree and rock folders (i
            // below 2) start active; each Background holds three tiles at local y 0, 40 and 80.
            folders[i] = Make(stages[i] + "Stage", null, 0, folderHeights[i], 0, i < 2);
            Transform tiles = Make("Background", folders[i].transform).transform;
            for (int n = 0; n < 3; n++) Art(Make("Tile" + n, tiles, 0, 40 * n), new Sprite(stages[i] + "Tile", 22.5f, 40));
        }
        SpriteRenderer[] stars = new SpriteRenderer[2];
        for (int i = 0; i < stars.Length; i++)
        {
            // The two star sprites sit at local (-4, 20) and (4, 60) in the stars folder and start
            // fully transparent.
            stars[i] = Art(Make("Stars" + i, folders[5].transform, 8 * i - 4, 20 + 40 * i), new Sprite("stars", 10, 10));
            stars[i].color = new Color(1, 1, 1, 0);
        }
        GameObject[] parallax = { Make("Cloud", null, 6, 40, 40), Make("Mountain", null, -6, -10, 20) };
        Art(parallax[0], new Sprite("cloud", 6, 3));
        Art(parallax[1], new Sprite("mountain", 12, 8));

        // The prefabs, under an inactive holder.
        Transform prefabs = Make("Prefabs", active: false).transform;
        GameObject coin = Pickup("Coin", prefabs, "Coin", "Untagged", 1);
        GameObject platform = Pickup("Platform", prefabs, "Platform", "Untagged", 1, 3);
        GameObject platformDestroyable = Pickup("PlatformWood", prefabs, "Platform", "Destroyable", 1, 3);
        platformDestroyable.AddComponent<DestroyablePlatform>();
        GameObject trampoline = Pickup("Trampoline", prefabs, "Platform", "Trampoline", 1, 3);
        GameObject spike = Pickup("Spike", prefabs, "Spike", "Untagged", 0.5f);
        string[] powerUpTags = { "Rocket", "Balon", "Glasses", "Invisible", "Magnet" };
        // Each power-up tag also serves as the object's name and, lower-cased at its first letter,
        // as its sprite name.
        GameObject[] powerUpPrefabs = powerUpTags.Select(t => Pickup(t, prefabs, "Power-up", t, 0.5f)).ToArray();
        GameObject[] debuffPrefabs = new[] { "Shrink", "Weight" }.Select(t => Pickup(t, prefabs, "Debuff", t, 0.5f)).ToArray();
        GameObject spriteObject = Make("Sprite", prefabs);
        // This template gets a renderer with no sprite.
        Art(spriteObject, null);
        GameObject starBunny = Make("StarBunny", prefabs);
        Art(starBunny, new Sprite("starBunny", 4, 4));

        // GameStartObjs: the launcher with the player, then LevelManager, PowerUps and the folders.
        GameObject launcher = Make("Launcher", gameStartObjs.transform);
        StartScript start = launcher.AddComponent<StartScript>();
        start.Animator = launcher.AddComponent<Animator>();
        start.SpriteRenderer = Art(launcher, new Sprite("launcher", 4, 4));
        start.lastSprite = new Sprite("launcherEmpty", 4, 4);
        start.cf = follow;
        GameObject playerObject = Make("Player", launcher.transform);
        // The player is a child of the launcher and the target of both StartScript and
        // CameraFollow.
        Player player = start.player = follow.target = playerObject.AddComponent<Player>();
        player.Animator = playerObject.AddComponent<Animator>();
        player.ps = playerObject.AddComponent<ParticleSystem>();
        player.initialColor = new Gradient();
        player.rocketColor = new Gradient();
        ParticleSystem.ColorOverLifetimeModule trail = player.ps.colorOverLifetime;
        trail.color = player.initialColor;
        player.moveSpeed = 10;
        Rigidbody2D body = playerObject.AddComponent<Rigidbody2D>();
        body.mass = 2;
        body.gravityScale = 5f;
        playerObject.AddComponent<CircleCollider2D>();
        // The player's sprite starts hidden.
        Art(playerObject, new Sprite("player", 1.5f, 1.5f)).enabled = false;
        StartClip clip = launcher.AddComponent<StartClip>();
        // StartClip watches the same Animator that StartScript drives.
        clip.animator = start.Animator;
        clip.player = player;

        GameObject coinsFolder = Make("CoinsFolder", gameStartObjs.transform);
        GameObject platformFolder = Make("PlatformFolder", gameStartObjs.transform);
        GameObject powerUpsFolder = Make("PowerUpsFolder", gameStartObjs.transform);
        GameObject debuffsFolder = Make("DebuffsFolder", gameStartObjs.transform);
        LevelManager level = Make("LevelManager", gameStartObjs.transform).AddComponent<LevelManager>();
        PowerUps powerUps = level.powerUps = Make("PowerUps", gameStartObjs.transform).AddComponent<PowerUps>();
        // Stages are taken in the enum's declared order and paired by index with meters: the first
        // stage gets 0 m, the second 20 m and the third 50 m.
        LevelManager.Stage[] order = (LevelManager.Stage[])Enum.GetValues(typeof(LevelManager.Stage));
        int[] meters = { 0, 20, 50, 250, 400, 550, 700 };
        level.stageInfo = order.Select((s, i) => new LevelManager.StageInfo { Stage = s, meters = meters[i] }).ToArray();
        level.OriginalDestroyPlatSprite = platformDestroyable.GetComponent<SpriteRenderer>().sprite;
        level.destroyedPlatformSprite = new Sprite("platformWoodBroken", 3, 1);
        // Set finds fields by name, private ones included; a name the type does not declare makes
        // GetField return null and SetValue throw NullReferenceException while the scene is built.
        Set(level, "coin", coin);
        Set(level, "platform", platform);
        Set(level, "platformDestroyable", platformDestroyable);
        Set(level, "objectsPrefabs", new[] { trampoline });
        Set(level, "obstacles", new[] { spike });
        Set(level, "coinsFolder", coinsFolder);
        Set(level, "platformFolder", platformFolder);
        Set(level, "startAnimator", start.Animator);
        Set(level, "bg", background);
        // Each clip carries the same name as the field it fills.
        foreach (string sound in new[] { "startBoostSound", "coinSound", "deadSound", "powerUpSound", "jumpSound", "jumpWoodSound", "jumpTrampoline" })
            Set(level, sound, Clip(sound));
        powerUps._ui = ui;
        Set(powerUps, "powerUpsPrefabs", powerUpPrefabs);
        Set(powerUps, "debuffPrefabs", debuffPrefabs);
        Set(powerUps, "powerUpsFolder", powerUpsFolder);
        Set(powerUps, "debuffsFolder", debuffsFolder);
        foreach (string sound in new[] { "magnetSound", "ballonSound", "rocketSound", "glassesSound" })
            Set(powerUps, sound, Clip(sound));

        background.whiteRockBackground = folders[2];
        background.cloudsBackground = folders[3];
        background.spaceBackground = folders[4];
        background.starsBackground = folders[5];
        background.treeSprite = tree;
        background.endTreeSprite = new[] { new Sprite("treeTrunk", 22.5f, 40), new Sprite("treeTop", 22.5f, 40) };
        background.endRockSpritesObj = new[] { new Sprite("rockEnd", 22.5f, 40) };
        background.endWhiteRocksSprites = new[] { new Sprite("whiteRockEnd", 22.5f, 40) };
        background.endCloudsSprites = new[] { new Sprite("cloudsEnd", 22.5f, 40) };
        background.spriteObj = spriteObject;
        background.sunSprite = new Sprite("sun", 8, 8);
        background.starBunny = starBunny;
        background.starsParts = stars;
        // Only the two stage folders that start active are passed as levels.
        Set(background, "levels", new[] { folders[0], folders[1] });
        Set(background, "allObjects", parallax.ToList());

        // GameManager gets the same screen and GameStartObjs objects that the Play button toggles.
        Set(gameManager, "MenuScreen", menu);
        Set(gameManager, "GameScreen", gameScreen);
        Set(gameManager, "GameStartObjs", gameStartObjs);
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so x, y and z are relative to the parent, or
        // world coordinates when there is none; the active state is applied last.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>Sets a serialized field, private ones too, as Unity's loader does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Each clip is an empty object that carries only a name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static SpriteRenderer Art(GameObject go, Sprite sprite)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        return renderer;
    }

    /// <summary>A prefab that the player meets: a sprite and a circle collider on a layer.</summary>
    static GameObject Pickup(string name, Transform parent, string layer, string tag, float radius, float width = 1)
    {
        GameObject go = Make(name, parent);
        // The layer name must be one of those that Build copied into slots 8 to 12.
        go.layer = LayerMask.NameToLayer(layer);
        go.tag = tag;
        // The sprite name is the object name with its first letter lowered, so PlatformWood uses
        // platformWood; width is 3 for platforms and 1 otherwise.
        Art(go, new Sprite(char.ToLower(name[0]) + name.Substring(1), width, 1));
        go.AddComponent<CircleCollider2D>().radius = radius;
        return go;
    }

    static TMP_Text Text(string name, Transform parent, string text = "")
    {
        TMP_Text t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static SetLocalizedText Label(string name, Transform parent, string id, CASE_TYPE caseType)
    {
        // The label is a text object with SetLocalizedText added on the same GameObject; StringID
        // and caseType are set after AddComponent.
        SetLocalizedText label = Text(name, parent).gameObject.AddComponent<SetLocalizedText>();
        label.StringID = id;
        label.caseType = caseType;
        return label;
    }

    /// <summary>A button whose onClick plays the click sound, then runs the given calls.</summary>
    static Button Button(string name, Transform parent, params UnityAction[] onClick)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        // ButtonsManager is looked up in the scene, so every button must be built after the
        // managers object; the click sound is added first, so it plays before the given calls.
        ButtonsManager buttons = Object.FindObjectOfType<ButtonsManager>();
        button.onClick.AddListener(buttons.PlayClickSound);
        foreach (UnityAction call in onClick) button.onClick.AddListener(call);
        return button;
    }

    /// <summary>
    /// The launcher's clip, as the host plays it: it holds the player on the launcher while the
    /// start Animator runs; half a second after SpaceUp its event calls StartScript.PushPlayer.
    /// </summary>
    class StartClip : MonoBehaviour
    {
        public Animator animator;
        public Player player;
        bool launched;

        void LateUpdate()
        {
            // While the start Animator is off, the clip does nothing and leaves the player to
            // physics.
            if (!animator.enabled) return;
            // LateUpdate runs after FixedUpdate, the physics step and Update in Engine.Frame, so
            // pinning the player here cancels any movement made earlier in the same frame.
            player.transform.localPosition = new Vector3(0, 0, 0);
            player.Rb.velocity = new Vector2(0, 0);
            // launched keeps the event from starting more than once while SpaceUp stays true.
            if (!launched && animator.GetBool("SpaceUp"))
            {
                launched = true;
                StartCoroutine(ClipEvent());
            }
        }

        IEnumerator ClipEvent()
        {
            // At 0.02 s frames and time scale 1 this resumes after 25 frames; coroutines step
            // between Update and LateUpdate.
            yield return new WaitForSeconds(0.5f);
            // SendMessage reaches PushPlayer on StartScript, which sits on this same launcher
            // GameObject.
            gameObject.SendMessage("PushPlayer");
        }
    }
}
