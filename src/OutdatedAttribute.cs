using System;

/// <summary>
/// Marks an inspector field kept for old prefabs; the message names its replacement.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class OutdatedAttribute : Attribute
{
	public readonly string message;

	public OutdatedAttribute(string message)
	{
		this.message = message;
	}
}
