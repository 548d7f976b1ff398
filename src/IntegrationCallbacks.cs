using System;

/// <summary>
/// Hooks through which the integration (sign-in, saves, wealth, friends) tells the running scene
/// what happened. Each scene sets its own before Integration.Init; until then they do nothing.
/// </summary>
public static class IntegrationCallbacks
{
	public static Action OnPaymentSystemInit = () => { };
	public static Action OnProgressReady = () => { };
	public static Action OnLoadFromBackup = () => { };
	public static Action<string> OnLoginFailed = message => { };
	public static Action<string> OnConnectionFailed = message => { };
	public static Action SyncAllLoginButtons = () => { };
	public static Action OnFriendsReceived = () => { };
	public static Action OnLiveGained = () => { };
	public static Action OnRubiesChanged = () => { };
	public static Action<SpellKind> UpdateBoosterButton = spellKind => { };
	public static Action ShowGiftsAndBonusesPopup = () => { };
}
