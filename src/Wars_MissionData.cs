using UnityEngine;

/// <summary>
/// Editor-set data for single-player missions by nation, their stages, multiplayer matches and
/// stage weather conditions.
/// </summary>
public class Wars_MissionData : MonoBehaviour {
	
	//.....................................
	[System.Serializable]
	public class NATIONMISSION
	{ public string name; public MISSIONDATA[] missions; } // missions in same nation
	public NATIONMISSION[] nationMission;
	
	[System.Serializable]
	public class MISSIONDATA // each mission
	{ public string name; public int[] nationAllow; public int missionName, discription, maxTonAllow, missionTime; public string mapTexturePath;
	/// <summary>
	/// Stages form a graph through nextStage indices rather than a plain sequence.
	/// </summary>
	public MISSIONSTAGE[] stages;} // stages in same mission
	
	//.....................................
	[System.Serializable]
	public class MATCHDATA // each match
	{ public string name; public int[] bgmUse, attBGM, condition, battleArea, origin; public Transform[] spwanPosA, spwanPosB;
	public int mapUse;}
	
	//.....................................
	[System.Serializable]
	public class MISSIONSTAGE // each stage
	{ [HideInInspector] public string name; // stage name
	public int 	mapUse, 					// map scene to use
				bgmUse,					// what bgm to use in this stage
				attBGM;					// if attack, what bgm to use
	public int[] battleArea,			// stage battle area (x, z)
				origin,				// origin position of ship
				condition,			// condition of this stage (weather area color)
				nextStage;			// where is the next stage [0] is for WIN,  [1] is for DEFEAT
	
	public MISSIONSHIP[] friendly, enemy;		// different team info array
	public MISSIONSHIP helper;		// specified mission ship use other team
	
	public Transform[] spwanPos;	// stage spwan position
	public int enemyPos; // how may enemy used same spwan pos
	
	public bool sunkAll = false;			// is need to diestory all enemy	
	public int requireSunk = 0,		// number of ship need to sunk to complete
				 requireHP = 0,			// number of HP to survive, 0 => unlimited
				 requireTime = 0,		// time need to complete this mission, 0 => unlimited
				 rate = 0;				// mission rate need before open this mission
	}
	
	//.....................................
	[System.Serializable]
	public class MISSIONSHIP
	{
		// settings set in editor to generate ships
		public int[]	shipClass;			// each class and total count in editor is random by it split, 
												// {100, 101, 102, 106} => SunriseClass, AtagoClass, MyokoClass, ColoradoClass
		public bool useDefault = false;		// for all weapon basic mount as this
		public int[] 	guns,
						spwanPosUse;		// what gun to use by default and total count in editor is random by it split
		public float	rate;					// condition need to use this
	
		// settings set in params when instantiate
		public int aiLevel;					// ai level 0(no AI), 1(easy), 2(hard), 3(pro)
		public int aiName;					// name of this ii, ex. default 275(BOSS)
		public int aiShipName;
	}
	
	//.....................................
	[System.Serializable]
	public class STAGECONDITIONS 	// condition about weather and area color and effect in each stage
	{ 
		public int	nearFog, farFog;	// weather log setting
		public Color	fogColor;		// weather fog color
		public Color areaColor;			// area fog color
		public Color sprayColor;			// water spray color
		public string seaLight;
		public string skyBoxUse;
		public float ambientIntensity;
		public Color uwFlog;				// under water weather fog color
		public Color uwColor; // under water area fog color
		public int	uwNearFog, uwFarFog;	// under water fog setting
		public float uwAmbientIntensity;
	}
	public STAGECONDITIONS[] conditions;
	
	//.....................................
	public string[] mapObjects;			// map objects like excavator and dock
	
	//---------------------------------------------------------------------
	public MATCHDATA[] multiPlayMatch;
	
	/// <summary>
	/// Enforces two-element x,z battle areas and origins on every stage and match, and renames
	/// stages by position.
	/// </summary>
	void OnValidate()
	{
		for(int i = 0; i < nationMission.Length; i++)
		{
			for(int j = 0; j < nationMission[i].missions.Length; j++)
			{
				for(int k = 0; k < nationMission[i].missions[j].stages.Length; k++)
				{
					// check battle area 
					if(nationMission[i].missions[j].stages[k].battleArea.Length != 2)
					{ 
						nationMission[i].missions[j].stages[k].battleArea = new int[2];
						nationMission[i].missions[j].stages[k].battleArea[0] = 2000;
						nationMission[i].missions[j].stages[k].battleArea[1] = 2000;
					}
					if(nationMission[i].missions[j].stages[k].origin == null || 
					   nationMission[i].missions[j].stages[k].origin.Length != 2)
					{ 
						nationMission[i].missions[j].stages[k].origin = new int[2];
						nationMission[i].missions[j].stages[k].origin[0] = 0;
						nationMission[i].missions[j].stages[k].origin[1] = 0;
					}
					
					// Stage names are overwritten from position, so reordering stages renames
					// them; the name is hidden in the inspector for this reason.
					nationMission[i].missions[j].stages[k].name = "Stage " + (k + 1).ToString();
				}
			}
		}
		
		//---------------------------------------------------------------------
		for(int i = 0; i < multiPlayMatch.Length; i++)
		{
			// check origin 
			if(multiPlayMatch[i].origin == null || multiPlayMatch[i].origin.Length != 2)
			{ 
				multiPlayMatch[i].origin = new int[2];
				multiPlayMatch[i].origin[0] = 0;
				multiPlayMatch[i].origin[1] = 0;
			}
			// check battle area 
			if(multiPlayMatch[i].battleArea.Length != 2)
			{ 
				multiPlayMatch[i].battleArea = new int[2];
				multiPlayMatch[i].battleArea[0] = 750;
				multiPlayMatch[i].battleArea[1] = 750;
			}
		}
	}
}
