using UnityEngine;

public class Circle : FFacetNode
{
	private FAtlasElement _element;
	private float _radius;
	private float _thickness;
	private int _nrOfSections;

	private bool _isMeshDirty;
	
	protected Color _color = Futile.white;
	protected Color _alphaColor = Futile.white; //the version of the color with the alpha factored in
	
	public Circle(string elementName, float radius, float thickness, int nrOfSections)
	{
		_element = Futile.atlasManager.GetElementWithName(elementName);
		_radius = radius;
		_thickness = thickness;
		_nrOfSections = nrOfSections;

		// Each ring section is a quad made of two triangles, so the facet count is twice the
		// section count.
		Init(FFacetType.Triangle, _element.atlas, nrOfSections*2);

		_isMeshDirty = true;
	}
	
	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		// Dirty flags are read before UpdateDepthMatrixAlpha because that call clears them.
		bool isMatrixDirty = _isMatrixDirty;
		bool isAlphaDirty = _isAlphaDirty;
		
		UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
		
		if(shouldUpdateDepth) UpdateFacets();
		// Vertices are stored in world space, so any matrix or depth change needs the mesh
		// rebuilt.
		if(isMatrixDirty || shouldForceDirty || shouldUpdateDepth) _isMeshDirty = true; //if the matrix is dirty, we need to change the verts as well
		
		if(isAlphaDirty || shouldForceDirty)
		{
			_isMeshDirty = true; //if the alpha is dirty, we need to change the colors of the rect
			// Colors are premultiplied by the concatenated alpha once here, not per vertex in the
			// loop.
			RXColorExtensions.ApplyMultipliedAlpha(_color, ref _alphaColor, _concatenatedAlpha);
		}
		
		if(_isMeshDirty) PopulateRenderLayer();
	}
	
	public override void PopulateRenderLayer() 
	{
		// A node with no facet index has no render layer slot, so writing vertices would be
		// invalid.
		if(_isOnStage && _firstFacetIndex != -1) //if facets is -1, we don't have any facets to populate
		{
			_isMeshDirty = false;
			
			Vector3[] verts = _renderLayer.vertices;
			Vector2[] uvs = _renderLayer.uvs;
			Color[] colors = _renderLayer.colors;
			// Sections split the full circle evenly; 60 sections give 6 degrees each.
			float step = 2*Mathf.PI / _nrOfSections;
			int vertexIndex = _firstFacetIndex * 3;//A facet has three vertices (3 x UnityEngine.Vector3 set of points)
			int vertexIndex2 = vertexIndex + 1;
			int vertexIndex3 = vertexIndex + 2;
			int vertexIndex4 = vertexIndex + 3;
			int vertexIndex5 = vertexIndex + 4;
			int vertexIndex6 = vertexIndex + 5;
			
			for(int i = 0; i < _nrOfSections; i++)
			{
				float angle = step * i;
				float angle2 =  step * (i+1);

				// Inner edge points use radius minus thickness, so a thickness of at least the
				// radius fills the centre.
				float x = Mathf.Cos(angle) * (_radius - _thickness);
				float y = Mathf.Sin(angle) * (_radius - _thickness);

				float x2 = Mathf.Cos(angle) * (_radius);
				float y2 = Mathf.Sin(angle) * (_radius);

				float x3 = Mathf.Cos(angle2) * (_radius);
				float y3 = Mathf.Sin(angle2) * (_radius);

				float x4 = Mathf.Cos(angle2) * (_radius - _thickness);
				float y4 = Mathf.Sin(angle2) * (_radius - _thickness);

				// The quad is written as inner start, outer start, outer end, then inner start,
				// outer end, inner end.
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[vertexIndex], new Vector2(x, y), _meshZ);
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[vertexIndex2], new Vector2(x2, y2), _meshZ);
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[vertexIndex3], new Vector2(x3, y3), _meshZ);

				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[vertexIndex4], new Vector2(x, y), _meshZ);
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[vertexIndex5], new Vector2(x3, y3), _meshZ);
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[vertexIndex6], new Vector2(x4, y4), _meshZ);

				// Each quad samples the whole element, so a plain element such as Blank gives a
				// solid ring.
				uvs[vertexIndex] = _element.uvBottomLeft;
				uvs[vertexIndex2] = _element.uvTopLeft;
				uvs[vertexIndex3] = _element.uvTopRight;

				uvs[vertexIndex4] = _element.uvBottomLeft;
				uvs[vertexIndex5] = _element.uvTopRight;
				uvs[vertexIndex6] = _element.uvBottomRight;

				colors[vertexIndex] = _alphaColor;
				colors[vertexIndex2] = _alphaColor;
				colors[vertexIndex3] = _alphaColor;
						
				colors[vertexIndex4] = _alphaColor;
				colors[vertexIndex5] = _alphaColor;
				colors[vertexIndex6] = _alphaColor;

				vertexIndex += 6;
				vertexIndex2 += 6;
				vertexIndex3 += 6;

				vertexIndex4 += 6;
				vertexIndex5 += 6;
				vertexIndex6 += 6;
			}

			_renderLayer.HandleVertsChange();
		}
	}

	public virtual float radius
	{
		get { return _radius; }
		set 
		{ 
			if (_radius != value)
			{
				_radius = value;
				_isMeshDirty = true; //if this field changes, we need to update the shape of the rect
			}
		}
	}

	public virtual Color color
	{
		get { return _color; }
		set 
		{ 
			if (_color != value)
			{
				_color = value; 
				_isAlphaDirty = true; //if this field changes, we need to update the colors and alpha
			}
		}
	}

}
