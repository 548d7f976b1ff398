/*
 * Request for the gcm/unregister endpoint. CreateRequest gives null while no login exists,
 * otherwise it returns a new instance wrapped by Server.WrapRequest.
 */
using UnityEngine;

public class UnregisterGCMRequest : AbstractRequest {
		
    public override string url
    {
        get { return "gcm/unregister"; }
    }

    public static AbstractRequest CreateRequest() {
        if (Auth.currentAuth == null) {
            return null;
        }

        UnregisterGCMRequest request = new UnregisterGCMRequest();  
        return Server.WrapRequest(request);        
    }

}
