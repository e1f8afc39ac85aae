// Stands in for Futile's FShader: named blend modes (nothing is drawn).
public class FShader
{
	public static FShader Basic = new FShader("Basic");
	public static FShader Additive = new FShader("Additive");
	public static FShader AdditiveColor = new FShader("AdditiveColor");
	public static FShader SolidColored = new FShader("SolidColored");

	public FShader(string name)
	{
	}
}
