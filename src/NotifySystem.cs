/*
 * Shows notifications by type. The only type, RewardedAd, activates rewardedAdNotification, and
 * nothing here hides it. The static field is named instance, in lowercase.
 */
using UnityEngine;

public class NotifySystem : MonoBehaviour {
    public static NotifySystem instance;

    public enum NotifyType {
        RewardedAd
    }

    public GameObject rewardedAdNotification;

    void Awake() {
        instance = this;
    }

    public void ShowNotification(NotifyType type) {
        switch(type) {
            case NotifyType.RewardedAd:
                rewardedAdNotification.SetActive(true);
                break;
        }
    }
}
