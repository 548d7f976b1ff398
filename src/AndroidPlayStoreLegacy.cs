/*
 * Android store service whose Init goes straight to Auth, skipping the base Init, and signs in
 * with the device's unique identifier.
 */
using UnityEngine;

public class AndroidPlayStoreLegacy : UnibillPurchaseService 
{
	public AndroidPlayStoreLegacy() : base() {}
	
	public override void Init(string userid)
	{
		Auth(userid);
	}
	
	public override AuthRequest GetAuthRequest()
	{
		return new DeviceAuthRequest(DeviceUniqueIdentifier.Get(), "ANDROID", string.Empty);
	}

    public override string GetClientId()
    {
        return GlobalSetup.deviceID;
    }
}
