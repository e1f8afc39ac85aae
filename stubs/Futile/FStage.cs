// Stands in for Futile's FStage: a root container; stages added to Futile are drawn in the order added.
public class FStage : FContainer
{
	public string name;

	public FStage(string name)
	{
		this.name = name;
	}

	// A node's facet count changed: the draw order is worked out again.
	public void HandleFacetsChanged()
	{
		Futile.areDepthsDirty = true;
	}
}
