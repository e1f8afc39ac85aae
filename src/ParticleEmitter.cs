using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Linear particles move along their start direction only; Gravity particles are also pulled by the
/// emitter's gravity vector.
/// </summary>
public enum ParticleTypes
{
	Linear,
	Gravity
}

/// <summary>
/// Point: particles start at the source position, spread by its variance.
/// </summary>
public enum EmitterSpawnTypes
{
	Point
}

/// <summary>
/// RGB blends the start colour into the finish colour; HSL cycles the hue at full alpha.
/// </summary>
public enum ColorTypes
{
	RGB,
	HSL
}

/// <summary>
/// StartToEnd eases the rotation from its start to its end value over the lifespan; PerSecond
/// spins from the start value at rotatePerSecond degrees a second.
/// </summary>
public enum RotationTypes
{
	StartToEnd,
	PerSecond
}

/// <summary>
/// One emitter of a ParticleSystems. The settings are filled by the caller (see Effects) right
/// after the emitter is added; every "Variance" value spreads its setting by plus or minus that
/// much per particle. Angles are degrees (0 is right, 90 is up), speeds and accelerations are
/// points per second, sizes are sprite scales. Emitting stops once elapsedTime passes duration (a
/// duration of -1 emits for ever); the emitter ends when its last particle has died.
/// </summary>
public class ParticleEmitter
{
	private class Particle
	{
		public FSprite sprite;
		public Vector2 origin;
		public Vector2 startPosition;
		public Vector2 position;
		public Vector2 velocity;
		public Vector2 accelerationVelocity;
		public Vector2 accelerationOffset;
		public float radialAcceleration;
		public float tangentialAcceleration;
		public float age;
		public float lifespan;
		public float startSize;
		public float finishSize;
		public Color startColor;
		public Color finishColor;
		public float rotationStart;
		public float rotationEnd;
		public float rotatePerSecond;
		public float hue;
		public float hueSpeed;
		public float saturation;
		public float lumination;
	}

	// The first part of the lifespan over which particles fade in, when fadeParticlesIn is set.
	private const float _fadeInPart = 0.1f;

	public FShader shader;

	public ParticleTypes emitterType;
	public EmitterSpawnTypes spawnType;
	public RotationTypes rotationType;
	public ColorTypes colorTypes;

	public Vector2 sourcePosition;
	public Vector2 sourcePositionVariance;
	public Vector2 gravity;

	public float angle;
	public float angleVariance;
	public float speed;
	public float speedVariance;

	public float particleLifespan;
	public float particleLifespanVariance;

	public float duration;
	public float elapsedTime;
	public float emissionRate;
	public float emitCounter;
	public int maxParticles;
	public int particleCount;

	public float startParticleSize;
	public float startParticleSizeVariance;
	public float finishParticleSize;
	public float finishParticleSizeVariance;

	public Color startColor;
	public Color startColorVariance;
	public Color finishColor;
	public Color finishColorVariance;
	public bool fadeParticlesIn;

	/// <summary>
	/// When maxRadius is above zero, particles start this far out from their spawn point along
	/// their direction, between minRadius and maxRadius.
	/// </summary>
	public float maxRadius;
	public float maxRadiusVariance;
	public float minRadius;

	public float rotatePerSecond;
	public float rotatePerSecondVariance;
	public float rotationStart;
	public float rotationStartVariance;
	public float rotationEnd;
	public float rotationEndVariance;

	/// <summary>
	/// Radial acceleration pushes away from the emitter's source (pulls in when negative);
	/// tangential acceleration pushes at right angles to that.
	/// </summary>
	public float radialAcceleration;
	public float radialAccelVariance;
	public float tangentialAcceleration;
	public float tangentialAccelVariance;

	/// <summary>
	/// moveEaseMethod shapes the distance travelled along the start direction over the lifespan
	/// (Fixed keeps the particle at its start).
	/// </summary>
	public EaseMethods moveEaseMethod;
	public EaseMethods colorEaseMethod;
	public EaseMethods particleSizeEaseMethod;
	public EaseMethods rotationEaseMethod;

	/// <summary>
	/// HSL colour mode: hue as progress through the colour wheel (0 to 1) and its speed in wheels
	/// per second.
	/// </summary>
	public float hslProgress;
	public float hslProgressVariance;
	public float hslSpeed;
	public float hslSpeedVariance;
	public float saturation;
	public float saturationVariance;
	public float lumination;
	public float luminationVariance;

	private string _elementName;
	private FContainer _layer;
	private bool _emitting = true;
	private List<Particle> _particles = new List<Particle>();

	public ParticleEmitter(string elementName, FContainer layer)
	{
		_elementName = elementName;
		_layer = layer;
	}

	/// <summary>
	/// Done once emitting has stopped and every particle has died.
	/// </summary>
	public bool IsDone()
	{
		return !_emitting && _particles.Count == 0;
	}

	public void Update(float time, float offsetX, float offsetY, ParticleSystems particleSystems)
	{
		if (_emitting)
		{
			if (emissionRate > 0.0f)
			{
				float rate = 1.0f / emissionRate;

				if (particleCount < maxParticles)
				{
					emitCounter += time;
				}

				while (particleCount < maxParticles && emitCounter > rate)
				{
					if (!AddParticle(particleSystems))
					{
						break;
					}
					emitCounter -= rate;
				}
			}

			elapsedTime += time;

			if (duration >= 0.0f && elapsedTime > duration)
			{
				_emitting = false;
			}
		}

		for (int i = _particles.Count - 1; i >= 0; i--)
		{
			Particle particle = _particles[i];
			particle.age += time;

			if (particle.age >= particle.lifespan)
			{
				particleSystems.PutSprite(particle.sprite);
				_particles.RemoveAt(i);
				particleCount--;
			}
			else
			{
				UpdateParticle(particle, time, offsetX, offsetY);
			}
		}
	}

	/// <summary>
	/// Removes every particle at once.
	/// </summary>
	public void Clear(ParticleSystems particleSystems)
	{
		foreach (Particle particle in _particles)
		{
			particleSystems.PutSprite(particle.sprite);
		}
		_particles.Clear();
		particleCount = 0;
		_emitting = false;
	}

	/// <summary>
	/// False when the particle system has no sprite left.
	/// </summary>
	private bool AddParticle(ParticleSystems particleSystems)
	{
		FSprite sprite = particleSystems.GetSprite(_elementName);
		if (sprite == null)
		{
			return false;
		}

		Particle particle = new Particle();
		particle.sprite = sprite;

		particle.origin = sourcePosition;
		particle.startPosition = new Vector2(sourcePosition.x + sourcePositionVariance.x * NMRandom.Neg(), sourcePosition.y + sourcePositionVariance.y * NMRandom.Neg());

		float direction = (angle + angleVariance * NMRandom.Neg()) * Mathf.Deg2Rad;
		Vector2 directionVector = new Vector2(Mathf.Cos(direction), Mathf.Sin(direction));

		if (maxRadius > 0.0f)
		{
			particle.startPosition += directionVector * NMRandom.Range(minRadius, maxRadius + maxRadiusVariance * NMRandom.Neg());
		}

		particle.position = particle.startPosition;
		particle.velocity = directionVector * (speed + speedVariance * NMRandom.Neg());
		particle.radialAcceleration = radialAcceleration + radialAccelVariance * NMRandom.Neg();
		particle.tangentialAcceleration = tangentialAcceleration + tangentialAccelVariance * NMRandom.Neg();

		particle.lifespan = Mathf.Max(0.01f, particleLifespan + particleLifespanVariance * NMRandom.Neg());

		particle.startSize = Mathf.Max(0.0f, startParticleSize + startParticleSizeVariance * NMRandom.Neg());
		particle.finishSize = Mathf.Max(0.0f, finishParticleSize + finishParticleSizeVariance * NMRandom.Neg());

		particle.startColor = VaryColor(startColor, startColorVariance);
		particle.finishColor = VaryColor(finishColor, finishColorVariance);

		particle.rotationStart = rotationStart + rotationStartVariance * NMRandom.Neg();
		particle.rotationEnd = rotationEnd + rotationEndVariance * NMRandom.Neg();
		particle.rotatePerSecond = rotatePerSecond + rotatePerSecondVariance * NMRandom.Neg();

		particle.hue = hslProgress + hslProgressVariance * NMRandom.Neg();
		particle.hueSpeed = hslSpeed + hslSpeedVariance * NMRandom.Neg();
		particle.saturation = Mathf.Clamp01(saturation + saturationVariance * NMRandom.Neg());
		particle.lumination = Mathf.Clamp01(lumination + luminationVariance * NMRandom.Neg());

		sprite.shader = shader != null ? shader : FShader.Basic;
		sprite.isVisible = true;
		_layer.AddChild(sprite);

		_particles.Add(particle);
		particleCount++;

		return true;
	}

	private void UpdateParticle(Particle particle, float time, float offsetX, float offsetY)
	{
		float progress = particle.age / particle.lifespan;

		// Accelerations add up over time on top of the eased travel along the start direction.
		Vector2 radial = particle.position - particle.origin;
		if (radial.sqrMagnitude > 0.0f)
		{
			radial.Normalize();
		}
		Vector2 tangential = new Vector2(-radial.y, radial.x);

		Vector2 acceleration = radial * particle.radialAcceleration + tangential * particle.tangentialAcceleration;
		if (emitterType == ParticleTypes.Gravity)
		{
			acceleration += gravity;
		}

		particle.accelerationVelocity += acceleration * time;
		particle.accelerationOffset += particle.accelerationVelocity * time;

		float travelTime = NMMath.Lerp_ease(0.0f, particle.lifespan, progress, moveEaseMethod);
		particle.position = particle.startPosition + particle.velocity * travelTime + particle.accelerationOffset;

		FSprite sprite = particle.sprite;
		sprite.x = particle.position.x + offsetX;
		sprite.y = particle.position.y + offsetY;

		sprite.scale = Mathf.Max(0.0f, NMMath.Lerp_ease(particle.startSize, particle.finishSize, progress, particleSizeEaseMethod));

		if (rotationType == RotationTypes.PerSecond)
		{
			sprite.rotation = particle.rotationStart + particle.rotatePerSecond * particle.age;
		}
		else
		{
			sprite.rotation = NMMath.Lerp_ease(particle.rotationStart, particle.rotationEnd, progress, rotationEaseMethod);
		}

		Color color;
		if (colorTypes == ColorTypes.HSL)
		{
			color = RXColor.ColorFromHSL(particle.hue + particle.hueSpeed * particle.age, particle.saturation, particle.lumination);
		}
		else
		{
			color = new Color(
				NMMath.Lerp_ease(particle.startColor.r, particle.finishColor.r, progress, colorEaseMethod),
				NMMath.Lerp_ease(particle.startColor.g, particle.finishColor.g, progress, colorEaseMethod),
				NMMath.Lerp_ease(particle.startColor.b, particle.finishColor.b, progress, colorEaseMethod),
				NMMath.Lerp_ease(particle.startColor.a, particle.finishColor.a, progress, colorEaseMethod));
		}

		float alpha = Mathf.Clamp01(color.a);
		if (fadeParticlesIn && progress < _fadeInPart)
		{
			alpha *= progress / _fadeInPart;
		}

		sprite.color = new Color(color.r, color.g, color.b, 1.0f);
		sprite.alpha = alpha;
	}

	private static Color VaryColor(Color color, Color variance)
	{
		return new Color(
			Mathf.Clamp01(color.r + variance.r * NMRandom.Neg()),
			Mathf.Clamp01(color.g + variance.g * NMRandom.Neg()),
			Mathf.Clamp01(color.b + variance.b * NMRandom.Neg()),
			Mathf.Clamp01(color.a + variance.a * NMRandom.Neg()));
	}
}
