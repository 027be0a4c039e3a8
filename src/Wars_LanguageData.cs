using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Scene singleton holding shared texts, player, squad and fleet data, bindings and settings; kept
/// alive across scene loads by Awake.
/// </summary>
public class Wars_LanguageData : MonoBehaviour {
	public string language = "EN"; // "CN"; "JP";
	//..................................................
	public string[]	sentence;			// Default is ""
	//---------------------------------
	public string[]	shipName;			// Default is "Kongo Class"
	public string[] officers;			// Default is "\n  Id : {0} \n  Name : {1} \n  Server : {2} \n 
	public string[] npcName;
	public string[] npcShip; 
	public string playerName;
	public int conUse = 0;
	public int playerProgress = 0;
	public int	number = 0,			// Temp number info
				task = 0,			// Task Id
				room = 0,			// Match Room Id
				group = 0,			// Group Id
				nation = 0,			// Nation Id
				mission = 0,		// Mission Id
				match = 0,			// Match Id
				condition = 0,		// Condition Id
				startTime = 0; 		// for starting time
	public bool multi = false, 			// multiplayer(true) or single player(false)
				needTutorial = false,	// for tutorial indicator
				needUpgrade = false,   	// for upgrade indicator
				showNews = false;		// for news indicator
	//..................................................
	[Serializable]
	public class SQUAD
	{
		public int sqNum;
		public string sqName;
		public int sqID;
		public int battleRating;
		public int playerPos = -1;
		public int[] playerShipSQ;
		public string[] playerNameSQ;
		public bool[] playerReady;
	}
	public SQUAD	squad;
	//..................................................
	[Serializable]
	public class FLEET			// Default is NULL
	{
		public FLEET()
		{
			fName = string.Empty;
			fTag = string.Empty;
			player = new FLEETMEMBER();
			player.pName = string.Empty;
			playerFound = false;
		}
		public int fID;     // (REQUIRE!) for mark fleet, read from server
		public int fNumber; // (REQUIRE!) read from server, able to change by player in future
		public string fName; // (REQUIRE!) default read from server, able to change by player
		public string fTag;	// (REQUIRE!) short fleet tag. read from server, able to change by player
		public int fState;	// for set fleet allow player inside or not
		public int fCreationDate;	// for recrod fleet creation date, read from server
		public int	fLevel;	// for set player can create or not
		public int	fExp; // sum of player total EXP
		public bool fPublic; // for set player can search or not
		public bool playerFound; // for check player info already write in or not
		public FLEETMEMBER player;
	}
	public FLEET fleet;
	//..................................................
	[Serializable]
	public class FLEETMEMBER			// Default is NULL
	{
		public int pID;
		public int pNum;
		public string pName;
		public int pLoginTime;
		public int pRole;
		public bool online;
	}
	public int shipListStart = 0;
	public List<FLEETMEMBER> fleetMemberList = new List<FLEETMEMBER>(50);
	//..................................................
	public int shipToTest = 0;		// for showing spec, automatically set to main player ship id
	public bool testSub = false;		// for check sub/main weapon details
	//..................................................
	public bool disConnection = false;
	//..................................................
	public string[] loadScreen;			// load screen to show
	public GUIText[] loadingText;			// loading text and precentage
	[HideInInspector] public GUITexture	guiTexture; 	// load screen pic
	public static bool setLoadText = false;
	//..................................................
	
	public DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	public Wars_MenuFunction.PLAYERDATABUFFER playerData;
	public string acesseToken = string.Empty;
	//..................................................
	//default setting	
	public int steerControl = 1;
	public bool autoCenter = true, autoFire = true, reliable = true;
	public float gunSen = 5f, camSen = 5f;
	[Serializable]
	public class KeyboardControl
	{
		public KeyCode 	forward 		= KeyCode.W;
		public KeyCode 	backward		= KeyCode.S;
		public KeyCode	leftTurn		= KeyCode.A;
		public KeyCode 	rightTurn		= KeyCode.D;
		public KeyCode 	rise			= KeyCode.R;
		public KeyCode 	dive			= KeyCode.F;
		public KeyCode 	focusIn			= KeyCode.E;
		public KeyCode 	focusOut		= KeyCode.Q;
		
		public KeyCode 	toggleShootMode = KeyCode.T;
		public KeyCode 	toggleShell 	= KeyCode.G;
		public KeyCode 	precision		= KeyCode.LeftShift;		// Shift
		public KeyCode 	fire			= KeyCode.Space;            // Space 
		public KeyCode 	lockMouse		= KeyCode.LeftAlt; 	// Alt	
		public KeyCode 	lockTarget      = KeyCode.Mouse0;      // left mouse button	
		
		public KeyCode	mainWeapon 		= KeyCode.Alpha1;		// 1
		public KeyCode	subWeapon 		= KeyCode.Alpha2;		// 2
		public KeyCode	specialWeapon	= KeyCode.Alpha3;		// 3
		public KeyCode	aaWeapon 		= KeyCode.Alpha4;		// 4
        public KeyCode dcWeapon = KeyCode.Alpha5;       // 5
		public KeyCode 	observePrev		= KeyCode.LeftBracket;
		public KeyCode 	observeNext		= KeyCode.RightBracket;
		public KeyCode 	togglePeriscope	= KeyCode.Mouse1;		// right mouse button	
		
		public KeyCode hideUI = KeyCode.Backslash; // hide all UI
		
		public KeyCode openChatBox = KeyCode.Return; // enter chat text
	}
	public KeyboardControl keyboardControl = new KeyboardControl();
	//..................................................
	// pass buffer structure from Menu data
	public Wars_MenuFunction.PLAYERSHIPBUFFER[] playerShips = new Wars_MenuFunction.PLAYERSHIPBUFFER[50];
	public Wars_MenuFunction.SHIPRECORD[]	shipRecord = new Wars_MenuFunction.SHIPRECORD[50];
	public List<Wars_MenuFunction.GUNDATABUFFER> gunBuffer = new List<Wars_MenuFunction.GUNDATABUFFER>(0);	
	public Wars_MenuFunction.ARMORBUFFER[] armorBuffer = new Wars_MenuFunction.ARMORBUFFER[50];
	public List<Wars_MenuFunction.PLAYERREWARD> reward = new List<Wars_MenuFunction.PLAYERREWARD>(0);
	public Wars_MenuFunction.REXP rEXP = new Wars_MenuFunction.REXP();
	
	//..................................................
	void OnValidate()
	{
		if(playerShips.Length != 50)
		{ playerShips = new Wars_MenuFunction.PLAYERSHIPBUFFER[50]; }
		if(shipRecord.Length != 50)
		{ shipRecord = new Wars_MenuFunction.SHIPRECORD[50]; }
		if(armorBuffer.Length != 50) 
		{ armorBuffer = new Wars_MenuFunction.ARMORBUFFER[50]; }
		if(rEXP == null) // set if it null
		{ 	rEXP = new Wars_MenuFunction.REXP();
			rEXP.nationREXP = new int[10];
		}
		else 
		{
			if(rEXP.nationREXP == null || rEXP.nationREXP.Length != 10) // restat if the count is wrong
			{ rEXP.nationREXP = new int[10]; }
		}
		if(squad == null) // set if it null
		{ 	squad = new SQUAD();}
		// Squad arrays are fixed: six name and ship slots, five ready flags; ResetSquad depends on
		// these exact sizes.
		if(squad.playerNameSQ == null || squad.playerNameSQ.Length != 6) // restat if the count is wrong
		{ 	squad.playerNameSQ = new string[6]; }
		if(squad.playerReady == null || squad.playerReady.Length != 5) // restat if the count is wrong
		{ 	squad.playerReady = new bool[5]; }
		if(squad.playerShipSQ == null || squad.playerShipSQ.Length != 6) // restat if the count is wrong
		{ 	squad.playerShipSQ = new int[6]; }
		
		// Runs on every inspector change, so squad membership entered in the editor is always
		// cleared back to empty.
		ResetSquad();
		
		// Export and import run on each validate while their flags stay set, so a set importText
		// overwrites the four text arrays every time.
		if(exportText)
		{ WriteToFile(); }
		if(importText)
		{ ReadFromFile(); }
	}
	//..................................................
	public void ResetSquad()
	{
		squad.sqID = -1;
		squad.sqNum = -1;
		squad.playerPos = -1;
		squad.sqName = string.Empty;
		
		// Slot 0 has no ready flag; ready index is slot minus one, which is why playerReady holds
		// one fewer entry than the name slots.
		for(int i = 0; i < squad.playerNameSQ.Length; i++)
		{ 
			squad.playerNameSQ[i] = string.Empty;
			squad.playerShipSQ[i] = -1;
			if(i > 0)
			{ squad.playerReady[i - 1] = false; }
		}
	}
	//..................................................
	public string StringToLanguage(string text)
	{
		string temp = text;			// target string
		int	idStart = 0;			// used string start at position
		string idString;		// used to restore string number like 1001
	
		//..............................
		int loopCheck = 0;		// prevent fall into a infinity loop

		//..............................
		while(temp.Contains("LanUse") && loopCheck < 20) // for normal sentence
		{			
			// IndexOf plus 5 lands on the token's last letter, and the scan starts one past it;
			// the offset must stay token length minus one. Example: "LanUse12 x" gives idString
			// "12".
			idStart = temp.IndexOf("LanUse") + 5; 
			idString = string.Empty;
			for(int i = idStart + 1; i < temp.Length; i++)
			{
				if(temp[i].ToString() != " ")
				{ idString += temp[i]; }
				else { break; }
			}
			loopCheck++;
			// Only the token found is swapped, so a longer token sharing its prefix (LanUse1 and
			// LanUse12) keeps its own index; a non-numeric or out-of-range index throws here.
			// Literal backslash-n pairs become real newlines.
			temp = (temp.Remove(idStart - 5, 6 + idString.Length).Insert(idStart - 5, sentence[int.Parse(idString)])).Replace("\\n", "\n");
		}
		
		//............................
		loopCheck = 0;		// prevent fall into a infinity loop
		
		while(temp.Contains("UseNPCN") && loopCheck < 20) // for normal sentence
		{			
			// Token is 7 characters, so the offset is 6.
			idStart = temp.IndexOf("UseNPCN") + 6; 
			idString = string.Empty;
			for(int i = idStart + 1; i < temp.Length; i++)
			{
				if(temp[i].ToString() != " ")
				{ idString += temp[i]; }
				else { break; }
			}
			loopCheck++;
			temp = (temp.Remove(idStart - 6, 7 + idString.Length).Insert(idStart - 6, npcName[int.Parse(idString)])).Replace("\\n", "\n");
		}
		
		//............................
		loopCheck = 0;		// prevent fall into a infinity loop
		
		while(temp.Contains("UseShipN") && loopCheck < 20) // for normal sentence
		{			
			// Token is 8 characters, so the offset is 7.
			idStart = temp.IndexOf("UseShipN") + 7; 
			idString = string.Empty;
			for(int i = idStart + 1; i < temp.Length; i++)
			{
				if(temp[i].ToString() != " ")
				{ idString += temp[i]; }
				else { break; }
			}
			loopCheck++;
			temp = (temp.Remove(idStart - 7, 8 + idString.Length).Insert(idStart - 7, npcShip[int.Parse(idString)])).Replace("\\n", "\n");
		}
		
		//............................
		loopCheck = 0;		// prevent fall into a infinity loop
		
		while(temp.Contains("UShipClass") && loopCheck < 20) // for normal sentence
		{			
			// Token is 10 characters, so the offset is 9.
			idStart = temp.IndexOf("UShipClass") + 9; 
			idString = string.Empty;
			for(int i = idStart + 1; i < temp.Length; i++)
			{
				if(temp[i].ToString() != " ")
				{ idString += temp[i]; }
				else { break; }
			}
			loopCheck++;
			temp = (temp.Remove(idStart - 9, 10 + idString.Length).Insert(idStart - 9, shipName[int.Parse(idString)])).Replace("\\n", "\n");
		}
		
		//............................

		return temp;
	}
	//..................................................
	void Awake()
	{
		if(guiTexture == null)
		{ guiTexture = GetComponent<GUITexture>(); }
		
		// Dont destroy on load
		DontDestroyOnLoad(gameObject);
		// Needs at least one loadingText entry and a sentence array of at least 485 entries, or
		// Awake throws.
		DontDestroyOnLoad(loadingText[0].gameObject);
		
		loadingText[0].text = sentence[484];
	}
	
	void OnApplicationQuit()
	{
		// save tutorial data
		if(PlayerPrefs.GetInt("NeedTutorial") == 0 && needTutorial == false)
		{ PlayerPrefs.SetInt("NeedTutorial", 1); }
		
		// save steer control
		if(steerControl == 0 && PlayerPrefs.GetInt("SteerControl") != 0)
		{ PlayerPrefs.SetInt("SteerControl", 0); }
		else if(steerControl == 1 && PlayerPrefs.GetInt("SteerControl") != 1)
		{ PlayerPrefs.SetInt("SteerControl", 1); }
		else if(steerControl == 2 && PlayerPrefs.GetInt("SteerControl") != 2)
		{ PlayerPrefs.SetInt("SteerControl", 2); }
		
		// save auto center
		if(autoCenter && PlayerPrefs.GetInt("AutoCenter") == 0)
		{ PlayerPrefs.SetInt("AutoCenter", 1); }
		else if(autoCenter == false && PlayerPrefs.GetInt("AutoCenter") == 1)
		{ PlayerPrefs.SetInt("AutoCenter", 0); }
		
		// save update check
		if(needUpgrade == false && PlayerPrefs.GetInt("HasUpgrade") == 0)
		{PlayerPrefs.SetInt("HasUpgrade", 1); }
	}
	//..................................................
	public bool exportText;
	public bool importText;
	//	Write way as following:
	//	#001 ; EN txt; CN txt; JP txt
	//	#002 ; EN txt; CN txt; JP txt
	//	[...]
	void WriteToFile()
	{
		// Create a file to write to.
		using (StreamWriter sw = new StreamWriter(gameObject.name + ".txt")) 
		{
        	//---------------------------------------------------------------------
        	sw.WriteLine("== Sentence =="); // First write caption
        	// ReadFromFile parses the count from character 9 onward, so this "Length : " prefix must
        	// keep exactly nine characters.
        	sw.WriteLine("Length : " + sentence.Length.ToString()); // write total length of list
			
			for(int i = 0; i < sentence.Length; i++)
			{
				sw.WriteLine(NumberFormat(i) + sentence[i]);
			}
			sw.WriteLine(); // write a empty line for spacing
			Debug.Log("write sentence completed");
			
			//---------------------------------------------------------------------
        	sw.WriteLine("== ShipName =="); // First write caption
        	sw.WriteLine("Length : " + shipName.Length.ToString()); // write total length of list
			
			for(int i = 0; i < shipName.Length; i++)
			{
				sw.WriteLine(NumberFormat(i) + shipName[i]);
			}
			sw.WriteLine(); // write a empty line for spacing
			Debug.Log("write shipName completed");
			
			//---------------------------------------------------------------------
        	sw.WriteLine("== NpcName =="); // First write caption
        	sw.WriteLine("Length : " + npcName.Length.ToString()); // write total length of list
			
			for(int i = 0; i < npcName.Length; i++)
			{
				sw.WriteLine(NumberFormat(i) + npcName[i]);
			}
			sw.WriteLine(); // write a empty line for spacing
			Debug.Log("write npcName completed");
			
			//---------------------------------------------------------------------
        	sw.WriteLine("== NpcShip =="); // First write caption
        	sw.WriteLine("Length : " + npcShip.Length.ToString()); // write total length of list
			
			for(int i = 0; i < npcShip.Length; i++)
			{
				sw.WriteLine(NumberFormat(i) + npcShip[i]);
			}
			sw.WriteLine(); // write a empty line for spacing
			Debug.Log("write npcShip completed");
	    }
		
		Debug.Log(gameObject.name + " export completed");
	}
	
	/// <summary>
	/// Pads the index to width three so every entry prefix is seven characters, "#  5 : ", which
	/// ReadFromFile strips with Substring(7). Indices of 1000 or more break that width.
	/// </summary>
	string NumberFormat(int i)
	{
		if(i < 10)
		{ return "#  " + i + " : "; }
		else if(i < 100)
		{ return "# " + i + " : "; }
		else
		{ return "#" + i + " : "; }
	}
	
	/// <summary>
	/// Reads the file WriteToFile produces; sections must come in the same order with one blank
	/// line after each.
	/// </summary>
	void ReadFromFile()
	{
		try
		{
			// The reader is disposed when the try block is left, also on an error; the catch only
			// handles UnityException, so file or parse errors such as IOException or
			// FormatException pass through.
			using StreamReader sr = new StreamReader(gameObject.name + ".txt");
			
			//------------------------------------------
			sr.ReadLine();	// ==Sentence==
			//---
			sentence = new string[int.Parse(sr.ReadLine().Substring(9))];	// Length : 580
			
			for(int i = 0; i < sentence.Length; i++)
			{
				bool foundHeader = false;
				while(!foundHeader)
				{
					string line = sr.ReadLine();
					// A line not starting with '#' is a continuation of the previous sentence,
					// which lets multi-line sentences round-trip. A continuation before the first
					// entry indexes -1 and throws.
					if(line.IndexOf('#') != 0)
					{
						// prevent to add another text in order number
						sentence[i-1] = sentence[i-1] + "\n" + line;	
					}
					else
					{ sentence[i] = line.Substring(7); foundHeader = true; }
				}
				
			}
			// Lines up to the empty line continue the last sentence, as the ones above continue
			// theirs.
			for(string line = sr.ReadLine(); !string.IsNullOrEmpty(line); line = sr.ReadLine())
			{ sentence[sentence.Length - 1] += "\n" + line; }
			
			Debug.Log("read sentence completed");
			
			//------------------------------------------
			sr.ReadLine();	// ==ShipName==
			shipName = new string[int.Parse(sr.ReadLine().Substring(9))];	// Length : 580
			
			// Only sentences accept continuation lines; the other sections expect exactly one line
			// per entry.
			for(int i = 0; i < shipName.Length; i++)
			{ shipName[i] = sr.ReadLine().Substring(7); }
			
			sr.ReadLine(); // read empty line
			
			Debug.Log("read shipName completed");
			
			//------------------------------------------
			sr.ReadLine();	// ==NpcName==
			npcName = new string[int.Parse(sr.ReadLine().Substring(9))];	// Length : 580
			
			for(int i = 0; i < npcName.Length; i++)
			{ npcName[i] = sr.ReadLine().Substring(7); }
			
			sr.ReadLine(); // read empty line
			
			Debug.Log("read npcName completed");
			
			//------------------------------------------
			sr.ReadLine();	// ==NpcShip==
			npcShip = new string[int.Parse(sr.ReadLine().Substring(9))];	// Length : 580
			
			for(int i = 0; i < npcShip.Length; i++)
			{ npcShip[i] = sr.ReadLine().Substring(7); }
			
			sr.ReadLine(); // read empty line
			
			Debug.Log("read npcShip completed");

			Debug.Log(gameObject.name + " import completed");
		}
		catch (UnityException ex)
		{
			Debug.Log(ex);
		}
	}
}
