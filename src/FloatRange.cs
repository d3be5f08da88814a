/// <summary>
/// A range of floats from min to max, set in the inspector.
/// </summary>
[System.Serializable]
public class FloatRange
{
	public float min;
	public float max;

	public FloatRange (float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float Spread ()
	{
		return max - min;
	}

	/// <summary>
	/// Shifts both ends by offset.
	/// </summary>
	public static FloatRange operator + (FloatRange range, float offset)
	{
		return new FloatRange (range.min + offset, range.max + offset);
	}
}
