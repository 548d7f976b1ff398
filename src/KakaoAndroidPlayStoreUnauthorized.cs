/*
 * A Kakao variant of the Play Store service that grants authorization at once, without contacting
 * any server, and allows only Kakao sign-in; CanPlay is false and Korean is the default language.
 */
using UnityEngine;
using Unibill;

internal class KakaoAndroidPlayStoreUnauthorized : AndroidPlayStore
{
	public KakaoAndroidPlayStoreUnauthorized()
	{}

	public override bool CanPlay()
	{
		return false;
	}

	public override void Auth(string userID)
	{
		// The userID is ignored; success is reported straight away, with the save-ready notice
		// sent before OnAuthorized.
		Integration.OnAuthorizationSuccessSaveReady();
		OnAuthorized();
	}

	public override PartnerKind GetCurrentPartnerKind()
	{
		return PartnerKind.KakaoUnauthorized;
	}

	public override bool CanLoginWithGoogle()
	{
		return false;
	}

	public override bool CanLoginWithFacebook()
	{
		return false;
	}

	public override bool CanLoginWithOk()
	{
		return false;
	}

	public override bool CanLoginWithKakao()
	{
		return true;
	}

	public override bool CanLoginWith(PartnerKind kind)
	{
		return (kind == PartnerKind.Kakao);
	}

	public override Language GetDefaultLanguage()
	{
		return Language.Korean;
	}

}
