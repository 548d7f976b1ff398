// Stands in for UnityHTTP's HTTP.Request (the project's variant): one HTTP request sent for real
// through HttpClient. Send starts it; WaitForResponse is a coroutine that sends if needed and waits
// until it is done. A transport failure lands in exception; any HTTP status is a response.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace HTTP
{
	public class Response
	{
		internal Response(int status, byte[] bytes)
		{
			this.status = status;
			Bytes = bytes;
		}

		public int status { get; private set; }
		public byte[] Bytes { get; private set; }

		public string Text
		{
			get { return Encoding.UTF8.GetString(Bytes); }
		}
	}

	public class Request
	{
		// Whether requests may fall back to the engine's WWW; this stand-in has one transport
		// (HttpClient), so the flag is only kept.
		public static bool wwwGlobalFallback = true;

		static readonly HttpClient client = new HttpClient();

		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		Task task;

		public Request(string method, string uri) : this(method, uri, null)
		{
		}

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method;
			this.uri = uri;
			this.bytes = bytes;
		}

		public string method { get; private set; }
		public string uri { get; private set; }
		public byte[] bytes { get; private set; }
		public Response response { get; private set; }
		public Exception exception { get; private set; }

		public bool isDone
		{
			get { return task != null && task.IsCompleted; }
		}

		public void SetHeader(string name, string value)
		{
			headers[name] = value;
		}

		public Request Send()
		{
			if (task == null)
				task = Task.Run(Run);
			return this;
		}

		public IEnumerator WaitForResponse()
		{
			Send();
			while (!isDone)
				yield return null;
		}

		// The body of the response as text; empty while there is none.
		public string ResponseText()
		{
			return response == null ? string.Empty : response.Text;
		}

		public string InfoString(bool verbose)
		{
			string info = method.ToUpperInvariant() + " " + uri + " -> " + (response != null ? response.status.ToString() : exception != null ? exception.Message : "pending");
			if (verbose)
			{
				info += "\n" + string.Join("\n", headers.Select(h => h.Key + ": " + h.Value));
				if (response != null)
					info += "\n\n" + response.Text;
			}
			return info;
		}

		async Task Run()
		{
			try
			{
				using (var message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), uri))
				{
					if (bytes != null)
						message.Content = new ByteArrayContent(bytes);
					foreach (var header in headers)
					{
						if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
					using (var result = await client.SendAsync(message))
						response = new Response((int)result.StatusCode, await result.Content.ReadAsByteArrayAsync());
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
		}
	}
}
