/*
 * Sends each batch of statistics to a logging endpoint as an HTTP GET request. The serialized
 * batch, client id, partner, bundle id and version are URL-escaped query values. The request runs
 * as a coroutine, and its response is ignored.
 */
using System.Collections;
using UnityEngine;

public class PhpReporter : AbstractStatisticReporter
{
    public override void Write(GameUpdate gameUpdate)
    {
        string gameProtocol = gameUpdate.Serialize();

        string req = string.Format("{0}/log.php?s={1}&clientid={2}&partner={3}&game={4}&version={5}",
            The.config.logsUrl,
            WWW.EscapeURL(gameProtocol),
            WWW.EscapeURL(Auth.GetClientUid ()),
            WWW.EscapeURL(The.partnerSetup.partner.ToString()),
            WWW.EscapeURL(The.config.bundleID),
            WWW.EscapeURL(The.config.Version));
        Integration.StartCoroutine (SendRequest(req));
    }

    private static IEnumerator SendRequest(string request)
    {
        using (var www = new WWW(request))
        {
            // Waits until the request finishes, so the WWW object is disposed only afterwards.
            yield return www;
        }
    }

    public override void Init()
    {
    }

    public override void Shutdown()
    {
    }

    public override void SetUserId(string userId)
    {
    }
}
