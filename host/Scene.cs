// Plays the engine's part for the game's one scene: screen, data folder, the scene's objects, frames and input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Scene
{
	/// <summary>
	/// Each frame step advances the game by this many seconds, one sixtieth of a second.
	/// </summary>
	public const float FRAME_TIME = 1f / 60f;

	public Scene(string dataPath)
	{
		FrameStepper.Reset();
		Screen.width = 640;
		Screen.height = 1136;
		// The data folder is stored as a full path and created if it is missing, so saved data has
		// a folder to go to.
		Application.persistentDataPath = Path.GetFullPath(dataPath);
		Directory.CreateDirectory(Application.persistentDataPath);
		new GameObject("Main").AddComponent<MmmFingers2Main>();
		new GameObject("NoodleBackHandler").AddComponent<NoodleBackHandler>();
	}

	public void Wait(float seconds)
	{
		// Time is rounded to whole frames, with at least one frame: 0.1 s gives 6 frames, and
		// 0.001 s rounds to 0 but still steps once.
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FRAME_TIME));
		for (int i = 0; i < frames; i++)
		{
			FrameStepper.Step(FRAME_TIME);
		}
	}

	// Lets the events still queued take their frames.
	public void Finish()
	{
		Wait(0.1f);
	}

	public void Run(string line, TextWriter output)
	{
		// A null separator splits on any whitespace, and empty entries are dropped, so runs of
		// spaces count as one; blank lines and lines starting with # do nothing.
		string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#"))
		{
			return;
		}
		switch (parts[0])
		{
			// Touch and key commands are only queued, and they take effect during the frames that
			// a later wait or Finish steps.
			case "down":
				Input.QueueTouchBegan(ToPixels(parts));
				break;
			case "move":
				Input.QueueTouchMoved(ToPixels(parts));
				break;
			case "up":
				Input.QueueTouchEnded();
				break;
			case "back":
				Input.QueueKeyUp(KeyCode.Escape);
				break;
			case "wait":
				Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
				break;
			case "screen":
				PrintScreen(output);
				break;
			default:
				output.WriteLine("unknown command: " + line);
				break;
		}
	}

	// Host points have the centre at 0,0 and y up; the engine's touches are pixels from the bottom left.
	static Vector2 ToPixels(string[] parts)
	{
		float x = float.Parse(parts[1], CultureInfo.InvariantCulture);
		float y = float.Parse(parts[2], CultureInfo.InvariantCulture);
		// On the 640x1136 screen, the host point (0,0) becomes the pixel (320,568), and
		// (-320,-568) becomes the bottom left corner (0,0).
		return new Vector2(x + Screen.width * 0.5f, y + Screen.height * 0.5f);
	}

	public static void PrintScreen(TextWriter output)
	{
		// Stages are printed in this order; any stage that is still null is skipped.
		FStage[] stages = { Futile.stage, MmmFingers2Main.stageBackground, MmmFingers2Main.stageGame, MmmFingers2Main.stageClippedGui, MmmFingers2Main.stageGui, MmmFingers2Main.stageTransition };
		foreach (FStage stage in stages)
		{
			if (stage != null)
			{
				output.WriteLine("stage " + stage.name);
				PrintNode(stage, 1, output);
			}
		}
	}

	static void PrintNode(FNode node, int depth, TextWriter output)
	{
		// A hidden or fully transparent node is skipped together with all of its children.
		if (!node.isVisible || node.alpha <= 0f)
		{
			return;
		}
		// Plain containers only group their children: their children are printed at their depth.
		bool grouping = node.GetType() == typeof(FContainer) || node is FStage;
		if (!grouping)
		{
			Vector2 position = node.LocalToGlobal(Vector2.zero);
			// The position is the node's origin in global coordinates, rounded to whole numbers.
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} ({2:0},{3:0}){4}", new string(' ', depth * 2), node.GetType().Name, position.x, position.y, Describe(node)));
		}
		FContainer container = node as FContainer;
		if (container != null)
		{
			for (int i = 0; i < container.GetChildCount(); i++)
			{
				PrintNode(container.GetChildAt(i), grouping ? depth : depth + 1, output);
			}
		}
	}

	static string Describe(FNode node)
	{
		// The first matching type wins, so NMLabel is tested before FLabel; newlines are escaped
		// so each node stays on one output line.
		if (node is NMLabel)
		{
			NMLabel label = (NMLabel)node;
			return string.Format(CultureInfo.InvariantCulture, " {0:0}x{1:0} \"{2}\"", label.width, label.height, label.text.Replace("\n", "\\n"));
		}
		if (node is FLabel)
		{
			FLabel label = (FLabel)node;
			return string.Format(CultureInfo.InvariantCulture, " {0:0}x{1:0} \"{2}\"", label.textRect.width, label.textRect.height, label.text);
		}
		if (node is FSprite)
		{
			FSprite sprite = (FSprite)node;
			return string.Format(CultureInfo.InvariantCulture, " {0:0}x{1:0} {2}", sprite.width, sprite.height, sprite.element.name);
		}
		if (node is FSpacer)
		{
			FSpacer spacer = (FSpacer)node;
			return string.Format(CultureInfo.InvariantCulture, " {0:0}x{1:0}", spacer.width, spacer.height);
		}
		// Any other node prints only its type name and position.
		return string.Empty;
	}
}
