/// <summary>
/// A trees tile: a click opens the trees removal window for it.
/// </summary>
public class TreesTile : ObstacleTile {
    void OnMouseDown() {
        RemoveObstaclesWindow.Instance.ShowTreesWindow(transform.position, gameObject, transform.position);
    }
}
