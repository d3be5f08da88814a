/// <summary>
/// A range of ints from min to max, set in the inspector.
/// </summary>
[System.Serializable]
public class IntRange
{
	public int min;
	public int max;

	public IntRange (int min, int max)
	{
		this.min = min;
		this.max = max;
	}
}
