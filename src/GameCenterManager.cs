/*
 * Activates Google Play Games as the Social platform and signs the player in on start. It reports
 * the saved high score after a sign-in that uses a callback, and opens the leaderboard. If the
 * player is not signed in, the leaderboard request waits for sign-in and retries itself only on
 * success.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GameCenterManager : MonoBehaviour {

    public static string leaderboardID = "YOUR_LEADERBOARD_ID";

    private void Awake()
    {
        PlayGamesPlatform.Activate();
    }

    // Use this for initialization
    void Start () {
        if (!Social.localUser.authenticated)
        {
            // This sign-in passes no callback, so its success does not trigger a score report.
            Social.localUser.Authenticate(null);
        }
	}

    public void AuthenticateUser()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                ProcessAuthentication(success);
            });
        }
    }

    public void ShowLeaderboard()
    {
        if (!Social.localUser.authenticated)
        {
            // Sign-in answers later: the board is shown once it has succeeded.
            Social.localUser.Authenticate((bool success) =>
            {
                ProcessAuthentication(success);
                if (success)
                {
                    ShowLeaderboard();
                }
            });
            return;
        }
        // The stored high score is submitted each time the board is requested, before the UI
        // opens.
        Social.ReportScore(PlayerPrefs.GetInt("HiScore"), leaderboardID, null);
        PlayGamesPlatform.Instance.LoadScores(leaderboardID, null);
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
    }

    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Social.LoadAchievements((IAchievement[] achievements) => {
                ProcessAchievement(achievements);
            });
            Social.ReportScore(PlayerPrefs.GetInt("HiScore"), leaderboardID, null);
        }
    }

    private void ProcessAchievement(IAchievement[] achievements)
    {
    }

    public void ReportAchievements()
    {
        if (!Social.localUser.authenticated)
        {
            AuthenticateUser();
        }
    }

    private void ReportAchievementCallback()
    {

    }

    private void LoadScoreCallback(bool result)
    {

    }
}
