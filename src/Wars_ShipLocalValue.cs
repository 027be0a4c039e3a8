using UnityEngine;

/// <summary>
/// The state of one ship in battle, shared by its parts and guns.
/// </summary>
public class Wars_ShipLocalValue : MonoBehaviour {
	public Transform periscope;
	public Transform[] cwPropellers, acPropellers, rudders, hydroplane, gunPos;
	public ParticleSystem[] surfacePartS, bowWaveS;
	public ParticleEmitter[] surfacePartE;
	public bool[] gunAssinged;
	public Material useMat;
	public Wars_ObjectData shipData;
	public bool sunk, diving, isPlayer;
	public int ammoSetUsing;
	public int audioPlayed;		// fire sounds played this frame
	public int roomPos;
	public float faceAngle, focusAngle;
	public float shootAngle;	// 0 to 1 of the guns' maxShootAngle
	
	void LateUpdate()
	{
		audioPlayed = 0;
	}
}
