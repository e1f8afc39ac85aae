using System.Collections.Generic;

/// <summary>
/// A small particle engine drawn with Futile sprites: at most maxEmitters emitters at a time,
/// sharing a pool of at most maxParticles sprites. Each emitter's particles are drawn in the layer
/// it was added with.
/// </summary>
public class ParticleSystems
{
	private int _maxParticles;
	private int _maxEmitters;

	private List<ParticleEmitter> _emitters = new List<ParticleEmitter>();
	private List<FSprite> _freeSprites = new List<FSprite>();
	private int _spritesMade;

	public ParticleSystems(int maxParticles, int maxEmitters)
	{
		_maxParticles = maxParticles;
		_maxEmitters = maxEmitters;
	}

	/// <summary>
	/// Null when all emitters are in use; the emitter presets ignore a null emitter.
	/// </summary>
	public ParticleEmitter AddParticleEmitter(string elementName, FContainer layer)
	{
		if (_emitters.Count >= _maxEmitters)
		{
			return null;
		}

		ParticleEmitter emitter = new ParticleEmitter(elementName, layer);
		_emitters.Add(emitter);
		return emitter;
	}

	/// <summary>
	/// Emits and moves the particles of every emitter, drawn shifted by the offset, and drops the
	/// emitters that are done.
	/// </summary>
	public void Update(float time, float offsetX, float offsetY)
	{
		for (int i = _emitters.Count - 1; i >= 0; i--)
		{
			ParticleEmitter emitter = _emitters[i];
			emitter.Update(time, offsetX, offsetY, this);

			if (emitter.IsDone())
			{
				_emitters.RemoveAt(i);
			}
		}
	}

	public void Flush()
	{
		foreach (ParticleEmitter emitter in _emitters)
		{
			emitter.Clear(this);
		}
		_emitters.Clear();
	}

	/// <summary>
	/// A pooled sprite showing the element, or null when all maxParticles sprites are in use.
	/// </summary>
	public FSprite GetSprite(string elementName)
	{
		if (_freeSprites.Count > 0)
		{
			FSprite sprite = _freeSprites[_freeSprites.Count - 1];
			_freeSprites.RemoveAt(_freeSprites.Count - 1);
			sprite.SetElementByName(elementName);
			return sprite;
		}

		if (_spritesMade < _maxParticles)
		{
			_spritesMade++;
			return new FSprite(elementName);
		}

		return null;
	}

	public void PutSprite(FSprite sprite)
	{
		sprite.RemoveFromContainer();
		_freeSprites.Add(sprite);
	}
}
