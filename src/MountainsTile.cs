/// <summary>
/// A mountains tile: a click opens the mountains removal window for it.
/// </summary>
public class MountainsTile : ObstacleTile {
    void OnMouseDown() {
        RemoveObstaclesWindow.Instance.ShowMountainsWindow(transform.position, gameObject, transform.position);
    }
}
