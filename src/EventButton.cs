/// <summary>
/// Hides its own object on Awake unless the current payment service is a KakaoPaymentServiceUnity.
/// A click forwards to that service's OnEventButtonPressed.
/// </summary>
public class EventButton : SimpleButton {
    private void Awake() {
        KakaoPaymentServiceUnity paymentService = The.paymentService as KakaoPaymentServiceUnity;

        if (paymentService == null) {
            NGUITools.SetActive(gameObject, false);
            return;
        }
    }

    private void OnClick() {
        KakaoPaymentServiceUnity paymentService = The.paymentService as KakaoPaymentServiceUnity;

        if (paymentService != null) {
            paymentService.OnEventButtonPressed();
        }
    }
}
