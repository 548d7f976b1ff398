// Stands in for the Facebook SDK's (Facebook.Unity) callback types, result and HttpMethod.
namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	// Every call of the stand-in succeeds: not cancelled, no error, the answer as JSON text.
	internal class Result : IResult
	{
		public Result(string rawResult)
		{
			RawResult = rawResult;
		}

		public string Error { get { return null; } }
		public bool Cancelled { get { return false; } }
		public string RawResult { get; private set; }
	}
}
