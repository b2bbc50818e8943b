/*
 * Runs the game's states (menu, play, continue offer and game over) and keeps them in static
 * fields that the other scripts read. Awake loads the best score and notes the camera's start
 * position. Start caches ads and opens the menu. Play counts a session and calls Init, which
 * resets the score and camera, then calls the pillar, character, enemy and environment managers'
 * Init in that order; PillarManager.Init sets CharacterManager.initPos before the character's Init
 * runs. Die opens the continue offer once a run and otherwise goes to game over, which saves a new
 * best and may show an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour
{
    // "Menu", "Scene", "Continue" or "GameOver".
    public static string gameState;
    public static int score;
    /// <summary>
    /// Init starts the score from this value; Play sets it to 0 first, so a call to Init alone
    /// keeps whatever it holds.
    /// </summary>
    public static int startScore;
    public static int hiScore;
    public static int session;
    public static int sessionSinceLastAds;
    public static float timeSinceLastAds;

    public Animator sceneScoreAnim;
    public Text scoreText;
    // Four trunks: wrong number, below 0, above 9, caught.
    public LocalizationTexts dieReasonText;
    // Gets each state as a trigger.
    public Animator uiAnim;

    public CamResize camResize;
    public CharacterManager characterManager;
    public PillarManager pillarManager;
    public EnemyManager enemyManager;
    public EnvironmentManager environmentManager;
    public AdsManager adsManager;
    public LanguageManager languageManager;

    // The interstitial waits for this many runs and seconds of play since the last one.
    public int adsSessionThreshold;
    public float adsTimeThreshold;

    private Vector3 camStartPos;

    private void Awake()
    {
        hiScore = PlayerPrefs.GetInt("HiScore");
        // Captured once here, and every Init puts the camera back to it, undoing a run's scrolling
        // and any shake.
        camStartPos = Camera.main.transform.position;
    }

    private void Start()
    {
        adsManager.TriggerCachVideos();
        LoadMenu();
    }

    private void Update()
    {
        if (gameState == "Scene")
        {
            // Grows only during play, so menu, continue and game over time never counts toward the
            // interstitial's threshold.
            timeSinceLastAds += Time.deltaTime;
        }
    }

    private void SetState(string state)
    {
        gameState = state;
        // The trigger's name is the state string itself, so each state needs a trigger of the same
        // name on uiAnim.
        uiAnim.SetTrigger(state);
    }

    public void LoadMenu()
    {
        CleanObjects();
        SetState("Menu");
        characterManager.LoadCharacterInfo();
        languageManager.menuBestText.SetLocalizationText(0, -1, hiScore.ToString());
        // The cross promotion shows once a launch, when it has been cached.
        if (AdsManager.crossPromoteCanShow && !AdsManager.crossPromoteShown)
        {
            AdsManager.crossPromoteShown = true;
            adsManager.ShowCrossPromotion();
        }
    }

    public void Play()
    {
        CleanObjects();
        startScore = 0;
        AdsManager.rewarded = false;
        session++;
        sessionSinceLastAds++;
        Init();
    }

    public void Init()
    {
        score = startScore;
        scoreText.text = score.ToString();
        Camera.main.transform.position = camStartPos;
        pillarManager.Init();
        characterManager.Init();
        enemyManager.Init();
        environmentManager.Init();
        SetState("Scene");
    }

    public void AddScore()
    {
        score++;
        scoreText.text = score.ToString();
    }

    public void Die(int reason)
    {
        // A second death after the state has left "Scene", such as in the same frame or during the
        // continue offer, is ignored.
        if (gameState != "Scene")
        {
            return;
        }
        dieReasonText.SetLocalizationText(reason, -1, string.Empty);
        // The camera's position is stored before the shake starts.
        CamResize.originPos = Camera.main.transform.position;
        camResize.CameraShake();
        // One continue a run: the offer opens only before the reward is given.
        if (!AdsManager.rewarded)
        {
            SetState("Continue");
        }
        else
        {
            LoadGameOver();
        }
    }

    public void LoadGameOver()
    {
        SetState("GameOver");
        // Only a strictly higher score is saved, so tying the best writes nothing.
        if (score > hiScore)
        {
            hiScore = score;
            PlayerPrefs.SetInt("HiScore", hiScore);
        }
        languageManager.gameOverBestText.SetLocalizationText(0, -1, hiScore.ToString());
        // All three checks must pass. PlayerPrefs.GetInt gives 0 for a missing key, so ads stay on
        // until "RemoveAds" is set to something else.
        if (PlayerPrefs.GetInt("RemoveAds") == 0 && sessionSinceLastAds >= adsSessionThreshold && timeSinceLastAds >= adsTimeThreshold)
        {
            adsManager.ShowInterstitialAds();
        }
    }

    public void CleanObjects()
    {
        // The pillars are put back by PillarManager.Init.
        characterManager.ResetCharPos();
    }
}
