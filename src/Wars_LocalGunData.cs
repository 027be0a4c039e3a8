using UnityEngine;

/// <summary>
/// One mounted gun's parts, ammunition and shell pool.
/// </summary>
public class Wars_LocalGunData : MonoBehaviour {
	[System.Serializable]
	public class GunData
	{
		public Transform[] gunBarrel, gunRecoiler, firePosition, bulletObject;
		public ParticleSystem[] gunFire;
		public AudioSource[] fireSound;
	}
	public GunData data;
	public Wars_GlobalGunData gunData;
	public Transform mother;		// where spent muzzle effects go back
	public float reloadTime;
	public int[] bullets;			// ammo left in each ammo set
	public int[] bulletType;		// bulletData used by each ammo set
	public Wars_BulletsControl[] bulletPool;
	
	/// <summary>
	/// A shell of the pool that is not flying, or null when all are.
	/// </summary>
	public Wars_BulletsControl RequestBullet()
	{
		for(int i = 0; i < bulletPool.Length; i++)
		{
			if(!bulletPool[i].gameObject.activeSelf)
			{ return bulletPool[i]; }
		}
		return null;
	}
}
