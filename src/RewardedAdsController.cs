/*
 * Runs a timed rewarded-ad offer. A countdown coroutine waits out a random timer kept in
 * StatsManager, then polls every 10 seconds until a tech flag is set and a rewarded ad can play,
 * and then fills the panel text with a reward and raises a notification. Opening the panel
 * restarts the countdown. Declining sets a longer timer, saves, and brings back the banner.
 * Accepting plays the ad, and its callback adds the reward to money, hides the panel and shows a
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using SmartLocalization;
using GUI = Reactor.GUI;

public class RewardedAdsController : MonoBehaviour
{
    public static RewardedAdsController Instance;

    //Panels
    public GameObject teslaPanel;
    public TextMeshProUGUI teslaPanelText;
    public double teslaReward;

    public Animator teslaPanelAnim;

    void Awake()
    {
        Instance = this;
        teslaPanelAnim = teslaPanel.GetComponent<Animator>();
    }

    void Start()
    {
        // The first offer comes 60 to 90 seconds after start.
        StatsManager.Instance.teslaTimer = Random.Range(60f, 90f);
        StartCoroutine(TeslaBonusCoroutine());
    }

    public void TeslaPanelShow()
    {
        teslaPanelAnim.SetTrigger("Show");
        GUI.Instance.teslaPanelOpen = true;
        AdsManager.Instance.HideBanner();
        // The countdown restarts while the panel is still on screen.
        StatsManager.Instance.teslaTimer = Random.Range(160f, 200f);
        StartCoroutine(TeslaBonusCoroutine());
    }

    public void TeslaPanelYes()
    {
        AdsManager.Instance.ShowRewarded(TeslaAdCallback, "rewarded_tesla");
    }

    void TeslaAdCallback()
    {
        // This pays the reward that the coroutine last computed.
        StatsManager.Instance.money += Instance.teslaReward;
        Instance.teslaPanelAnim.SetTrigger("Hide");
        GUI.Instance.teslaPanelOpen = false;
        StartCoroutine(GUI.Instance.ShowMessage("+ " + GUI.Instance.IntegerSystem(Instance.teslaReward, true)));
    }

    public void TeslaPanelNo()
    {
        // Declining delays the next offer by 200 to 300 seconds, longer than the 160 to 200 set on
        // show.
        StatsManager.Instance.teslaTimer = Random.Range(200f, 300f);
        SavingScript.Instance.SaveAllData(false);
        StartCoroutine(TeslaBonusCoroutine());
        teslaPanelAnim.SetTrigger("Hide");
        GUI.Instance.teslaPanelOpen = false;
        AdsManager.Instance.ShowBanner();
    }

    #region PANEL TESLA VIDEO BONUS

    bool _teslaBonusRunning;

    //------------Tesla
    public IEnumerator TeslaBonusCoroutine()
    {
        // A second start while one is running exits at once; the running one counts down the new timer.
        if (_teslaBonusRunning)
            yield break;
        _teslaBonusRunning = true;

        // One tick per second on a fractional timer: 75.4 takes 76 ticks and ends at -0.6.
        while (StatsManager.Instance.teslaTimer > 0)
        {
            yield return new WaitForSeconds(1);
            StatsManager.Instance.teslaTimer--;
        }

        //ads is prepared and tesla unlocked
        while (ResearchGUI.Instance.unlockedTech[2] != 1 || AdsManager.Instance.CanShowRewarded() == false)
        {
            yield return new WaitForSeconds(10);
        }
        // For example, with unlockedTech[3] set and a gain of 2, the reward is 1000. Otherwise it
        // is a flat 500.
        if (ResearchGUI.Instance.unlockedTech[3] == 1 && GUI.Instance.currentMoneyGain * 500 > 0)
        {
            teslaReward = GUI.Instance.currentMoneyGain * 500;
            teslaPanelText.text = string.Format(StatsManager.languageManager.GetTextValue("STRING_ACTION_TESLA_TEXT").ToUpper(), GUI.Instance.IntegerSystem(teslaReward, true)).ToUpper();
            NotifySystem.instance.ShowNotification(NotifySystem.NotifyType.RewardedAd);
        }
        else
        {
            teslaReward = 500;
            teslaPanelText.text = string.Format(StatsManager.languageManager.GetTextValue("STRING_ACTION_TESLA_TEXT").ToUpper(), GUI.Instance.IntegerSystem(teslaReward, true)).ToUpper();
            NotifySystem.instance.ShowNotification(NotifySystem.NotifyType.RewardedAd);
        }
        // Clearing the flag lets the next show or decline start a new countdown.
        _teslaBonusRunning = false;
    }
    #endregion
}
