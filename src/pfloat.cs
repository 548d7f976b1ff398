using System;

/// <summary>
/// A float kept in memory with its bits XOR a per-instance key.
/// </summary>
[Serializable]
public struct pfloat
{
	int key;
	int masked;

	public pfloat(float value)
	{
		key = PintHelper.NextKey();
		masked = BitConverter.SingleToInt32Bits(value) ^ key;
	}

	public float GetValue()
	{
		return BitConverter.Int32BitsToSingle(masked ^ key);
	}

	public static implicit operator pfloat(float v)
	{
		return new pfloat(v);
	}

	public static implicit operator float(pfloat v)
	{
		return v.GetValue();
	}

	public override string ToString()
	{
		return GetValue().ToString();
	}
}
