// Stand-in for the GoKit tween library: the base of a running tween.
public abstract class AbstractGoTween
{
	public object target { get; protected set; }

	// Moves the tween on by deltaTime seconds; returns true once it has finished.
	public abstract bool Advance(float deltaTime);
}
