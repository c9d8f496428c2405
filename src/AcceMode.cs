/// <summary>
/// Names the two acceleration modes, MANUEL (0) and AUTO (1).
/// </summary>
public enum AcceMode { MANUEL, AUTO }
