/*
 * Holds a static Instance and a flag for a pending new offer.
 */
using UnityEngine;

public class Octopus : MonoBehaviour {
    public static Octopus Instance;

    public bool haveNewOffer;

    void Awake() {
        Instance = this;
    }
}
