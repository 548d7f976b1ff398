// Stands in for UnityEngine.UnityException, the engine's own exception type.
namespace UnityEngine
{
	public class UnityException : System.Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
