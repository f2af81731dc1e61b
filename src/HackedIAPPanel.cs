/*
 * Static Instance with a panel that ShowPanel activates; nothing here hides it.
 */
using UnityEngine;

public class HackedIAPPanel : MonoBehaviour {
    public static HackedIAPPanel Instance;

    public GameObject panel;

    void Awake() {
        Instance = this;
    }

    public void ShowPanel() {
        panel.SetActive(true);
    }
}
