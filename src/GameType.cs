/// <summary>
/// Names the two game types, SINGLE (0) and MULTI (1).
/// </summary>
public enum GameType { SINGLE, MULTI }
