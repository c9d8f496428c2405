/// <summary>
/// Names the two graphics quality levels, LOW (0) and HIGH (1).
/// </summary>
public enum GfxQuality { LOW, HIGH }
