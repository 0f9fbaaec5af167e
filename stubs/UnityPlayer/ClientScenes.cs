// Stand-in for the Unity player: the client's scenes and prefabs. In Unity the player loads scene
// files and prefabs made in the editor; they are not in the repository, so this file says, for
// each scene the code loads by name, which scripts stand at its root (and the few children the
// code reaches by path or by a field whose object must run), and which prefabs hold which script.
// Everything else the scripts reach is a blank placeholder from the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class ClientScenes
{
    /// The first scene (build index 0); nothing loads it by name.
    public const string FirstScene = "Loading";

    /// Prefabs under Resources/Prefabs that the code instantiates and then asks for a script
    /// (CustomResources.GetPrefabByName, DataDB.UseObject): name → the script the prefab holds.
    /// A name ending in '/' stands for every prefab under that folder.
    public static readonly Dictionary<string, Type> Prefabs = new Dictionary<string, Type>
    {
        { "MessageTip", typeof(MessageTip) },               // MessageTipControl.Start
        { "Deck", typeof(Deck) },                           // CardControl.Awake
        { "CardDetail", typeof(CardInDeck) },
        { "RaceGroove", typeof(RaceFilter) },
        { "CardPack", typeof(CardPack) },                   // ShopControl.Awake
        { "PayItem", typeof(PayItem) },
        { "TaskPrefab", typeof(TaskDetail) },               // TaskControl.Awake
        { "RankInfo", typeof(RankInfo) },                   // RankListControl.Awake
        { "PrefabEntryWar", typeof(EntryWar) },             // WorldMap.Init
        { "PrefabWarMapItem", typeof(WarMapItem) },         // WarMap.Init
        { "PrefabBattleDeck", typeof(BattleDeck) },
        { "PrefabBattle", typeof(BattleItem) },             // WarMapItem.Refresh, PveTourMap.Refresh
        { "BossIcon", typeof(BossIcon) },                   // WarMap
        { "CardIcon", typeof(CardIcon) },
        { "CardCommon", typeof(CardCommon) },
        { "PveTourItemInfo", typeof(PveTourItemInfo) },     // EditPveTournament (editor tool)
        { "Fx/", ClientType("EffectToTarget") },            // BattleStateClient: DataDB.UseObject("Fx/" + id)
    };

    /// Sets the paths and registers every scene and prefab with the engine stand-in. The data
    /// and streaming-assets folders are the client's (AnimationOrTween/Resources and
    /// /StreamingAssets, found by the stand-in); persistent data goes to the given folder, by
    /// default "cardgame-player" under the system temp folder.
    public static void Register(string persistentDataPath = null)
    {
        Engine.PersistentDataPath = persistentDataPath ?? Path.Combine(Path.GetTempPath(), "cardgame-player");
        Directory.CreateDirectory(Engine.PersistentDataPath);
        // Tweens found on placeholders run, so the code waiting for their onFinished goes on.
        Engine.LiveBlankTypes.Add(typeof(UITweener));

        foreach (var p in Prefabs)
        {
            string name = p.Key.TrimEnd('/');
            Type script = p.Value;
            Engine.RegisterPrefab("Prefabs/" + p.Key, () => Engine.CreatePrefab(name, script));
        }

        Engine.RegisterScene(FirstScene, LoadingScene);
        Engine.RegisterScene("Title", () => Root("Title", typeof(Title)));
        Engine.RegisterScene("CreatePlayer", () => Root("CreatePlayer", typeof(CreatePlayer)));
        Engine.RegisterScene("GameMain", GameMainScene);
        Engine.RegisterScene("DeckManager", DeckManagerScene);
        Engine.RegisterScene("PVE", PveScene);
        Engine.RegisterScene("Shop", ShopScene);
        Engine.RegisterScene("Task", TaskScene);
        Engine.RegisterScene("Tournament", TournamentScene);
        Engine.RegisterScene("RankList", () => Root("SceneRank", typeof(RankListControl)));
        Engine.RegisterScene("Replay", ReplayScene);
        Engine.RegisterScene("Battle", BattleScene);

        // Scenes of other builds and of the editor, which no code loads by name: a host starts
        // one of them as its first scene (the player's --scene option).
        Engine.RegisterScene("GM", GmScene);
        Engine.RegisterScene("GMLogin", GmLoginScene);
        Engine.RegisterScene("Editor", EditorScene);
        Engine.RegisterScene("Lobby", LobbyScene);
    }

    // ------------------------------------------------------------------ scenes

    // The objects that live through every scene. Loading reads the configs in Awake and
    // LoadFromServer's Start goes on to Title (Single), so whatever must outlive it sits under a
    // root that calls DontDestroyOnLoad in Start: NetworkSystem, DaemonSystem, AudioTool and
    // StatisticsSystem do; MessageTipControl, MessageBox, PaySystem and UcSystem (reached
    // through Instance and GameObject.Find("UcSystem") from every scene) are children of
    // DaemonSystem.
    static void LoadingScene()
    {
        Root("Loading", typeof(Loading));
        Root("LoadFromServer", typeof(LoadFromServer));
        // The asset-download chain's loader (LoadFromServer hands the downloaded list to it).
        Root("LoadingLocallAssetToMemory", typeof(LoadingLocallAssetToMemory));
        PersistentObjects();
    }

    static void PersistentObjects()
    {
        Hidden(Root("NetworkSystem", typeof(NetworkSystem)).GetComponent<NetworkSystem>(), "canvas");
        var daemon = Root("DaemonSystem", typeof(DaemonSystem));
        Hidden(Child<MessageTipControl>(daemon, "MessageTipControl"), "loadingObj", "loadingBattleObj");
        Set(Child<MessageBox>(daemon, "MessageBox"), "MessageBoxPrefab", Prefab("MessageBox", typeof(MessageBoxWin)));
        Child<PaySystem>(daemon, "PaySystem");
        Child<UcSystem>(daemon, "UcSystem");
        Root("AudioTool", typeof(AudioTool));
        Root("StatisticsSystem", typeof(StatisticsSystem));
    }

    // The GM build's first scenes: the configs (Loading) and the persistent objects as in the
    // player's first scene, then the GM tool (GMControl, whose main face opens after the GM
    // login; GMDialog hides itself) or the GM build's login screen (GMLogin, on to CreatePlayer
    // or GameMain as Title).
    static void GmScene()
    {
        Root("Loading", typeof(Loading));
        PersistentObjects();
        Hidden(Root("GMControl", typeof(GMControl)).GetComponent<GMControl>(), "MainFace", "playerInfo", "userInfo");
        Root("GMDialog", typeof(GMDialog));
    }

    static void GmLoginScene()
    {
        Root("Loading", typeof(Loading));
        PersistentObjects();
        Root("GMLogin", typeof(GMLogin));
    }

    // The editor tools. EditBattle lays out the levels of EditBattle.所有战役, which the editor
    // window (not in the repository) fills: here the campaigns of Datas/PVE.pb. The generic scene
    // loader is set, as in the Inspector, to load the LAN lobby beside them.
    static void EditorScene()
    {
        if (PveDB.Load()) EditBattle.所有战役 = PveDB.所有战役;
        Root("EditBattle", typeof(EditBattle));
        Root("EditPveTournament", typeof(EditPveTournament));
        Root("EditTournament", typeof(EditTournament));
        Set(Root("ScenesLoadingManage", typeof(ScenesLoadingManage)).GetComponent<ScenesLoadingManage>(), "scenesNames", new[] { "Lobby" });
    }

    // The LAN lobby: join a host by IP; its message box opens on a join.
    static void LobbyScene()
    {
        Hidden(Root("Lobby", typeof(Lobby)).GetComponent<Lobby>(), "MsgBox");
    }

    // GameMain.Awake finds the object "Canvas" (with MainGroup/*Btn under it, blanks here);
    // Start loads the sub-scenes additively.
    static void GameMainScene()
    {
        var canvas = Root("Canvas", typeof(Canvas));
        var main = Root("GameMain", typeof(GameMain)).GetComponent<GameMain>();
        main.GameMainCanvasObj = canvas;
        main.guidePrefab = Prefab("Guide", typeof(Guide));
        main.PrefabPvpDeck = Prefab("PvpDeck", typeof(PvpDeck));
        main.PrefabRaceRank = Prefab("RaceRank", typeof(RaceRank));
        main.pvpResult = Child<PvpResult>(canvas, "PvpResult");
        main.pvpResult.gameObject.SetActive(false);
        Hidden(main, "goPVP", "goMatch", "goInfo", "goBonus", "canvasBulletin", "goBattleBonus");
        Root("BroadcastSys", typeof(BroadcastSys));
        Root("GameSetting", typeof(GameSetting));
    }

    // CardControl.Awake reads its screen by path under "SceneDeck": the deck detail, the six
    // card slots of a page (named 0..5: CardOfPlayer.Start parses the name) and the mana
    // filters (-1 = all, 1 = 1 or less, 2..5, 6 = 6 or more) must be there and run; the page's
    // background takes the swipes that turn it (DragMovePage).
    static void DeckManagerScene()
    {
        var deck = Root("SceneDeck", typeof(CardControl)).GetComponent<CardControl>();
        deck.prefabAttackValue = Prefab("DeckAttackValue", typeof(DeckAttackValue));
        Child<DeckDetail>(deck, "Canvas/CardPanel/DeckDetail/DeckInfo");
        for (int i = 0; i < CardControl.CardRowNum; i++) Child<CardOfPlayer>(deck, "Canvas/CardPanel/CardShow/GroupBG/CardGroup/" + i);
        foreach (int mana in new[] { -1, 1, 2, 3, 4, 5, 6 })
            Child<ManaFilter>(deck, "Canvas/CardPanel/CardShow/ManaList/Mana" + mana).ManaFilterIndex = mana;
        Child<MoveCardInfo>(deck, "Canvas/CardPanel/MoveCardInfo");
        Child<DragMovePage>(deck, "Canvas/CardPanel/CardShow/GroupBG");
    }

    // ScenePVE.Awake inits its world map and war map, whose own Awake sets their Instance;
    // BattleItem.OnClick finds the war map at "ScenePVE/Canvas/goWarMap".
    static void PveScene()
    {
        var pve = Root("ScenePVE", typeof(ScenePVE)).GetComponent<ScenePVE>();
        pve.CanvasPVE = Child<Canvas>(pve, "Canvas");
        pve.warMap = Child<WarMap>(pve, "Canvas/goWarMap");
        pve.worldMap = Child<WorldMap>(pve, "Canvas/goWorldMap");
        Hidden(pve.warMap, "goBattleDesc", "goBattleMessageBox", "goBattleBonus", "goBattleDeckList", "mpTipObj");
        Hidden(pve.worldMap, "goBuyWar");
    }

    // ShopControl.Awake reads its screen under "SceneShop/Canvas/Shop"; the black market shows
    // up to six cards; opening a pack instantiates CardPaskCtPrefab, five cards.
    static void ShopScene()
    {
        var shop = Root("SceneShop", typeof(ShopControl)).GetComponent<ShopControl>();
        shop.ShopCanvas = Child<Canvas>(shop, "Canvas");
        for (int i = 0; i < 6; i++) Child<CardInShop>(shop, "Canvas/Shop/Bg/CardsShopArea/Bg/CardLayout/" + i);
        var packPrefab = Prefab("CardPaskCt", typeof(CardPaskCt));
        var pack = packPrefab.GetComponent<CardPaskCt>();
        pack.Cards = new NewCardCt[5];
        for (int i = 0; i < 5; i++)
        {
            pack.Cards[i] = Child<NewCardCt>(packPrefab, "Card" + i);
            pack.Cards[i].CPC = pack;
        }
        shop.CardPaskCtPrefab = packPrefab;
    }

    // TaskControl.Awake reads its screen under "SceneTask/Canvas", hidden until Show.
    static void TaskScene()
    {
        var task = Root("SceneTask", typeof(TaskControl));
        Child<CardCommon>(task, "Canvas/Bg/ShowPackDialog/CardCommon");
        task.transform.Find("Canvas").gameObject.SetActive(false);
    }

    // GameMain finds "SceneTournament"; the expedition (PveTournament, reached through its
    // Instance) fills one map slot per stage the server sends; a stage needs the ones before it
    // cleared.
    static void TournamentScene()
    {
        var tour = Root("SceneTournament", typeof(SceneTournament)).GetComponent<SceneTournament>();
        tour.canvas = Child<Canvas>(tour, "Canvas");
        tour.PrefabTournament = Prefab("Tournament", typeof(Tournament));
        tour.prefabTournamentDeck = Prefab("TournamentDeck", typeof(TournamentDeck));
        tour.PrefabRankItem = Prefab("RankTourItem", typeof(RankTourItem));
        Hidden(tour, "goMatch", "gobonus", "goBonusWindow", "RankFace", "imageBonus");

        var pve = Root("PveTournament", typeof(PveTournament)).GetComponent<PveTournament>();
        pve.PveTourCanvas = pve.transform.Find("PveTourCanvas").gameObject;
        pve.PveTourCanvas.SetActive(false);
        Hidden(pve, "goBattleDesc", "goBonus", "TipObj");
        pve.prefabBattleDeck = Prefab("PrefabBattleDeck", typeof(BattleDeck));
        pve.prefabTourBossIcon = Prefab("TourIcon", typeof(TourIcon));
        for (int i = 0; i < 10; i++)
        {
            pve.mapList.Add(Child<PveTourItem>(pve, "PveTourCanvas/Map/" + i));
            pve.mapList[i].挑战需完成的关卡数 = i;
        }
    }

    static void ReplayScene()
    {
        var replay = Root("SceneReplay", typeof(ReplayControl)).GetComponent<ReplayControl>();
        replay.SceneCanvas = replay.transform.Find("Canvas").gameObject;
        replay.ListText = Child<Text>(replay, "Canvas/List");
    }

    // BattleUI_Sys: each arm (HAND_UI) holds the nine cells of its half and registers them in
    // CellsGird when the battle starts (HAND_UI.初始化); the arrays the code indexes get their
    // slots; the hand cards and the effects it instantiates and asks for a script are prefabs.
    static void BattleScene()
    {
        var sys = Root("BattleUI", typeof(BattleUI_Sys)).GetComponent<BattleUI_Sys>();
        sys.P1Arm = Arm(sys, "P1Arm", true);
        sys.P2Arm = Arm(sys, "P2Arm", false);
        sys.CardInfobox = Child<CardInfoBox>(sys, "CardInfobox");
        sys.CardInfobox.Abis = Slots<BattleCardInfoAbi>(sys.CardInfobox, "Abis", 10);
        sys.replayHandZone = Slots<Transform>(sys, "replayHandZone", 2);
        sys.教学攻击玩家说明 = Slots<GameObject>(sys, "教学攻击玩家说明", 6);
        sys.录像已准备提示 = Slots<GameObject>(sys, "录像已准备提示", 2);
        foreach (var g in sys.教学攻击玩家说明.Concat(sys.录像已准备提示)) g.SetActive(false);
        // TutoGo, the tutorial overlay, is shown and hidden by the Tuto animator only; banners
        // wait while it is shown.
        Hidden(sys, "TutoGo", "获胜画面", "失败画面", "设置界面", "确认回合结束窗口", "教学点击MASK", "RepZone", "烧卡限制提示", "燃烧卡牌提示");
        sys.repmana = Slots<Text>(sys, "repmana", 2);
        sys.ArmAnimator = Slots<Animator>(sys, "ArmAnimator", 2);
        sys.Card_inHand = Prefab("Card_inHand", typeof(BattleUI_HandCard));
        sys.EnCard_inHand = Prefab("EnCard_inHand", typeof(BattleUI_HandCard));
        sys.我方触发效果说明ITEM = Prefab("我方触发效果说明ITEM", typeof(EventUIItemCtrl));
        sys.敌方触发效果说明ITEM = Prefab("敌方触发效果说明ITEM", typeof(EventUIItemCtrl));
        sys.我方法术提示预制件 = Prefab("我方法术提示", typeof(spellTip));
        sys.敌方法术提示预制件 = Prefab("敌方法术提示", typeof(spellTip));
        sys.公告prefab = Prefab("公告", typeof(PopItem));
        sys.额外法力表现特效 = Prefab("额外法力表现特效", typeof(manafly));
        sys.异能产生卡牌表现特效 = Prefab("异能产生卡牌表现特效", typeof(getcardefc));
        sys.异能回手卡牌表现特效 = Prefab("异能回手卡牌表现特效", typeof(getcardefc));
        sys.克隆卡牌表现特效 = Prefab("克隆卡牌表现特效", typeof(getcardefc));
        Root("SoundSys", typeof(SoundSys));
    }

    static HAND_UI Arm(BattleUI_Sys sys, string name, bool left)
    {
        var arm = Child<HAND_UI>(sys, name);
        arm.LeftHand = left;
        for (int i = 0; i < 9; i++) arm.CELLS[i] = Child<BattleCell>(arm, "Cells/" + i);
        arm.各横列特效位置 = Slots<Transform>(arm, "各横列特效位置", 3);
        return arm;
    }

    // ------------------------------------------------------------------ helpers

    static GameObject Root(string name, params Type[] scripts) { return Engine.CreateSceneObject(name, scripts); }

    // The object at path under parent (a placeholder makes missing names as blank children),
    // with a running T added.
    static T Child<T>(GameObject parent, string path) where T : Component { return parent.transform.Find(path).gameObject.AddComponent<T>(); }
    static T Child<T>(Component parent, string path) where T : Component { return Child<T>(parent.gameObject, path); }

    // count children name/0.. of owner for an array the code indexes: the objects themselves,
    // their transforms, or their (blank) component T.
    static T[] Slots<T>(Component owner, string name, int count) where T : class
    {
        var slots = new T[count];
        for (int i = 0; i < count; i++)
        {
            GameObject g = owner.transform.Find(name + "/" + i).gameObject;
            slots[i] = typeof(T) == typeof(GameObject) ? (T)(object)g : (T)(object)g.GetComponent(typeof(T));
        }
        return slots;
    }

    static GameObject Prefab(string name, params Type[] scripts) { return Engine.CreatePrefab(name, scripts); }

    // Windows the code opens itself (SetActive(true)) start hidden, as in the scene: each field
    // gets a hidden child of that name (with the field's component, e.g. a Canvas).
    static void Hidden(Component script, params string[] fields)
    {
        foreach (var name in fields)
        {
            var f = script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            GameObject g = script.transform.Find(name).gameObject;
            f.SetValue(script, f.FieldType == typeof(GameObject) ? (object)g : g.AddComponent(f.FieldType));
            g.SetActive(false);
        }
    }

    // A private serialized field, as the Inspector sets it.
    static void Set(Component script, string field, object value)
    {
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
    }

    static Type ClientType(string name) { return typeof(Title).Assembly.GetType(name, true); }
}
