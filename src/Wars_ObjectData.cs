/*
 * Stores the catalogue data for one object: its names, resource paths, camouflage options, prices,
 * stats and gun mount slots, with per-type values in nested serializable classes. OnValidate keeps
 * the editor data consistent. It keeps the four camo arrays parallel to camoPath and fixes each
 * gun slot to six type flags with a position-based name. It also keeps a single ShipValues entry
 * with clamped values and gives SS hulls exactly one SubmarineValues entry.
 */
using UnityEngine;

public class Wars_ObjectData : MonoBehaviour {
	public string objectName;
	public int objectNum;
	public bool premium;
	public string objectIcon;
	public string hitboxPath;
	public string transPath;
	public string objectPath;
	public string[] camoPath;
	public string[] camoName;
	public bool[] camoSilver;
	public int[] camoPrice;
	public int[] camoREXP;
	public int maxHp;
	public float maxSpeed;
	public float minSpeed;

	public int battleRating;
	public int requiredLevel;
	public int requiredREXP;


	public ShipValues[] shipData;
	public SubmarineValues[] subData;
	public PlaneValues[] planeData;
	
	public GunPos[] gunSets;
	
	void OnValidate()
	{
		// A null camoPath resets all five camo arrays to empty, so the length check below compares
		// against zero.
		if(camoPath == null)
		{
			camoPath = new string[0];
			camoName = new string[0];
			camoSilver = new bool[0];
			camoPrice = new int[0];   
			camoREXP = new int[0];
		}
			
		if(camoPath != null)
		{
			// If any parallel array is missing or differs in length from camoPath, all four are
			// rebuilt to that length and existing entries are copied by index. For example, with 3
			// paths and 2 names, the third name is null and its price is 0.
			if(camoName == null || camoSilver == null || camoPrice == null || camoREXP == null || 
			camoName.Length != camoPath.Length || camoSilver.Length != camoPath.Length || 
			camoPrice.Length != camoPath.Length || camoREXP.Length != camoPath.Length )
			{
				string[] oldcamoName = camoName;
				bool[] oldcamoSilver = camoSilver;
				int[] oldcamoPrice = camoPrice;
				int[] oldcamoREXP = camoREXP;
			
				camoName = new string[camoPath.Length];
				camoSilver = new bool[camoPath.Length];
				camoPrice = new int[camoPath.Length];
				camoREXP = new int[camoPath.Length];
				for(int i =0; i < camoPath.Length ; i++)
				{
					if(oldcamoName != null && i < oldcamoName.Length)
						camoName[i] = oldcamoName[i];
					if(oldcamoSilver != null && i < oldcamoSilver.Length)
						camoSilver[i] = oldcamoSilver[i];
					if(oldcamoPrice != null && i < oldcamoPrice.Length)
						camoPrice[i] = oldcamoPrice[i];
					if(oldcamoREXP != null && i < oldcamoREXP.Length)
						camoREXP[i] = oldcamoREXP[i];
				}
			}

		}
		for(int i = 0 ; i < gunSets.Length ; i++)
		{
			// availableType is resized to exactly six flags, keeping up to the first six. A
			// four-entry array gains two false flags.
			if(gunSets[i] != null && gunSets[i].availableType.Length != 6)
			{
				bool[] oldType = gunSets[i].availableType ;
				gunSets[i].availableType = new bool[6];
				for(int a =0 ; a < oldType.Length && a < 6 ; a++)
					gunSets[i].availableType[a] = oldType[a];
			}
			// Slot names come from the index and the mainGun flag, so they follow reordering in
			// the inspector.
			if(gunSets[i].mainGun)
 				gunSets[i].name = "mainGun_"+i;
			else
				gunSets[i].name = "SubGun_"+i;
		}
		if(shipData.Length > 0)
		{
			// Two or more ShipValues entries collapse to one new entry named objectName. All old
			// values are dropped, the first entry's included.
			if(shipData.Length > 1){
				shipData = new ShipValues[1];
				shipData[0] = new ShipValues(objectName);}
			else
				shipData[0].name = objectName;	
			
			// for ship uses
			if(requiredLevel == 0)
				requiredLevel = shipData[0].requiredLevel;
			// After these steps both displacements are at least 0 and minDisplace is no more than
			// maxDisplace. For example, min 500 and max 300 end as min 300.
			if(shipData[0].maxDisplace < 0)
				shipData[0].maxDisplace = 0;
			if(shipData[0].minDisplace < 0)
				shipData[0].minDisplace = 0;	
			if(shipData[0].minDisplace > shipData[0].maxDisplace)
				shipData[0].minDisplace =shipData[0].maxDisplace;
			if(shipData[0].maxDisplace < shipData[0].minDisplace)
				shipData[0].maxDisplace =shipData[0].minDisplace;
			
			if(shipData[0].armorWeightDeck < 0)
				shipData[0].armorWeightDeck =0;
			if(shipData[0].armorWeightBelt < 0)
				shipData[0].armorWeightBelt =0;
			
			if(shipData[0].armorCostDeck < 0)
				shipData[0].armorCostDeck =0;
			if(shipData[0].armorCostBelt < 0)
				shipData[0].armorCostBelt =0;
			
			if(shipData[0].upgradeTime < 0)
				shipData[0].upgradeTime =0;
			if(shipData[0].repairTime < 0)
				shipData[0].repairTime =0;
			
			
			
			if(shipData[0].armorSellDeck < 0)
				shipData[0].armorSellDeck =0;
			if(shipData[0].armorSellBelt < 0)
				shipData[0].armorSellBelt =0;
			
			// Sell prices are capped at costs only after both are made non-negative, so a sale
			// never returns more than the purchase. A belt sell of 150 against a cost of 100
			// becomes 100.
			if(shipData[0].armorSellBelt >shipData[0].armorCostBelt)
				shipData[0].armorSellBelt =shipData[0].armorCostBelt;
			
			if(shipData[0].armorSellDeck >shipData[0].armorCostDeck)
				shipData[0].armorSellDeck =shipData[0].armorCostDeck;
			
			if(shipData[0].cost < 0)
				shipData[0].cost = 0;
			if(shipData[0].sell < 0)
				shipData[0].sell = 0;
			if(shipData[0].sell > shipData[0].cost)
				shipData[0].sell = shipData[0].cost;
			
			// requiredLevel outside 1..999 is reset to 1, and nation outside 0..7 is reset to 0.
			if(shipData[0].requiredLevel < 1 || shipData[0].requiredLevel > 999)
				shipData[0].requiredLevel = 1;
			if(shipData[0].nation < 0 || shipData[0].nation > 7)
				shipData[0].nation = 0;
			
			// The min camera distance is clamped to zero before the max is raised to it, so min
			// never ends above max.
			if(shipData[0].camMinDis < 0)
				shipData[0].camMinDis =0;
			if(shipData[0].camMaxDis < shipData[0].camMinDis)
				shipData[0].camMaxDis =shipData[0].camMinDis;
			
			if(shipData[0].centerHeightMenu < 0)
				shipData[0].centerHeightMenu = 0;
			if(shipData[0].camHeightMenu < 0)
				shipData[0].camHeightMenu = 0;
			// Default armor arrays are forced to length 3. Any other length is replaced by zeros,
			// not resized.
			if(shipData[0].defaultArmorDeck.Length != 3)
				shipData[0].defaultArmorDeck = new int[3];
			if(shipData[0].defaultArmorBelt.Length != 3)
				shipData[0].defaultArmorBelt = new int[3];
			// defaultGunMounted tracks the gunSets count: existing entries are kept by index and
			// new slots get -1. Old [3,5] with four gun sets becomes [3,5,-1,-1].
			if(shipData[0].defaultGunMounted.Length != gunSets.Length)
			{
				int[] oldDefault = shipData[0].defaultGunMounted;
				shipData[0].defaultGunMounted = new int[gunSets.Length];
				for(int i = 0 ; i < gunSets.Length ; i++)
				{
					if(i < oldDefault.Length)
						shipData[0].defaultGunMounted[i]= oldDefault[i];
					else
						shipData[0].defaultGunMounted[i]= -1;
				}
			}
		}
		// For SS hulls, an empty or multi-entry subData is replaced by one fresh entry named
		// objectName. Other hull types leave subData unchanged.
		if(shipData != null && shipData.Length >0)
			if(shipData[0].type == ShipValues.HULLClASSIFICATION.SS)
			{
				if(subData == null || subData.Length == 0)
				{
					subData = new SubmarineValues[1];
					subData[0] = new SubmarineValues();
					subData[0].name = objectName;
				}
				if(subData.Length > 1)
				{
					subData = new SubmarineValues[1];
					subData[0] = new SubmarineValues();
					subData[0].name = objectName;
				}
			}
		
	}
	
	[System.Serializable]
	public class ShipValues
	{
		[HideInInspector]public string name;
		/// <summary>
		/// Members start at 1, so a zero value matches none of them. The field below starts at DD.
		/// </summary>
		public enum HULLClASSIFICATION{DD = 1, CL = 2, CA = 3, BC = 4, BB = 5, SS = 6, CG = 7}
		public HULLClASSIFICATION type = HULLClASSIFICATION.DD;
		//ship value
		public float maxturnAngle;
		public float turnLag;
		public float acce;
		public float dece;
		public float resis;
		public int[] steamUse;
		public float centerHeight;
		public float camHeight;
		public float centerHeightMenu;
		public float camHeightMenu;
		/// <summary>
		/// OnValidate keeps camMinDis at 0 or above and camMaxDis no lower than camMinDis.
		/// </summary>
		public float camMinDis;			
		public float camMaxDis;	
		public int upgradeTime;
		public int repairTime;
		
		
		
		
		//market
		public int nation;
		public int requiredLevel = 1;		
		public int cost;
		public int sell;
		public int[] requiredShip;
		public int[] upgradeShip;
		public float fullLoadSpeed;
		public float fullLoadAcc;
		public float fullLoadTurn;
		
		//buildUp
		public int minDisplace;
		public int maxDisplace;
		
		public int armorWeightDeck;		
		public int armorWeightBelt;	
		public int armorCostDeck;
		public int armorCostBelt;
		public int armorSellDeck;		
		public int armorSellBelt;
		public int[] defaultArmorDeck;
		public int[] defaultArmorBelt;
		public int[] defaultGunMounted;
		

		
		
		
		public ShipValues(){}
		/// <summary>
		/// Used when OnValidate collapses entries. Apart from the name, fields keep their defaults,
		/// including requiredLevel 1 from its initializer.
		/// </summary>
		public ShipValues(string nameIn){
			name = nameIn;
			maxturnAngle = 0;
			turnLag = 0;
		}
		
	}	
	[System.Serializable]
	public class SubmarineValues
	{
		[HideInInspector]public string name;
		public float diveSpeed;
		public float initDepth;
		public float diveDepth;
		public float periscopeDepth;
		public float maxDepth;
		public float uwMaxSpeed;
		public float diveDuration;
		public float torpDepth;
		public float uwCamHeight;
		
		
		public SubmarineValues(){}
	}
	[System.Serializable]
	public class GunPos
	{
		[HideInInspector]public string name;
		public int space;
		public float maxRotY;
		public float defaultAngle;
		public float igRot;
		public float igAngle;
		public bool  mainGun;
		public bool hasEar;
		/// <summary>
		/// OnValidate keeps this array at six entries.
		/// </summary>
		public bool[]  availableType;
		public GunPos(){}
	}
	[System.Serializable]
	public class PlaneValues
	{
		[HideInInspector]public string name;
		public float engineStatTime ;
		public float minRPM ;
		public float maxRPM ;
		public float maxDrag ;
		public float minDrag;
		public float dirDrag;
		public float takeOffSpeed;	
		public float liftPower ;
		public float enginePowerChange;
	}
	[HideInInspector]public bool netPlayer;
	

}
