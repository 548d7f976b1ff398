/// <summary>
/// Feature switches of the game build, answered by GameConfig.HasFlag.
/// </summary>
public enum Flag
{
	AUTH_DISABLED,
	AUTHORIZE_BY_GOOGLE,
	AvocadoSupport,
	GUI_BOUNCE_BUTTONS,
	HasGiftConfirmations,
	HasStarring,
	HasUserAgreementPopup,
	IgnoreGCM,
	LOCAL_BONUSES,
	MapLog,
	PUBLISH_ACTIONS,
	SHOW_HOUSEADS,
	SPAWN_TEXT_STAR,
	ShowBannerAds,
	ShowMailBox,
	VIP_ENABLED
}
