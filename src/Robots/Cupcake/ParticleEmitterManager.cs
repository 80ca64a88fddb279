/*
 * Indexes child particle systems by ParticleType and version at Awake and emits bursts from them
 * on request. EmitParticles finds a system by type and version, moves it to the given world
 * position, sets the start colour, and emits the requested count.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Robots.Cupcake
{	
	public class ParticleEmitterManager : MonoBehaviour 
	{
		[System.NonSerialized]
		Dictionary<ParticleType, List<ParticleSystem>> 
									m_ParticleSystems	= new Dictionary<ParticleType, List<ParticleSystem>> ();

		Dictionary<ParticleType, List<ParticleSystem>> ParticleSystems
		{
			get { return m_ParticleSystems; }

			set { m_ParticleSystems = value; }
		}

		void Awake ()
		{
			// Inactive children are not included, so their systems are never indexed.
			Find_ParticleEmitterType[] particleEmitters = GetComponentsInChildren<Find_ParticleEmitterType> ();

			foreach (var emitter in particleEmitters)
			{
				if (!ParticleSystems.ContainsKey (emitter.Type))
				{
					ParticleSystems.Add (emitter.Type, new List <ParticleSystem> ());

				}

				// The duplicate check compares ParticleSystem instances, not versions. Two
				// different systems tagged with the same version are both inserted, and the later
				// one pushes the earlier up one index. Insert also requires Version to be at most
				// the current count: versions arriving as 0, 1 work, but 1 first, or 0 then 2,
				// throws ArgumentOutOfRangeException.
				if (!ParticleSystems [emitter.Type].Contains (emitter.ParticleSystem))
				{
					ParticleSystems [emitter.Type].Insert (emitter.Version, emitter.ParticleSystem);

				}
				else
				{
					Debug.LogError (string.Format ("ParticleEmitterManager :: Found more than 1 ParticleType ({0}) with the same Version Number.", emitter.Type));
				}
			}
		}

		public void EmitParticles (ParticleType particleType, Vector3 atPosition, int amount, Color color, int version = 0)
		{
			// An unknown type throws KeyNotFoundException and an out-of-range version throws
			// ArgumentOutOfRangeException, both before the null check. The error below is
			// therefore logged only for a stored entry that is null or destroyed.
			ParticleSystem particleSystem = ParticleSystems [particleType] [version];

			if (particleSystem != null)
			{
				if (particleSystem != null)
				{
					particleSystem.transform.position = atPosition;
                    particleSystem.startLifetime = particleSystem.startLifetime;

					// Set the particle color to the current cupcake color
					particleSystem.startColor = color;

					// Emit the particles
					particleSystem.Emit (amount);
				}
			}
			else
			{
				Debug.LogError ("ParticleEmitterManager :: Trying to Emit Particles with a invalid Particle Type or version of Particle Type");
			}
		}
	}
}
