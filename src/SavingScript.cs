/*
 * Loads GameData from PlayerPrefs in Awake and saves it on quit. A missing key yields a fresh
 * GameData. A found one also restores money and research points into StatsManager, so StatsManager
 * must wake first. SaveAllData asks ResearchGUI to save, copies the two totals back, writes
 * GameData as JSON and flushes PlayerPrefs.
 */
using UnityEngine;
using PrefsSerializer;

public class SavingScript : MonoBehaviour {
    public static SavingScript Instance;
    private const string DataKey = "GameData";

    void Awake() {
        Instance = this;

        GameData.data = Serializer.LoadfromPlayerPrefs<GameData>(DataKey);
        if(GameData.data == null) {
            GameData.data = new GameData();
        } else {
            StatsManager.Instance.money = GameData.data.money;
            StatsManager.Instance.researchPoints = GameData.data.researchPoints;
        }
    }

    public void SaveAllData(bool prestidge) {
        ResearchGUI.Instance.Save();
        GameData.data.money = StatsManager.Instance.money;
        GameData.data.researchPoints = StatsManager.Instance.researchPoints;
        Serializer.SavetoPlayerPrefs(DataKey, GameData.data);
        PlayerPrefs.Save();
    }

    void OnApplicationQuit() {
        SaveAllData(false);
    }
}
