// Stands in for Futile's FFacetElementNode: a facet node that shows one atlas element.
public class FFacetElementNode : FFacetNode
{
	protected FAtlasElement _element;

	protected void Init(FFacetType facetType, FAtlasElement element, int numberOfFacetsNeeded)
	{
		_element = element;
		Init(facetType, element.atlas, numberOfFacetsNeeded);
	}

	public void SetElementByName(string elementName)
	{
		element = Futile.atlasManager.GetElementWithName(elementName);
	}

	public FAtlasElement element
	{
		get { return _element; }
		set
		{
			_element = value;
			HandleElementChanged();
		}
	}

	protected virtual void HandleElementChanged()
	{
	}
}
