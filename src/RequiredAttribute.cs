using System;

/// <summary>
/// Marks an inspector field that must be assigned; the comment says where the value comes from.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class RequiredAttribute : Attribute
{
	public readonly string comment;

	public RequiredAttribute(string comment = null)
	{
		this.comment = comment;
	}
}
