/*
 * Holds the player's money and research points, a Tesla timer, other counters and the stats of the
 * three research center sizes. Awake sets the static Instance and caches LanguageManager.Instance.
 * AddResearchPoints adds points and refreshes the research label at once, so Reactor.GUI must have
 * woken before it is called.
 */
using SmartLocalization;
using UnityEngine;

public class StatsManager : MonoBehaviour {
    public static StatsManager Instance;
    public static LanguageManager languageManager;

    public double money;
    public double researchPoints;
    public float teslaTimer;
    public int achiv_researchedTech;
    public bool autoReplacing;

    public ResearchCenterStats smallResearchCenter = new ResearchCenterStats();
    public ResearchCenterStats bigResearchCenter = new ResearchCenterStats();
    public ResearchCenterStats theBiggestResearchCenter = new ResearchCenterStats();

    void Awake() {
        Instance = this;
        languageManager = LanguageManager.Instance;
    }

    public void AddResearchPoints(double amount) {
        researchPoints += amount;
        Reactor.GUI.Instance.UpdateTexts("ResearchText");
    }
}
