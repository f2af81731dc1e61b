/*
 * Repeats a Button's click while it is held: OnPress starts the timer, each OnHold call fires
 * onClick once the current interval has passed and shortens that interval, and OnRelease restores
 * the starting delay.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Extensions.UISelectableExtension))]
[RequireComponent(typeof(Button))]
public class OnButtonHold : MonoBehaviour
{
    private float lastUpgrade;
    private Button button;
    private float startUpgradeInterval = 0.3f, minUpgradeInterval = 0.075f, currentUpgradeInterval = 0.3f;

    // Use this for initialization
    void Awake()
    {
        button = GetComponent<Button>();
    }

    public void OnHold()
    {
        if (Time.time >= lastUpgrade + currentUpgradeInterval)
        {
            // Each repeat shortens the wait, 0.3 to 0.225, 0.15, then 0.075, where Max holds it.
            currentUpgradeInterval -= minUpgradeInterval;
            currentUpgradeInterval = Mathf.Max(currentUpgradeInterval, minUpgradeInterval);
            button.onClick.Invoke();
            lastUpgrade = Time.time;
        }
    }

    public void OnPress()
    {
        lastUpgrade = Time.time;
    }

    public void OnRelease()
    {
        currentUpgradeInterval = startUpgradeInterval;
    }
}
