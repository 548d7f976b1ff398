/*
 * Base types for server requests: each request names its endpoint through url, can carry extra
 * header pairs added through AddHeader, and serializes to an empty JSON object unless a subclass
 * overrides Serialize.
 */
using System.Collections.Generic;
using System.Text;

using LitJson;

#pragma warning disable 429

public abstract class AbstractRequest {
	internal List<KeyValuePair<string, string>> additionalHeaders;

	public void AddHeader(string key, string value) {
		if (additionalHeaders == null) {
			additionalHeaders = new List<KeyValuePair<string, string>>();
		}
		additionalHeaders.Add(new KeyValuePair<string, string>(key, value));
	}

	public abstract string url { get; }

    public override string ToString() {
		var builder = new StringBuilder(64);
		if (additionalHeaders != null) {
			foreach (var header in additionalHeaders) {
				builder.Append(header.Key + ":" + header.Value);
			}
		}
        // Header pairs are appended with no separator between them, so a:1 and b:2 print as
        // a:1b:2.
        return string.Format("Request: {0}, headers {1} url: {2}", base.ToString(), builder, url);
    }

    public virtual string Serialize() {
        return "{}";
    }
}

public abstract class RequestDecoder<T> {
    public abstract string Serialize();

    public virtual void OnDeserialized() {
    }
}
#pragma warning restore 429
