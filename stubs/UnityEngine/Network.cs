// Stands in for the legacy UnityEngine.Network: the local player's address is the loopback one.
namespace UnityEngine
{
	public struct NetworkPlayer
	{
		public string ipAddress => "127.0.0.1";
	}

	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}
}
