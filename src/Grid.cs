using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour {
    public static Grid Instance;

    /// <summary>
    /// Cleared cells in grid coordinates.
    /// </summary>
    public List<Vector2> map = new List<Vector2>();

    void Awake() {
        Instance = this;
    }
}
