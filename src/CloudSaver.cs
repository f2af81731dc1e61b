using UnityEngine;

public class CloudSaver : MonoBehaviour {
    public static CloudSaver Instance;

    public string savedGameName = "save";

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Uploads the save as SavingScript last wrote it to PlayerPrefs.
    /// </summary>
    public void AuthenticatedCallback() {
        EasyMobile.GameServices.WriteSavedGame(savedGameName, PlayerPrefs.GetString(SavingScript.DataKey));
    }
}
