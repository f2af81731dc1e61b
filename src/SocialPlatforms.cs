/*
 * Wraps EasyMobile game services for sign-in, the money leaderboard and achievements. Achievement
 * ids are queued when requested. After a successful login, one coroutine sends them one every
 * three seconds and another reports the score every minute. Login success also notifies
 * CloudSaver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialPlatforms : MonoBehaviour {
  public static SocialPlatforms Instance;
    /// <summary>
    /// Ids wait here in order until services are ready, and a duplicate id is queued and reported
    /// again.
    /// </summary>
    readonly Queue<string> _achievementsToReport = new Queue<string>();
	void Awake () {
        Instance = this;

    }

    private void OnEnable()
    {
        EasyMobile.GameServices.UserLoginSucceeded += OnUserLoginSucceeded;
        EasyMobile.GameServices.UserLoginFailed += OnUserLoginFailed;
    }

    private void OnDisable()
    {
        EasyMobile.GameServices.UserLoginSucceeded -= OnUserLoginSucceeded;
        EasyMobile.GameServices.UserLoginFailed -= OnUserLoginFailed;
    }

    private void OnUserLoginSucceeded()
    {
        StartCoroutine (ReportScoreCoroutine ());
        StartCoroutine(ReportAchievementsCoroutine());       
        CloudSaver.Instance.AuthenticatedCallback();
    }

    private void OnUserLoginFailed()
    { 
    }
    

    public void Authenticate()
    {
        EasyMobile.GameServices.Init();
    }


    public bool IsInitialized
    {
        get
        {
            return EasyMobile.GameServices.IsInitialized();
        }
    }


    public void ReportScore()
    {
        if (!IsInitialized)
            return;

        EasyMobile.GameServices.ReportScore((long)StatsManager.Instance.money, "leaderboard_money");
    }

    public void ReportAchievement (string id)
    {
        // The id is queued even before sign-in so it is not lost, and the log line appears only
        // when services are ready.
        _achievementsToReport.Enqueue(id);
        if (!IsInitialized)
            return;

        Debug.Log("Report achievement: " + id);
    }

    public void ShowLeaderBoardUI()
    {
        if (!IsInitialized)
            return;

        // The current score is sent first so the opened leaderboard includes it.
        ReportScore();

        EasyMobile.GameServices.ShowLeaderboardUI();
    }

    public void ShowAchivementsUI()
    {
        if (!IsInitialized)
            return;

        EasyMobile.GameServices.ShowAchievementsUI();
    }


    IEnumerator ReportAchievementsCoroutine()
    {
        
        var wait = new WaitForSeconds(3f);

        while (true)
        {
            
            yield return wait;

            // Only one id is sent per three-second tick, so ten queued achievements take about 30
            // seconds to drain. Progress 100 marks each one as fully completed.
            if (!IsInitialized || _achievementsToReport.Count <= 0)
                continue;

            string id = _achievementsToReport.Dequeue();
            EasyMobile.GameServices.ReportAchievementProgress(id, 100);

            Debug.Log("Achievement " + id + " reported");
        }
       
    }

    IEnumerator ReportScoreCoroutine()
    {
        var wait = new WaitForSeconds(60f);

        while (true)
        {
            yield return wait;
            ReportScore();
        }
    }
}
