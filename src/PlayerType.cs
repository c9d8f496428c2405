/// <summary>
/// Names the two player sides, RACER (0) and POLICE (1).
/// </summary>
public enum PlayerType { RACER, POLICE }
