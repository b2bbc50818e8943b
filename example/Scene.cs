// The host's part, done here in Unity's stead: builds what the scene would hold, wires the public
// fields that the scripts read, runs the frames and turns typed commands into taps and buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Each simulated frame advances this many seconds, so a wait of 0.5 runs Math.Round(0.5 /
    /// FrameTime) = 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 60;
    static readonly Color white = new Color(1, 1, 1), grey = new Color(0.5f, 0.5f, 0.5f), gold = new Color(1, 0.8f, 0.2f);

    public SceneManager sceneManager;
    public CharacterManager characterManager;
    public PillarManager pillarManager;
    public SoundManager soundManager;
    /// <summary>
    /// The text each Text held at the last report. Changes compares against it, and a Text seen for
    /// the first time is recorded without being reported.
    /// </summary>
    readonly Dictionary<Text, string> shownTexts = new Dictionary<Text, string>();

    /// <summary>
    /// Makes a new GameObject holding one new component of type T, parents it (to none when parent
    /// is null) and sets its local position, with z left at 0.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        T component = gameObject.AddComponent<T>();
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y);
        return component;
    }

    /// <summary>English for language 0; the other 13 languages hold the same strings marked with their number.</summary>
    static LocalizationTexts Localized(string name, params string[] english)
    {
        LocalizationTexts texts = Add<LocalizationTexts>(name);
        texts.textContent = texts.gameObject.AddComponent<Text>();
        texts.trunkCount = english.Length;
        // Lays the strings out language by language, so trunk t of language L sits at L *
        // trunkCount + t. For dieReason, with four trunks, index 9 is language 2's second trunk,
        // "(2) Below 0!".
        texts.localizedTexts = Enumerable.Range(0, 14).SelectMany(language => english.Select(s => language == 0 ? s : $"({language}) {s}")).ToArray();
        return texts;
    }

    /// <summary>
    /// Sprite i is named name(i). Path prints these names, so they carry the pillar numbers into
    /// the report.
    /// </summary>
    static Sprite[] Sprites(int count, Func<int, string> name) => Enumerable.Range(0, count).Select(i => new Sprite(name(i))).ToArray();

    static T[] Many<T>(int count, string name) where T : Component, new() => Enumerable.Range(0, count).Select(i => Add<T>(name + " " + i)).ToArray();

    public static Scene Load(int? seed = null)
    {
        PlayerLoop.Reset();
        if (seed != null)
        {
            // Only a given seed calls InitState; the same seed then gives the same random sequence
            // to everything drawn after it.
            UnityEngine.Random.InitState(seed.Value);
        }
        Scene scene = new Scene();
        scene.Build();
        // Records the starting value of every text built above, so later reports list only texts
        // that change after this point. The list it returns here is dropped.
        scene.Changes();
        PlayerLoop.Load();
        // The music plays from the scene's load.
        scene.soundManager.music.Play();
        return scene;
    }

    void Build()
    {
        // The scene manager comes first: its Awake reads the best score that the others show.
        sceneManager = Add<SceneManager>("sceneManager");
        LanguageManager languageManager = Add<LanguageManager>("languageManager");
        CamResize camResize = Add<CamResize>("Main Camera", null, 5, 8.9f);
        camResize.gameObject.AddComponent<Camera>();
        // The camera starts at (5, 8.9) and is then moved 10 units back, ending at z = -10.
        camResize.transform.position += 10 * Vector3.back;
        camResize.offsetY = 3;
        characterManager = Add<CharacterManager>("characterManager");
        pillarManager = Add<PillarManager>("pillarManager");
        EnemyManager enemyManager = Add<EnemyManager>("chaser");
        EnvironmentManager environmentManager = Add<EnvironmentManager>("environment");
        soundManager = Add<SoundManager>("soundManager");
        AdsManager adsManager = Add<AdsManager>("adsManager");
        IAPManager iapManager = Add<IAPManager>("iapManager");
        Add<GameCenterManager>("gameCenterManager");
        Add<AndroidSocialManager>("androidSocialManager");

        // Sound
        soundManager.music = soundManager.gameObject.AddComponent<AudioSource>();
        soundManager.effects = soundManager.gameObject.AddComponent<AudioSource>();
        soundManager.jumpClip = new AudioClip { name = "jump" };
        soundManager.feverClip = new AudioClip { name = "fever" };

        // Scene flow and UI
        sceneManager.sceneScoreAnim = Add<Animator>("scoreText");
        sceneManager.scoreText = sceneManager.sceneScoreAnim.gameObject.AddComponent<Text>();
        sceneManager.dieReasonText = Localized("dieReason", "Wrong number!", "Below 0!", "Above 9!", "Caught!");
        sceneManager.uiAnim = Add<Animator>("ui");
        sceneManager.camResize = camResize;
        sceneManager.characterManager = characterManager;
        sceneManager.pillarManager = pillarManager;
        sceneManager.enemyManager = enemyManager;
        sceneManager.environmentManager = environmentManager;
        sceneManager.adsManager = adsManager;
        sceneManager.languageManager = languageManager;
        // With these values, LoadGameOver shows an interstitial only after 3 runs and 60 seconds
        // of play since the last one.
        sceneManager.adsSessionThreshold = 3;
        sceneManager.adsTimeThreshold = 60;

        // Character, fever and character select, far from the path
        CharacterManager c = characterManager;
        c.feverDecrease = 0.5f;
        c.feverStep = 0.25f;
        c.feverTimeThreshold = 0.6f;
        c.feverTextAnim = Add<Animator>("feverText");
        c.feverText = c.feverTextAnim.gameObject.AddComponent<Text>();
        c.feverTextRect = c.feverTextAnim.gameObject.AddComponent<RectTransform>();
        c.feverTextRect.anchoredPosition = new Vector2(0, 600);
        c.feverParticle = Add<ParticleSystem>("feverParticle");
        c.feverTextParticle = Add<ParticleSystem>("feverTextParticle");
        c.feverParticleYOffset = 0.5f;
        c.feverBarRect = Add<RectTransform>("feverBar");
        c.doubleTapTime = 0.3f;
        c.jumpTime = 0.25f;
        c.heightJump = 64;
        c.trailCount = 10;
        c.lineRenderer = c.gameObject.AddComponent<LineRenderer>();
        c.spriteRenderer = c.gameObject.AddComponent<SpriteRenderer>();
        c.charSelectAnim = Add<Animator>("characterSelect", null, -100, 0);
        c.selectObjAnim = Add<Animator>("selector", null, -100, -1);
        c.characters = new GameObject[10];
        c.charComponents = new Character[10];
        c.lockIcons = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            // Triggers this small begin on the landing frame, not a frame early on the way up.
            Character character = Add<Character>("character " + i, c.charSelectAnim.transform, 1.5f * i, 0);
            character.gameObject.tag = "Character";
            character.gameObject.AddComponent<Animator>();
            character.gameObject.AddComponent<Collider>().radius = 0.03f;
            character.spriteAnim = Add<Animator>("sprite", character.transform);
            c.characters[i] = character.gameObject;
            c.lockIcons[i] = new GameObject("lock " + i);
            // Lock icons have no parent, so they repeat each character's world x of -100 + 1.5 * i
            // one unit lower; lock 3 sits at (-95.5, -1), under character 3.
            c.lockIcons[i].transform.position = new Vector3(-100 + 1.5f * i, -1);
        }
        // One price per character, in the same order as characters and lockIcons; character 0
        // costs nothing.
        c.charPrices = new[] { 0, 5, 10, 15, 20, 30, 40, 50, 75, 100 };
        c.warningText = Localized("warning", "Reach ", " to unlock");
        c.warningAnim = c.warningText.gameObject.AddComponent<Animator>();
        c.pillarManager = pillarManager;
        c.soundManager = soundManager;

        // Pillars
        pillarManager.root = Add<Transform>("root", null, 5, 2);
        pillarManager.squareSprite = new Sprite("square");
        pillarManager.roundSprite = new Sprite("round");
        // Index i is named for i - 3 with a sign, from "-3" at 0 to "+3" at 6. A two-section
        // format uses its first section for zero, so index 3 is "+0".
        pillarManager.roundNumberSprites = Sprites(7, i => (i - 3).ToString("+0;-0"));
        pillarManager.squareNumberSprites = Sprites(10, i => i.ToString());
        pillarManager.pillars = new Pillar[30];
        for (int i = 0; i < 30; i++)
        {
            // Thirty pillars wait at x = 100 + 2 * i, away from the path, until PillarManager.Init
            // pools them and LayPillar moves each one into place.
            Pillar pillar = Add<Pillar>("pillar " + i, null, 100 + 2 * i, 0);
            pillar.gameObject.AddComponent<Collider>().radius = 0.03f;
            pillar.anim = pillar.gameObject.AddComponent<Animator>();
            pillar.numberSprite = Add<SpriteRenderer>("number", pillar.transform);
            pillar.pillarSprite = Add<SpriteRenderer>("body", pillar.transform);
            pillar.ring1Sprite = Add<SpriteRenderer>("ring1", pillar.transform);
            pillar.ring2Sprite = Add<SpriteRenderer>("ring2", pillar.transform);
            pillar.shadowSprite = Add<SpriteRenderer>("shadow", pillar.transform);
            pillar.ringAnims = new[] { pillar.ring1Sprite.gameObject.AddComponent<Animator>(), pillar.ring2Sprite.gameObject.AddComponent<Animator>() };
            pillar.sceneManager = sceneManager;
            pillar.characterManager = characterManager;
            pillar.pillarManager = pillarManager;
            pillarManager.pillars[i] = pillar;
        }

        // Chaser and background
        enemyManager.pillarManager = pillarManager;
        enemyManager.sceneManager = sceneManager;
        enemyManager.safeDistance = 0.2f;
        enemyManager.startSpeed = 1.5f;
        enemyManager.speedIncrement = 0.05f;
        enemyManager.speedLimit = 4;
        // The chaser's jump height and time match the character's (64 and 0.25).
        enemyManager.heightJump = 64;
        enemyManager.jumpTime = 0.25f;
        environmentManager.anims = Many<Animator>(4, "cloud");

        // Ads and store
        adsManager.sceneManager = sceneManager;
        adsManager.soundManager = soundManager;
        iapManager.sceneManager = sceneManager;
        iapManager.restoreTextAnim = Localized("restoreText", "Purchases restored", "Restore failed").gameObject.AddComponent<Animator>();

        // Languages: five button labels each (yes, no, ok, cancel, not now)
        LanguageManager l = languageManager;
        l.localizedTexts = new[] { Localized("playLabel", "Tap to hop"), Localized("continueLabel", "Continue?"), Localized("gameOverLabel", "Game Over"), Localized("languageLabel", "Language") };
        l.menuBestText = Localized("menuBest", "Best ");
        l.gameOverBestText = Localized("gameOverBest", "Best ");
        string[] labels = { "yes", "no", "ok", "cancel", "not now" };
        // Fourteen languages times five labels: sprite i is label i % 5 of language i / 5, so
        // index 37 is "ok 7".
        l.btnLabels = Sprites(70, i => labels[i % 5] + " " + i / 5);
        l.yesLabels = Many<Image>(2, "yesLabel");
        l.noLabels = Many<Image>(2, "noLabel");
        l.okLabels = Many<Image>(2, "okLabel");
        l.cancelLabel = Add<Image>("cancelLabel");
        l.notNowLabel = Add<Image>("notNowLabel");
        l.btnImgs = Many<Image>(14, "languageButton");
        l.btnTexts = Many<Text>(14, "languageName");
        // One name per language button, in the same order as the 14 language blocks that Localized
        // builds.
        string[] languages = { "English", "한국어", "日本語", "中文(简体)", "中文(繁體)", "Español", "Français", "Deutsch", "Italiano", "Português", "Русский", "Türkçe", "Bahasa Indonesia", "ไทย" };
        for (int i = 0; i < 14; i++)
        {
            l.btnTexts[i].text = languages[i];
        }
        l.btnSelectedColor = gold;
        l.btnDeselectedColor = white;
        l.textSelectedColor = white;
        l.textDeselectedColor = grey;
    }

    /// <summary>Runs one typed command; answers what the program prints for it, or null for a blank or # line.</summary>
    public string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return null;
        }
        // A bare tap lands at the screen's centre, and "tap x y" places it anywhere. Any other
        // word count, or an x or y that doesn't parse, falls through to the unknown command
        // answer, because "tap" has no dot to name a button.
        float x = Screen.width / 2, y = Screen.height / 2;
        if (words[0] == "tap" && (words.Length == 1 || words.Length == 3 && Number(words[1], out x) && Number(words[2], out y)))
        {
            // Replaces the touch list with one touch in its Began phase, then runs a single frame
            // for the scripts to read it.
            Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) } };
            PlayerLoop.Frame(FrameTime);
        }
        else if (words[0] == "wait" && words.Length == 2 && Number(words[1], out float seconds))
        {
            // The bound is seconds / FrameTime rounded, so "wait 1" runs 60 frames, and a wait
            // under half a frame runs none yet still prints a report.
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                PlayerLoop.Frame(FrameTime);
            }
        }
        else if (Button(words[0]) is Action press && words.Length == 1)
        {
            // Calls the method at once, then runs one frame so the per-frame code can follow up
            // before the report.
            press();
            PlayerLoop.Frame(FrameTime);
        }
        else
        {
            return "unknown command: " + line.Trim();
        }
        return Report();
    }

    static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>A button: the public method of the scene's component of that type, as `Type.Method`.</summary>
    static Action Button(string name)
    {
        string[] parts = name.Split('.');
        // Types are looked up by full name in the scripts' assembly, so only types outside any
        // namespace match. A name without exactly one dot gives null.
        Type type = parts.Length == 2 ? typeof(SceneManager).Assembly.GetType(parts[0]) : null;
        // Only a public instance method with no parameters counts: "SceneManager.Play" works,
        // while "SceneManager.Die", which takes a reason, is answered as unknown.
        MethodInfo method = type?.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
        // The target is an object of that type found in the scene; with none, the command is
        // unknown.
        UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        // With DoNotWrapExceptions, an exception thrown by the method surfaces as itself, not
        // inside a TargetInvocationException.
        return method == null || target == null ? null : () => method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    /// <summary>The status line, then a line for each text that changed since the last report.</summary>
    public string Report() => string.Join(Environment.NewLine, new[] { Status() }.Concat(Changes()));

    public string Status()
    {
        // Reads only static fields, so it shows the shared game state whichever object set the
        // values.
        return $"{SceneManager.gameState} | score {SceneManager.score} | best {SceneManager.hiScore} | number {CharacterManager.currentNumber}" +
            $" | fever {CharacterManager.fever:0.00}{(CharacterManager.isFevering ? " FEVER" : "")}" +
            $" | language {LanguageManager.currentLanguage}/{LanguageManager.tempLang} | path {string.Join(" ", Path())}";
    }

    /// <summary>The pillars laid past the one the character stands on or jumps to, as their number sprites' names; squares in brackets.</summary>
    public IEnumerable<string> Path()
    {
        // Empty in the menu and before PillarManager.Init has run for the first time.
        if (SceneManager.gameState == "Menu" || !PillarManager.isReady)
        {
            return Enumerable.Empty<string>();
        }
        // Pillars are laid 1.5 units above one another, so keeping those more than 0.1 above the
        // current pillar drops that pillar and every one below it. Layer 0 is Unity's Default,
        // which LayPillar sets; pooled pillars are on Invisible.
        float y = PillarManager.pillarPos[PillarManager.currentPillarPos].y;
        return pillarManager.pillars.Where(p => p.gameObject.layer == 0 && p.transform.position.y > y + 0.1f)
            .OrderBy(p => p.transform.position.y)
            .Select(p => p.isSquare ? $"[{p.numberSprite.sprite.name}]" : p.numberSprite.sprite.name);
    }

    IEnumerable<string> Changes()
    {
        List<string> changes = new List<string>();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (shownTexts.TryGetValue(text, out string shown) && shown != text.text)
            {
                changes.Add($"{text.name}: {text.text}");
            }
            // Stored on every report, so each change is printed once, in the report right after it
            // happens.
            shownTexts[text] = text.text;
        }
        return changes;
    }
}
