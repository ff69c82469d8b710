/// <summary>
/// Holds two values of any two types in public fields.
/// </summary>
public class Pair<X, Y>
{
	public Pair(X x, Y y)
	{
		this.x = x;
		this.y = y;
	}
	public X x;
	public Y y;
}

public class Pair
{
}
