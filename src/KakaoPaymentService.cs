/// <summary>
/// Keeps the proxy service's behaviour but makes Korean the default language.
/// </summary>
public class KakaoPaymentService : ProxyPaymentService {
    public override Language GetDefaultLanguage() {
        return Language.Korean;
    }
}
