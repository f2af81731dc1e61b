/*
 * Exposes a serialized RoadSystem through a static instance set in Awake, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadNetwork : MonoBehaviour {
	public static RoadNetwork instance;

	[UnityEngine.SerializeField]
	public RoadSystem roadSystem = new RoadSystem ();


	void Awake() {
        instance = this;
	}

}
