/*
 * Sends each serialized batch of statistics as one UTF-8 UDP datagram to a host and port taken
 * from the setup.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

class SplunkUdpReporter : AbstractStatisticReporter
{
    private IPEndPoint remoteEndPoint;
    private UdpClient client;

    public override void Write(GameUpdate gameUpdate)
    {
        string gameProtocol = gameUpdate.Serialize();

        byte[] sendBytes = Encoding.UTF8.GetBytes(gameProtocol.ToCharArray());
        try
        {
            client.Send(sendBytes, sendBytes.Length, remoteEndPoint);
        }
        catch (Exception e)
        {
            Debug.Log("Failed to flush stats:" + e);
            // A failed send turns statistics off globally, which makes StatisticCollector.Flush
            // stop delivering to every reporter.
            The.setup.statisticEnabled = false;
        }
    }

    public override void Init()
    {
        // Resolves the host once and uses its first address. If this throws, CreateReporter
        // catches it, shuts this reporter down and leaves it out.
        IPHostEntry hostEntry = Dns.GetHostEntry(The.setup.splunkDomain);
        IPAddress ip = hostEntry.AddressList[0];
        remoteEndPoint = new IPEndPoint(ip, The.setup.splunkPort);
        client = new UdpClient();
    }

    public override void Shutdown()
    {
        if (client != null)
        {
            client.Close();
            client = null;
        }
    }

    public override void SetUserId(string userId)
    {
    }  
}
