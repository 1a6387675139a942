/*
 * Data holder for one particle trail element: its vertices, timing, type, alive and attached
 * flags, tails, lifetime, and nested child groups. A new instance is alive, with an empty tail
 * list and a completion check that returns true.
 */
using System;
using System.Collections.Generic;
using ZalraLix;

/// <summary>
/// A class for holding a particle vertex array and other stuff for particle trails.
/// </summary>
sealed class ParticleData
{
	public ParticleVertex[] Vertices;
	public bool IsEnabled;
	private TimedValue timing;
	private ParticleTypeEnum particleType;
	private bool alive;
	private bool attached;
	private List<NewTail> tails;
	private float lifetime;

	/// <summary>
	/// Chains to the other constructor, then sets Vertices, which is otherwise left null.
	/// </summary>
	public ParticleData(ParticleVertex[] _vertices, ParticleTypeEnum _particleType, bool _attached, TimedValue _timing) : this(_particleType, _attached, _timing)
	{
		this.Vertices = _vertices;
	}

	/// <summary>
	/// Field initializers run before either constructor body, so children, canRender and isComplete
	/// are always set.
	/// </summary>
	public List<List<ParticleData>> children = new List<List<ParticleData>>();
	public bool canRender = true;
	/// <summary>
	/// Until replaced, completion is reported as true.
	/// </summary>
	public Func<bool> isComplete = new Func<bool>(AlwaysTrue);

	public ParticleData(ParticleTypeEnum _particleType, bool _attached, TimedValue _timing)
	{
		this.SetTiming(_timing);
		this.SetParticleType(_particleType);
		this.SetAlive(true);
		this.SetTails(new List<NewTail>());
		this.SetAttached(_attached);
	}

	public TimedValue GetTiming()
	{
		return this.timing;
	}
	public void SetTiming(TimedValue value)
	{
		this.timing = value;
	}

	public ParticleTypeEnum GetParticleType()
	{
		return this.particleType;
	}
	private void SetParticleType(ParticleTypeEnum value)
	{
		this.particleType = value;
	}

	public bool IsAlive()
	{
		return this.alive;
	}
	public void SetAlive(bool value)
	{
		this.alive = value;
	}

	public bool IsAttached()
	{
		return this.attached;
	}
	public void SetAttached(bool value)
	{
		this.attached = value;
	}

	private static bool AlwaysTrue()
	{
		return true;
	}

	public List<NewTail> GetTails()
	{
		return this.tails;
	}
	public void SetTails(List<NewTail> value)
	{
		this.tails = value;
	}

	public float GetLifetime()
	{
		return this.lifetime;
	}
	public void SetLifetime(float value)
	{
		this.lifetime = value;
	}
}
