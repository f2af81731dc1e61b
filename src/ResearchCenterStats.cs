/// <summary>
/// Serializable holder of one research center's point production value.
/// </summary>
[System.Serializable]
public class ResearchCenterStats {
    public double resPointsProduction;
}
