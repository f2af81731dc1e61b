/*
 * Tracks which of nine map areas are open and hides their lock panels. At Start it copies every
 * entry equal to 1 in Purchaser.Instance.purchasedMaps into unlockedAreas, so Purchaser must
 * already be set up. It then hides the lock of each unlocked area. Save stores purchasedMaps, not
 * unlockedAreas, under the key "maps".
 */
using UnityEngine;
using PrefsSerializer;

public class MapUnlockSystem : MonoBehaviour {
    public static MapUnlockSystem Instance;

    public int[] unlockedAreas = new int[9];
    public GameObject[] areaLocks;
    public GameObject unlockAreaPanel;
    public GameObject specialAreaPanel;

    void Awake() {
        Instance = this;
    }

    void Start() {
        for(int i = 0; i < unlockedAreas.Length; i++) {
            if(Purchaser.Instance.purchasedMaps[i] == 1)
                unlockedAreas[i] = 1;
        }
        CheckUnlockedAreas();
    }

    public void CheckUnlockedAreas() {
        for(int i = 0; i < unlockedAreas.Length; i++) {
            if(unlockedAreas[i] == 1)
                areaLocks[i].SetActive(false);
        }
    }

    public void ExitUnlockAreaPanel() {
        unlockAreaPanel.SetActive(false);
    }

    public void ExitSpecialAreaPanel() {
        specialAreaPanel.SetActive(false);
    }

    public void Save() {
        Serializer.SavetoPlayerPrefs("maps", Purchaser.Instance.purchasedMaps);
    }
}
