// D1 to D7: texts, their export and import, settings on quit, the editor's validation of the data
// objects, and the menu buttons, called as the editor and the runtime call them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorDataTests : SceneTest
{
    [Fact]
    public void D1_StringToLanguage_ReplacesTokens_AndAwakeShowsLoadingText()
    {
        Wars_LanguageData data = World.Make<Wars_LanguageData>("Language");
        // 485 entries are needed so that index 484 exists; Awake later shows that entry as the
        // loading text.
        data.sentence = new string[485];
        data.sentence[1] = "one";
        data.sentence[12] = "twelve";
        data.sentence[484] = "Loading";
        data.npcName = new[] { "Nel" };
        data.npcShip = new[] { "Nimble" };
        data.shipName = new[] { "Kite Class" };
        // LanUse1 becomes sentence[1], UseNPCN0 becomes npcName[0], UseShipN0 becomes npcShip[0]
        // and UShipClass0 becomes shipName[0]. The two characters \n become a line break.
        Assert.Equal("one \nsaid Nel on Nimble , a Kite Class", data.StringToLanguage("LanUse1 \\nsaid UseNPCN0 on UseShipN0 , a UShipClass0"));
        // LanUse12 must turn into "twelve" and not into "one" followed by "2", so the whole number
        // after the token is taken as the index.
        Assert.Equal("one and twelve", data.StringToLanguage("LanUse1 and LanUse12"));

        data.loadingText = new[] { World.Make<GUIText>("LoadingText") };
        // SendMessage invokes Awake the way the engine would.
        data.SendMessage("Awake");
        Assert.Equal("Loading", data.loadingText[0].text);
    }

    [Fact]
    public void D2_ExportThenImport_RoundTripsTexts_WithMultiLineSentences()
    {
        // A unique temporary name, because the export writes name + ".txt" and the import reads
        // from the same name.
        string name = Path.Combine(Path.GetTempPath(), "wars_texts_" + Guid.NewGuid().ToString("N"));
        Wars_LanguageData data = World.Make<Wars_LanguageData>(name);
        // Sentences containing line breaks check that multi-line entries survive the text file and
        // are not split into extra entries.
        data.sentence = new[] { "first", "two\nlines", "last\nof two" };
        data.shipName = new[] { "Kite" };
        data.npcName = new[] { "Nel", "Ody" };
        data.exportText = true;
        data.SendMessage("OnValidate");

        Wars_LanguageData copy = World.Make<Wars_LanguageData>(name);
        copy.importText = true;
        copy.SendMessage("OnValidate");
        // The file is deleted before the asserts, so a failing assert does not leave it behind.
        File.Delete(name + ".txt");
        Assert.Equal(data.sentence, copy.sentence);
        Assert.Equal(data.shipName, copy.shipName);
        Assert.Equal(data.npcName, copy.npcName);
        // npcShip was never set on data, yet the import gives an empty array rather than null.
        Assert.Empty(copy.npcShip);
    }

    [Fact]
    public void D3_QuitSavesSettings_AndValidateSizesBuffersAndResetsSquad()
    {
        Wars_LanguageData data = World.Make<Wars_LanguageData>("Language");
        // The settings are preset to values that differ from what OnApplicationQuit must write, so
        // every expected value proves a write.
        PlayerPrefs.SetInt("NeedTutorial", 0);
        PlayerPrefs.SetInt("AutoCenter", 1);
        PlayerPrefs.SetInt("HasUpgrade", 0);
        data.steerControl = 2;
        data.autoCenter = false;
        data.SendMessage("OnApplicationQuit");
        // Expected order: NeedTutorial 1, SteerControl 2 from steerControl, AutoCenter 0 because
        // autoCenter is false, and HasUpgrade 1.
        Assert.Equal(new[] { 1, 2, 0, 1 }, new[] { "NeedTutorial", "SteerControl", "AutoCenter", "HasUpgrade" }.Select(PlayerPrefs.GetInt));

        data.playerShips = new Wars_MenuFunction.PLAYERSHIPBUFFER[3];
        data.rEXP.nationREXP = new int[2];
        // Six names against five ready flags: OnValidate must reset the squad even when the array
        // lengths disagree.
        data.squad.playerNameSQ = new[] { "Nel", "Ody", "Pim", "Quo", "Ray", "Sol" };
        data.squad.playerReady = new[] { true, true, true, true, true };
        data.squad.sqID = 5;
        // OnValidate resizes playerShips to 50 and nationREXP to 10, and resets the squad. sqID
        // becomes -1, names become empty, ships -1 (playerShipSQ was never set) and ready flags
        // false.
        data.SendMessage("OnValidate");
        Assert.Equal(50, data.playerShips.Length);
        Assert.Equal(10, data.rEXP.nationREXP.Length);
        Assert.Equal(-1, data.squad.sqID);
        Assert.All(data.squad.playerNameSQ, n => Assert.Equal(string.Empty, n));
        Assert.All(data.squad.playerShipSQ, s => Assert.Equal(-1, s));
        Assert.All(data.squad.playerReady, r => Assert.False(r));
    }

    [Fact]
    public void D4_ObjectDataValidate_FitsCamoArraysMountsAndShipValues()
    {
        Wars_ObjectData ship = World.Make<Wars_ObjectData>("Kite");
        ship.objectName = "Kite";
        ship.camoPath = new[] { "grey", "blue" };
        ship.camoName = new[] { "Grey" };
        ship.gunSets = new[] { new Wars_ObjectData.GunPos(), new Wars_ObjectData.GunPos() };
        ship.gunSets[0].mainGun = true;
        Wars_ObjectData.ShipValues values = new Wars_ObjectData.ShipValues();
        values.type = Wars_ObjectData.ShipValues.HULLClASSIFICATION.SS;
        values.minDisplace = 500;
        // A minimum above the maximum, a sell price above the cost and nation 9 are each expected
        // to be corrected by OnValidate.
        values.maxDisplace = 300;
        values.cost = 40;
        values.sell = 55;
        values.armorCostBelt = 40;
        values.armorSellBelt = 55;
        values.nation = 9;
        values.defaultGunMounted = new[] { 7 };
        ship.shipData = new[] { values };
        // values is checked through the same reference after OnValidate, which works only because
        // ShipValues is a class.
        ship.SendMessage("OnValidate");

        // camoName is padded with null to the length of camoPath (2), and camoREXP follows that
        // length.
        Assert.Equal(new[] { "Grey", null }, ship.camoName);
        Assert.Equal(2, ship.camoREXP.Length);
        // Each gun set is named by its mainGun flag and index, and availableType gets six entries.
        Assert.Equal(new[] { "mainGun_0", "SubGun_1" }, ship.gunSets.Select(g => g.name));
        Assert.Equal(6, ship.gunSets[1].availableType.Length);
        Assert.Equal("Kite", values.name);
        // minDisplace 500 is clamped to maxDisplace 300. Likewise sell 55 is clamped to cost 40,
        // armorSellBelt to armorCostBelt, and nation 9 is reset to 0.
        Assert.Equal(300, values.minDisplace);
        Assert.Equal(40, values.sell);
        Assert.Equal(40, values.armorSellBelt);
        Assert.Equal(0, values.nation);
        Assert.Equal(3, values.defaultArmorDeck.Length);
        // defaultGunMounted is padded with -1 up to the two gun sets.
        Assert.Equal(new[] { 7, -1 }, values.defaultGunMounted);
        Assert.Equal("Kite", Assert.Single(ship.subData).name);
    }

    [Fact]
    public void D4_ObjectDataValidate_KeepsSixOfMoreTypes_AndCameraMinNotAboveMax()
    {
        Wars_ObjectData ship = World.Make<Wars_ObjectData>("Kite");
        ship.gunSets = new[] { new Wars_ObjectData.GunPos() };
        ship.gunSets[0].availableType = new[] { true, false, true, false, true, true, true, true };
        ship.shipData = new[] { new Wars_ObjectData.ShipValues("Kite") };
        ship.shipData[0].camMinDis = -5;
        ship.shipData[0].camMaxDis = -10;
        // availableType is cut to its first six entries. A negative camMinDis (-5) becomes 0, and
        // camMaxDis (-10) is raised to 0, so min never ends above max.
        ship.SendMessage("OnValidate");
        Assert.Equal(new[] { true, false, true, false, true, true }, ship.gunSets[0].availableType);
        Assert.Equal(0, ship.shipData[0].camMinDis);
        Assert.Equal(0, ship.shipData[0].camMaxDis);
    }

    [Fact]
    public void D5_MissionDataValidate_FitsAreasAndOrigins_AndNamesStages()
    {
        Wars_MissionData missions = World.Make<Wars_MissionData>("Missions");
        Wars_MissionData.MISSIONSTAGE kept = new Wars_MissionData.MISSIONSTAGE();
        kept.battleArea = new[] { 100, 200 };
        kept.origin = new[] { 5, 6 };
        Wars_MissionData.MISSIONSTAGE wrong = new Wars_MissionData.MISSIONSTAGE();
        wrong.battleArea = new[] { 1 };
        missions.nationMission = new[] { new Wars_MissionData.NATIONMISSION() };
        missions.nationMission[0].missions = new[] { new Wars_MissionData.MISSIONDATA() };
        missions.nationMission[0].missions[0].stages = new[] { kept, wrong };
        missions.multiPlayMatch = new[] { new Wars_MissionData.MATCHDATA() };
        // kept has two-entry arrays, while wrong has a one-entry battleArea and no origin.
        missions.SendMessage("OnValidate");

        Assert.Equal(new[] { 100, 200 }, kept.battleArea);
        Assert.Equal(new[] { 5, 6 }, kept.origin);
        // The wrong-length battleArea is replaced by 2000 by 2000 and the missing origin by 0, 0;
        // kept is left unchanged.
        Assert.Equal(new[] { 2000, 2000 }, wrong.battleArea);
        Assert.Equal(new[] { 0, 0 }, wrong.origin);
        // Stages are named by their position, counting from 1.
        Assert.Equal(new[] { "Stage 1", "Stage 2" }, new[] { kept.name, wrong.name });
        // A match with no area gets 750 by 750, with origin 0, 0.
        Assert.Equal(new[] { 750, 750 }, missions.multiPlayMatch[0].battleArea);
        Assert.Equal(new[] { 0, 0 }, missions.multiPlayMatch[0].origin);
    }

    [Fact]
    public void D6_ResourcePath_BuildsExpTable_AndLoadsDataByIndex()
    {
        Wars_ResourcePath paths = World.Make<Wars_ResourcePath>("DataPath");
        paths.tonew = new int[6];
        paths.useAuto = paths.newEXP = true;
        paths.startLevel = 1;
        paths.endLevel = 3;
        paths.startExp = 100;
        paths.newPercent = 1.5f;
        // Levels 1 to 3: tonew[1] = startExp 100, tonew[2] = 100 × 1.5 = 150, tonew[3] = 150 × 1.5
        // = 225. Entries outside that range stay 0.
        paths.SendMessage("OnValidate");
        Assert.Equal(new[] { 0, 100, 150, 225, 0, 0 }, paths.tonew);
        paths.newEXP = false;
        paths.increasePercent = 10;
        paths.SendMessage("OnValidate");
        // With newEXP off and increasePercent 10, the values equal the first table scaled by 1.1
        // and truncated, for example 225 × 1.1 = 247.5, giving 247.
        Assert.Equal(new[] { 0, 110, 165, 247, 0, 0 }, paths.tonew);

        Wars_ObjectData ship = World.Make<Wars_ObjectData>("Kite");
        Wars_GlobalGunData gun = World.Make<Wars_GlobalGunData>("Gun");
        // Resources.assets maps load paths to objects, so GetShipData(i) and GetGunData(i) load
        // whatever the path at index i names.
        Resources.assets["Ships/Kite"] = ship;
        Resources.assets["Guns/Gun"] = gun;
        paths.shipData = new[] { "Ships/Kite" };
        paths.gunData = new[] { "Guns/Gun" };
        Assert.Same(ship, paths.GetShipData(0));
        Assert.Same(gun, paths.GetGunData(0));
        // Index 1 is past each one-entry path array, and null is returned.
        Assert.Null(paths.GetShipData(1));
        Assert.Null(paths.GetGunData(1));
    }

    /// <summary>
    /// Places a button at the centre of the screen, with path "Main", and registers a texture under
    /// "Interface/" + each given path so that the button can load it.
    /// </summary>
    static Wars_MenuButtons Button(string name, params string[] textures)
    {
        Wars_MenuButtons button = World.Make<Wars_MenuButtons>(name);
        button.gameObject.AddComponent<GUITexture>();
        button.transform.position = new Vector3(0.5f, 0.5f, 0);
        button.path = "Main";
        foreach (string texture in textures)
            Resources.assets["Interface/" + texture] = new Texture2D();
        return button;
    }

    static Texture Asset(string path) { return (Texture)Resources.assets["Interface/" + path]; }

    [Fact]
    public void D7_MenuButton_LaysOutLoadsByLanguageAndShowsMouseStates()
    {
        Wars_MenuButtons button = Button("Start", "EN/Main/Start_normal", "EN/Main/Start_pressed", "EN/Main/Start_over", "CN/Main/Start_normal", "CN/Main/Start_pressed");
        button.overTexture = true;
        GUITexture look = button.GetComponent<GUITexture>();
        // Scale 0.5 halves the rect, from (-100, -20, 200, 40) to (-50, -10, 100, 20). With the
        // 1920 × 1080 screen set in SceneTest, the centre is (960, 540), so detectPos[0] holds x
        // from 910 to 1010 and detectPos[1] holds y from 530 to 550.
        button.InitializeInterface(0.5f, new Rect(-100, -20, 200, 40), null, "EN", true);
        Assert.Equal(new Rect(-50, -10, 100, 20), look.pixelInset);
        Assert.Equal(new Vector2(910, 1010), button.detectPos[0]);
        Assert.Equal(new Vector2(530, 550), button.detectPos[1]);
        Assert.Equal(-1, button.fingerId);
        Assert.Same(Asset("EN/Main/Start_normal"), look.texture);

        // Click shows the pressed texture, release returns to normal, hover shows the over texture
        // because overTexture is set, and clearing returns to normal.
        button.MouseClickEvent();
        Assert.Same(Asset("EN/Main/Start_pressed"), look.texture);
        button.MouseUpEvent();
        Assert.Same(Asset("EN/Main/Start_normal"), look.texture);
        button.MouseOverEvent();
        Assert.Same(Asset("EN/Main/Start_over"), look.texture);
        button.ClearMouseEvent();
        Assert.Same(Asset("EN/Main/Start_normal"), look.texture);

        // Switching to "CN" reloads the textures from the CN folder.
        button.LoadTexture("CN");
        Assert.Same(Asset("CN/Main/Start_normal"), look.texture);
        Assert.Same(Asset("CN/Main/Start_pressed"), button.mclick);
        // Unloading clears the shown texture and both the pressed and over textures.
        button.UnloadTexture();
        Assert.Null(look.texture);
        Assert.Null(button.mclick);
        Assert.Null(button.mover);
    }

    [Fact]
    public void D7_MenuButton_HitTestByKind_AndFullWidth()
    {
        Wars_MenuButtons button = Button("Start");
        // At scale 1, the hit area spans x 860 to 1060 and y 520 to 560, so x 1000 is inside and x
        // 1061 is just past the right edge.
        button.InitializeInterface(1, new Rect(-100, -20, 200, 40), null, "EN", false);
        Assert.True(button.CheckMouseOver(new Vector3(1000, 550, 0)));
        Assert.False(button.CheckMouseOver(new Vector3(1061, 550, 0)));

        button.transform.position = new Vector3(0.25f, 0.5f, 0);
        // The button has moved to x 480, but a button that is not movable still uses the area
        // computed at initialisation, so the point misses.
        Assert.False(button.CheckMouseOver(new Vector3(480, 540, 0)));
        button.movable = true;
        // Once the button is movable, the hit test follows the current position.
        Assert.True(button.CheckMouseOver(new Vector3(480, 540, 0)));
        button.disabled = true;
        Assert.False(button.CheckMouseOver(new Vector3(480, 540, 0)));
        button.disabled = false;
        button.circle = true;
        // A circle button rejects this same point.
        Assert.False(button.CheckMouseOver(new Vector3(480, 540, 0)));

        Wars_MenuButtons wide = Button("Banner");
        wide.sceneeWidth = true;
        wide.InitializeInterface(0.5f, new Rect(-100, -20, 200, 40), null, "EN", false);
        // sceneeWidth makes the inset span the full 1920 pixel width, while the height is still
        // halved to 20.
        Assert.Equal(new Rect(-960, -10, 1920, 20), wide.GetComponent<GUITexture>().pixelInset);
    }
}
