/*
 * End-to-end checks of the game, each starting from a freshly loaded Scene and driving it with
 * text commands through scene.Run: taps, waits in seconds and named button methods. The
 * constructor wipes saved prefs, static counters and ad and sign-in flags, and captures console
 * output. This is needed because game state lives in statics shared by every test in the process,
 * which is also why parallel runs are turned off. A small depth-first planner (Way, WayTo,
 * NextSquare) reads the pillars' numbers and finds the hops and double taps that reach the next
 * square with the required number. Hop and MeetSquare then turn that plan into taps and waits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Heyzap;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, through the scene that the example builds and its commands.</summary>
public class JobTests
{
    Scene scene;
    /// <summary>
    /// Receives everything written to Console after the constructor redirects output, so tests can
    /// look for lines that services print rather than return.
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    public JobTests()
    {
        // A fresh install: nothing saved, no counters left from another launch in this process.
        PlayerPrefs.DeleteAll();
        // xUnit builds a new instance for every test, so this reset runs before each one.
        SceneManager.session = SceneManager.sessionSinceLastAds = 0;
        SceneManager.timeSinceLastAds = 0;
        HZIncentivizedAd.viewCutShort = false;
        GooglePlayGames.PlayGamesPlatform.Instance.authenticated = false;
        Console.SetOut(printed);
    }

    void Launch(int seed = 1) => scene = Scene.Load(seed);

    /// <summary>
    /// Commands run in the given order, and their returned texts are joined with newlines so one
    /// Contains can search all of them.
    /// </summary>
    string Run(params string[] commands) => string.Join("\n", commands.Select(scene.Run));

    /// <summary>
    /// Pillars are matched by height against the recorded position list, within 0.01, and only
    /// among pillars on layer 0. This lets an index find whichever pillar object currently stands
    /// at that spot.
    /// </summary>
    Pillar At(int index) => scene.pillarManager.pillars.First(p => p.gameObject.layer == 0 && Math.Abs(p.transform.position.y - PillarManager.pillarPos[index].y) < 0.01f);

    /// <summary>The hops (1) and double taps (2) from where the character stands to pillar target, keeping the number within 0 to 9 and meeting a square's number.</summary>
    List<int> Way(int at, int number, int target)
    {
        // At the target, the way counts only if the target is not a square or the carried number
        // equals the square's number.
        if (at == target)
        {
            return !At(at).isSquare || number == At(at).theNumber ? new List<int>() : null;
        }
        // From a pillar marked isLast only a single hop is tried. Elsewhere a hop is tried before
        // a double tap, so the first way found favours single hops.
        foreach (int step in At(at).isLast ? new[] { 1 } : new[] { 1, 2 })
        {
            // Landing on a square leaves the number unchanged, while any other pillar adds its own
            // number. For example, from pillar 0 with 5, a +3 on pillar 1 gives 8, and a square
            // showing 8 on pillar 2 then accepts, so the way is [1, 1].
            int next = number + (At(at + step).isSquare ? 0 : At(at + step).theNumber);
            // Branches that pass the target or leave 0 to 9 are pruned by passing null instead of
            // recursing.
            List<int> rest = at + step <= target && next >= 0 && next <= 9 ? Way(at + step, next, target) : null;
            if (rest != null)
            {
                rest.Insert(0, step);
                return rest;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks only at the 20 pillars after the current one, and First throws if none of them is a
    /// square.
    /// </summary>
    int NextSquare() => Enumerable.Range(PillarManager.currentPillarPos + 1, 20).First(i => At(i).isSquare);

    List<int> WayTo(int target) => Way(PillarManager.currentPillarPos, CharacterManager.currentNumber, target);

    /// <summary>
    /// A double tap is two taps 0.05 s apart. The trailing pause lets the hop finish before the
    /// next command.
    /// </summary>
    void Hop(int step, float pause = 0.3f) => Run(step == 1 ? new[] { "tap", "wait " + pause } : new[] { "tap", "wait 0.05", "tap", "wait " + pause });

    List<int> MeetSquare(float pause = 0.3f)
    {
        List<int> way = WayTo(NextSquare());
        // Fails here if the current number cannot reach the next square's number.
        Assert.NotNull(way);
        way.ForEach(step => Hop(step, pause));
        return way;
    }

    [Fact]
    public void StartOpensTheMenuWithWhatWasSaved()
    {
        PlayerPrefs.SetInt("CurrentLanguage", 2);
        PlayerPrefs.SetInt("HiScore", 12);
        PlayerPrefs.SetInt("CurrentCharacter", 1);
        Launch();
        string shown = scene.Report();
        Run("SceneManager.LoadMenu");

        Assert.Equal("Menu", SceneManager.gameState);
        Assert.Contains("menuBest: (2) Best 12", shown);
        // With a best of 12, the first three lock icons are hidden and only the fourth is shown.
        Assert.Equal(new[] { false, false, false, true }, scene.characterManager.lockIcons.Take(4).Select(l => l.activeSelf));
        Assert.Equal(scene.characterManager.lockIcons[1].transform.position.x, scene.characterManager.selectObjAnim.transform.position.x);
        Assert.True(HZVideoAd.IsAvailable() && HZIncentivizedAd.IsAvailable());
        // Exactly one printed line may report the interstitial, so launching shows it once.
        Assert.Single(printed.ToString().Split('\n'), line => line.Contains("[Chartboost] interstitial shown"));
    }

    [Fact]
    public void ARunMeetsThirtySquaresWithHopsAndDoubleTaps()
    {
        Launch();
        Run("SceneManager.Play", "wait 1");
        Vector3 chaserStart = GameObject.Find("chaser").transform.position;
        Assert.Equal(scene.pillarManager.root.position, chaserStart);

        int doubleTaps = 0;
        for (int square = 0; square < 30; square++)
        {
            doubleTaps += MeetSquare().Count(step => step == 2);
        }

        Assert.Equal("Scene", SceneManager.gameState);
        Assert.True(SceneManager.score >= 30);
        Assert.True(doubleTaps > 0);
        // More recorded positions than pillar objects means the pillar objects were reused as the
        // run climbed.
        Assert.True(PillarManager.pillarPos.Count > scene.pillarManager.pillars.Length);
        Assert.True(Camera.main.transform.position.y > PillarManager.pillarPos[PillarManager.currentPillarPos].y);
        Assert.True(GameObject.Find("chaser").transform.position.y > chaserStart.y + 10);
    }

    [Fact]
    public void DoubleTapSkipsOnePillarButNeverTheSquare()
    {
        Launch();
        Run("SceneManager.Play");
        Hop(2);
        Assert.Equal(2, PillarManager.currentPillarPos);
        // The skipped pillar is never marked reached.
        Assert.False(At(1).isReached);

        // Play starts a new run, and the rest of the test reads the current pillar from that run.
        Run("SceneManager.Play");
        int square = NextSquare();
        WayTo(square - 1).ForEach(step => Hop(step));
        // Walking to the pillar just before the square must mark it last and force single hops.
        Assert.True(At(square - 1).isLast && CharacterManager.forcedSingle);
        // Even a double tap from there ends on the square, not beyond it.
        Hop(2);
        Assert.Equal(square, PillarManager.currentPillarPos);
    }

    [Fact]
    public void QuickLandingsFillTheFeverThatDoublesSquaresThenDrains()
    {
        Launch();
        Run("SceneManager.Play");
        // Pauses of a full second between landings leave the fever meter at 0.
        MeetSquare(pause: 1.0f);
        Assert.Equal(0, CharacterManager.fever);

        for (int hop = 0; hop < 60 && !CharacterManager.isFevering; hop++)
        {
            // Only the first step of each fresh plan is taken, so the fever check runs after every
            // single landing.
            Hop(WayTo(NextSquare())[0]);
            if (CharacterManager.isFevering)
            {
                Assert.Same(scene.soundManager.feverClip, scene.soundManager.effects.lastOneShot);
            }
        }
        Assert.True(CharacterManager.isFevering);
        Assert.Equal("Math Fever", scene.characterManager.feverText.text);
        int score = SceneManager.score;
        MeetSquare();
        // A square met during fever adds 2 to the score instead of 1.
        Assert.Equal(score + 2, SceneManager.score);

        // After 4.5 s the fever has drained fully, and the run is still alive.
        Run("wait 4.5");
        Assert.Equal("Scene", SceneManager.gameState);
        Assert.False(CharacterManager.isFevering);
        Assert.Equal(0, CharacterManager.fever);
    }

    [Theory]
    [InlineData(0, 1, "Wrong number!")]
    [InlineData(1, 2, "Below 0!")]
    [InlineData(2, 1, "Above 9!")]
    [InlineData(3, 1, "Caught!")]
    public void EachDeathShowsItsReasonShakesAndOffersTheContinue(int reason, int seed, string text)
    {
        Launch(seed);
        Run("SceneManager.Play");
        if (reason == 0)
        {
            List<int> way = WayTo(NextSquare());
            way.Take(way.Count - 1).ToList().ForEach(step => Hop(step));
            // Shifting the number by one (7 becomes 8, 9 becomes 0) makes the last step land on
            // the square with the wrong number.
            CharacterManager.currentNumber = (CharacterManager.currentNumber + 1) % 10;
            Hop(way.Last());
        }
        else
        {
            if (reason < 3)
            {
                // The first pillar (negative with seed 2, positive with seed 1) takes the number out of 0 to 9.
                Assert.Equal(reason == 2, At(1).theNumber > 0);
                // The number is pushed to the edge of the range so that the first pillar's value
                // carries it past 0 or 9.
                CharacterManager.currentNumber = reason == 2 ? 9 : 0;
            }
            Run("tap");
            // With no further taps, this polls for up to 200 × 0.05 = 10 s until the chaser ends
            // the run.
            for (int i = 0; i < 200 && SceneManager.gameState == "Scene"; i++)
            {
                Run("wait 0.05");
            }
        }

        Assert.Equal("Continue", SceneManager.gameState);
        Assert.Equal(text, scene.sceneManager.dieReasonText.textContent.text);
        // The camera is away from its origin right after death and back on it one second later.
        Assert.NotEqual(CamResize.originPos, Camera.main.transform.position);
        Run("wait 1");
        Assert.Equal(CamResize.originPos, Camera.main.transform.position);
    }

    [Fact]
    public void AWatchedRewardContinuesOnceAndACutShortViewEndsTheRun()
    {
        Launch();
        Run("SceneManager.Play");
        MeetSquare();
        // The reward continues the run with the score kept at 1 and the character back at pillar
        // 0.
        Run("wait 15", "AdsManager.ShowRewardAds");
        Assert.Equal("Scene", SceneManager.gameState);
        Assert.Equal(1, SceneManager.score);
        Assert.Equal(0, PillarManager.currentPillarPos);

        // A second death in the same run goes straight to GameOver, so the continue was offered
        // only once.
        Run("tap", "wait 15");
        Assert.Equal("GameOver", SceneManager.gameState);

        HZIncentivizedAd.viewCutShort = true;
        Run("SceneManager.Play", "tap", "wait 15", "AdsManager.ShowRewardAds");
        Assert.Equal("GameOver", SceneManager.gameState);
    }

    void PlayThreeRunsOfTwentySeconds()
    {
        for (int run = 0; run < 3; run++)
        {
            // Three runs of 20 s each add up to the minute that the interstitial rule checks.
            Run("SceneManager.Play", "wait 20", "SceneManager.LoadGameOver");
        }
    }

    [Fact]
    public void GameOverKeepsTheBestAndShowsTheInterstitialAfterThreeRunsAndAMinute()
    {
        Launch();
        Run("SceneManager.Play");
        MeetSquare();
        string shown = Run("SceneManager.LoadGameOver");
        Assert.Equal(1, PlayerPrefs.GetInt("HiScore"));
        Assert.Contains("gameOverBest: Best 1", shown);
        Assert.Equal(1, SceneManager.sessionSinceLastAds);

        // Together with the run above, this makes four runs.
        PlayThreeRunsOfTwentySeconds();
        // The interstitial's show resets both counters; it came at the fourth run's end, not before.
        Assert.Equal(0, SceneManager.sessionSinceLastAds);
        Assert.Equal(0, SceneManager.timeSinceLastAds);
        // The best stays 1 because the three idle runs score nothing.
        Assert.Equal(1, SceneManager.hiScore);

        Run("SceneManager.LoadMenu", "SceneManager.Play");
        Assert.Equal("Scene", SceneManager.gameState);
    }

    [Fact]
    public void RemoveAdsStaysUnpaidUntilTheStoreHoldsItThenNoInterstitialShows()
    {
        Launch();
        Run("IAPManager.PurchaseRemoveAds", "SceneManager.Play", "SceneManager.LoadGameOver", "wait 1");
        // Buying through the store alone does not set the pref while the inventory lacks the item.
        Assert.Contains("[Store] remove_ads: not paid", printed.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));

        // The store inventory lives outside what the constructor resets, so finally takes the item
        // back for later tests.
        StoreInventory.GiveItem(IAPItems.REMOVE_ADS.ItemId, 1);
        try
        {
            Run("wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
            PlayThreeRunsOfTwentySeconds();
            // With RemoveAds set, no interstitial resets the counter, so all four sessions are
            // still counted.
            Assert.Equal(4, SceneManager.sessionSinceLastAds);
        }
        finally
        {
            StoreInventory.GiveItem(IAPItems.REMOVE_ADS.ItemId, -1);
        }
    }

    [Fact]
    public void AnUnlockedCharacterIsChosenAndALockedOneWarns()
    {
        PlayerPrefs.SetInt("HiScore", 5);
        Launch();
        string shown = Run("CharacterManager.SelectChar2");
        // A best of 5 is below the 10 that the second character asks for, so it stays locked and
        // nothing is saved.
        Assert.Contains("warning: Reach 10 to unlock", shown);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentCharacter"));

        Run("CharacterManager.SelectChar1", "SceneManager.Play");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCharacter"));
        Assert.Same(scene.characterManager.characters[1], CharacterManager.character);
        Assert.Equal(scene.pillarManager.root.position, CharacterManager.character.transform.position);
    }

    [Fact]
    public void APendingLanguageIsAppliedBySetLanguageAndUndoneByLoadLanguage()
    {
        Launch();
        Run("LanguageManager.SelectLanguage03");
        LanguageManager languages = scene.sceneManager.languageManager;
        Assert.Equal(languages.btnSelectedColor, languages.btnImgs[3].color);
        // Selecting only marks the button; the current language changes when SetLanguage applies
        // it.
        Assert.Equal(0, LanguageManager.currentLanguage);

        string shown = Run("LanguageManager.SetLanguage");
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLanguage"));
        Assert.Contains("continueLabel: (3) Continue?", shown);
        Assert.Equal("yes 3", languages.yesLabels[0].sprite.name);

        Run("LanguageManager.SelectLanguage05", "LanguageManager.LoadLanguage");
        // LoadLanguage restores the pending choice to the saved 3 and unmarks button 5.
        Assert.Equal(3, LanguageManager.tempLang);
        Assert.Equal(languages.btnDeselectedColor, languages.btnImgs[5].color);
    }

    [Theory]
    [InlineData("IAPManager.RestorePurchases", "restoreText: Purchases restored")]
    [InlineData("GameCenterManager.ShowLeaderboard", "[Play Games] leaderboard YOUR_LEADERBOARD_ID: best 7")]
    [InlineData("AndroidSocialManager.Share", "[Share] Screenshot @")]
    [InlineData("AdsManager.TestHeyzap", "[Heyzap] test suite: video available, incentivized available")]
    public void MenuButtonsAnswer(string button, string answer)
    {
        PlayerPrefs.SetInt("HiScore", 7);
        Launch();
        // Returned text and console output are searched together because some answers are printed
        // by the services rather than returned.
        Assert.Contains(answer, Run(button) + printed);
    }

    [Fact]
    public void ATapInTheTopLeftCornerIsIgnored()
    {
        Launch();
        // The ignored corner ends between y 1734 and 1733, measured on the fixed 1080 by 1920
        // screen.
        Run("SceneManager.Play", "tap 186 1734");
        Assert.Equal(0, PillarManager.currentPillarPos);
        Run("tap 186 1733");
        Assert.Equal(1, PillarManager.currentPillarPos);
    }

    [Fact]
    public void ALandingCountsOnlyNearTheStraightPath()
    {
        Launch();
        Run("SceneManager.Play");
        // Moving the character onto the pillar's spot without hopping must not count as a landing,
        // so the starting number 5 stays.
        CharacterManager.character.transform.position = PillarManager.pillarPos[1];
        Run("wait 0.1");
        Assert.False(At(1).isReached);
        Assert.Equal(5, CharacterManager.currentNumber);
    }
}
