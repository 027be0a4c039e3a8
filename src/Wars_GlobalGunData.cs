using UnityEngine;

/// <summary>
/// Editor-set data of one gun model, shared by every ship that mounts it.
/// </summary>
public class Wars_GlobalGunData : MonoBehaviour {
	public enum GunType { MT, TD, HA, MG }
	[System.Serializable]
	public class BulletData
	{ public float droppingForce; } // share of gravity the shell falls by
	public GunType gunType;
	public int gunID;
	public float maxReload, shootForce, bFlyTime, rotateSpeed, maxShootAngle, recoilForce;
	public Vector2 spread;
	public BulletData[] bulletData;
}
