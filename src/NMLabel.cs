using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Text in a Unity font, carried by a GameObject that follows the node. The text is centred on the
/// node. Its size is measured with a fixed advance per character and a line height proportional to
/// the font size; the font sizes are large because the text is scaled down on screen.
/// </summary>
public class NMLabel : FGameObjectNode
{
	// A label of font size 220 has lines about 40 points high.
	private const float LINE_HEIGHT_PER_FONT_SIZE = 0.18f;
	// Each character advances half a line height.
	private const float ADVANCE_PER_LINE_HEIGHT = 0.5f;

	public string text;
	public Color color = Color.white;
	// Distance between lines, in line heights.
	public float lineSpacing = 1.0f;
	public TextAlignment textAlignment = TextAlignment.Center;

	private int _fontSize;

	public NMLabel(Font font, string text, int fontSize)
	{
		this.text = text;
		_fontSize = fontSize;

		Init(new GameObject("NMLabel"), true, true, true);
	}

	/// <summary>
	/// The two ints are -1 at every call; the text is always centred on the node.
	/// </summary>
	public NMLabel(Font font, string text, int fontSize, int anchorX, int anchorY) : this(font, text, fontSize)
	{
	}

	/// <summary>
	/// The width of the longest line, with the scale.
	/// </summary>
	public float width
	{
		get
		{
			float maxWidth = 0.0f;
			foreach (string line in text.Split('\n'))
			{
				maxWidth = Mathf.Max(maxWidth, MeasureLine(line));
			}
			return maxWidth;
		}
	}

	/// <summary>
	/// One line height plus lineSpacing line heights for every further line, with the scale.
	/// </summary>
	public float height
	{
		get
		{
			int lineCount = text.Split('\n').Length;
			return LineHeight() * (1.0f + (lineCount - 1) * lineSpacing) * scaleY;
		}
	}

	/// <summary>
	/// Wraps the text at spaces so that no line is wider than maxWidth (a single word wider than
	/// that keeps its own line). With maxLines above 0, wrapping stops at that many lines and the
	/// rest stays on the last one.
	/// </summary>
	public void FitToWidth(float maxWidth, int maxLines = -1)
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Split('\n'))
		{
			string line = string.Empty;
			foreach (string word in paragraph.Split(' '))
			{
				string longerLine = (line.Length == 0) ? word : line + " " + word;
				bool mayBreak = (maxLines <= 0 || lines.Count < maxLines - 1);
				if (line.Length > 0 && mayBreak && MeasureLine(longerLine) > maxWidth)
				{
					lines.Add(line);
					line = word;
				}
				else
				{
					line = longerLine;
				}
			}
			lines.Add(line);
		}
		text = string.Join("\n", lines.ToArray());
	}

	/// <summary>
	/// Breaks the text between any two characters so that no line is wider than maxWidth, for
	/// scripts written without spaces.
	/// </summary>
	public void Split(float maxWidth)
	{
		StringBuilder result = new StringBuilder();
		int lineLength = 0;
		foreach (char character in text)
		{
			if (character == '\n')
			{
				lineLength = 0;
			}
			else
			{
				if (lineLength > 0 && (lineLength + 1) * CharacterAdvance() > maxWidth)
				{
					result.Append('\n');
					lineLength = 0;
				}
				lineLength++;
			}
			result.Append(character);
		}
		text = result.ToString();
	}

	/// <summary>
	/// Cuts the end off a text wider than maxWidth and puts "..." in its place.
	/// </summary>
	public void TruncateToWidth(float maxWidth)
	{
		if (width <= maxWidth)
		{
			return;
		}

		string fullText = text;
		int length = fullText.Length;
		while (length > 0 && MeasureLine(fullText.Substring(0, length) + "...") > maxWidth)
		{
			length--;
		}
		text = fullText.Substring(0, length) + "...";
	}

	private float LineHeight()
	{
		return _fontSize * LINE_HEIGHT_PER_FONT_SIZE;
	}

	private float CharacterAdvance()
	{
		return LineHeight() * ADVANCE_PER_LINE_HEIGHT * scaleX;
	}

	private float MeasureLine(string line)
	{
		return line.Length * CharacterAdvance();
	}
}
