/// <summary>
/// A reply's outcome. A failed reply that sets none keeps the default, so OK is not the first value.
/// </summary>
public enum ResponseMessage { FAILED, OK }
