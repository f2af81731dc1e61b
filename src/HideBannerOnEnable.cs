/*
 * Hides the ad banner while this object is enabled and restores it on disable, ignoring the first
 * ten frames and any missing ads manager.
 */
using UnityEngine;

public class HideBannerOnEnable : MonoBehaviour {

	void OnEnable () {
		if (Time.frameCount < 10){
			return;
		}
		if (AdsManager.Instance == null) {
			return;
		}
		AdsManager.Instance.HideBanner();
	}

	void OnDisable () {
		if (Time.frameCount < 10){
			return;
		}
		if (AdsManager.Instance == null) {
			return;
		}
		// Without a GUI instance, or while it reports an open panel, the banner stays hidden.
		if (Reactor.GUI.Instance != null) {
			if (Reactor.GUI.Instance.SomePanelOpen)
				return;
			AdsManager.Instance.ShowBanner();
		}
	}
}
