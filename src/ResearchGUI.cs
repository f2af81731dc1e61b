/*
 * Drives the research screen for 42 technologies, each with an unlocked flag in unlockedTech and a
 * price at the same index in techPrices. Awake builds both lists with only technology 0 unlocked.
 * Start loads saved flags unless the "prestidge_load" preference is 1, then removes the buttons of
 * unlocked technologies and restacks the rest. A purchase runs SetActualButton and then
 * UnlockTech, which pays with money for technology 1 and research points for the others. On
 * success it deletes the clicked button and applies side effects, and after every attempt it
 * refreshes the purchase offer and the completion panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;
using Reactor;

public class ResearchGUI : MonoBehaviour {
    public static ResearchGUI Instance;

    /// <summary>
    /// Objects shown once every technology is unlocked; researchNotDone always gets the opposite
    /// state.
    /// </summary>
    public Object[] researchDone;
    public Object[] researchNotDone;
    /// <summary>
    /// Research buttons in display order; entries are removed as technologies unlock, so list
    /// positions shift.
    /// </summary>
    public List<Button> buttons;
    public List<int> unlockedTech;
    [HideInInspector]
    public List<double> techPrices;
    /// <summary>
    /// Vertical position of the first button; each later one sits yOffset further along.
    /// </summary>
    public float b0yOffset;
    private int actualNumber;
    private Button actualButton;

    public TextMeshProUGUI resPointsbyIAP;
    /// <summary>
    /// Research point amount offered for purchase, set by UpdateIAPText from the price of the first
    /// locked technology.
    /// </summary>
    public double resPointsIAP;
    public GameObject newOfferButton;

    public TextMeshProUGUI rescenterPriceTxt;
    public TextMeshProUGUI office1PriceTxt;
    public TextMeshProUGUI windTurbineManagerPriceTxt;
    public TextMeshProUGUI batteriesPriceTxt;
    public TextMeshProUGUI solarCellsPriceTxt;
    public TextMeshProUGUI solarCellsManagerPriceTxt;
    public TextMeshProUGUI coalBurnerPriceTxt;
    public TextMeshProUGUI office2PriceTxt;
    public TextMeshProUGUI coalBurnerManagerPriceTxt;
    public TextMeshProUGUI gasBurnerPriceTxt;
    public TextMeshProUGUI bigResCenterPriceTxt;
    public TextMeshProUGUI gasBurnerManagerPriceTxt;
    public TextMeshProUGUI nuclearReactorPriceTxt;
    public TextMeshProUGUI nuclearReactorManagerPriceTxt;
    public TextMeshProUGUI office3PriceTxt;
    public TextMeshProUGUI thermoNuclearPriceTxt;
    public TextMeshProUGUI thermoNuclearManagerPriceTxt;
    public TextMeshProUGUI office4PriceTxt;
    public TextMeshProUGUI fusionReactorPriceTxt;
    public TextMeshProUGUI fusionReactorManagerPriceTxt;
    public TextMeshProUGUI office5PriceTxt;
    public TextMeshProUGUI tokamakPriceTxt;
    public TextMeshProUGUI tokamakManagerPriceTxt;
    public TextMeshProUGUI stellaratorPriceTxt;
    public TextMeshProUGUI office6PriceTxt;
    public TextMeshProUGUI stellaratorManagerPriceTxt;
    public TextMeshProUGUI ufoReactorPriceTxt;
    public TextMeshProUGUI ufoReactorManagerPriceTxt;
    public TextMeshProUGUI arcReactorPriceTxt;
    public TextMeshProUGUI arcReactorManagerPriceTxt;
    public TextMeshProUGUI office7PriceTxt;
    public TextMeshProUGUI theBiggestResCenterPriceTxt;
    public TextMeshProUGUI cosmicRadiationReactorPriceTxt;
    public TextMeshProUGUI cosmicRadiationReactorManagerPriceTxt;
    public TextMeshProUGUI geothermalReactorPriceTxt;
    public TextMeshProUGUI geothermalReactorManagerPriceTxt;
    public TextMeshProUGUI teslaReactorPriceTxt;
    public TextMeshProUGUI teslaReactorManagerPriceTxt;
    public TextMeshProUGUI office8PriceTxt;
    public TextMeshProUGUI darkEnergyReactorPriceTxt;
    public TextMeshProUGUI darkEnergyReactorManagerPriceTxt;

    public float yOffset = 4200f;

    void Awake() {
        Instance = this;

        unlockedTech = new List<int>();
        techPrices = new List<double>();

        // Index 0 starts unlocked; the 42 entries match the 42 prices, and Load reads the same
        // count from GameData.
        for(int i = 0; i < 42; i++) {
            if(i == 0) {
                unlockedTech.Add(1);
            } else
                unlockedTech.Add(0);
        }

        SetTechPrices();
    }

    /// <summary>
    /// Language-change handler; re-running SetTechPrices reformats every price label.
    /// </summary>
    void SetupLocalizedText(LanguageManager languageManager = null) {
        SetTechPrices();
    }

    void HideIAPpanelWhenAllDone() {
        bool done = true;
        // Any locked technology leaves the panels in their not-done state.
        foreach(int val in unlockedTech) {
            if(val == 0) done = false;
        }
        foreach(GameObject rd in researchDone) {
            rd.SetActive(done);
        }
        foreach(GameObject rnd in researchNotDone) {
            rnd.SetActive(!done);
        }
        if(done) SocialPlatforms.Instance.ReportAchievement("achievement_research_all_technologies");
    }

    // Use this for initialization
    void Start() {
        // When the preference is 1, saved flags are not read and only technology 0 stays unlocked.
        if(PlayerPrefs.GetInt("prestidge_load") != 1) {
            Load();
        }

        DeleteButtonsOnStart();
        HideIAPpanelWhenAllDone();
        StatsManager.languageManager.OnChangeLanguage += SetupLocalizedText;
    }

    public void UpdateIAPText() {
        // Finds the first locked technology, falling back to 500 for index 0. Example: flags 1,1,0
        // give techPrices[2], which is 500. With nothing locked, the earlier value stays.
        for(int i = 0; i < unlockedTech.Count; i++) {
            if(unlockedTech[i] == 0) {
                if(i > 0)
                    resPointsIAP = techPrices[i];
                else
                    resPointsIAP = 500;
                break;
            }
        }

        resPointsbyIAP.text = StatsManager.languageManager.GetTextValue("STRING_OTHERS_BUY").ToUpper() + " " + Reactor.GUI.Instance.IntegerSystem(resPointsIAP, true) + "!";
    }

    public void Save() {
        // Writes flags by index; GameData's unlockedTechs must hold at least unlockedTech.Count
        // entries.
        for(int i = 0; i < unlockedTech.Count; i++)
            GameData.data.unlockedTechs[i] = unlockedTech[i];
    }

    private void Load() {
        for(int i = 0; i < unlockedTech.Count; i++)
            unlockedTech[i] = GameData.data.unlockedTechs[i];
    }

    /// <summary>
    /// Finds the list index of the button set by SetActualButton, destroys it, removes it from the
    /// list and restacks the rest.
    /// </summary>
    void DeleteButton() {
        for(int i = 0; i < buttons.Count; i++) {
            if(buttons[i] == actualButton)
                actualNumber = i;
        }
        Destroy(buttons[actualNumber].gameObject);
        buttons.RemoveAt(actualNumber);
        RecalculatePos();
    }

    public void SetActualButton(Button button) {
        actualButton = button;
    }

    /// <summary>
    /// Stacks buttons by list position as y = yOffset * i + b0yOffset; with the default 4200, the
    /// third button sits at 8400 + b0yOffset.
    /// </summary>
    void RecalculatePos() {
        for(int i = 0; i < buttons.Count; i++) {
            buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (yOffset * i) + b0yOffset);
        }
    }

    /// <summary>
    /// The caller must set actualButton first, since a successful purchase deletes that button.
    /// Technology 1 costs money and reports the first-technology achievement. All others cost
    /// research points and report the five-technology achievement once achiv_researchedTech reaches
    /// 5. A failed payment logs, plays the wrong sound and leaves the flags unchanged.
    /// </summary>
    public void UnlockTech(int number) {
        if(number == 1) {
            if(StatsManager.Instance.money >= techPrices[number]) {
                unlockedTech[number] = 1;
                StatsManager.Instance.money -= techPrices[number];
                Reactor.GUI.Instance.UpdateTexts("MoneyText");
                StatsManager.Instance.achiv_researchedTech++;
                DeleteButton();
                SocialPlatforms.Instance.ReportAchievement("achievement_research_first_technology");
            } else {
                Debug.Log("not enough money!");
                Sound.Instance.WrongSound();
            }
        } else {
            if(StatsManager.Instance.researchPoints >= techPrices[number]) {
                unlockedTech[number] = 1;
                StatsManager.Instance.researchPoints -= techPrices[number];
                DeleteButton();
                Reactor.GUI.Instance.UpdateTexts("ResearchText");
                StatsManager.Instance.achiv_researchedTech++;

                // Reported once five technologies have been researched.
                if(StatsManager.Instance.achiv_researchedTech >= 5) {
                    SocialPlatforms.Instance.ReportAchievement("achievement_research_5__technologies");
                }
            } else {
                Debug.Log("not enough research points!");
                Sound.Instance.WrongSound();
            }
        }

        // These side effects read the stored flag: technology 2 shows the new offer button and
        // technology 3 turns on auto replacing.
        if(number == 2 && unlockedTech[number] == 1) {
            newOfferButton.SetActive(true);
        }

        if(number == 3 && unlockedTech[number] == 1) {
            StatsManager.Instance.autoReplacing = true;
        }

        // Both refreshes run after every attempt, whether or not it succeeded.
        UpdateIAPText();
        HideIAPpanelWhenAllDone();
    }

    //research button prices
    void SetTechPrices() {
        // Entry i is the price of technology i; entry 0 belongs to the technology unlocked at
        // start.
        techPrices.Add(0);
        techPrices.Add(100);
        techPrices.Add(500);
        techPrices.Add(300);
        techPrices.Add(250);
        techPrices.Add(2500);
        techPrices.Add(1000);
        techPrices.Add(50000);
        techPrices.Add(50000);
        techPrices.Add(15000);
        techPrices.Add(2000000);
        techPrices.Add(3000000);
        techPrices.Add(1000000);
        techPrices.Add(200000000);
        techPrices.Add(100000000);
        techPrices.Add(400000000);
        techPrices.Add(5000000000);
        techPrices.Add(2000000000);
        techPrices.Add(10000000000);
        techPrices.Add(500000000000);
        techPrices.Add(8000000000);
        techPrices.Add(500000000000);
        techPrices.Add(10000000000000);
        techPrices.Add(800000000000);
        techPrices.Add(5000000000000000);
        techPrices.Add(500000000000000);
        techPrices.Add(80000000000000);
        techPrices.Add(8000000000000000);
        techPrices.Add(100000000000000);
        techPrices.Add(10000000000000000);
        techPrices.Add(120000000000000);
        techPrices.Add(1000000000000000);
        techPrices.Add(10000000000000000);
        techPrices.Add(100000000000000000);
        techPrices.Add(10000000000000000);
        techPrices.Add(1000000000000000000);
        techPrices.Add(500000000000000000);
        // Larger literals carry the d suffix so they compile as double.
        techPrices.Add(100000000000000000000d);
        techPrices.Add(1000000000000000000);
        techPrices.Add(500000000000000000000d);
        techPrices.Add(1000000000000000000000d);
        techPrices.Add(10000000000000000000d);

        // Labels take prices 1 through 41; entry 0 has no label.
        UpdatePriceText(rescenterPriceTxt, techPrices[1]);
        UpdatePriceText(office1PriceTxt, techPrices[2]);
        UpdatePriceText(windTurbineManagerPriceTxt, techPrices[3]);
        UpdatePriceText(batteriesPriceTxt, techPrices[4]);
        UpdatePriceText(solarCellsPriceTxt, techPrices[5]);
        UpdatePriceText(solarCellsManagerPriceTxt, techPrices[6]);
        UpdatePriceText(coalBurnerPriceTxt, techPrices[7]);
        UpdatePriceText(office2PriceTxt, techPrices[8]);
        UpdatePriceText(coalBurnerManagerPriceTxt, techPrices[9]);
        UpdatePriceText(gasBurnerPriceTxt, techPrices[10]);
        UpdatePriceText(bigResCenterPriceTxt, techPrices[11]);
        UpdatePriceText(gasBurnerManagerPriceTxt, techPrices[12]);
        UpdatePriceText(nuclearReactorPriceTxt, techPrices[13]);
        UpdatePriceText(nuclearReactorManagerPriceTxt, techPrices[14]);
        UpdatePriceText(office3PriceTxt, techPrices[15]);
        UpdatePriceText(thermoNuclearPriceTxt, techPrices[16]);
        UpdatePriceText(thermoNuclearManagerPriceTxt, techPrices[17]);
        UpdatePriceText(office4PriceTxt, techPrices[18]);
        UpdatePriceText(fusionReactorPriceTxt, techPrices[19]);
        UpdatePriceText(fusionReactorManagerPriceTxt, techPrices[20]);
        UpdatePriceText(office5PriceTxt, techPrices[21]);
        UpdatePriceText(tokamakPriceTxt, techPrices[22]);
        UpdatePriceText(tokamakManagerPriceTxt, techPrices[23]);
        UpdatePriceText(stellaratorPriceTxt, techPrices[24]);
        UpdatePriceText(office6PriceTxt, techPrices[25]);
        UpdatePriceText(stellaratorManagerPriceTxt, techPrices[26]);
        UpdatePriceText(ufoReactorPriceTxt, techPrices[27]);
        UpdatePriceText(ufoReactorManagerPriceTxt, techPrices[28]);
        UpdatePriceText(arcReactorPriceTxt, techPrices[29]);
        UpdatePriceText(arcReactorManagerPriceTxt, techPrices[30]);
        UpdatePriceText(office7PriceTxt, techPrices[31]);
        UpdatePriceText(theBiggestResCenterPriceTxt, techPrices[32]);
        UpdatePriceText(cosmicRadiationReactorPriceTxt, techPrices[33]);
        UpdatePriceText(cosmicRadiationReactorManagerPriceTxt, techPrices[34]);
        UpdatePriceText(geothermalReactorPriceTxt, techPrices[35]);
        UpdatePriceText(geothermalReactorManagerPriceTxt, techPrices[36]);
        UpdatePriceText(teslaReactorPriceTxt, techPrices[37]);
        UpdatePriceText(teslaReactorManagerPriceTxt, techPrices[38]);
        UpdatePriceText(office8PriceTxt, techPrices[39]);
        UpdatePriceText(darkEnergyReactorPriceTxt, techPrices[40]);
        UpdatePriceText(darkEnergyReactorManagerPriceTxt, techPrices[41]);
    }

    void UpdatePriceText(TextMeshProUGUI priceText, double price) {
        priceText.text = Reactor.GUI.Instance.IntegerSystem(price, true);
    }

    void DeleteButtonsOnStart() {
        // Removes buttons from the highest list position down, so each RemoveAt leaves the lower
        // positions unchanged. Each pair gives the technology and then its button position. The
        // two orders differ in a few places, e.g. technology 12 is button 10 while technology 11
        // is button 11.
        DeleteButtonOnStart(41, 40);
        DeleteButtonOnStart(40, 39);
        DeleteButtonOnStart(39, 38);
        DeleteButtonOnStart(38, 37);
        DeleteButtonOnStart(37, 36);
        DeleteButtonOnStart(36, 35);
        DeleteButtonOnStart(35, 34);
        DeleteButtonOnStart(34, 33);
        DeleteButtonOnStart(33, 32);
        DeleteButtonOnStart(32, 31);
        DeleteButtonOnStart(31, 30);
        DeleteButtonOnStart(30, 29);
        DeleteButtonOnStart(29, 28);
        DeleteButtonOnStart(28, 27);
        DeleteButtonOnStart(27, 26);
        DeleteButtonOnStart(26, 25);
        DeleteButtonOnStart(25, 24);
        DeleteButtonOnStart(24, 23);
        DeleteButtonOnStart(23, 22);
        DeleteButtonOnStart(22, 21);
        DeleteButtonOnStart(21, 20);
        DeleteButtonOnStart(20, 19);
        DeleteButtonOnStart(19, 18);
        DeleteButtonOnStart(18, 17);
        DeleteButtonOnStart(17, 16);
        DeleteButtonOnStart(16, 15);
        DeleteButtonOnStart(15, 14);
        DeleteButtonOnStart(14, 13);
        DeleteButtonOnStart(13, 12);
        DeleteButtonOnStart(11, 11);
        DeleteButtonOnStart(12, 10);
        DeleteButtonOnStart(10, 9);
        DeleteButtonOnStart(8, 8);
        DeleteButtonOnStart(9, 7);
        DeleteButtonOnStart(7, 6);
        DeleteButtonOnStart(6, 5);
        DeleteButtonOnStart(4, 4);
        DeleteButtonOnStart(5, 3);
        DeleteButtonOnStart(2, 2);
        DeleteButtonOnStart(3, 1);
        DeleteButtonOnStart(1, 0);

        // Restacks once, after all removals.
        RecalculatePos();
    }

    void DeleteButtonOnStart(int techNumber, int buttonNumber) {
        // Buttons of locked technologies stay in the list.
        if(unlockedTech[techNumber] == 1) {
            Destroy(buttons[buttonNumber].gameObject);
            buttons.RemoveAt(buttonNumber);
        }
    }

    public void BuyResearchPoints() {
        // Hands the research point purchase to Purchaser.
        Purchaser.Instance.Buy_ResearchPoints();
    }
}
