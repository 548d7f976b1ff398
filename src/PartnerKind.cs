/// <summary>
/// The platform or social network the game runs with or signs in through.
/// </summary>
public enum PartnerKind
{
	None,
	PlaystoreAndroid,
	Amazon,
	Xiaomi,
	Kakao,
	KakaoUnauthorized,
	Facebook,
	GooglePlus,
	Vk,
	Ok,
	OkAndroid,
	Cheats,
	Nopay
}
