// Stands in for Futile's FFacetNode, FFacetType and FFacetRenderLayer: nodes made of quads or triangles (kept in arrays, never drawn).
using UnityEngine;

public class FFacetType
{
	public static FFacetType Quad = new FFacetType(4);
	public static FFacetType Triangle = new FFacetType(3);

	public int vertsPerFacet;

	public FFacetType(int vertsPerFacet)
	{
		this.vertsPerFacet = vertsPerFacet;
	}
}

public class FFacetRenderLayer
{
	public Vector3[] vertices;
	public Vector2[] uvs;
	public Color[] colors;

	public FFacetRenderLayer(FFacetType facetType, int numberOfFacets)
	{
		int numberOfVerts = facetType.vertsPerFacet * numberOfFacets;
		vertices = new Vector3[numberOfVerts];
		uvs = new Vector2[numberOfVerts];
		colors = new Color[numberOfVerts];
	}

	// Nothing is drawn, so there is no mesh to update.
	public void HandleVertsChange()
	{
	}
}

public class FFacetNode : FNode
{
	protected FFacetType _facetType;
	protected FShader _shader = FShader.Basic;
	protected int _firstFacetIndex = -1;
	protected int _numberOfFacetsNeeded = 0;
	protected FFacetRenderLayer _renderLayer;

	public FFacetNode()
	{
	}

	protected void Init(FFacetType facetType, FAtlas atlas, int numberOfFacetsNeeded)
	{
		_facetType = facetType;
		_numberOfFacetsNeeded = numberOfFacetsNeeded;
	}

	// On stage, the node gets its own render layer with room for its facets, starting at facet 0.
	protected void UpdateFacets()
	{
		if (!_isOnStage || _numberOfFacetsNeeded <= 0)
		{
			_renderLayer = null;
			_firstFacetIndex = -1;
			return;
		}
		if (_renderLayer == null || _renderLayer.vertices.Length != _numberOfFacetsNeeded * _facetType.vertsPerFacet)
		{
			_renderLayer = new FFacetRenderLayer(_facetType, _numberOfFacetsNeeded);
		}
		_firstFacetIndex = 0;
	}

	public override void HandleAddedToStage()
	{
		if (_isOnStage) return;
		base.HandleAddedToStage();
		UpdateFacets();
	}

	public override void HandleRemovedFromStage()
	{
		if (!_isOnStage) return;
		base.HandleRemovedFromStage();
		UpdateFacets();
	}

	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		bool wasDirty = _isMatrixDirty || _isAlphaDirty;
		UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
		if (shouldUpdateDepth) UpdateFacets();
		if (wasDirty || shouldForceDirty || shouldUpdateDepth) PopulateRenderLayer();
	}

	// Plain nodes put nothing into their layer: nothing is drawn.
	public virtual void PopulateRenderLayer()
	{
	}

	public FShader shader
	{
		get { return _shader; }
		set { _shader = value; }
	}
}
