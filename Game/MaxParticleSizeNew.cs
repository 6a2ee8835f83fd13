/*
 * Each frame clamps every live particle's size to maxSize, then writes the edited particle array
 * back to the emitter so the new sizes apply.
 */
using System;
using UnityEngine;

[Serializable]
public class MaxParticleSizeNew : MonoBehaviour {
	public float maxSize;
	public MaxParticleSizeNew() {
		maxSize = 20;
	}
	public virtual void Update() {
		Particle[] particles = particleEmitter.particles;
		int i = 0;
		for (; i < particleEmitter.particleCount; i++) if (!(particles[i].size <= maxSize)) particles[i].size = maxSize;
		particleEmitter.particles = particles;
	}
}
