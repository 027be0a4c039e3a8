/*
 * Runs a fleet panel: it fills localized labels, lists the fleet's members ten per page, and turns
 * clicks on its buttons into page changes, member selection, input checks and calls on
 * menuFunction. All of its views read shared state held on dialogue, mainly dialogue.fleet and
 * dialogue.fleetMemberList. UpdateFleetData, UpdateFleetState, AddMember and SortMember change
 * that state and then call UpdateComponents, which rewrites the text slots and shows or hides
 * buttons to match. Update handles mouse input and, every half second, looks for the player's own
 * row. OnGUI draws the create and join text fields only while the no-fleet page is showing.
 */
using System;
using UnityEngine;

public class Wars_FleetBoard : Wars_SceneElements
{
    /// <summary>
    /// Applied at the start of every OnGUI; its text field font size is rescaled in Awake and again
    /// in ScreenSizeChanged.
    /// </summary>
    public GUISkin guiSkin;
    public GameObject fleetBoard;
    /// <summary>
    /// Mirrors fleetBoard.activeSelf; it is set in Awake and ToggleFleetBoard, and OnGUI reads it
    /// to decide whether to draw the text fields.
    /// </summary>
    public bool fleetBoardActive;
    public Wars_Settings settingBoard;
    public GameObject selectWindow;
    public GameObject fleetPage;
    public GameObject haveFleetPage;
    public GameObject noFleetPage;
    public GameObject habourPage;
    /// <summary>
    /// One row object per visible list slot; UpdateComponents uses indexes 0 to 9 and hides the
    /// rows that have no member.
    /// </summary>
    public GameObject[] fleetMemberSet;
    /// <summary>
    /// Six member actions in the select window; UpdateComponents shows or hides each one from the
    /// player's role and the selected member's role.
    /// </summary>
    public GameObject[] selectWindowButtonSet;
    public Color topOnButtonTextColor;
    public Color topOffButtonTextColor;
    public Color topOnButtonColor;
    public Color topOffButtonColor;
    public Color playerNameColor;
    public Color otherOnlineNameColor;
    public Color otherOfflineNameColor;
    public GameObject newFleetNameFieldObj;
    public GameObject newFleetTagFieldObj;
    public GameObject exsistingFleetIDFieldObj;
    public Wars_MenuFunction menuFunction;
    /// <summary>
    /// 0 shows the fleet page and 1 the harbour page; ChangeFleetPage reads it.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Zero-based page of ten members, so a list index is page * 10 + row; page 2 row 3 is member
    /// 23.
    /// </summary>
    private int currentMemberListPage;
    /// <summary>
    /// Screen rects for GUI.TextField, taken from a GUITexture's pixelInset and rescaled with
    /// SetOnGUIResolution.
    /// </summary>
    private Rect newFleetNameField;
    private Rect newFleetTagField;
    private Rect exsistingFleetIDField;
    private Wars_ResourcePath paths;
    public string newFleetName;
    public string newFleetTag;
    public string exsistingFleetID;
    /// <summary>
    /// Set when a member row is clicked; UpdateComponents reads its name and role for the select
    /// window.
    /// </summary>
    public Wars_LanguageData.FLEETMEMBER selectedFleetMember;
    /// <summary>
    /// Adds up frame time so that the player search in Update runs at most once every half second.
    /// </summary>
    private float checkPlayerTimer;

    private void Awake()
    {
        // Takes the board's visibility from the scene so that the OnGUI check is right before any
        // toggle.
        fleetBoardActive = fleetBoard.activeSelf;
        // The label assignments below write into textUse, so they come after this base-class
        // setup.
        InitializationElements(true);
        textUse[0].text = dialogue.sentence[381];
        textUse[1].text = dialogue.sentence[382];
        textUse[4].text = dialogue.sentence[383];
        textUse[5].text = dialogue.sentence[387];
        textUse[6].text = dialogue.sentence[388];
        textUse[7].text = dialogue.sentence[389];
        textUse[9].text = dialogue.sentence[391];
        textUse[10].text = dialogue.sentence[393];
        textUse[11].text = dialogue.sentence[394];
        textUse[12].text = dialogue.sentence[395];
        // Slots 17, 22, up to 62 are the fifth slot of each of the ten member rows, and all of
        // them get the same sentence.
        textUse[17].text = dialogue.sentence[396];
        textUse[22].text = dialogue.sentence[396];
        textUse[27].text = dialogue.sentence[396];
        textUse[32].text = dialogue.sentence[396];
        textUse[37].text = dialogue.sentence[396];
        textUse[42].text = dialogue.sentence[396];
        textUse[47].text = dialogue.sentence[396];
        textUse[52].text = dialogue.sentence[396];
        textUse[57].text = dialogue.sentence[396];
        textUse[62].text = dialogue.sentence[396];
        textUse[63].text = dialogue.sentence[397];
        textUse[64].text = dialogue.sentence[398];
        textUse[65].text = dialogue.sentence[399];
        textUse[66].text = dialogue.sentence[400];
        textUse[67].text = dialogue.sentence[401];
        textUse[68].text = dialogue.sentence[402];
        textUse[70].text = dialogue.sentence[403];
        textUse[71].text = dialogue.sentence[404];
        textUse[72].text = dialogue.sentence[405];
        textUse[76].text = dialogue.sentence[412];
        textUse[77].text = dialogue.sentence[413];
        textUse[78].text = dialogue.sentence[414];
        textUse[79].text = dialogue.sentence[415];
        textUse[80].text = dialogue.sentence[416];
        textUse[81].text = dialogue.sentence[417];
        textUse[82].text = dialogue.sentence[472];

        // Orders the members (online first, then by role, then by name) and redraws the view
        // before the fields are laid out.
        SortMember();

        UpdateComponents();

        // The create and join fields start out empty.
        newFleetName = string.Empty;
        newFleetTag = string.Empty;
        exsistingFleetID = string.Empty;

        // A base size of 35 is scaled to the current resolution; ScreenSizeChanged repeats this
        // and the rect setup below.
        guiSkin.textField.fontSize = SetOnGUIResolution(35);

        // Each field's rect is read from its placeholder texture and converted against this
        // transform, so that the IMGUI field lies over the texture.
        newFleetNameField = newFleetNameFieldObj.GetComponent<GUITexture>().pixelInset;
        newFleetNameField = SetOnGUIResolution(transform, newFleetNameField);
        newFleetTagField = newFleetTagFieldObj.GetComponent<GUITexture>().pixelInset;
        newFleetTagField = SetOnGUIResolution(transform, newFleetTagField);
        exsistingFleetIDField = exsistingFleetIDFieldObj.GetComponent<GUITexture>().pixelInset;
        exsistingFleetIDField = SetOnGUIResolution(transform, exsistingFleetIDField);

        // Supplies the fleetLevel thresholds used by UpdateFleetData. FindWithTag returns null
        // when no object has the tag, and the GetComponent call on it then throws.
        paths = GameObject.FindWithTag("DataPath").GetComponent<Wars_ResourcePath>();

        // Starts hidden. A row click opens it only while it is hidden, and button 25 closes it.
        selectWindow.SetActive(false);
    }

    /// <summary>
    /// Resolution hook from the base class; it rebuilds the font size and all three field rects the
    /// same way Awake does.
    /// </summary>
    protected override void ScreenSizeChanged()
    {
        guiSkin.textField.fontSize = SetOnGUIResolution(35);

        newFleetNameField = newFleetNameFieldObj.GetComponent<GUITexture>().pixelInset;
        newFleetNameField = SetOnGUIResolution(transform, newFleetNameField);
        newFleetTagField = newFleetTagFieldObj.GetComponent<GUITexture>().pixelInset;
        newFleetTagField = SetOnGUIResolution(transform, newFleetTagField);
        exsistingFleetIDField = exsistingFleetIDFieldObj.GetComponent<GUITexture>().pixelInset;
        exsistingFleetIDField = SetOnGUIResolution(transform, exsistingFleetIDField);
    }

    private void Update()
    {
        // While the settings board is in use, input and the player search are both paused.
        if (settingBoard != null && settingBoard.useSetting)
            return;

        MousePositionCheck(0, Input.mousePosition);

        // Only one of press or release is handled in a frame, with the press taking priority.
        if (Input.GetMouseButtonDown(0))
            MouseDownCheck(0);
        else if (Input.GetMouseButtonUp(0))
            MouseUpAsButtonCheck(0);

        // Polls only while the player belongs to a fleet (fID is not 0) and the player's row has
        // not been found. UpdateComponents also sets playerFound when it draws that row.
        if (dialogue.fleet.fID != 0 && !dialogue.fleet.playerFound)
        {
            checkPlayerTimer += Time.deltaTime;
            if (checkPlayerTimer >= 0.5f)
            {
                // Resets to 0 rather than subtracting the half second, so any leftover time is
                // dropped.
                checkPlayerTimer = 0f;
                for (int i = 0; i < dialogue.fleetMemberList.Count; i++)
                {
                    if (dialogue.fleetMemberList[i].pName.Equals(dialogue.playerName))
                    {
                        // The player's row on this page owns the text slots 13 + row * 5 to
                        // 16 + row * 5, as in UpdateComponents.
                        int row = i - currentMemberListPage * 10;
                        // When the player's row is on another page, the colours are left alone but
                        // playerFound is still set; UpdateComponents colours that row when its
                        // page is drawn.
                        if (row >= 0 && row < 10)
                        {
                            textUse[13 + row * 5].color = playerNameColor;
                            textUse[14 + row * 5].color = playerNameColor;
                            textUse[15 + row * 5].color = playerNameColor;
                            textUse[16 + row * 5].color = playerNameColor;
                        }
                        dialogue.fleet.playerFound = true;
                        Debug.Log("Get Player");
                        break;
                    }
                }
            }
        }
    }

    private void OnGUI()
    {
        // The skin is set before the early returns.
        GUI.skin = guiSkin;

        // The fields are hidden while settings are open, the black screen is up, the board is
        // hidden or a message box is showing.
        if (settingBoard != null && settingBoard.useSetting)
            return;
        if (blackScreen != null && blackScreen.gameObject.activeSelf)
            return;
        if (fleetBoard != null && !fleetBoard.activeSelf)
            return;
        if (menuFunction.messBoxBg.gameObject.activeSelf)
            return;

        // The fields appear only when both fleetPage and noFleetPage are active. GUI.TextField
        // cuts input to 30, 5 and 6 characters.
        if (fleetBoardActive && noFleetPage.activeSelf && fleetPage.activeSelf)
        {
            newFleetName = GUI.TextField(newFleetNameField, newFleetName, 30);
            newFleetTag = GUI.TextField(newFleetTagField, newFleetTag, 5);
            exsistingFleetID = GUI.TextField(exsistingFleetIDField, exsistingFleetID, 6);
        }
    }

    /// <summary>
    /// Only type 3 events are handled. Button ids 0 to 23 and 25 to 27 have branches; any other id
    /// does nothing.
    /// </summary>
    public override void MouseButtonUpAsButton(int mouseID, int type, int button)
    {
        if (type == 3)
        {
            if (button == 0)
            {
                currentPage = 0;
                ChangeFleetPage();
            }
            else if (button == 1)
            {
                currentPage = 1;
                ChangeFleetPage();
            }
            else if (button == 2)
            {
                // Going back stops at page 0.
                if (currentMemberListPage > 0)
                {
                    currentMemberListPage--;
                    UpdateComponents();
                }
            }
            else if (button == 3)
            {
                // The last page index is ceil(Count / 10) - 1; with 23 members that is ceil(2.3) -
                // 1 = 2. With no members it is -1, so the page never advances.
                if (currentMemberListPage < Mathf.CeilToInt(dialogue.fleetMemberList.Count / 10f) - 1)
                {
                    currentMemberListPage++;
                    UpdateComponents();
                }
            }
            else if (button == 4)
            {
                // Only an Admiral gets message 440; for any other role this click does nothing.
                if (dialogue.fleet.player.pRole == (int)Role.Admiral)
                {
                    menuFunction.ShowMessageBox(440, 3, true);
                }
            }
            else if (button >= 5 && button <= 14)
            {
                if (!selectWindow.activeSelf)
                {
                    // Button 5 is row 0, so on page 1 button 7 selects member 12.
                    selectedFleetMember = dialogue.fleetMemberList[(currentMemberListPage * 10) + button - 5];
                    selectWindow.SetActive(true);

                    // Redraws so the window shows the selected name and the actions allowed for
                    // both roles.
                    UpdateComponents();
                }
            }
            else if (button == 15)
            {
                menuFunction.LeaveFleet();
            }
            else if (button == 16)
            {
                // The checks run in order and the first one that fails shows its message and
                // stops: funds of at least 200, tag length, fleet name, tag length of at most 6,
                // letters only, then the tag name check.
                if (menuFunction.moneyG < 200)
                {
                    menuFunction.ShowMessageBox(125, 2, true);
                    return;
                }
                if (newFleetTag.Length > 70)
                {
                    menuFunction.ShowMessageBox(460, 2, true);
                    return;
                }
                if (!Wars_LoginScene.CheckName(newFleetName))
                {
                    menuFunction.ShowMessageBox(461, 2, true);
                    return;
                }
                if (newFleetTag.Length > 6)
                {
                    menuFunction.ShowMessageBox(462, 2, true);
                    return;
                }
                // Accepts only ASCII letters. "AbC" passes, while "A1" fails at index 1 with
                // message 463. An empty tag passes this loop because it has no characters.
                char[] tagChars = newFleetTag.ToCharArray();
                for (int i = 0; i < tagChars.Length; i++)
                {
                    if (tagChars[i] >= 'A' && tagChars[i] <= 'Z')
                        continue;
                    if (tagChars[i] >= 'a' && tagChars[i] <= 'z')
                        continue;

                    menuFunction.ShowMessageBox(463, 2, true);
                    return;
                }
                if (!Wars_LoginScene.CheckName(newFleetTag))
                {
                    menuFunction.ShowMessageBox(464, 2, true);
                    return;
                }

                // CreateFleet forwards the request only when menuFunction exists and the server
                // connection is up.
                CreateFleet();
            }
            else if (button == 17)
            {
                // Only the format of the ID is checked here and the parsed number is thrown away;
                // text that is not a whole number gets message 329.
                if (int.TryParse(exsistingFleetID, out _))
                    menuFunction.JoinFleet();
                else
                    menuFunction.ShowMessageBox(329, 2, true);
            }
            else if (button == 18)
            {
                // Buttons 18 to 23 only open message boxes (mode 3) and take no direct action in
                // this class.
                menuFunction.ShowMessageBox(471, 3, true);
            }
            else if (button == 19)
            {
                menuFunction.ShowMessageBox(470, 3, true);
            }
            else if (button == 20)
            {
                menuFunction.ShowMessageBox(467, 3, true);
            }
            else if (button == 21)
            {
                // Counts the fleet's Commanders. With two, message 468 is shown; with three or
                // more, message 485 is shown.
                int commanderTotal = 0;
                for (int i = 0; i < dialogue.fleetMemberList.Count; i++)
                {
                    if (dialogue.fleetMemberList[i].pRole == (int)Role.Commander)
                        commanderTotal++;
                }
                if (commanderTotal < 3)
                    menuFunction.ShowMessageBox(468, 3, true);
                else
                    menuFunction.ShowMessageBox(485, 2, true);
            }
            else if (button == 22)
            {
                menuFunction.ShowMessageBox(469, 3, true);
            }
            else if (button == 23)
            {
                menuFunction.ShowMessageBox(475, 3, true);
            }
            else if (button == 25)
            {
                if (selectWindow.activeSelf)
                    selectWindow.SetActive(false);
            }
            else if (button == 26)
            {
                // Toggles the board, with the same open and close behaviour as calling
                // ToggleFleetBoard from elsewhere.
                ToggleFleetBoard();
            }
            else if (button == 27)
            {
                menuFunction.FleetInvite();
            }
        }
    }

    /// <summary>
    /// The numbers set the rank order Pending &lt; Seaman &lt; Commander &lt; Admiral. The "&lt;"
    /// tests in UpdateComponents and the descending role sort in SortMember depend on it.
    /// </summary>
    public enum Role
    {
        Pending = -2,
        Seaman = 0,
        Commander = 1,
        Admiral = 2
    }

    /// <summary>
    /// Member limit for a fleet level: level 1 gives 30, 2 gives 50, 6 and 7 give 70, and 10 or
    /// higher gives 100. Level 0 or a negative level falls back to 30.
    /// </summary>
    public static int SetMemberCountWithLevel(int lv)
    {
        if (lv == 1)
            return 30;
        else if (lv == 2)
            return 50;
        else if (lv == 3)
            return 55;
        else if (lv == 4)
            return 60;
        else if (lv == 5)
            return 65;
        else if (lv >= 6 && lv <= 7)
            return 70;
        else if (lv == 8)
            return 80;
        else if (lv == 9)
            return 90;
        else if (lv == 10)
            return 100;
        else if (lv > 10)
            return 100;
        else
            return 30;
    }

    /// <summary>
    /// Page 0 shows the fleet page and picks the no-fleet or have-fleet view by whether fName is
    /// empty; it resets the member page to 0 only for a fleet that has a name.
    /// </summary>
    public void ChangeFleetPage()
    {
        if (currentPage == 0)
        {
            fleetPage.SetActive(true);
            habourPage.SetActive(false);

            if (dialogue.fleet.fName.Equals(string.Empty))
            {
                noFleetPage.SetActive(true);
                haveFleetPage.SetActive(false);
            }
            else
            {
                noFleetPage.SetActive(false);
                haveFleetPage.SetActive(true);

                currentMemberListPage = 0;
            }
        }
        else if (currentPage == 1)
        {
            fleetPage.SetActive(false);
            habourPage.SetActive(true);
        }
    }

    /// <summary>
    /// For fName, fTag, fState, fCreationDate, fLevel and fExp, a -1 or an empty string keeps the
    /// stored value. fID, fNumber and fPublic are always overwritten.
    /// </summary>
    public void UpdateFleetData(int fID, int num, string fName, string fTag, int fState, int fCreationDate, int fLevel, int fExp, bool fPublic)
    {
        dialogue.fleet.fID = fID;
        dialogue.fleet.fNumber = num;
        if (!fName.Equals(string.Empty))
            dialogue.fleet.fName = fName;
        if (!fTag.Equals(string.Empty))
            dialogue.fleet.fTag = fTag;
        if (fState != -1)
            dialogue.fleet.fState = fState;
        if (fCreationDate != -1)
            dialogue.fleet.fCreationDate = fCreationDate;
        if (fLevel != -1)
            dialogue.fleet.fLevel = fLevel;
        // Stored experience is a percentage of the next level's threshold. With fExp 300 and
        // fleetLevel[level + 1] of 1200 this gives 25. It is only computed below level 10, and
        // uses the fleet's level, so an fLevel of -1 keeps the level already known.
        if (fExp != -1 && dialogue.fleet.fLevel < 10)
            dialogue.fleet.fExp = (int)(((float)fExp / paths.fleetLevel[dialogue.fleet.fLevel + 1]) * 100);
        dialogue.fleet.fPublic = fPublic;

        // The page change comes first because it can reset the member page to 0, and the redraw
        // then shows that first page.
        ChangeFleetPage();
        UpdateComponents();
    }

    /// <summary>
    /// Replaces only the state and redraws; ChangeFleetPage is not called.
    /// </summary>
    public void UpdateFleetState(int fleetState)
    {
        dialogue.fleet.fState = fleetState;
        UpdateComponents();
    }

    /// <summary>
    /// Rebuilds every text slot and button state from dialogue.fleet and fleetMemberList; each data
    /// change in this class ends here.
    /// </summary>
    private void UpdateComponents()
    {
        textUse[2].text = dialogue.fleet.fName;
        textUse[3].text = "[" + dialogue.fleet.fTag + "]";
        textUse[5].text = dialogue.sentence[387] + " " + GenerateDateText(dialogue.fleet.fCreationDate);
        // List.Capacity throws ArgumentOutOfRangeException when set below Count, so the member
        // count must not be above the level's limit here. AddMember treats this capacity as the
        // fleet's limit.
        dialogue.fleetMemberList.Capacity = SetMemberCountWithLevel(dialogue.fleet.fLevel);
        textUse[8].text = dialogue.fleetMemberList.Count + " / " + dialogue.fleetMemberList.Capacity;
        if (dialogue.fleet.fPublic)
            textUse[9].text = dialogue.sentence[391];
        else
            textUse[9].text = dialogue.sentence[392];
        // A state outside 0 to 2 leaves slot 4 with its earlier text.
        switch (dialogue.fleet.fState)
        {
            case 0:
                textUse[4].text = dialogue.sentence[383] + " " + dialogue.sentence[384];
                break;
            case 1:
                textUse[4].text = dialogue.sentence[383] + " " + dialogue.sentence[385];
                break;
            case 2:
                textUse[4].text = dialogue.sentence[383] + " " + dialogue.sentence[386];
                break;
        }

        // From level 10 up the percentage is fixed at 100 because UpdateFleetData no longer
        // computes fExp there.
        if (dialogue.fleet.fLevel >= 10)
            textUse[83].text = "Exp : 100%";
        else
            textUse[83].text = "EXP : " + dialogue.fleet.fExp + "%";
        textUse[84].text = "LV : " + dialogue.fleet.fLevel;
        textUse[85].text = "ID : " + dialogue.fleet.fID;

        switch (dialogue.fleet.player.pRole)
        {
            case (int)Role.Seaman:
                textUse[74].text = dialogue.sentence[411] + " " + dialogue.sentence[408];
                break;
            case (int)Role.Commander:
                textUse[74].text = dialogue.sentence[411] + " " + dialogue.sentence[407];
                break;
            case (int)Role.Admiral:
                textUse[74].text = dialogue.sentence[411] + " " + dialogue.sentence[406];
                break;
            case (int)Role.Pending:
                textUse[74].text = dialogue.sentence[411] + " " + dialogue.sentence[409];
                break;
        }

        // The page number is shown starting from 1.
        textUse[73].text = dialogue.sentence[410] + " " + (currentMemberListPage + 1);

        if (selectedFleetMember != null)
            textUse[75].text = selectedFleetMember.pName;

        // Admirals get every member action, with promote or demote only offered for Seaman or
        // Commander targets. Commanders get accept and the action gated on a lower role only.
        // Seamen can only use the first action, and Pending players get none. selectedFleetMember
        // is read here without a null check: as a serialized field it holds an empty member until
        // a row is selected.
        if (dialogue.fleet.player.pRole == (int)Role.Admiral)
        {
            // Button 27 is the invite button, and it is shown only to Admirals and Commanders.
            clickButton[27].gameObject.SetActive(true);
            selectWindowButtonSet[0].SetActive(true);
            selectWindowButtonSet[1].SetActive(selectedFleetMember.pRole == (int)Role.Pending);
            selectWindowButtonSet[2].SetActive(selectedFleetMember.pRole < dialogue.fleet.player.pRole);
            selectWindowButtonSet[3].SetActive(selectedFleetMember.pRole == (int)Role.Seaman);
            selectWindowButtonSet[4].SetActive(selectedFleetMember.pRole == (int)Role.Commander);
            selectWindowButtonSet[5].SetActive(true);
        }
        else if (dialogue.fleet.player.pRole == (int)Role.Commander)
        {
            clickButton[27].gameObject.SetActive(true);
            selectWindowButtonSet[0].SetActive(true);
            selectWindowButtonSet[1].SetActive(selectedFleetMember.pRole == (int)Role.Pending);
            selectWindowButtonSet[2].SetActive(selectedFleetMember.pRole < dialogue.fleet.player.pRole);
            selectWindowButtonSet[3].SetActive(false);
            selectWindowButtonSet[4].SetActive(false);
            selectWindowButtonSet[5].SetActive(false);
        }
        else if (dialogue.fleet.player.pRole == (int)Role.Seaman)
        {
            clickButton[27].gameObject.SetActive(false);
            selectWindowButtonSet[0].SetActive(true);
            selectWindowButtonSet[1].SetActive(false);
            selectWindowButtonSet[2].SetActive(false);
            selectWindowButtonSet[3].SetActive(false);
            selectWindowButtonSet[4].SetActive(false);
            selectWindowButtonSet[5].SetActive(false);
        }
        else if (dialogue.fleet.player.pRole == (int)Role.Pending)
        {
            clickButton[27].gameObject.SetActive(false);
            selectWindowButtonSet[0].SetActive(false);
            selectWindowButtonSet[1].SetActive(false);
            selectWindowButtonSet[2].SetActive(false);
            selectWindowButtonSet[3].SetActive(false);
            selectWindowButtonSet[4].SetActive(false);
            selectWindowButtonSet[5].SetActive(false);
        }

        // Each row uses five slots from 13 + row * 5: number, name, login date, role, and the
        // shared label. Rows past the end of the list are hidden.
        for (int i = 0; i < 10; i++)
        {
            if ((currentMemberListPage * 10) + i < dialogue.fleetMemberList.Count)
            {
                // The shown number counts from 1 across pages, so row 0 of page 1 reads "11.".
                textUse[13 + i * 5].text = ((currentMemberListPage * 10) + i + 1) + ".";
                textUse[14 + i * 5].text = dialogue.fleetMemberList[(currentMemberListPage * 10) + i].pName;
                textUse[15 + i * 5].text = GenerateDateText(dialogue.fleetMemberList[(currentMemberListPage * 10) + i].pLoginTime);

                switch (dialogue.fleetMemberList[(currentMemberListPage * 10) + i].pRole)
                {
                    case (int)Role.Seaman:
                        textUse[16 + i * 5].text = dialogue.sentence[408];
                        break;
                    case (int)Role.Commander:
                        textUse[16 + i * 5].text = dialogue.sentence[407];
                        break;
                    case (int)Role.Admiral:
                        textUse[16 + i * 5].text = dialogue.sentence[406];
                        break;
                    case (int)Role.Pending:
                        textUse[16 + i * 5].text = dialogue.sentence[409];
                        break;
                }

                if (dialogue.fleetMemberList[(currentMemberListPage * 10) + i].pName.Equals(dialogue.playerName))
                {
                    textUse[13 + i * 5].color = playerNameColor;
                    textUse[14 + i * 5].color = playerNameColor;
                    textUse[15 + i * 5].color = playerNameColor;
                    textUse[16 + i * 5].color = playerNameColor;
                    // The player's own row button is hidden, so the player cannot select
                    // themselves; slot 17 keeps its colour.
                    clickButton[i + 5].gameObject.SetActive(false);
                    
                    dialogue.fleet.playerFound = true;
                }
                else if (dialogue.fleetMemberList[(currentMemberListPage * 10) + i].online)
                {
                    textUse[13 + i * 5].color = otherOnlineNameColor;
                    textUse[14 + i * 5].color = otherOnlineNameColor;
                    textUse[15 + i * 5].color = otherOnlineNameColor;
                    textUse[16 + i * 5].color = otherOnlineNameColor;
                    textUse[17 + i * 5].color = otherOnlineNameColor;
                    // A Pending player cannot open the member window for any row.
                    if (dialogue.fleet.player.pRole == (int)Role.Pending)
                        clickButton[i + 5].gameObject.SetActive(false);
                    else
                        clickButton[i + 5].gameObject.SetActive(true);
                }
                else
                {
                    textUse[13 + i * 5].color = otherOfflineNameColor;
                    textUse[14 + i * 5].color = otherOfflineNameColor;
                    textUse[15 + i * 5].color = otherOfflineNameColor;
                    textUse[16 + i * 5].color = otherOfflineNameColor;
                    textUse[17 + i * 5].color = otherOfflineNameColor;
                    if (dialogue.fleet.player.pRole == (int)Role.Pending)
                        clickButton[i + 5].gameObject.SetActive(false);
                    else
                        clickButton[i + 5].gameObject.SetActive(true);
                }

                fleetMemberSet[i].SetActive(true);
            }
            else
            {
                fleetMemberSet[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opening refreshes the page choice and the view before the board is used; closing only hides
    /// it.
    /// </summary>
    public void ToggleFleetBoard()
    {
        if (!fleetBoard.activeSelf)
        {
            fleetBoard.SetActive(true);
            ChangeFleetPage();
            UpdateComponents();
        }
        else
            fleetBoard.SetActive(false);

        fleetBoardActive = fleetBoard.activeSelf;

        if (menuFunction != null)
        {
            // Button 199 on menuFunction shows its normal texture while the board is closed and
            // its mclick texture while it is open.
            menuFunction.clickButton[199].GetComponent<GUITexture>().texture = !fleetBoard.activeSelf ? menuFunction.clickButton[199].normal : menuFunction.clickButton[199].mclick;
        }
    }

    /// <summary>
    /// Matches on pID. For a known member, a pRole other than -1 updates the role and online flag,
    /// and a pRole of -1 removes the member. An unknown pID with a real role is appended if there
    /// is room; an unknown pID with -1 is ignored.
    /// </summary>
    public void AddMember(int pID, int pNum, string pName, int pLoginTime, int pRole, bool online)
    {
        // Only a new member needs a free place; role changes and removals work in a full list.
        Wars_LanguageData.FLEETMEMBER newMember = new Wars_LanguageData.FLEETMEMBER();
        for (int i = 0; i < dialogue.fleetMemberList.Count; i++)
        {
            if (dialogue.fleetMemberList[i].pID == pID)
            {
                if (pRole != -1)
                {
                    dialogue.fleetMemberList[i].pRole = pRole;
                    dialogue.fleetMemberList[i].online = online;
                    // The player's entry is found by name, and the role is copied to
                    // dialogue.fleet.player so the role-gated buttons follow it.
                    if (pName.Equals(dialogue.playerName))
                    {
                        dialogue.fleet.player.pRole = pRole;
                        dialogue.fleet.player.online = online;
                    }
                    // The update path returns after sorting, and SortMember redraws the view.
                    SortMember();
                    return;
                }
                // Removing the player or any Admiral resets the whole fleet and empties the list,
                // rather than removing one row.
                if (pID == dialogue.fleet.player.pID || dialogue.fleetMemberList[i].pRole == (int)Role.Admiral)
                {
                    dialogue.fleet = new Wars_LanguageData.FLEET();
                    dialogue.fleetMemberList.Clear();
                }
                else
                    dialogue.fleetMemberList.RemoveAt(i);
                // The redraw and page check run on the data after the removal or reset.
                UpdateComponents();
                ChangeFleetPage();
                return;
            }
        }

        if (pRole != -1 && dialogue.fleetMemberList.Count < dialogue.fleetMemberList.Capacity)
        {
            newMember.pID = pID;
            newMember.pNum = pNum;
            newMember.pName = pName;
            newMember.pLoginTime = pLoginTime;
            newMember.pRole = pRole;
            newMember.online = online;

            dialogue.fleetMemberList.Add(newMember);
            // A new entry whose name matches the player also becomes dialogue.fleet.player.
            if (pName.Equals(dialogue.playerName))
                dialogue.fleet.player = newMember;

            SortMember();
        }
    }

    /// <summary>
    /// Online members come first, then higher roles, then names in ascending string order; an
    /// online Seaman therefore comes before an offline Admiral.
    /// </summary>
    private void SortMember()
    {
        dialogue.fleetMemberList.Sort((x, y) =>
        {
            if (x.online.CompareTo(y.online) != 0)
                return -x.online.CompareTo(y.online);
            else if (x.pRole.CompareTo(y.pRole) != 0)
                return -x.pRole.CompareTo(y.pRole);
            else
                return x.pName.CompareTo(y.pName);
        });
        // Every sort ends with a redraw, so callers of SortMember get a fresh view.
        UpdateComponents();
    }

    /// <summary>
    /// Does nothing when menuFunction is missing or the PhotonGlobal.PS.nflServerConnection flag is
    /// false.
    /// </summary>
    public void CreateFleet()
    {
        if (menuFunction != null && PhotonGlobal.PS.nflServerConnection)
        {
            menuFunction.CreateFleet();
        }
    }

    /// <summary>
    /// Adds time, in seconds, to dialogue.epochStart and formats the result as day, month and year
    /// without zero padding; day 5 of month 3 gives "5 - 3 - " followed by the year.
    /// </summary>
    public string GenerateDateText(int time)
    {
        DateTime start = dialogue.epochStart.AddSeconds(time);
        return start.Day.ToString() + " - " + start.Month.ToString() + " - " + start.Year.ToString();
    }
}
