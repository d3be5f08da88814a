/// <summary>
/// A function of one variable set in the inspector: the quadratic a·x² + b·x + c.
/// </summary>
public class Function
{
	[System.Serializable]
	public struct Parameters
	{
		public float a;
		public float b;
		public float c;
	}

	private GameController.QuadraticFunction quadratic;

	private Function (GameController.QuadraticFunction quadratic)
	{
		this.quadratic = quadratic;
	}

	public static Function GetFunction (Parameters parameters)
	{
		return new Function (new GameController.QuadraticFunction (parameters.a, parameters.b, parameters.c));
	}

	public float Value (float x)
	{
		return quadratic.value (x);
	}
}
