/*
 * Holds ship part references, a material and gun data, and copies them onto a target's
 * Wars_ShipLocalValue or Wars_LocalGunData component. Each of the three apply methods copies its
 * share and then destroys this component, so an instance serves one apply call. ApplyDataToObject
 * and ApplyGunData first reparent this object under the target at zero local position and
 * rotation.
 */
using UnityEngine;
#region Wars_ApplyData
public class Wars_ApplyData : MonoBehaviour {
	public Transform[] gunPos;
	public Material useMat;
	public Wars_LocalGunData.GunData[] gundata;
	public Transform[] rudders;
	public Transform[] cwPropellers;
	public Transform[] acPropellers;
	public  Transform[] hydroplane;
	public  Transform periscope;
 //ship effect
	public  Transform[]	shipSteam;
	public  ParticleSystem[] surfacePartS;
	public  ParticleEmitter[] surfacePartE;
	public  ParticleSystem[] bowWaveS;
	/// <summary>
	/// Trims gundata to its first entry, the only one ApplyGunData reads. For example, three
	/// entries become one that holds the old first entry.
	/// </summary>
	void OnValidate()
	{
		if(gundata == null || gundata.Length <=1)
			return;
		Wars_LocalGunData.GunData gunprofileset = gundata[0];
		gundata = new Wars_LocalGunData.GunData[1];
		gundata[0] = gunprofileset;	
	}
	public void ApplyObjects(Transform target)
	{
		Wars_ShipLocalValue local = target.GetComponent<Wars_ShipLocalValue>();
		local.periscope = periscope;
		local.cwPropellers = cwPropellers;
		local.acPropellers = acPropellers;
		local.surfacePartS = surfacePartS;
		local.surfacePartE = surfacePartE;
		local.bowWaveS = bowWaveS;
		local.rudders = rudders;
		local.hydroplane = hydroplane;
		Destroy(this);
	}
	public void ApplyDataToObject(Transform target)
	{
		transform.parent = target;
		transform.localPosition = transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
		// The assignment flags are replaced with a fresh all-false array only when the count
		// differs from gunPos, so flags that still match are kept.
		if(target.GetComponent<Wars_ShipLocalValue>().gunAssinged.Length != gunPos.Length)
			target.GetComponent<Wars_ShipLocalValue>().gunAssinged = new bool[gunPos.Length];
		target.GetComponent<Wars_ShipLocalValue>().gunPos = gunPos;
		
		target.GetComponent<Wars_ShipLocalValue>().useMat = useMat;
		
		Destroy(this);
	}
	public void ApplyGunData(Transform target)
	{

		transform.parent = target;
		transform.localPosition = transform.localEulerAngles = Vector3.zero;
		// gundata must hold at least one element here, or indexing 0 fails.
		target.GetComponent<Wars_LocalGunData>().data = gundata[0];
		Destroy(this);
	}
}
#endregion
