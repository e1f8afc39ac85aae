/*
 * Small helpers: a char repeat extension, a font glyph check, recursive debug logging of a display
 * tree, and thousands-separated number formatting. LogContainer walks the tree depth-first and
 * hands each node to LogNode with its nesting depth, shown as a dash prefix.
 */
using UnityEngine;
using System;

public static class StringExtensions
{

	/// <summary>
	/// Multiplys a character 'n' amount of times.
	/// </summary>
	/// <returns>The new string.</returns>
	/// <param name="c">The character to repeat 'n' times.</param>
	/// <param name="n">Amount of repetitions.</param>
	public static string Repeat(this char c, int n)
	{
		// A zero n gives an empty string; a negative n throws ArgumentOutOfRangeException.
		return new String(c, n);
	}
}

public class NMUtils
{
    public NMUtils()
    {
    }

	/// <summary>
	/// Returns true as soon as one character has a glyph element in the font; a null font or empty
	/// text gives false.
	/// </summary>
	public static bool HasPrintableCharacters(FFont font, string text)
	{
		if (font == null) {
			return false;
		}

		char[] characters = text.ToCharArray ();
		int numCharacters = characters.Length;

		for(int i = 0; i < numCharacters; i ++) {
			char character = characters [i];
			if (font.GetElementForChar (character) != null) {
				return true;
			}
		}

		return false;
	}
	
	public static void LogNode(FNode node, int depth=1)
	{
		// Compares exact types, so subclasses of FSprite or FLabel are logged with the generic
		// line.
		if( node.GetType() == typeof(FSprite) )
		{
			FSprite sprite = node as FSprite;
			Debug.Log( string.Empty + ( '-' ).Repeat(depth) + sprite + ", (" + sprite.x + ", " + sprite.y + "), " + ( sprite.element.name ) );
		}
		else if( node.GetType() == typeof(FLabel) )
		{
			FLabel label = node as FLabel;
			Debug.Log( string.Empty + ( '-' ).Repeat(depth) + label + ", (" + label.x + ", " + label.y + "), " + ( label.text ) );
		}
		else
		{
			Debug.Log( string.Empty + ( '-' ).Repeat(depth) + node );
		}
	}

	public static void LogContainer(FContainer container, int depth=1)
	{
		LogNode( container, depth );

		for(int i=0; i < container.GetChildCount(); ++i)
		{
			FNode child = container.GetChildAt( i );

			if( child is FContainer )
			{
				LogContainer( child as FContainer, depth + 1 );
			}
			else
			{
				LogNode( child, depth + 1 );
			}
		}
	}

	public static string GetFormattedValue(int distance)
	{
		// Groups thousands with the current culture's separator and always shows at least one
		// digit, e.g. 1234567 as 1,234,567 under an English culture and 0 as 0.
		return distance.ToString("#,##0");
	}
}
