/// <summary>
/// A callback with no parameters and no result, named for screen size changes.
/// </summary>
public delegate void OnScreenSizeChange();
