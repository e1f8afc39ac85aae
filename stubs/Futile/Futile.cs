// Stands in for Futile's main behaviour (Futile, FutileParams, FScreen): stages, managers, update signals and screen size.
using System.Collections.Generic;
using UnityEngine;

public class Futile : MonoBehaviour
{
	public delegate void FutileUpdateDelegate();

	public static Futile instance = null;
	public static FScreen screen;
	public static FAtlasManager atlasManager;
	public static FTouchManager touchManager;
	public static FStage stage;
	public static Color white = Color.white;
	public static FAtlasElement whiteElement;

	// Set when nodes are added, removed or reordered; touchPriority and the redraw renumber the nodes.
	internal static bool areDepthsDirty = true;

	public event FutileUpdateDelegate SignalPreUpdate;
	public event FutileUpdateDelegate SignalUpdate;
	public event FutileUpdateDelegate SignalLateUpdate;

	private List<FStage> _stages = new List<FStage>();
	private Camera _camera;

	private void Awake()
	{
		instance = this;
	}

	public void Init(FutileParams futileParams)
	{
		screen = new FScreen(futileParams);
		atlasManager = new FAtlasManager();
		touchManager = new FTouchManager();
		whiteElement = atlasManager.GetElementWithName("Futile_White");
		_camera = gameObject.AddComponent<Camera>();
		stage = new FStage("Futile.stage");
		AddStage(stage);
	}

	public void AddStage(FStage stageToAdd)
	{
		_stages.Add(stageToAdd);
		areDepthsDirty = true;
		stageToAdd.stage = stageToAdd;
		stageToAdd.HandleAddedToStage();
	}

	public Camera camera
	{
		get { return _camera; }
	}

	internal static void UpdateDepths()
	{
		if (!areDepthsDirty || instance == null) return;
		areDepthsDirty = false;
		int depth = 0;
		foreach (FStage eachStage in instance._stages)
		{
			eachStage.AssignDepths(ref depth);
		}
	}

	private void Update()
	{
		touchManager.Update();
		if (SignalPreUpdate != null) SignalPreUpdate();
		if (SignalUpdate != null) SignalUpdate();
	}

	private void LateUpdate()
	{
		if (SignalLateUpdate != null) SignalLateUpdate();

		bool didDepthsChange = areDepthsDirty;
		UpdateDepths();
		foreach (FStage eachStage in _stages.ToArray())
		{
			eachStage.Redraw(false, didDepthsChange);
		}
	}
}

public class FutileParams
{
	public Vector2 origin = new Vector2(0.5f, 0.5f);

	public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
	{
	}

	// One point is one pixel here, so resolution levels change nothing.
	public void AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
	{
	}
}

public class FScreen
{
	public float width;
	public float height;
	public float halfWidth;
	public float halfHeight;

	private Vector2 _origin;

	public FScreen(FutileParams futileParams)
	{
		width = UnityEngine.Screen.width;
		height = UnityEngine.Screen.height;
		halfWidth = width * 0.5f;
		halfHeight = height * 0.5f;
		_origin = futileParams.origin;
	}

	// Pixels from the bottom-left corner to points (the origin at 0,0, y up, one point a pixel).
	internal Vector2 PixelToPoint(Vector2 pixel)
	{
		return new Vector2(pixel.x - width * _origin.x, pixel.y - height * _origin.y);
	}
}
