/// <summary>
/// Called by an ads provider when its ad is over; success is false when no ad was shown.
/// </summary>
public delegate void OnAdFinished(bool success);
