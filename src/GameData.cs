[System.Serializable]
public class GameData {
    public static GameData data;

    public int offersInt;
    public bool bannerShow = true;
    public int[,] obstaclesPositions = new int[120, 120];
    public int[] unlockedTechs = new int[42];
    public double money;
    public double researchPoints;

    public GameData() {
        // Index 0 is the root technology and starts unlocked, as in ResearchGUI.
        unlockedTechs[0] = 1;
    }
}
