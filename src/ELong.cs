/// <summary>
/// A long value.
/// </summary>
public struct ELong
{
	private readonly long mValue;

	private ELong(long value)
	{
		mValue = value;
	}

	/// <summary>
	/// Wrapping a long needs an explicit cast, while reading it back is implicit.
	/// </summary>
	public static explicit operator ELong(long value)
	{
		return new ELong(value);
	}

	public static implicit operator long(ELong value)
	{
		return value.mValue;
	}
}
