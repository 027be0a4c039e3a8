using System;
using UnityEngine;

/// <summary>
/// The main menu: the player's gold and name from the server, the message box, the fleet board's
/// button and the fleet requests.
/// </summary>
public class Wars_MenuFunction : Wars_SceneElements {
	//..................................................
	// buffers of the player's data, handed to Wars_LanguageData
	[Serializable] public class PLAYERDATABUFFER { }
	[Serializable] public class PLAYERSHIPBUFFER { }
	[Serializable] public class SHIPRECORD { }
	[Serializable] public class GUNDATABUFFER { }
	[Serializable] public class ARMORBUFFER { }
	[Serializable] public class PLAYERREWARD { }
	[Serializable] public class REXP { public int[] nationREXP; }
	//..................................................
	public int moneyG;			// gold
	public Wars_FleetBoard fleetBoard;
	public GUITexture messBoxBg;
	public GUIText messBoxText;
	public GUITexture messBoxField;	// name field of a type 4 box
	public string messBoxInput;
	int messBoxSentence;
	// clickButton indices of the message box's buttons and of the fleet board's button
	const int okButton = 196, yesButton = 197, noButton = 198, fleetButton = 199;
	
	void Awake()
	{
		InitializationElements(true);
		messBoxBg.gameObject.SetActive(false);
		PhotonGlobal.PS.handlePlayerDataUpdate += PlayerDataUpdate;
		PhotonGlobal.PS.handleGetFleetData += fleetBoard.UpdateFleetData;
		PhotonGlobal.PS.handleFleetAddPlayer += fleetBoard.AddMember;
	}
	
	void OnDestroy()
	{
		PhotonGlobal.PS.handlePlayerDataUpdate -= PlayerDataUpdate;
		PhotonGlobal.PS.handleGetFleetData -= fleetBoard.UpdateFleetData;
		PhotonGlobal.PS.handleFleetAddPlayer -= fleetBoard.AddMember;
	}
	
	void Update()
	{
		// While the fleet board is open it takes the hover, and the fleet button keeps the pressed
		// look that ToggleFleetBoard gives it.
		if(!fleetBoard.fleetBoardActive)
		{ MousePositionCheck(0, Input.mousePosition); }
		if(Input.GetMouseButtonDown(0))
		{ MouseDownCheck(0); }
		else if(Input.GetMouseButtonUp(0))
		{ MouseUpAsButtonCheck(0); }
	}
	
	void OnGUI()
	{
		if(messBoxField.gameObject.activeInHierarchy)
		{ messBoxInput = GUI.TextField(SetOnGUIResolution(messBoxField.transform, messBoxField.pixelInset), messBoxInput, 30); }
	}
	
	void PlayerDataUpdate(int normalM, int goldM, int dockOwned, string playName, int pTime)
	{
		moneyG = goldM;
		dialogue.playerName = playName;
	}
	
	/// <summary>
	/// Shows sentence in the message box: type 2 a notice with OK, type 3 a question with Yes and
	/// No, type 4 a question with a name field.
	/// </summary>
	public void ShowMessageBox(int sentence, int type, bool show)
	{
		messBoxSentence = sentence;
		messBoxText.text = dialogue.sentence[sentence];
		messBoxInput = string.Empty;
		clickButton[okButton].gameObject.SetActive(type == 2);
		clickButton[yesButton].gameObject.SetActive(type != 2);
		clickButton[noButton].gameObject.SetActive(type != 2);
		messBoxField.gameObject.SetActive(type == 4);
		messBoxBg.gameObject.SetActive(show);
	}
	
	public override void MouseButtonUpAsButton(int mouseID, int type, int button)
	{
		if(type != 3)
		{ return; }
		if(button == fleetButton)
		{ fleetBoard.ToggleFleetBoard(); }
		else if(button == okButton || button == noButton)
		{ messBoxBg.gameObject.SetActive(false); }
		else if(button == yesButton)
		{
			messBoxBg.gameObject.SetActive(false);
			MessageBoxYes();
		}
	}
	
	/// <summary>
	/// Carries out the question the message box asked.
	/// </summary>
	void MessageBoxYes()
	{
		Wars_LanguageData.FLEETMEMBER member = fleetBoard.selectedFleetMember;
		switch(messBoxSentence)
		{
			case 440: // the fleet's state moves on: 0, 1, 2, then 0 again
				int state = (dialogue.fleet.fState + 1) % 3;
				PhotonGlobal.Send(PhotonService.ClientEventCode.PlayerModifyFleetRequest, dialogue.fleet.fID, state);
				fleetBoard.UpdateFleetState(state);
				break;
			case 467: ModifyMember(member.pID, -1, member.pName); break;
			case 468: ModifyMember(member.pID, (int)Wars_FleetBoard.Role.Commander, member.pName); break;
			case 469:
			case 470: ModifyMember(member.pID, (int)Wars_FleetBoard.Role.Seaman, member.pName); break;
			case 475: ModifyMember(member.pID, (int)Wars_FleetBoard.Role.Admiral, member.pName); break;
			case 471: PhotonGlobal.Send(PhotonService.ClientEventCode.InvitePlayerToSquad, member.pName); break;
			case 472: ModifyMember(0, (int)Wars_FleetBoard.Role.Pending, messBoxInput); break;
		}
	}
	
	/// <summary>
	/// Role -1 removes the member.
	/// </summary>
	void ModifyMember(int pID, int role, string pName)
	{
		PhotonGlobal.Send(PhotonService.ClientEventCode.PlayerModifyFleetMemberRequest, dialogue.fleet.fID, pID, role, pName);
	}
	
	public void CreateFleet()
	{
		PhotonGlobal.Send(PhotonService.ClientEventCode.PlayerCreateFleetRequest, fleetBoard.newFleetName, fleetBoard.newFleetTag);
	}
	
	public void JoinFleet()
	{
		PhotonGlobal.Send(PhotonService.ClientEventCode.PlayerJoinFleetRequest, int.Parse(fleetBoard.exsistingFleetID));
	}
	
	public void LeaveFleet()
	{
		ModifyMember(dialogue.fleet.player.pID, -1, dialogue.fleet.player.pName);
	}
	
	public void FleetInvite()
	{
		ShowMessageBox(472, 4, true);
	}
}
