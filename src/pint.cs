using System;
using Boomlagoon.JSON;

/// <summary>
/// An int kept in memory XOR a per-instance key, so the plain value is not stored as is. The save
/// form is the plain number.
/// </summary>
[Serializable]
public struct pint
{
	int key;
	int masked;

	public pint(int value)
	{
		key = PintHelper.NextKey();
		masked = value ^ key;
	}

	public int GetValue()
	{
		return masked ^ key;
	}

	public static implicit operator pint(int v)
	{
		return new pint(v);
	}

	public static implicit operator int(pint v)
	{
		return v.GetValue();
	}

	public JSONValue EncryptForSave()
	{
		PintHelper.SaveRandom++;
		return new JSONValue((long)GetValue());
	}

	/// <summary>
	/// Reads the save form back. A missing value is 0; a value that is not a number is 0, or a
	/// FormatException naming the member path while PintHelper.CheckSave is on.
	/// </summary>
	public static pint Parse(JSONValue value)
	{
		PintHelper.SaveRandom++;
		if (value == null)
		{
			return 0;
		}
		switch (value.Type)
		{
			case JSONValueType.Long:
				return (int)value.Long;
			case JSONValueType.Number:
				return (int)value.Number;
		}
		if (PintHelper.CheckSave)
		{
			throw new FormatException("Not a number at " + PintHelper.MemberPath);
		}
		return 0;
	}

	public override string ToString()
	{
		return GetValue().ToString();
	}
}
