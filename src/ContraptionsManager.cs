using System;
using System.Collections.Generic;
using UnityEngine;
using JalneRen;

/// <summary>
/// Builds the obstacle course: a table of numbered contraptions (gizmos on paths), picked at random
/// by height and difficulty and stacked upwards from currentY.
/// </summary>
public class ContraptionsManager
{
	private class Contraption
	{
		public int id;
		public int height;
		public float minDifficulty;
		public float maxDifficulty;
		public Action build;
	}

	private static ContraptionsManager _instance;
	public static ContraptionsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ContraptionsManager();
			}
			return _instance;
		}
	}

	// world y where the next contraption starts
	public float currentY;

	private List<Contraption> _contraptions = new List<Contraption>();
	private NMSeededRandom _random = new NMSeededRandom();

	// base y of the contraption being built, and its top level paths (each gets a ContraptionEnd)
	private float _baseY;
	private List<Path> _paths = new List<Path>();

	public void Init()
	{
		// id, height in cells, difficulty band, layout
		_contraptions.Clear();
		Add(24, 3, 0f, .35f, SawSlider);
		Add(47, 4, 0f, .35f, BlockPair);
		Add(1, 4, 0f, .7f, SawConveyor);
		Add(2, 6, .25f, 1f, SawWheel);
		Add(3, 5, .1f, .8f, Propeller);
		Add(4, 5, .2f, .9f, BlockWave);
		Add(5, 3, .1f, 1f, Sleepers);
		Add(6, 4, .4f, 1f, Chaser);
		Add(7, 6, .3f, 1f, Growers);
		Add(8, 4, .2f, .9f, BlowfishTrio);
		Add(9, 4, .35f, 1f, StretchGate);
		Add(10, 7, .45f, 1f, SquareRun);
		Add(11, 7, .5f, 1f, BreathingWheel);
		Add(12, 5, .4f, 1f, Snake);
		Add(13, 6, .3f, 1f, BladeRing);
		Add(14, 5, .3f, 1f, ZigZagPair);
		Add(15, 5, .15f, .8f, SpinningBar);
		Add(16, 6, .5f, 1f, Rope);
		Add(17, 6, .55f, 1f, Orbiters);
		Add(18, 5, .5f, 1f, SlidingRing);
		Add(19, 5, .25f, 1f, Guards);
		Add(20, 4, 0f, .6f, Wigglers);
	}

	private void Add(int id, int height, float minDifficulty, float maxDifficulty, Action build)
	{
		Contraption contraption = new Contraption();
		contraption.id = id;
		contraption.height = height;
		contraption.minDifficulty = minDifficulty;
		contraption.maxDifficulty = maxDifficulty;
		contraption.build = build;
		_contraptions.Add(contraption);
	}

	public void ResetForNewGame(float startY, int seed, GameModes mode)
	{
		Debug.Log("ContraptionsManager: new " + mode + " game, seed " + seed);
		currentY = startY;
		ResetContraptionRandom(seed);
	}

	public void ResetContraptionRandom(int seed)
	{
		_random = new NMSeededRandom(seed);
	}

	/// <summary>
	/// A contraption that fits in availableY and whose band holds Core.difficulty; any that fits
	/// when none suits the difficulty; -1 when none fits.
	/// </summary>
	public int GetRandomContraption(float availableY)
	{
		List<Contraption> fitting = new List<Contraption>();
		List<Contraption> suiting = new List<Contraption>();
		foreach (Contraption contraption in _contraptions)
		{
			if (contraption.height * Defines.CELL_SIZE <= availableY)
			{
				fitting.Add(contraption);
				if (Core.difficulty >= contraption.minDifficulty && Core.difficulty <= contraption.maxDifficulty)
				{
					suiting.Add(contraption);
				}
			}
		}
		if (suiting.Count > 0)
		{
			return suiting[_random.Int(suiting.Count)].id;
		}
		if (fitting.Count > 0)
		{
			return fitting[_random.Int(fitting.Count)].id;
		}
		return -1;
	}

	public void CreateContraption(int contraptionId)
	{
		Contraption contraption = _contraptions.Find(c => c.id == contraptionId);
		if (contraption == null)
		{
			Debug.Log("ContraptionsManager: no contraption " + contraptionId);
			return;
		}

		_baseY = currentY;
		_paths.Clear();
		contraption.build();

		// the ends mark the top; once it has scrolled away the whole contraption is retired
		float top = _baseY + contraption.height * Defines.CELL_SIZE;
		foreach (Path path in _paths)
		{
			ContraptionEnd end = new ContraptionEnd();
			end.Reset();
			end.SetupContraptionEnd(path, top);
			Core.baseLayer.AddChild(end);
			Core.activeGizmos.Add(end);
		}
		_paths.Clear();

		currentY = top;
	}

	public void AddSpacing(float spacing)
	{
		currentY += spacing;
	}

	#region building blocks

	// x, lengths and radii are world units, y is cells above the contraption's base

	private float Y(float cells)
	{
		return _baseY + cells * Defines.CELL_SIZE;
	}

	private Path NewPath()
	{
		Path path = new Path();
		path.Reset();
		return path;
	}

	private Path AddPath(Path path, PathMotionTypes motionType, float motionVelocity, float motionOffset)
	{
		path.ResetMotion(motionType, motionOffset, motionVelocity);
		Core.baseLayer.AddChild(path);
		Core.activeGizmos.Add(path);
		_paths.Add(path);
		return path;
	}

	private Path Line(float x, float y, float length, PathMotionTypes motionType, float motionVelocity, float motionOffset = 0f)
	{
		Path path = NewPath();
		path.ResetLine(x, Y(y), length);
		return AddPath(path, motionType, motionVelocity, motionOffset);
	}

	private Path Circle(float x, float y, float radius, PathMotionTypes motionType, float motionVelocity, float motionOffset = 0f)
	{
		Path path = NewPath();
		path.ResetCircle(x, Y(y), radius);
		return AddPath(path, motionType, motionVelocity, motionOffset);
	}

	private Path Wave(float x, float y, float length, float amplitude, float frequency, PathMotionTypes motionType, float motionVelocity)
	{
		Path path = NewPath();
		path.ResetWave(x, Y(y), length, amplitude, frequency, 0f);
		return AddPath(path, motionType, motionVelocity, 0f);
	}

	private Path Polygon(float x, float y, float[] xs, float[] ys, bool smooth, PathMotionTypes motionType, float motionVelocity)
	{
		Path path = NewPath();
		path.ResetPolygon(x, Y(y), xs, ys, smooth);
		return AddPath(path, motionType, motionVelocity, 0f);
	}

	/// <summary>
	/// Puts a new gizmo on the path; monsters get a shadow in the shadow layer.
	/// </summary>
	private T AddGizmo<T>(Path path, float positionOffset) where T : Gizmo, new()
	{
		T gizmo = new T();
		gizmo.Reset();
		gizmo.positionOffset = positionOffset;
		path.AddGizmo(gizmo);
		if (gizmo is MonsterGizmo)
		{
			Shadow shadow = new Shadow();
			shadow.Reset(gizmo as MonsterGizmo);
			Core.shadowLayer.AddChild(shadow);
		}
		Core.activeGizmos.Add(gizmo);
		return gizmo;
	}

	private T AddGizmo<T>(Path path, float positionOffset, GizmoRotationTypes rotationType, float rotationOffset, float rotationVelocity) where T : Gizmo, new()
	{
		T gizmo = AddGizmo<T>(path, positionOffset);
		gizmo.ResetRotation(rotationType, rotationOffset, rotationVelocity);
		return gizmo;
	}

	/// <summary>
	/// A diamond on a still spot, while Core.diamondsNeeded asks for one.
	/// </summary>
	private void AddDiamond(float x, float y)
	{
		if (Core.diamondsNeeded <= 0)
		{
			return;
		}
		Core.diamondsNeeded--;
		Path spot = Line(x, y, 0f, PathMotionTypes.None, 0f);
		spot.showDots = false;
		AddGizmo<Diamond>(spot, 0f);
	}

	#endregion

	#region contraptions

	// 24: one slow saw sliding to and fro
	private void SawSlider()
	{
		Path line = Line(0f, 1.5f, 400f, PathMotionTypes.PingPong, .15f);
		AddGizmo<Saw>(line, 0f, GizmoRotationTypes.Normal, 0f, .5f);
		AddDiamond(-220f, 2.5f);
	}

	// 47: two blocks slowly circling, wide gaps at both sides
	private void BlockPair()
	{
		Path circle = Circle(0f, 2f, 100f, PathMotionTypes.Loop, .08f);
		AddGizmo<Block>(circle, 0f, GizmoRotationTypes.Leveled, 0f, 0f);
		AddGizmo<Block>(circle, .5f, GizmoRotationTypes.Leveled, 0f, 0f);
		AddDiamond(0f, 2f);
	}

	// 1: three saws on a belt that wraps around the screen
	private void SawConveyor()
	{
		Path line = Line(0f, 2f, Core.gameLoopWidth, PathMotionTypes.Loop, .06f);
		for (int i = 0; i < 3; i++)
		{
			AddGizmo<Saw>(line, i / 3f, GizmoRotationTypes.Normal, 0f, 1f);
		}
		AddDiamond(0f, 3.3f);
	}

	// 2: a wheel of four saws
	private void SawWheel()
	{
		Path circle = Circle(0f, 3f, 140f, PathMotionTypes.Loop, .1f);
		for (int i = 0; i < 4; i++)
		{
			AddGizmo<Saw>(circle, i * .25f, GizmoRotationTypes.Normal, 0f, 1f);
		}
		AddDiamond(0f, 3f);
	}

	// 3: two blades spinning round one base
	private void Propeller()
	{
		Path hub = Line(0f, 2.5f, 0f, PathMotionTypes.None, 0f);
		AddGizmo<Blade>(hub, 0f, GizmoRotationTypes.Normal, 0f, .25f);
		AddGizmo<Blade>(hub, 0f, GizmoRotationTypes.Normal, .5f, .25f).HideBase();
		AddDiamond(-230f, 2.5f);
	}

	// 4: four wiggling blocks riding a wave
	private void BlockWave()
	{
		Path wave = Wave(0f, 2.5f, Core.gameLoopWidth, 60f, 1f, PathMotionTypes.Loop, .05f);
		for (int i = 0; i < 4; i++)
		{
			AddGizmo<Block>(wave, i * .25f, GizmoRotationTypes.Wiggle, i * .5f, 4f);
		}
		AddDiamond(0f, 4.4f);
	}

	// 5: three sleeping droppers that fall when passed beneath
	private void Sleepers()
	{
		Path line = Line(0f, 1.5f, 480f, PathMotionTypes.None, 0f);
		for (int i = 0; i < 3; i++)
		{
			AddGizmo<Dropper>(line, (i * 2 + 1) / 6f);
		}
		AddDiamond(-80f, 1.5f);
	}

	// 6: a follower sliding after the finger
	private void Chaser()
	{
		Path line = Line(0f, 2f, Core.gameLoopWidth, PathMotionTypes.Follow, 0f, .5f);
		AddGizmo<Follower>(line, 0f);
		AddDiamond(0f, 3.4f);
	}

	// 7: two growers reaching in from the sides
	private void Growers()
	{
		Path left = Polygon(0f, 1.5f, new float[] { -60f, -180f, -300f, -400f }, new float[] { 0f, 30f, -30f, 0f }, false, PathMotionTypes.None, 0f);
		Grower growerLeft = AddGizmo<Grower>(left, .9f, GizmoRotationTypes.Path, 0f, 0f);
		growerLeft.InitState();

		Path right = Polygon(0f, 4.5f, left.GetArray(60f, 180f, 300f, 400f), left.GetArray(0f, -30f, 30f, 0f), true, PathMotionTypes.None, 0f);
		Grower growerRight = AddGizmo<Grower>(right, .9f, GizmoRotationTypes.Path, 0f, 0f);
		growerRight.InitState();

		AddDiamond(0f, 3f);
	}

	// 8: three blowfish opening and closing in turn
	private void BlowfishTrio()
	{
		Path line = Line(0f, 2f, 480f, PathMotionTypes.None, 0f);
		for (int i = 0; i < 3; i++)
		{
			AddGizmo<Blowfish>(line, (i * 2 + 1) / 6f).ResetAnimation(i / 3f, .4f);
		}
		AddDiamond(-80f, 3.2f);
	}

	// 9: two stretches that reach for the finger
	private void StretchGate()
	{
		Path line = Line(0f, 2.5f, 480f, PathMotionTypes.None, 0f);
		AddGizmo<Stretch>(line, .25f);
		AddGizmo<Stretch>(line, .75f);
		AddDiamond(0f, 3.6f);
	}

	// 10: four blocks running round a square
	private void SquareRun()
	{
		Path square = Polygon(0f, 3.5f, new float[] { -150f, 150f, 150f, -150f, -150f }, new float[] { -150f, -150f, 150f, 150f, -150f }, false, PathMotionTypes.Loop, .06f);
		for (int i = 0; i < 4; i++)
		{
			AddGizmo<Block>(square, i * .25f, GizmoRotationTypes.Path, 0f, 0f);
		}
		AddDiamond(0f, 3.5f);
	}

	// 11: a saw wheel that grows and shrinks
	private void BreathingWheel()
	{
		Path circle = Circle(0f, 3.5f, 110f, PathMotionTypes.Phased, .12f);
		for (int i = 0; i < 3; i++)
		{
			AddGizmo<Saw>(circle, i / 3f, GizmoRotationTypes.Normal, 0f, 1f);
		}
		AddGizmo<ModifierFloat>(circle, 0f).SetupModifier("radius", 70f, 170f, .25f, 0f, PathMotionTypes.PingPong);
		AddDiamond(0f, 3.5f);
	}

	// 12: saws on a still wave that undulates
	private void Snake()
	{
		Path wave = Wave(0f, 2.5f, Core.gameLoopWidth, 50f, 1.5f, PathMotionTypes.None, 0f);
		for (int i = 0; i < 5; i++)
		{
			AddGizmo<Saw>(wave, i * .2f, GizmoRotationTypes.Normal, 0f, 1f);
		}
		AddGizmo<ModifierFloat>(wave, 0f).SetupModifier("waveOffset", 0f, Mathf.PI * 2f, .3f, 0f, PathMotionTypes.Loop);
		AddDiamond(0f, 4.2f);
	}

	// 13: a ring of outward pointing blades turning in beats
	private void BladeRing()
	{
		Path circle = Circle(0f, 3f, 110f, PathMotionTypes.Beat, .2f);
		for (int i = 0; i < 3; i++)
		{
			AddGizmo<Blade>(circle, i / 3f, GizmoRotationTypes.Path, 0f, 0f);
		}
		AddDiamond(0f, 3f);
	}

	// 14: two saws sweeping across in opposite directions
	private void ZigZagPair()
	{
		Path lower = Line(0f, 1.5f, 440f, PathMotionTypes.ZigZag, .2f);
		AddGizmo<Saw>(lower, 0f, GizmoRotationTypes.Normal, 0f, 1f);
		Path upper = Line(0f, 3.5f, 440f, PathMotionTypes.ZigZag, .2f, .5f);
		AddGizmo<Saw>(upper, 0f, GizmoRotationTypes.Normal, 0f, -1f);
		AddDiamond(0f, 2.5f);
	}

	// 15: a turning bar carrying two upright blocks
	private void SpinningBar()
	{
		Path bar = Line(0f, 2.5f, 300f, PathMotionTypes.None, 0f);
		bar.ResetRotation(GizmoRotationTypes.Phased, 0f, .15f);
		AddGizmo<Block>(bar, .1f, GizmoRotationTypes.Leveled, 0f, 0f);
		AddGizmo<Block>(bar, .9f, GizmoRotationTypes.Leveled, 0f, 0f);
		AddDiamond(230f, 4f);
	}

	// 16: blocks on a rope whose middle is pulled round a circle
	private void Rope()
	{
		// the rope lies at the origin, so its points are the world positions the driver moves
		Path rope = NewPath();
		rope.ResetPolygon(0f, 0f, rope.GetArray(-400f, 0f, 400f), rope.GetArray(Y(3f), Y(3f), Y(3f)), false);
		AddPath(rope, PathMotionTypes.Loop, .05f, 0f);
		for (int i = 0; i < 3; i++)
		{
			AddGizmo<Block>(rope, i / 3f, GizmoRotationTypes.Path, 0f, 0f);
		}
		Path driver = Circle(0f, 3f, 80f, PathMotionTypes.Loop, .15f);
		driver.showDots = false;
		AddGizmo<ModifierMovePoint>(driver, 0f).SetupModifier(rope, 1);
		AddDiamond(-200f, 5f);
	}

	// 17: two followers orbiting towards the finger
	private void Orbiters()
	{
		Path circle = Circle(0f, 3f, 130f, PathMotionTypes.Follow, 0f, .5f);
		AddGizmo<Follower>(circle, 0f);
		AddGizmo<Follower>(circle, .5f);
		AddDiamond(0f, 3f);
	}

	// 18: a small saw ring sliding to and fro
	private void SlidingRing()
	{
		Path line = Line(0f, 2.5f, 240f, PathMotionTypes.PingPong, .15f);
		Path ring = AddGizmo<Path>(line, 0f);
		ring.ResetCircle(0f, 0f, 70f);
		ring.ResetMotion(PathMotionTypes.Loop, 0f, .3f);
		for (int i = 0; i < 3; i++)
		{
			AddGizmo<Saw>(ring, i / 3f, GizmoRotationTypes.Normal, 0f, 1f);
		}
		AddDiamond(0f, 4.4f);
	}

	// 19: two blowfish below, a stretch above between them
	private void Guards()
	{
		Path lower = Line(0f, 1.5f, 400f, PathMotionTypes.None, 0f);
		AddGizmo<Blowfish>(lower, 0f).ResetAnimation(0f, .5f);
		AddGizmo<Blowfish>(lower, .999f).ResetAnimation(.5f, .5f);
		Path upper = Line(0f, 3.5f, 0f, PathMotionTypes.None, 0f);
		AddGizmo<Stretch>(upper, 0f);
		AddDiamond(0f, 1.5f);
	}

	// 20: two blades wiggling gently
	private void Wigglers()
	{
		Path line = Line(0f, 2f, 400f, PathMotionTypes.None, 0f);
		AddGizmo<Blade>(line, 0f, GizmoRotationTypes.Wiggle, 0f, 3f).rotationWiggleAngle = 25f;
		AddGizmo<Blade>(line, .65f, GizmoRotationTypes.Wiggle, .5f, 3f).rotationWiggleAngle = 25f;
		AddDiamond(-100f, 3.2f);
	}

	#endregion
}
