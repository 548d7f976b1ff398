/*
 * Holds one house ad as parsed by the loader, with its banner texture and installed flag, for
 * display code; ToString logs every field except the texture and featured flag.
 */
using UnityEngine;

public class HouseAdInfo
{
    public Texture2D bannerimg;
    public bool featured;
    public int showTimeoutSeconds;
    public string spotId;
    public string adId;
    public int reward;
    public string packageName;
    public string blink;
    public bool isInstalled;

    public override string ToString()
    {
        return string.Format("IsInstalled: {0}, ShowTimeoutSeconds: {1}, SpotId: {2}, AdId: {3}, Reward: {4}, PackageName: {5}, Blink: {6}"
            , isInstalled, showTimeoutSeconds, spotId, adId, reward, packageName, blink);
    }
}
