// F1 to F9 and N5: the menu scene as the example builds it, clicked and typed into as a user would,
// with fleet data and members sent as events by the game-server stand-in.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;
using Role = Wars_FleetBoard.Role;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Each test builds a fresh menu scene in the constructor; board and language are shortcuts
    /// into it.
    /// </summary>
    readonly MenuScene scene;
    Wars_FleetBoard board { get { return scene.board; } }
    Wars_LanguageData language { get { return scene.language; } }

    public MenuTests()
    {
        // The server is created first so that its port can be passed to the scene, and every test
        // starts only after the connection is up.
        server = new GameServer("127.0.0.1", 0);
        scene = new MenuScene("127.0.0.1", server.Port);
        Assert.True(World.RunUntil(() => PhotonGlobal.PS.nflServerConnection));
    }

    void Send(byte code, params object[] values)
    {
        // Sends the values under keys 1, 2, 3 and so on, in argument order.
        server.SendEvent(code, values.Select((v, i) => new KeyValuePair<byte, object>((byte)(i + 1), v)).ToDictionary(p => p.Key, p => p.Value));
    }

    void Player(string name, int gold)
    {
        // Event 9 carries gold at key 2 and the name at key 4. The helper waits until both reach
        // the menu and the language data.
        Send(9, 100, gold, 3, name, 0);
        Assert.True(World.RunUntil(() => scene.menu.moneyG == gold && language.playerName == name));
    }

    void Fleet(int level, int exp = 1250, string name = "Sea_Wolves", int state = 1)
    {
        // Event 90 carries the fleet id 7 at key 1, the name at key 3, the tag at key 4, the state
        // at key 5, the level at key 7, the exp at key 8 and the public flag at key 9. A level of
        // -1 skips the wait for fLevel.
        Send(90, 7, 1, name, "WOLF", state, 1600000000, level, exp, true);
        Assert.True(World.RunUntil(() => language.fleet.fLevel == level || level == -1));
        World.RunUntil(() => false, 50);
    }

    readonly Dictionary<object, int> ids = new Dictionary<object, int>();

    /// <summary>Sends name, role and online of each member; a name keeps its pID.</summary>
    void Members(params object[] members)
    {
        for (int i = 0; i < members.Length; i += 3)
        {
            // The first time a name is seen it gets the next id, starting at 1, and later calls
            // reuse that id so that a role change reaches the same member. ids.Count is read
            // before the new entry is stored.
            int id = ids.ContainsKey(members[i]) ? ids[members[i]] : ids[members[i]] = ids.Count + 1;
            // Event 91 sends the id at keys 1 and 2, the name at key 3, the role as an int at key
            // 5 and the online flag at key 6.
            Send(91, id, id, members[i], 1600000000, (int)(Role)members[i + 1], members[i + 2]);
        }
        // With no single condition to wait on, a fixed 100 of running lets every member event be
        // handled.
        World.RunUntil(() => false, 100);
    }

    /// <summary>An Admiral named Alice in a fleet with Bob (Seaman), Cid (Pending) and Dan (Commander).</summary>
    void AdmiralWithCrew()
    {
        Player("Alice", 500);
        Fleet(2);
        // With fresh ids, Alice is 1, Bob 2, Cid 3 and Dan 4; the requests expected in F6 and F7
        // rely on these numbers.
        Members("Alice", Role.Admiral, true, "Bob", Role.Seaman, true, "Cid", Role.Pending, false, "Dan", Role.Commander, true);
        scene.Click("FleetButton");
    }

    object[] NextRequest()
    {
        // Waits for a request beyond those already counted. It returns the request code followed
        // by the parameter values ordered by key, so expected arrays read { code, key1, key2, … }.
        int before = server.Requests.Count;
        Assert.True(World.RunUntil(() => server.Requests.Count > before));
        return server.Requests.Last().Parameters.OrderBy(p => p.Key).Select(p => p.Value).Prepend(server.Requests.Last().Code).ToArray();
    }

    void AssertMessage(int sentence)
    {
        // The message box must be visible and must show the language sentence at the given index.
        Assert.True(scene.menu.messBoxBg.gameObject.activeSelf);
        Assert.Equal(language.sentence[sentence], scene.menu.messBoxText.text);
    }

    string[] Rows()
    {
        // The index of Select counts only the active rows, and each row's name text sits at
        // textUse[14 + 5 × row].
        return board.fleetMemberSet.Where(r => r.activeSelf).Select((r, i) => board.textUse[14 + i * 5].text).ToArray();
    }

    [Fact]
    public void F1_FleetButtonAndCloseButtonToggleTheBoard_TabsSwitchPages()
    {
        Wars_MenuButtons fleetButton = scene.Button("FleetButton");
        // While the board is open, the fleet button keeps its pressed texture; after CloseBoard it
        // returns to normal.
        scene.Click("FleetButton");
        Assert.True(board.fleetBoard.activeSelf);
        Assert.Same(fleetButton.mclick, fleetButton.GetComponent<GUITexture>().texture);
        Assert.True(board.noFleetPage.activeSelf && !board.haveFleetPage.activeSelf);

        scene.Click("HarbourTab");
        Assert.True(board.habourPage.activeSelf && !board.fleetPage.activeSelf);
        scene.Click("FleetTab");
        Assert.True(board.fleetPage.activeSelf && !board.habourPage.activeSelf);
        Fleet(2);
        // Fleet data switches the board from the no-fleet page to the fleet page.
        Assert.True(board.haveFleetPage.activeSelf && !board.noFleetPage.activeSelf);

        scene.Click("CloseBoard");
        Assert.False(board.fleetBoard.activeSelf);
        Assert.Same(fleetButton.normal, fleetButton.GetComponent<GUITexture>().texture);
        // A second click on the fleet button closes the board again.
        scene.Click("FleetButton");
        Assert.True(board.fleetBoard.activeSelf);
        scene.Click("FleetButton");
        Assert.False(board.fleetBoard.activeSelf);
    }

    [Fact]
    public void F2_FleetDataFromTheServer_FillsTheBoard_AndEmptyOrMinusOneKeepsValues()
    {
        scene.Click("FleetButton");
        Fleet(2);
        // Fleet state 1 is expected to show "on request", exp 1250 at level 2 shows 25%, and the
        // public flag true shows "Public". The member count reads 0 of 50 because no members have
        // been sent yet.
        string[] expected = { "Sea_Wolves", "[WOLF]", "State: on request", "Created: 13 - 9 - 2020", "0 / 50", "Public", "EXP : 25%", "LV : 2", "ID : 7" };
        Assert.Equal(expected, new[] { 2, 3, 4, 5, 8, 9, 83, 84, 85 }.Select(i => board.textUse[i].text));

        // Empty strings and -1 must leave the name, tag, state and level as they were, while exp
        // 2500 and public false still apply. The wait is on "Private" because it is one of the
        // changed values.
        Send(90, 7, 1, "", "", -1, -1, -1, 2500, false);
        Assert.True(World.RunUntil(() => board.textUse[9].text == "Private"));
        Assert.Equal(new[] { "Sea_Wolves", "[WOLF]", "State: on request", "EXP : 50%", "LV : 2" }, new[] { 2, 3, 4, 83, 84 }.Select(i => board.textUse[i].text));
    }

    [Fact]
    public void F3_Members_SortedPagedAndChangedInPlace_OwnRowColouredAndNotClickable()
    {
        Player("Alice", 500);
        Fleet(2);
        Members("Lee", Role.Seaman, true, "Alice", Role.Commander, true, "Kim", Role.Seaman, false, "Ann", Role.Admiral, false,
            "Bob", Role.Seaman, true, "Cid", Role.Pending, true, "Dan", Role.Seaman, true, "Eve", Role.Seaman, true,
            "Fay", Role.Seaman, true, "Gus", Role.Seaman, true, "Hal", Role.Seaman, true, "Ivy", Role.Seaman, true);
        scene.Click("FleetButton");
        // The expected order puts online members first, by role and then by name, with the pending
        // Cid last among them. The offline members Ann and Kim come after, on page 2, since a page
        // holds ten rows.
        Assert.Equal(new[] { "Alice", "Bob", "Dan", "Eve", "Fay", "Gus", "Hal", "Ivy", "Lee", "Cid" }, Rows());
        // The count includes pending and offline members: 12 of 50.
        Assert.Equal("12 / 50", board.textUse[8].text);
        Assert.Equal(board.playerNameColor, board.textUse[14].color);
        // The player's own row (Row1) has its button hidden, while the other rows stay clickable.
        Assert.False(scene.Button("Row1").gameObject.activeSelf);
        Assert.True(scene.Button("Row2").gameObject.activeSelf);
        Assert.Equal("Your role: Commander", board.textUse[74].text);

        scene.Click("NextPage");
        Assert.Equal(new[] { "Ann", "Kim" }, Rows());
        Assert.Equal("Page 2", board.textUse[73].text);
        // NextPage on the last page stays on page 2.
        scene.Click("NextPage");
        Assert.Equal("Page 2", board.textUse[73].text);
        scene.Click("PrevPage");
        Assert.Equal("Alice", Rows()[0]);

        // A known name updates its member in place, so the count stays 12 and Lee moves up with
        // his new role.
        Members("Lee", Role.Commander, true);
        Assert.Equal(12, language.fleetMemberList.Count);
        Assert.Equal(new[] { "Alice", "Lee", "Bob" }, Rows().Take(3));
        // Role -1 for Bob removes him from the list.
        Send(91, 5, 5, "Bob", 0, -1, true);
        Assert.True(World.RunUntil(() => language.fleetMemberList.Count == 11));
        // Role -1 for the Admiral Ann empties the whole list, clears the fleet name and brings
        // back the no-fleet page.
        Send(91, 4, 4, "Ann", 0, -1, false);
        Assert.True(World.RunUntil(() => language.fleetMemberList.Count == 0));
        Assert.Equal(string.Empty, language.fleet.fName);
        Assert.True(board.noFleetPage.activeSelf);
    }

    [Fact]
    public void F3_PlayerNamedAfterTheMembers_IsFoundAndColouredInTheRow()
    {
        Fleet(2);
        Members("Bob", Role.Seaman, true, "Alice", Role.Seaman, true);
        scene.Click("FleetButton");
        // The members arrive before any player name, so the player cannot be matched yet.
        Assert.False(language.fleet.playerFound);
        Player("Alice", 500);
        Assert.True(World.RunUntil(() => language.fleet.playerFound));
        // Once player data names Alice, her row (fields 13 to 16) takes playerNameColor, while
        // Bob's name in the next row (field 19) takes otherOnlineNameColor.
        Assert.All(new[] { 13, 14, 15, 16 }, i => Assert.Equal(board.playerNameColor, board.textUse[i].color));
        Assert.Equal(board.otherOnlineNameColor, board.textUse[19].color);
    }

    [Fact]
    public void F3_FullFleet_RefusesNewMembersOnly()
    {
        Fleet(1);
        // At fleet level 1, only 30 of the 31 new members are kept.
        Members(Enumerable.Range(1, 31).SelectMany(i => new object[] { "Sailor" + i, Role.Seaman, true }).ToArray());
        Assert.Equal(30, language.fleetMemberList.Count);
        // An existing member is still updated when the fleet is full, and a removal still works,
        // so only new members are refused.
        Members("Sailor1", Role.Commander, true);
        Assert.Equal((int)Role.Commander, language.fleetMemberList[0].pRole);
        Send(91, 2, 2, "Sailor2", 0, -1, true);
        Assert.True(World.RunUntil(() => language.fleetMemberList.Count == 29));
    }

    [Fact]
    public void F4_CreateFleet_FromTypedNameAndTag_SendsRequest81()
    {
        Player("Alice", 500);
        scene.Click("FleetButton");
        scene.Click("FleetName");
        scene.Type("Sea_Wolves");
        scene.Click("FleetTag");
        scene.Type("WOLF");
        scene.Click("Create");
        // Request 81 carries the typed name and tag, and no message box appears.
        Assert.Equal(new object[] { (byte)81, "Sea_Wolves", "WOLF" }, NextRequest());
        Assert.False(scene.menu.messBoxBg.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(100, "Sea_Wolves", "WOLF", 125)]
    [InlineData(500, "Sea Wolves", "WOLF", 461)]
    [InlineData(500, "Sea_Wolves", "WOLVES", 0)]
    [InlineData(500, "Sea_Wolves", "WOLVESX", 462)]
    [InlineData(500, "Sea_Wolves", "W0LF", 463)]
    [InlineData(500, "Sea_Wolves", "", 464)]
    public void F4_CreateFleet_RefusesGoldNameAndTag(int gold, string name, string tag, int message)
    {
        Player("Alice", gold);
        scene.Click("FleetButton");
        // Set without typing, past the fields' caps, and released on the Create button.
        board.newFleetName = name;
        board.newFleetTag = tag;
        // The fields are set directly, so their typing caps do not apply: the six-letter tag
        // "WOLVES" is accepted by Create, while "WOLVESX" is refused.
        board.MouseButtonUpAsButton(0, 3, 16);
        if (message == 0)
            Assert.Equal(new object[] { (byte)81, name, tag }, NextRequest());
        else
        {
            AssertMessage(message);
            // After a refusal, 100 of running shows that nothing reached the server.
            World.RunUntil(() => false, 100);
            Assert.Empty(server.Requests);
        }
    }

    [Fact]
    public void F5_JoinFleet_ByTypedNumber_OrMessage329()
    {
        scene.Click("FleetButton");
        scene.Click("FleetID");
        scene.Type("42");
        scene.Click("Join");
        // The typed text is sent as the int 42 in request 84.
        Assert.Equal(new object[] { (byte)84, 42 }, NextRequest());
        scene.Click("FleetID");
        scene.Type("x");
        scene.Click("Join");
        // Once the field no longer parses as a number, Join shows message 329 instead of sending.
        AssertMessage(329);
    }

    [Fact]
    public void F6_LeaveFleet_SendsOwnIdWithRoleMinusOne()
    {
        AdmiralWithCrew();
        scene.Click("Leave");
        // Request 83 is sent with fleet 7, Alice's own id 1, role -1 and her name.
        Assert.Equal(new object[] { (byte)83, 7, 1, -1, "Alice" }, NextRequest());
    }

    [Fact]
    public void F7_MemberActions_AskThenSendOnYes()
    {
        AdmiralWithCrew();
        scene.Click("Row3");
        Assert.True(board.selectWindow.activeSelf);
        Assert.Equal("Bob", board.textUse[75].text);
        // For Bob, an Admiral's select window shows four of its six buttons.
        Assert.Equal(new[] { true, false, true, true, false, true }, board.selectWindowButtonSet.Select(b => b.activeSelf));

        // Row, action, question, and the request its Yes sends.
        object[][] steps =
        {
            new object[] { "Row3", "SquadInvite", 471, new object[] { (byte)74, "Bob" } },
            new object[] { "Row3", "Remove", 467, new object[] { (byte)83, 7, 2, -1, "Bob" } },
            new object[] { "Row3", "Promote", 468, new object[] { (byte)83, 7, 2, 1, "Bob" } },
            new object[] { "Row3", "HandOver", 475, new object[] { (byte)83, 7, 2, 2, "Bob" } },
            new object[] { "Row2", "Demote", 469, new object[] { (byte)83, 7, 4, 0, "Dan" } },
            new object[] { "Row4", "Accept", 470, new object[] { (byte)83, 7, 3, 0, "Cid" } }
        };
        foreach (object[] step in steps)
        {
            // Each step closes the select window first, so the row click opens it again for the
            // next member.
            scene.Click("CloseSelect");
            scene.Click((string)step[0]);
            scene.Click((string)step[1]);
            AssertMessage((int)step[2]);
            scene.Click("Yes");
            // Squad invite sends request 74 with only the name. The fleet actions send 83 with
            // fleet 7, the member's id, the new role number and the name.
            Assert.Equal((object[])step[3], NextRequest());
        }
        scene.Click("CloseSelect");
        Assert.False(board.selectWindow.activeSelf);
    }

    [Fact]
    public void F7_PromoteRefusedAtThreeCommanders_StateAndInviteByQuestion()
    {
        AdmiralWithCrew();
        // Dan, Eve and Fay make three commanders, and Bob moves down to Row5.
        Members("Eve", Role.Commander, true, "Fay", Role.Commander, true);
        scene.Click("Row5");
        Assert.Equal("Bob", board.textUse[75].text);
        scene.Click("Promote");
        // With three commanders, Promote shows notice 485 instead of a question, and OK closes it.
        AssertMessage(485);
        scene.Click("OK");

        scene.Click("FleetState");
        AssertMessage(440);
        scene.Click("Yes");
        // Yes on the state question sends request 82 with fleet 7 and 2, and the board then shows
        // "State: closed".
        Assert.Equal(new object[] { (byte)82, 7, 2 }, NextRequest());
        Assert.Equal("State: closed", board.textUse[4].text);

        scene.Click("Invite");
        AssertMessage(472);
        scene.Click("InviteName");
        scene.Type("Gus");
        scene.Click("Yes");
        // An invite by typed name sends request 83 with id 0 and role -2.
        Assert.Equal(new object[] { (byte)83, 7, 0, -2, "Gus" }, NextRequest());
    }

    [Fact]
    public void F7_SelectWindow_OffersWhatTheRolesAllow()
    {
        Player("Dan", 500);
        Fleet(2);
        Members("Alice", Role.Admiral, true, "Bob", Role.Seaman, true, "Cid", Role.Pending, false, "Dan", Role.Commander, true);
        scene.Click("FleetButton");
        Assert.True(scene.Button("Invite").gameObject.activeSelf);
        scene.Click("Row3");
        Assert.Equal("Bob", board.textUse[75].text);
        // As a Commander, Dan is offered two actions on Bob and can see Invite.
        Assert.Equal(new[] { true, false, true, false, false, false }, board.selectWindowButtonSet.Select(b => b.activeSelf));
        scene.Click("CloseSelect");

        Members("Dan", Role.Seaman, true);
        scene.Click("Row1");
        // Demoted to Seaman, Dan gets one action and loses Invite.
        Assert.Equal(new[] { true, false, false, false, false, false }, board.selectWindowButtonSet.Select(b => b.activeSelf));
        Assert.False(scene.Button("Invite").gameObject.activeSelf);

        Members("Dan", Role.Pending, true);
        // As Pending, Dan gets no actions and every row button is hidden.
        Assert.All(board.selectWindowButtonSet, b => Assert.False(b.activeSelf));
        Assert.All(Enumerable.Range(1, 4), i => Assert.False(scene.Button("Row" + i).gameObject.activeSelf));
    }

    [Fact]
    public void F8_TextFields_OnlyOnTheOpenNoFleetPage_CappedAndRealignedOnResize()
    {
        World.Frame();
        // The text fields appear only while the board is open on the no-fleet page.
        Assert.Empty(scene.Fields());
        scene.Click("FleetButton");
        Assert.Equal(new[] { "FleetName", "FleetTag", "FleetID" }, scene.Fields().Keys);
        scene.Click("FleetName");
        scene.Type(new string('x', 40));
        scene.Click("FleetTag");
        scene.Type("ABCDEFGH");
        scene.Click("FleetID");
        scene.Type("123456789");
        // Typing beyond the caps keeps 30 characters for the name, 5 for the tag and 6 for the id.
        Assert.Equal(new[] { 30, 5, 6 }, new[] { board.newFleetName, board.newFleetTag, board.exsistingFleetID }.Select(t => t.Length));

        // The settings board, an open message box and a fleet page each hide the fields.
        board.settingBoard.useSetting = true;
        World.Frame();
        Assert.Empty(scene.Fields());
        board.settingBoard.useSetting = false;
        scene.menu.ShowMessageBox(125, 2, true);
        World.Frame();
        Assert.Empty(scene.Fields());
        scene.Click("OK");
        Fleet(2);
        Assert.Empty(scene.Fields());

        Rect before = scene.FieldRect("FleetName");
        Vector2 join = scene.Button("CloseBoard").detectPos[0];
        // The resize must move both the field rect and the button's hit area. The board stays
        // closable at the new size, and the field font size becomes 23.
        UnityEngine.Screen.width = 1280;
        UnityEngine.Screen.height = 720;
        World.Frame();
        Assert.NotEqual(before, scene.FieldRect("FleetName"));
        Assert.NotEqual(join, scene.Button("CloseBoard").detectPos[0]);
        Assert.Equal(23, board.guiSkin.textField.fontSize);
        scene.Click("CloseBoard");
        Assert.False(board.fleetBoard.activeSelf);
    }

    [Fact]
    public void F9_MessageBox_NoticeClosesWithOk_QuestionWithNoOrYes()
    {
        AdmiralWithCrew();
        scene.menu.ShowMessageBox(125, 2, true);
        // A notice shows only OK.
        Assert.Equal(new[] { "OK" }, scene.ActiveButtons().Where(b => b == "OK" || b == "Yes" || b == "No"));
        scene.Click("OK");
        Assert.False(scene.menu.messBoxBg.gameObject.activeSelf);

        scene.Click("FleetState");
        // A question shows Yes and No.
        Assert.Equal(new[] { "Yes", "No" }, scene.ActiveButtons().Where(b => b == "OK" || b == "Yes" || b == "No"));
        scene.Click("No");
        Assert.False(scene.menu.messBoxBg.gameObject.activeSelf);
        // No closes the box, and running 100 more shows that no request was sent.
        World.RunUntil(() => false, 100);
        Assert.Empty(server.Requests);
        scene.Click("FleetState");
        scene.Click("Yes");
        Assert.False(scene.menu.messBoxBg.gameObject.activeSelf);
        // Yes closes the box and sends request 82.
        Assert.Equal((byte)82, NextRequest()[0]);
    }

    [Fact]
    public void N5_PlayerDataEvent_SetsGoldAndPlayerName()
    {
        // Player waits until both values have arrived; the asserts then pin them.
        Player("Alice", 500);
        Assert.Equal(500, scene.menu.moneyG);
        Assert.Equal("Alice", language.playerName);
    }
}
