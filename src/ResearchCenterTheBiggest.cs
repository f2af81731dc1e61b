/*
 * Every second adds StatsManager's biggest research center production to research points, reading
 * the rate anew on each tick.
 */
using System.Collections;
using UnityEngine;

public class ResearchCenterTheBiggest : Building {
    void Start() {
        StartCoroutine(AddResearchPoints());
    }

    IEnumerator AddResearchPoints() {
        while(true) {
            yield return new WaitForSeconds(1);
            StatsManager.Instance.AddResearchPoints(StatsManager.Instance.theBiggestResearchCenter.resPointsProduction);
        }
    }

}
