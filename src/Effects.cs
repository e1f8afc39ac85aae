/// <summary>
/// Static helpers for building and sizing UI text and for configuring particle emitters. The text
/// helpers build header labels and big buttons from shared Defines styles, shrink labels, sprites
/// and spacers to a maximum width, and pick a wrapping method by the current language. Each
/// InitEmitter method writes a preset onto a ParticleEmitter supplied by the caller at a given
/// position. It then derives the emission rate from particle count, lifespan and duration, and
/// zeroes the run counters last, so the same emitter can be set up and fired again. The size
/// argument scales speed, particle size or spawn spread, depending on the preset.
/// </summary>
public class Effects
{
	public Effects()
	{
	}

	public static FLabel CreateHeader(string text)
	{
		// Vertical anchor 0.5 centres the label on its y position; horizontal anchoring is left at
		// the label's own default.
		FLabel result = new FLabel("Font_Big", text);
		result.anchorY = 0.5f;
		result.color = Defines.headerTextColor;
		return result;
	}

	public static NMButton CreateBigButton(string element, string text, string badgeElementName = null)
	{
		// All styling comes from Defines, so every big button shares font, size, colour and text
		// offset; badgeElementName defaults to null, and the last argument is a zero vector.
		return NMButton.CreateWithLabelAndBadge(element, Defines.font, Defines.buttonFontSize, Defines.buttonTextColor, text, badgeElementName, Defines.buttonTextOffset, UnityEngine.Vector2.zero);
	}

	/// <summary>
	/// Shrinks only: a label already narrower than maxWidth keeps whatever scale it has, including
	/// one left by an earlier call. Example: text 400 wide with maxWidth 300 gives scale 300 / 400
	/// = 0.75.
	/// </summary>
	public static void ScaleToFitWidth(FLabel label, float maxWidth)
	{
		if (label.textRect.width > maxWidth)
		{
			label.scale = maxWidth / label.textRect.width;
		}
	}

	public static void ScaleToFitWidth(NMLabel label, float maxWidth)
	{
		// Starting from scale 1 lets a label whose new text fits return to full size. The FLabel,
		// FSprite and FSpacer overloads leave an earlier shrink in place instead.
		label.scale = 1f;
		if (label.width > maxWidth)
		{
			label.scale = maxWidth / label.width;
		}
	}

	/// <summary>
	/// Same shrink-only rule as the FLabel overload, measured by the sprite's width.
	/// </summary>
	public static void ScaleToFitWidth(FSprite sprite, float maxWidth)
	{
		if (sprite.width > maxWidth)
		{
			sprite.scale = maxWidth / sprite.width;
		}
	}

	/// <summary>
	/// Same shrink-only rule, measured by the spacer's width.
	/// </summary>
	public static void ScaleToFitWidth(FSpacer spacer, float maxWidth)
	{
		if (spacer.width > maxWidth)
		{
			spacer.scale = maxWidth / spacer.width;
		}
	}

	public static void WrapToFitWidth(NMLabel label, float maxWidth)
	{
		// The language name is matched exactly and case-sensitively. ChineseSimplified goes
		// through Split, every other language through FitToWidth, and both get the same maxWidth.
		if (TextManager.GetInstance().language.Equals("ChineseSimplified"))
		{
			label.Split(maxWidth);
		}
		else
		{
			label.FitToWidth(maxWidth);
		}
	}

	public static void InitEmitter_Crash_Star_Blast(ParticleEmitter e, UnityEngine.Vector2 pos, float size)
	{
		// A null emitter is ignored, so callers need not check before asking for an effect; every
		// InitEmitter method opens with this same guard.
		if (e == null)
		{
			return;
		}
		// Five particles leave one point at speed size, varying by 20 percent, and shrink from
		// about 1.5 to 0 over roughly half a second.
		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.5f;
		e.particleLifespanVariance = 0.1f;
		e.duration = 0.01f;
		e.maxParticles = 5;
		e.angle = 360f;
		e.angleVariance = 360f;
		e.gravity.x = 0f;
		e.gravity.y = 0f;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		// Multiplying by 0 keeps the spawn spread at zero for any size, so every particle starts
		// exactly at pos.
		e.sourcePositionVariance.x = size * 0f;
		e.sourcePositionVariance.y = size * 0f;
		e.moveEaseMethod = EaseMethods.easeMethodOutSine;
		e.speed = size;
		e.speedVariance = size * 0.2f;
		e.startParticleSize = 1.5f;
		e.startParticleSizeVariance = 0.25f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.startColor.a = 1f;
		e.startColor.r = 1f;
		e.startColor.g = 1f;
		e.startColor.b = 0.38f;
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		e.finishColor.a = 1f;
		e.finishColor.r = 1f;
		e.finishColor.g = 1f;
		e.finishColor.b = 0.38f;
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;
		// The rate is the larger of filling maxParticles over one lifespan or over the emit
		// duration. Here 5 / 0.5 = 10 and 5 / 0.01 = 500, so 500 per second wins and all five
		// particles can appear within the 0.01 second burst. Every InitEmitter method ends with
		// this same formula.
		float lifespanRate = e.maxParticles / e.particleLifespan;
		float durationRate = e.maxParticles / e.duration;
		e.emissionRate = UnityEngine.Mathf.Max(lifespanRate, durationRate);
		// Zeroing the counters after the settings makes the emitter begin its run from the start,
		// whatever it had done before this call.
		e.emitCounter = 0f;
		e.elapsedTime = 0f;
		e.particleCount = 0;
	}

	/// <summary>
	/// Twenty small particles, start size 0.4, leave pos at exactly speed size, since its variance
	/// is size * 0. They fade to alpha 0 while the blue channel drops from 1 to 0.5.
	/// </summary>
	public static void InitEmitter_Medal_Star_Blast(ParticleEmitter e, UnityEngine.Vector2 pos, float size)
	{
		if (e == null)
		{
			return;
		}
		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.3f;
		e.duration = 0.01f;
		e.maxParticles = 20;
		e.angle = 360f;
		e.angleVariance = 360f;
		e.gravity.x = 0f;
		e.gravity.y = 0f;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0f;
		e.sourcePositionVariance.y = size * 0f;
		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		e.speed = size;
		e.speedVariance = size * 0f;
		e.startParticleSize = 0.4f;
		e.startParticleSizeVariance = 0.2f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		e.finishColor.a = 0f;
		e.finishColor.b = 0.5f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;
		// 20 / 0.7 ≈ 28.6 against 20 / 0.01 = 2000, so the emission rate is 2000 per second.
		float lifespanRate = e.maxParticles / e.particleLifespan;
		float durationRate = e.maxParticles / e.duration;
		e.emissionRate = UnityEngine.Mathf.Max(lifespanRate, durationRate);
		e.emitCounter = 0f;
		e.elapsedTime = 0f;
		e.particleCount = 0;
	}

	public static void InitEmitter_Perfect_Star_Blast(ParticleEmitter e, UnityEngine.Vector2 pos, float size)
	{
		if (e == null)
		{
			return;
		}
		// Uses the Gravity emitter type with gravity y of -500, unlike the Linear star blasts, so
		// particles launched at speed size are pulled toward negative y.
		e.emitterType = ParticleTypes.Gravity;
		e.particleLifespan = 1f;
		e.particleLifespanVariance = 0.3f;
		e.duration = 0.01f;
		e.maxParticles = 10;
		e.angle = 360f;
		e.angleVariance = 360f;
		e.gravity.x = 0f;
		e.gravity.y = -500f;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0f;
		e.sourcePositionVariance.y = size * 0f;
		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		e.speed = size;
		e.speedVariance = size * 0.2f;
		e.startParticleSize = 1.5f;
		e.startParticleSizeVariance = 0f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.startColor.a = 1f;
		e.startColor.b = 0.24f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		e.finishColor.a = 0f;
		e.finishColor.b = 0.24f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;
		// 10 / 1 = 10 against 10 / 0.01 = 1000, giving 1000 per second.
		float lifespanRate = e.maxParticles / e.particleLifespan;
		float durationRate = e.maxParticles / e.duration;
		e.emissionRate = UnityEngine.Mathf.Max(lifespanRate, durationRate);
		e.emitCounter = 0f;
		e.elapsedTime = 0f;
		e.particleCount = 0;
	}

	public static void InitEmitter_Medal_Halo_Blast(ParticleEmitter e, UnityEngine.Vector2 pos, float size)
	{
		if (e == null)
		{
			return;
		}
		// Speed 0 and equal start and finish size keep three particles of the given size fixed at
		// pos. They spin at 5000 ± 2500 per second and fade out over 0.75 seconds; here size sets
		// particle size, not speed.
		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.75f;
		e.particleLifespanVariance = 0f;
		e.duration = 0.01f;
		e.maxParticles = 3;
		e.angle = 0f;
		e.angleVariance = 0f;
		e.gravity.x = 0f;
		e.gravity.y = 0f;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = 0f;
		e.sourcePositionVariance.y = 0f;
		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0f;
		e.speedVariance = 0f;
		e.startParticleSize = size;
		e.startParticleSizeVariance = 0f;
		e.finishParticleSize = size;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodLinear;
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		e.finishColor.a = 0f;
		e.finishColor.b = 0f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 5000f;
		e.rotatePerSecondVariance = 2500f;
		e.rotationEnd = 360f;
		e.rotationEndVariance = 360f;
		e.rotationStart = 360f;
		e.rotationStartVariance = 360f;
		e.rotationEaseMethod = EaseMethods.easeMethodFixed;
		// rotationType is assigned only here and in InitEmitter_Medal_Sparkle; the other presets
		// leave the emitter's existing value.
		e.rotationType = RotationTypes.PerSecond;
		e.radialAccelVariance = 0f;
		e.radialAcceleration = 0f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;
		// 3 / 0.75 = 4 against 3 / 0.01 = 300, so 300 per second.
		float lifespanRate = e.maxParticles / e.particleLifespan;
		float durationRate = e.maxParticles / e.duration;
		e.emissionRate = UnityEngine.Mathf.Max(lifespanRate, durationRate);
		e.emitCounter = 0f;
		e.elapsedTime = 0f;
		e.particleCount = 0;
	}

	public static void InitEmitter_Line_Star_Blast(ParticleEmitter e, UnityEngine.Vector2 pos, float size)
	{
		if (e == null)
		{
			return;
		}
		e.emitterType = ParticleTypes.Gravity;
		e.particleLifespan = 1.25f;
		e.particleLifespanVariance = 0.25f;
		e.duration = 0.05f;
		// The particle count follows the quality setting: 75 at High, 25 at any other level.
		e.maxParticles = ((Settings.instance.qualityLevel == QualityLevel.High) ? 75 : 25);
		e.angle = 90f;
		e.angleVariance = 90f;
		e.gravity.x = 0f;
		e.gravity.y = -500f;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		// Spawn x varies by the full screen width around pos.x while y stays fixed, spreading the
		// burst along a horizontal line.
		e.sourcePositionVariance.x = Futile.screen.width;
		e.sourcePositionVariance.y = 0f;
		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		// Speed is a fixed 200 ± 100 here rather than being taken from size.
		e.speed = 200f;
		e.speedVariance = 100f;
		e.startParticleSize = 2f;
		e.startParticleSizeVariance = 0.1f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		// This is the only preset that sets colorTypes and the HSL fields; it writes no RGB start
		// or finish colours.
		e.colorTypes = ColorTypes.HSL;
		e.hslProgress = 0f;
		e.hslProgressVariance = 1f;
		e.hslSpeed = 0.5f;
		e.hslSpeedVariance = 0.5f;
		e.saturation = 0.8f;
		e.saturationVariance = 0f;
		e.lumination = 0.7f;
		e.luminationVariance = 0f;
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;
		// At High quality, 75 / 1.25 = 60 against 75 / 0.05 = 1500, so 1500 per second; with 25
		// particles it is 25 / 0.05 = 500.
		float lifespanRate = e.maxParticles / e.particleLifespan;
		float durationRate = e.maxParticles / e.duration;
		e.emissionRate = UnityEngine.Mathf.Max(lifespanRate, durationRate);
		e.emitCounter = 0f;
		e.elapsedTime = 0f;
		e.particleCount = 0;
	}

	public static void InitEmitter_Land_Dust(ParticleEmitter e, UnityEngine.Vector2 pos, float size)
	{
		if (e == null)
		{
			return;
		}
		// Five dust particles spawn spread around pos by half of size horizontally and a quarter
		// of size vertically, with speed also equal to size.
		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.4f;
		e.particleLifespanVariance = 0.35f;
		e.duration = 0.01f;
		e.maxParticles = 5;
		e.angle = 90f;
		e.angleVariance = 90f;
		e.gravity.x = 0f;
		e.gravity.y = 0f;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0.5f;
		e.sourcePositionVariance.y = size * 0.25f;
		e.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		e.speed = size;
		e.speedVariance = size * 0.25f;
		e.startParticleSize = 0.45f;
		e.startParticleSizeVariance = 0.25f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		e.finishColor.a = 0f;
		e.finishColor.b = 1f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;
		// fadeParticlesIn is false only in this preset; every other preset sets it true.
		e.fadeParticlesIn = false;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;
		float lifespanRate = e.maxParticles / e.particleLifespan;
		float durationRate = e.maxParticles / e.duration;
		e.emissionRate = UnityEngine.Mathf.Max(lifespanRate, durationRate);
		e.emitCounter = 0f;
		e.elapsedTime = 0f;
		e.particleCount = 0;
	}

	public static void InitEmitter_Walk_Dust(ParticleEmitter e, UnityEngine.Vector2 pos, float size)
	{
		if (e == null)
		{
			return;
		}
		// Same shape as the landing dust but with a single, longer-lived particle of 0.7 ± 0.5
		// seconds; 1 / 0.01 gives 100 per second.
		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.5f;
		e.duration = 0.01f;
		e.maxParticles = 1;
		e.angle = 90f;
		e.angleVariance = 90f;
		e.gravity.x = 0f;
		e.gravity.y = 0f;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0.5f;
		e.sourcePositionVariance.y = size * 0.25f;
		e.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		e.speed = size;
		e.speedVariance = size * 0.25f;
		e.startParticleSize = 0.5f;
		e.startParticleSizeVariance = 0.4f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		e.finishColor.a = 0f;
		e.finishColor.b = 1f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;
		float lifespanRate = e.maxParticles / e.particleLifespan;
		float durationRate = e.maxParticles / e.duration;
		e.emissionRate = UnityEngine.Mathf.Max(lifespanRate, durationRate);
		e.emitCounter = 0f;
		e.elapsedTime = 0f;
		e.particleCount = 0;
	}

	public static void InitEmitter_Medal_Sparkle(ParticleEmitter e, UnityEngine.Vector2 pos, float size, int maxNrOfParticles)
	{
		if (e == null)
		{
			return;
		}
		e.emitterType = ParticleTypes.Linear;
		e.particleLifespan = 0.6f;
		e.particleLifespanVariance = 0.2f;
		// The caller chooses the particle count, and the negative duration sets this preset apart
		// from the single-burst presets.
		e.duration = -1f;
		e.maxParticles = maxNrOfParticles;
		e.angle = 360f;
		e.angleVariance = 360f;
		e.gravity.x = 0f;
		e.gravity.y = 0f;
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		// Here size sets the spawn spread, 0.6 of size on each axis around pos, and particles do
		// not travel since speed is 0.
		e.sourcePositionVariance.x = size * 0.6f;
		e.sourcePositionVariance.y = size * 0.6f;
		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0f;
		e.speedVariance = 0f;
		e.startParticleSize = 1f;
		e.startParticleSizeVariance = 0f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		e.finishColor.a = 0f;
		e.finishColor.b = 1f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 5000f;
		e.rotatePerSecondVariance = 1000f;
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;
		float lifespanRate = e.maxParticles / e.particleLifespan;
		// With duration -1 this rate is negative, so Max picks lifespanRate. For 12 particles that
		// is 12 / 0.6 = 20 per second, and a maxNrOfParticles of 0 gives a rate of 0.
		float durationRate = e.maxParticles / e.duration;
		e.emissionRate = UnityEngine.Mathf.Max(lifespanRate, durationRate);
		e.emitCounter = 0f;
		e.elapsedTime = 0f;
		e.particleCount = 0;
	}
}
