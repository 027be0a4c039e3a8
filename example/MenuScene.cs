// The menu scene as the editor would build it: the language data, the data paths, the fleet board
// with its pages, rows, buttons, texts and fields, the menu with its message box, and PhotonGlobal
// pointed at the game server. Buttons are found by name, laid out on a grid of the 1920 x 1080
// design screen, with blank placeholder textures.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the menu objects and gives Program a way to click, type and read the screen by the names
/// the buttons and fields were made with.
/// </summary>
public class MenuScene
{
    /// <summary>
    /// The position in this array is the button's clickButton index on the board, 0 to 27; the null
    /// leaves slot 24 empty.
    /// </summary>
    public static readonly string[] boardButtons =
    {
        "FleetTab", "HarbourTab", "PrevPage", "NextPage", "FleetState",
        "Row1", "Row2", "Row3", "Row4", "Row5", "Row6", "Row7", "Row8", "Row9", "Row10",
        "Leave", "Create", "Join", "SquadInvite", "Accept", "Remove", "Promote", "Demote", "HandOver",
        null, "CloseSelect", "CloseBoard", "Invite"
    };

    public PhotonGlobal photon;
    public Wars_LanguageData language;
    public Wars_ResourcePath paths;
    public Wars_FleetBoard board;
    public Wars_MenuFunction menu;
    /// <summary>
    /// Name to object for every button and field made by Button and Field; a name made twice keeps
    /// the later object.
    /// </summary>
    readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

    public MenuScene(string serverAddress, int serverPort)
    {
        int first = World.objects.Count;
        // Photon is made first because World.Awake goes in order of making, so PhotonGlobal.Awake
        // creates PS before Wars_MenuFunction.Awake subscribes to it.
        photon = World.Make<PhotonGlobal>("Photon");
        photon.serverAddress = serverAddress;
        photon.serverPort = serverPort;
        photon.applicationName = "Wars";

        // Unity runs the game in the folder that holds its data: the sentences come in through the
        // editor's import of Language.txt.
        Directory.SetCurrentDirectory(System.AppContext.BaseDirectory);
        language = World.Make<Wars_LanguageData>("Language");
        language.loadingText = new[] { World.Make<GUIText>("LoadingText") };
        // The import flag is on only around this one OnValidate call.
        language.importText = true;
        language.SendMessage("OnValidate");
        language.importText = false;

        paths = World.Make<Wars_ResourcePath>("DataPath");
        paths.tag = "DataPath";
        paths.fleetLevel = new[] { 0, 1000, 2500, 5000, 8000, 12000, 17000, 23000, 30000, 40000, 50000, 60000 };

        board = World.Make<Wars_FleetBoard>("FleetBoard");
        board.transform.position = new Vector3(0.5f, 0.5f, 0);
        board.dialogue = language;
        board.guiSkin = new GUISkin();
        board.settingBoard = World.Make<Wars_Settings>("Settings");
        board.playerNameColor = new Color(1, 0.8f, 0);
        board.otherOnlineNameColor = new Color(1, 1, 1);
        board.otherOfflineNameColor = new Color(0.5f, 0.5f, 0.5f);
        board.fleetBoard = World.Make("Board", board.transform);
        // The board starts hidden, so World.Awake and every frame's messages skip all its pages,
        // rows, buttons and texts until it is shown.
        board.fleetBoard.SetActive(false);
        board.fleetPage = World.Make("FleetPage", board.fleetBoard.transform);
        board.habourPage = World.Make("HarbourPage", board.fleetBoard.transform);
        board.haveFleetPage = World.Make("HaveFleetPage", board.fleetPage.transform);
        board.noFleetPage = World.Make("NoFleetPage", board.fleetPage.transform);
        board.selectWindow = World.Make("SelectWindow", board.haveFleetPage.transform);
        // Ten row sets, one for each member row.
        board.fleetMemberSet = Enumerable.Range(1, 10).Select(i => World.Make("RowSet" + i, board.haveFleetPage.transform)).ToArray();
        board.newFleetNameFieldObj = Field("FleetName", board.noFleetPage.transform, new Rect(-400, -200, 500, 50));
        board.newFleetTagFieldObj = Field("FleetTag", board.noFleetPage.transform, new Rect(-400, -270, 200, 50));
        board.exsistingFleetIDFieldObj = Field("FleetID", board.noFleetPage.transform, new Rect(-400, -340, 200, 50));

        // Button i goes in column i % 6 and row i / 6; for example, Row3 at i = 7 sits at x 0.26,
        // y 0.84.
        board.clickButton = new Wars_MenuButtons[boardButtons.Length];
        for (int i = 0; i < boardButtons.Length; i++)
            if (boardButtons[i] != null)
                board.clickButton[i] = Button(boardButtons[i], ButtonPage(i), "Fleet", 0.1f + i % 6 * 0.16f, 0.92f - i / 6 * 0.08f);
        // Slots 18 to 23, SquadInvite to HandOver; these are built before the texts because
        // TextPage parents texts 76 to 81 to them.
        board.selectWindowButtonSet = board.clickButton.Skip(18).Take(6).Select(b => b.gameObject).ToArray();
        // Eighty-six texts, indices 0 to 85, each placed under the page TextPage picks.
        board.textUse = Enumerable.Range(0, 86).Select(i => World.Make<GUIText>("Text" + i, TextPage(i))).ToArray();

        menu = World.Make<Wars_MenuFunction>("Menu");
        menu.dialogue = language;
        menu.fleetBoard = board;
        // The board and the menu refer to each other.
        board.menuFunction = menu;
        menu.messBoxBg = World.Make<GUITexture>("MessageBox");
        menu.messBoxBg.transform.position = new Vector3(0.5f, 0.3f, 0);
        menu.messBoxText = World.Make<GUIText>("MessageText", menu.messBoxBg.transform);
        menu.messBoxField = Field("InviteName", menu.messBoxBg.transform, new Rect(-200, -20, 400, 40)).GetComponent<GUITexture>();
        // Only slots 196 to 199 are filled, the indices Wars_MenuFunction uses for OK, Yes, No and
        // the fleet button.
        menu.clickButton = new Wars_MenuButtons[200];
        menu.clickButton[196] = Button("OK", menu.messBoxBg.transform, "Menu", 0.4f, 0.12f);
        menu.clickButton[197] = Button("Yes", menu.messBoxBg.transform, "Menu", 0.5f, 0.12f);
        menu.clickButton[198] = Button("No", menu.messBoxBg.transform, "Menu", 0.6f, 0.12f);
        // With no parent, the fleet button stays active while the board is hidden.
        menu.clickButton[199] = Button("FleetButton", null, "Menu", 0.9f, 0.05f);

        World.Awake(first);
    }

    /// <summary>
    /// Rows 5 to 14 go to their row set, Create and Join to the no-fleet page, 18 to 25 to the
    /// select window, the tabs and CloseBoard to the board itself, and the rest to the have-fleet
    /// page.
    /// </summary>
    Transform ButtonPage(int i)
    {
        if (i >= 5 && i <= 14)
            return board.fleetMemberSet[i - 5].transform;
        if (i == 16 || i == 17)
            return board.noFleetPage.transform;
        if (i >= 18 && i <= 25)
            return board.selectWindow.transform;
        if (i == 0 || i == 1 || i == 26)
            return board.fleetBoard.transform;
        return board.haveFleetPage.transform;
    }

    /// <summary>
    /// Rows get five texts each, so i = 27 goes to row set (27 - 13) / 5 = 2; indices not listed,
    /// such as 2 to 12, 73, 74 and 82 to 85, go to the have-fleet page.
    /// </summary>
    Transform TextPage(int i)
    {
        if (i <= 1)
            return board.fleetBoard.transform;
        if (i >= 13 && i <= 62)
            return board.fleetMemberSet[(i - 13) / 5].transform;
        if (i >= 63 && i <= 69)
            return board.noFleetPage.transform;
        if (i >= 70 && i <= 72)
            return board.habourPage.transform;
        if (i == 75)
            return board.selectWindow.transform;
        if (i >= 76 && i <= 81)
            return board.selectWindowButtonSet[i - 76].transform;
        return board.haveFleetPage.transform;
    }

    /// <summary>
    /// The rect is the GUITexture's pixel inset, later turned into an OnGUI rect by FieldRect.
    /// </summary>
    GameObject Field(string name, Transform parent, Rect inset)
    {
        GameObject g = World.Make(name, parent);
        g.AddComponent<GUITexture>().pixelInset = inset;
        named[name] = g;
        return g;
    }

    /// <summary>
    /// Each button gets a 140 by 40 pixel inset centred on its position, and two blank textures
    /// stored under Interface/, the language, the path, the name and _normal or _pressed; language
    /// must already exist when this runs.
    /// </summary>
    Wars_MenuButtons Button(string name, Transform parent, string path, float x, float y)
    {
        Wars_MenuButtons b = World.Make<Wars_MenuButtons>(name, parent);
        b.transform.position = new Vector3(x, y, 0);
        b.gameObject.AddComponent<GUITexture>().pixelInset = new Rect(-70, -20, 140, 40);
        b.path = path;
        foreach (string look in new[] { "_normal", "_pressed" })
        {
            Texture2D texture = new Texture2D();
            texture.name = name + look;
            Resources.assets["Interface/" + language.language + "/" + path + "/" + name + look] = texture;
        }
        named[name] = b.gameObject;
        return b;
    }

    public Wars_MenuButtons Button(string name) { return named[name].GetComponent<Wars_MenuButtons>(); }

    /// <summary>The OnGUI rect of a text field, as its board draws it.</summary>
    public Rect FieldRect(string name)
    {
        GUITexture field = named[name].GetComponent<GUITexture>();
        // The invite field is converted against its own transform, and the board's three fields
        // against the board's transform.
        return name == "InviteName" ? menu.SetOnGUIResolution(field.transform, field.pixelInset) : board.SetOnGUIResolution(board.transform, field.pixelInset);
    }

    /// <summary>Clicks the middle of a named button or text field.</summary>
    public void Click(string name)
    {
        if (!named.ContainsKey(name))
            throw new KeyNotFoundException("no button or field named " + name);
        Wars_MenuButtons b = named[name].GetComponent<Wars_MenuButtons>();
        if (b != null)
        {
            // Clicks the midpoint of the two ranges in detectPos: horizontal from entry 0,
            // vertical from entry 1.
            World.Click(new Vector3((b.detectPos[0].x + b.detectPos[0].y) / 2, (b.detectPos[1].x + b.detectPos[1].y) / 2, 0));
            return;
        }
        Rect r = FieldRect(name);
        // OnGUI y counts down from the top and mouse y up from the bottom, so a rect at y 500,
        // height 40 on a 1080 screen is clicked at 1080 - 520 = 560.
        World.Click(new Vector3(r.x + r.width / 2, UnityEngine.Screen.height - (r.y + r.height / 2), 0));
    }

    /// <summary>Types into the focused field.</summary>
    public void Type(string text)
    {
        // The text is set, then one frame runs so the field drawn in that frame's OnGUI can take
        // it.
        GUI.typed = text;
        World.Frame();
    }

    /// <summary>The fields drawn in the last frame, by name, with their text.</summary>
    public Dictionary<string, string> Fields()
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        // GUI.drawn is cleared before each OnGUI pass, so it holds the last frame only; a field
        // counts as drawn when a drawn rect equals the one FieldRect works out now.
        foreach (KeyValuePair<Rect, string> drawn in GUI.drawn)
            foreach (string name in new[] { "FleetName", "FleetTag", "FleetID", "InviteName" })
                if (FieldRect(name).Equals(drawn.Key))
                    fields[name] = drawn.Value;
        return fields;
    }

    public IEnumerable<string> Texts()
    {
        // Only texts active in the hierarchy with non-empty text are listed.
        return board.textUse.Where(t => t.gameObject.activeInHierarchy && t.text != string.Empty).Select(t => t.text);
    }

    public IEnumerable<string> ActiveButtons()
    {
        // Board buttons come first, then menu buttons; empty slots, such as 24 and menu slots 0 to
        // 195, are skipped.
        return board.clickButton.Concat(menu.clickButton)
            .Where(b => b != null && b.gameObject.activeInHierarchy).Select(b => b.name);
    }

    public string Screen()
    {
        string screen = "texts: " + string.Join(" | ", Texts()) + "\n"
            + "fields: " + string.Join(" ", Fields().Select(f => f.Key + "=\"" + f.Value + "\"")) + "\n"
            + "buttons: " + string.Join(" ", ActiveButtons()) + "\n";
        // The message line is shown only while the box is open.
        if (menu.messBoxBg.gameObject.activeSelf)
            screen += "message: " + menu.messBoxText.text + "\n";
        // Gold and name are what PlayerDataUpdate last received from the server.
        return screen + "gold: " + menu.moneyG + "  player: " + language.playerName + "\n";
    }
}
