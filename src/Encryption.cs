using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Digests and the plain/Base64 forms of stored JSON. Saves are kept as plain JSON; OnlineSaves
/// sends them Base64-encoded, and that form is read back here.
/// </summary>
public static class Encryption
{
	public static string Sha1ToBase64(string text)
	{
		using (var sha1 = SHA1.Create())
		{
			return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
		}
	}

	/// <summary>
	/// True when the text is already plain JSON (an object or an array).
	/// </summary>
	public static bool IsDecrypted(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		var trimmed = text.TrimStart();
		return trimmed.StartsWith("{") || trimmed.StartsWith("[");
	}

	/// <summary>
	/// Plain JSON as is; null for no text; Base64 of plain JSON decoded. Anything else throws
	/// FormatException.
	/// </summary>
	public static string AutoDecryptJson(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		if (IsDecrypted(text))
		{
			return text;
		}
		var decoded = Encoding.UTF8.GetString(Convert.FromBase64String(text.Trim()));
		if (!IsDecrypted(decoded))
		{
			throw new FormatException("Stored text is not JSON");
		}
		return decoded;
	}
}
