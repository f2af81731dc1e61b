/*
 * Keeps a static Instance and, when AuthenticatedCallback runs, uploads the whole GameData as JSON
 * under savedGameName.
 */
using Newtonsoft.Json;
using UnityEngine;

public class CloudSaver : MonoBehaviour {
    public static CloudSaver Instance;

    public string savedGameName = "save";

    void Awake() {
        Instance = this;
    }

    public void AuthenticatedCallback() {
        EasyMobile.GameServices.WriteSavedGame(savedGameName, JsonConvert.SerializeObject(GameData.data));
    }
}
