using System.Collections.Generic;

/// <summary>
/// State shared by the protected numbers while a save is written or read: the path of member
/// names being walked (for error messages), how many protected values the pass has handled, and
/// whether a malformed value is an error.
/// </summary>
public static class PintHelper
{
	public static int SaveRandom;
	public static bool CheckSave;

	static readonly List<string> path = new List<string>();

	public static string MemberPath
	{
		get { return string.Join(".", path.ToArray()); }
	}

	public static void PushMemberName(string name)
	{
		path.Add(name);
	}

	public static void PopMemberName()
	{
		if (path.Count > 0)
		{
			path.RemoveAt(path.Count - 1);
		}
	}

	public static void ClearPath()
	{
		path.Clear();
	}

	static readonly System.Random keys = new System.Random();

	internal static int NextKey()
	{
		lock (keys)
		{
			return keys.Next();
		}
	}
}
