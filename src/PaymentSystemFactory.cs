/*
 * Chooses which payment service component to put on a game object, based on the configured
 * partner. Kakao and Amazon add a proxy service and give it a second store component to wrap, so
 * those cases add two components.
 */
using UnityEngine;

public class PaymentSystemFactory
{
	public static AbstractPaymentService CreatePaymentService(GameObject gameObject, string uid, bool replace = false)
	{
		AbstractPaymentService result = gameObject.GetComponent<AbstractPaymentService>();
		// An existing service is reused unless replace is set; replacing adds a new component next
		// to the old one rather than removing it.
		if (result != null && !replace)
		{
			Debug.Log("Already has payment service: " + result.GetType());
			return result;
		}
		Debug.Log("Current partner: " + The.partnerSetup.partner);
		switch (The.partnerSetup.partner)
		{
		case PartnerKind.Cheats:
			result = gameObject.AddComponent<CheatsPaymentService>();
		break;

		case PartnerKind.Nopay:
		result = gameObject.AddComponent<NopayPaymentService>();
			break;

		case PartnerKind.PlaystoreAndroid:
			result = gameObject.AddComponent<AndroidPlayStore>();
			break;

		case PartnerKind.Xiaomi:
			result = gameObject.AddComponent<XiaomiPaymentService>();
			break;

		case PartnerKind.KakaoUnauthorized:
			result = gameObject.AddComponent<KakaoAndroidPlayStoreUnauthorized>();
			break;

		case PartnerKind.Kakao:
			result = gameObject.AddComponent<KakaoPaymentServiceUnity>();
			// Kakao's sign-in runs over the store that stays when it logs out.
			((ProxyPaymentService)result).SetPaymentService(gameObject.AddComponent<KakaoAndroidPlayStoreUnauthorized>());
			break;

		case PartnerKind.Amazon:
			result = gameObject.AddComponent<AmazonPaymentService>();
			((ProxyPaymentService)result).SetPaymentService(gameObject.AddComponent<AndroidPlayStore>());
			break;

		default:
			// An unknown partner adds nothing and returns whatever GetComponent found, which is
			// null when there was none.
			Debug.LogError("Cannot use " + The.partnerSetup.partner + " in unknown target");
			break;
		}

		return result;
	}
}
