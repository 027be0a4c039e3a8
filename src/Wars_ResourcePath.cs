/*
 * Holds resource path tables and a per-level value table, tonew, which the editor can regenerate
 * on validate; the getters load an asset by path index and return null when the index is past the
 * array.
 */
using UnityEngine;

public class Wars_ResourcePath : MonoBehaviour {
	
	public string[] shipData;
	public string[] gunData;
	public string[] bulletData;
	public string[] sprayData;
	public string[] hitMetalData;
	public string[] hitGroundData;
	public string[] gunFire;
	public string[] soundEffect;
	public string[] shipSteam;
	public string[] bgmPath;
	public int[] tonew;
	public int[] fleetLevel;
	
	public bool useAuto, newEXP,report;
	public int startLevel, endLevel, startExp;
	public float newPercent;
	public float increasePercent;
	
	//................
	void OnValidate() // set ton new 
	{
		if(tonew == null)
		{ return; }
			
		if(tonew.Length > 3)
		{
			int exp = startExp;
			// Caps the last level to the array, so endLevel 10 with 8 entries gives end 8.
			int end = endLevel + 1 <= tonew.Length ? endLevel + 1 : tonew.Length;
			
			int reportSum = 0;
						
			for(int i = startLevel; i < end; i++)
			{ 
				if(useAuto)
				{
					if(newEXP)
					{
						tonew[i] = 0;
						tonew[i] += exp;
						// Grows geometrically: startExp 100 with newPercent 1.5 fills 100, 150,
						// 225.
						exp = (int)(exp * newPercent);
					}
					else
					{
						// Scales the stored value instead, so 200 with increasePercent 10 becomes
						// 220.
						tonew[i] = (int)(tonew[i] * ( 1 + increasePercent / 100));
					}
				}
				
				
				
				if(report) { reportSum += tonew[i]; }
			}
			
			if(report) { Debug.Log(reportSum); }
		}
	}
	
	public Wars_ObjectData GetShipData(int pos)
	{
		if(shipData.Length > pos)
		{ return Resources.Load<Wars_ObjectData>(shipData[pos]); }
		else
		{ return null; }
	}
	
	public Wars_GlobalGunData GetGunData(int pos)
	{
		if(gunData.Length > pos)
		{ return Resources.Load<Wars_GlobalGunData>(gunData[pos]); }
		else
		{ return null; }
	}

}
