/*
 * Every second adds StatsManager's small research center production to research points, reading
 * the rate anew on each tick.
 */
using Reactor;
using System.Collections;
using UnityEngine;

public class ResearchCenterSmall : Building {
    void Start() {
        StartCoroutine(AddResearchPoints());
    }

    IEnumerator AddResearchPoints() {
        while(true) {
            yield return new WaitForSeconds(1);
            StatsManager.Instance.AddResearchPoints(StatsManager.Instance.smallResearchCenter.resPointsProduction);
        }
    }
}
