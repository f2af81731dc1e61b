using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A trees or mountains tile; its hits are counted in RemoveObstaclesWindow.obstaclesPos at its cell.
/// </summary>
public abstract class ObstacleTile : MonoBehaviour {
    public Image lifeBar;

    void Start() {
        // A tile cleared before the last save turns to grass, as RemoveObstacle does.
        if(Hits() >= 4) {
            Instantiate(Resources.Load("Grass_Tile"), transform.position, Quaternion.identity);
            Grid.Instance.map.Add(new Vector2(Cell(transform.position.x) - 60, Cell(transform.position.y) - 60));
            Destroy(gameObject);
        } else
            UpdateLifeBar();
    }

    public void UpdateLifeBar() {
        lifeBar.fillAmount = (4 - Hits()) / 4f;
    }

    int Hits() {
        return RemoveObstaclesWindow.Instance.obstaclesPos[Cell(transform.position.x), Cell(transform.position.y)];
    }

    static int Cell(float coordinate) {
        return Mathf.FloorToInt(((int) coordinate + 16) / 32f) + 60;
    }
}
