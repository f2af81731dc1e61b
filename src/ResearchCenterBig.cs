/*
 * Every second adds StatsManager's big research center production to research points, reading the
 * rate anew on each tick.
 */
using System.Collections;
using UnityEngine;

public class ResearchCenterBig : Building {
    void Start() {
        StartCoroutine(AddResearchPoints());
    }

    IEnumerator AddResearchPoints() {
        while(true) {
            yield return new WaitForSeconds(1);
            StatsManager.Instance.AddResearchPoints(StatsManager.Instance.bigResearchCenter.resPointsProduction);
        }
    }

}
