using UnityEngine;

/// <summary>
/// A splash or hit effect that is moved to where it happens and played.
/// </summary>
public class Wars_HitParticles : MonoBehaviour {
	public ParticleSystem particle;
	
	public void EmitParticlesWithPos(Vector3 pos)
	{
		particle.transform.position = pos;
		particle.Play();
	}
}
