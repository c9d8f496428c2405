/// <summary>
/// Names the three steering modes: TILT (0), TOUCH (1) and SWIPE (2).
/// </summary>
public enum SteerMode { TILT, TOUCH, SWIPE }
