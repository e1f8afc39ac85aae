using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A layer of confetti pieces: each is flung up, falls under gravity while it spins and flutters,
/// and is removed once below the screen. At most maxConfetti pieces fly at once; a new piece
/// beyond that replaces the oldest.
/// </summary>
public class Confetti : FContainer
{
	private const float GRAVITY = 600.0f;
	private const float MAX_FALL_SPEED = 250.0f;

	private class Piece
	{
		public FSprite sprite;
		public Vector2 velocity;
		public float spinSpeed;
		public float flutterProgress;
		public float flutterSpeed;
	}

	private int _maxConfetti;
	private List<Piece> _pieces = new List<Piece>();

	public Confetti(int maxConfetti)
	{
		_maxConfetti = maxConfetti;
	}

	public void AddConfetti(float x, float y, FAtlasElement element, Color color)
	{
		if (_pieces.Count >= _maxConfetti)
		{
			_pieces[0].sprite.RemoveFromContainer();
			_pieces.RemoveAt(0);
		}

		Piece piece = new Piece();
		piece.sprite = new FSprite(element);
		piece.sprite.color = color;
		piece.sprite.width = 12.0f;
		piece.sprite.height = 6.0f;
		piece.sprite.x = x;
		piece.sprite.y = y;
		piece.sprite.rotation = NMRandom.Float(360.0f);
		piece.velocity = new Vector2(NMRandom.Range(-150.0f, 150.0f), NMRandom.Range(100.0f, 400.0f));
		piece.spinSpeed = NMRandom.Range(-360.0f, 360.0f);
		piece.flutterProgress = NMRandom.Float(Mathf.PI * 2.0f);
		piece.flutterSpeed = NMRandom.Range(5.0f, 15.0f);
		AddChild(piece.sprite);
		_pieces.Add(piece);
	}

	public void Update(float time)
	{
		for (int i = _pieces.Count - 1; i >= 0; i--)
		{
			Piece piece = _pieces[i];

			// Air slows the fall, so the pieces float down.
			piece.velocity.y = Mathf.Max(piece.velocity.y - GRAVITY * time, -MAX_FALL_SPEED);
			piece.sprite.x += piece.velocity.x * time;
			piece.sprite.y += piece.velocity.y * time;
			piece.sprite.rotation += piece.spinSpeed * time;

			// Turning over: the piece looks thinner and thicker as it flips.
			piece.flutterProgress += piece.flutterSpeed * time;
			piece.sprite.height = 6.0f * Mathf.Cos(piece.flutterProgress);

			if (piece.sprite.y < -Futile.screen.halfHeight - piece.sprite.width)
			{
				piece.sprite.RemoveFromContainer();
				_pieces.RemoveAt(i);
			}
		}
	}
}
