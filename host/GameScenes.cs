// The game's scenes, prefabs and machines as the engine would load them: exactly the objects and
// field values that the project's code looks up or reads, with blank art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using static Build;

public static class GameScenes
{
    /// <summary>
    /// The index of each id is also its machine's GameMode value and its position in MachineSkills,
    /// so the two arrays must stay the same length and in the same order: Slot004 is index 3, with
    /// change_bomb.
    /// </summary>
    public static readonly string[] MachineIds = { "Slot001", "Slot002", "Slot003", "Slot004", "Slot005" };
    static readonly SymbolInfo.SKILL[] MachineSkills = { SymbolInfo.SKILL.change_vertical, SymbolInfo.SKILL.change_random,
        SymbolInfo.SKILL.change_vertical_big, SymbolInfo.SKILL.change_bomb, SymbolInfo.SKILL.freezing };

    /// <summary>Registers the game's scenes; the intro's boot scene also holds UI_Intro, and
    /// freeSpins is scene_play's free-spin setting as its inspector holds it (the bonus game needs it off).</summary>
    public static void Register(bool intro, bool freeSpins)
    {
        // The boot scene always holds main, iAudio and EasyADS; with intro set, it also gets
        // UI_Intro.
        StandInEngine.RegisterScene("boot", () => { Boot(); if (intro) Add<UI_Intro>("UI_Intro"); });
        // Scene names come from SceneList, so loads by those values find these builders; bonus_01
        // loads as an empty scene.
        StandInEngine.RegisterScene(SceneList.menu.Value, Menu);
        StandInEngine.RegisterScene(SceneList.play.Value, () => Play(freeSpins));
        StandInEngine.RegisterScene(SceneList.wheel.Value, Wheel);
        StandInEngine.RegisterScene(SceneList.bonus_01.Value, () => { });
        // The Gokit prefabs and the five machine resources are registered once, together with the
        // scenes, for lookups by name from Resources.
        GokitPrefabs.RegisterNGUI();
        GokitPrefabs.RegisterMessageBox();
        RegisterMachines();
    }

    static void Boot()
    {
        // main's two flags are switched on as the boot scene's inspector values.
        var main = Add<main>("main");
        main.m_UsingProgress = true;
        main.m_UsingCameraFade = true;
        Add<iAudio>("iAudio");
        Add<EasyADS>("EasyADS");
    }

    static void Menu()
    {
        // The NGUI event camera sits on its own camera object, and the play scene builds the same
        // pair.
        Add<Camera>("UI Camera").gameObject.AddComponent<UICamera>();
        var menu = Add<UI_Menu>("UI_Menu");
        menu.m_remainTime = Label("RemainTime", menu.transform);
        menu.m_labelLevel = Label("Level", menu.transform);
        // One clickable entry per StageTable key; each key must be a SelectSlotID name, or
        // Enum.Parse throws while the menu scene loads.
        foreach (var id in StageTable.Instance.Keys)
        {
            var content = Add<UI_Menu_Content>("Stage_" + id, menu.transform);
            content.m_SlotID = (SlotManager.SelectSlotID)Enum.Parse(typeof(SlotManager.SelectSlotID), id);
            content.m_goLock = Sprite("Lock", content.transform);
            content.m_labelTitle = Label("Title", content.transform);
            content.m_labelLevel = Label("Level", content.transform);
            // The button sits on the entry's own object, so click Stage_<key> runs that entry's
            // OnClick.
            var button = content.gameObject.AddComponent<UIButton>();
            EventDelegate.Set(button.onClick, content.OnClick);
        }
        // These names recur on the play HUD; click picks the last active one, which is the current
        // scene's.
        Button("Button_Developer", menu.transform, menu.OnDeveloperMode_Press);
        Button("Button_Facebook", menu.transform, menu.OnButtonFacebook);
        Button("Button_Instagram", menu.transform, menu.OnButtonInstagram);
        Button("Button_Twitter", menu.transform, menu.OnButtonTwitter);
        Button("Button_Share", menu.transform, menu.OnButtonShare);
        var credits = Add<UI_Credits>("UI_Credits");
        credits.labelCredits = Label("Credits", credits.transform);
    }

    static void Wheel()
    {
        var wheel = Add<UI_WheelGame>("UI_WheelGame");
        // The wheel's root is the only child it is given.
        wheel.root = Sprite("Wheel", wheel.transform);
    }

    static void Play(bool freeSpins)
    {
        // freeSpins arrives from GameHost.Start; the other three values are fixed for every run.
        var define = Add<SlotDefine>("SlotDefine");
        define.NEXT_COUNT_ADD = 2;
        define.WAIT_COUNT_ADD = 10;
        define.StopTweenTimer = 0.3f;
        define.UsingFreeSpinMode = freeSpins;

        var camera = Add<Camera>("Main Camera");
        // Tagged MainCamera so a lookup of the main camera by tag finds this one, which carries
        // PlayCameraCtrl.
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<PlayCameraCtrl>();
        Add<Camera>("UI Camera").gameObject.AddComponent<UICamera>();

        // The machine, switched on by SlotManager.Start.
        var manager = Add<SlotManager>("SlotManager");
        // The first machine is the debug selection.
        manager.m_debug_slect_slotID = SlotManager.SelectSlotID.Slot001;
        // SlotRoot starts inactive, so nothing under it is active in the hierarchy, and click
        // finds none of its objects until it is switched on.
        manager.root = Go("SlotRoot", null, false);
        var slot = Go("Slot", manager.root.transform);
        slot.AddComponent<EventFreeSpinMode>();
        // The Slot component on this object is the manager's current slot, alongside its free-spin
        // event, lines and win handling.
        manager.m_curSlot = slot.AddComponent<Slot>();
        var lines = slot.AddComponent<SlotLines>();
        lines.m_lineRoot = Go("Lines", slot.transform).transform;
        lines.m_lineMaterial = new Material();
        // Four line colours: red, white, green and blue.
        lines.m_ColorPallets = new[] { Color.red, Color.white, new Color(0f, 1f, 0f, 1f), new Color(0f, 0f, 1f, 1f) };
        // SlotWin's black overlay starts hidden.
        slot.AddComponent<SlotWin>().goBlack = Go("Black", slot.transform, false);
        Add<GenericSymbols>("GenericSymbols", slot.transform).UsingPoolManager = true;
        // Reels are cloned from this prefab, each carrying one Reel component.
        Add<ReelManager>("ReelManager", slot.transform).prefabReel =
            StandInEngine.CreatePrefab("Reel", go => go.AddComponent<Reel>());

        var frame = Add<UI_SlotFrame>("UI_SlotFrame");
        // The frame is scaled to a hundredth.
        frame.transform.localScale = Vector3.one * 0.01f;
        var winBlack = Add<UI_SlotFrame_WinBlack>("UI_SlotFrame_WinBlack");
        winBlack.m_goRoot = Sprite("Black", winBlack.transform);

        // LevelManager shares its object with a UtilTimer; the double-up object below is built the
        // same way.
        var level = Go("LevelManager");
        level.AddComponent<UtilTimer>();
        level.AddComponent<LevelManager>();

        var hud = Add<UI_HUD>("UI_HUD");
        hud.labelLevel = Label("Level", hud.transform);
        hud.sliderLevel = Add<UISlider>("LevelSlider", hud.transform);
        hud.labelBet = Label("TotalBet", hud.transform);
        hud.labelTotalCount = Label("TotalSpins", hud.transform);
        // The WatchADS button's object is kept on the HUD as well as wired to OnButtonFreecoin.
        hud.goButton_WatchADS = Button("Button_WatchADS", hud.transform, hud.OnButtonFreecoin).gameObject;
        // The three bet buttons also carry a UISprite and a UI_Button_State telling which bet
        // action each one is.
        BetButton("Button_PrevBet", hud, UI_Button_State.ButtonType.bet_prev, hud.OnButtonPrevBet);
        BetButton("Button_NextBet", hud, UI_Button_State.ButtonType.bet_next, hud.OnButtonNextBet);
        BetButton("Button_MaxBet", hud, UI_Button_State.ButtonType.bet_max, hud.OnButtonMaxBet);
        Button("Button_PayTable", hud.transform, hud.OnButtonPayTable);
        Button("Button_Home", hud.transform, hud.OnButtonHome);
        Button("Button_Option", hud.transform, hud.OnButtonOption);
        Button("Button_Developer", hud.transform, hud.OnDeveloperMode_Press);
        Button("Button_Sound", hud.transform, hud.OnButtonSound);
        Button("Button_Rank", hud.transform, hud.OnButtonRank);
        Button("Button_Facebook", hud.transform, hud.OnButtonFacebook);
        Button("Button_Instagram", hud.transform, hud.OnButtonInstagram);
        Button("Button_Twitter", hud.transform, hud.OnButtonTwitter);
        Button("Button_Share", hud.transform, hud.OnButtonShare);

        var credits = Add<UI_Credits>("UI_Credits");
        credits.labelCredits = Label("Credits", credits.transform);
        Button("Button_Shop", credits.transform, credits.OnButtonShop);

        var spin = Add<UI_Button_Spin>("Button_Spin");
        // Enum.GetNames returns the states in order of their values, so goButtons[i] is the sprite
        // of the state with the i-th smallest value.
        spin.goButtons = Enum.GetNames(typeof(UI_Button_Spin.Button_State)).Select(n => Sprite("State_" + n, spin.transform)).ToArray();
        spin.goFX = Sprite("FX", spin.transform);
        spin.m_labelFreeSpin = Label("FreeSpinCount", spin.transform);

        var info = Add<UI_LabelInfo>("UI_LabelInfo");
        info.labelInfo = Label("Info", info.transform);
        // The info label types its text through a TypewriterEffect.
        info.labelInfo.gameObject.AddComponent<TypewriterEffect>();

        var doubleUp = Go("UI_DoubleUpMode");
        doubleUp.AddComponent<UtilTimer>();
        var mode = doubleUp.AddComponent<UI_DoubleUpMode>();
        mode.labelWin = Label("Win", doubleUp.transform);
        mode.m_goBackCard = Sprite("BackCard", doubleUp.transform);
        mode.m_goAniCard = Sprite("AniCard", doubleUp.transform);
        // Only the animated card gets an Animator.
        mode.m_goAniCard.AddComponent<Animator>();
        var group = Add<UI_DoubleUpButtonGroup>("UI_DoubleUpButtonGroup");
        // The black, red and cash-out buttons share m_root, whose active state Show reports;
        // cash-out runs the mode's handler, not the group's.
        group.m_root = Go("Buttons", group.transform);
        Button("Button_Black", group.m_root.transform, group.OnButtonBlack);
        Button("Button_Red", group.m_root.transform, group.OnButtonRed);
        Button("Button_CashOut", group.m_root.transform, mode.OnButtonCashOut);

        Popups();

        var fxUI = Add<FXManagerUI>("FXManagerUI");
        // One effect prefab per eType name, in value order, so each prefab's index lines up with
        // its type.
        fxUI.m_prefabs = Enum.GetNames(typeof(FXManagerUI.eType)).Select(n => Effect(n)).ToArray();
        var fxWorld = Add<FXManagerWorld>("FXManagerWorld");
        // World effects in this order: bomb, break, then a lightning bolt with a LineRenderer and
        // its controller.
        fxWorld.m_prefabs = new[] { Effect("FX_Bomb"), Effect("FX_Break"),
            StandInEngine.CreatePrefab("FX_LightingBolt", go => { go.AddComponent<LineRenderer>(); go.AddComponent<LightingBoltCtrl>(); }) };
    }

    static GameObject Effect(string name)
    {
        return StandInEngine.CreatePrefab(name, go => go.AddComponent<SpriteRenderer>());
    }

    /// <summary>
    /// The handler is wrapped in a lambda so EventDelegate.Set receives a callback of its own type,
    /// as in Build.Button.
    /// </summary>
    static void BetButton(string name, UI_HUD hud, UI_Button_State.ButtonType type, Action handler)
    {
        var go = Go(name, hud.transform);
        EventDelegate.Set(go.AddComponent<UIButton>().onClick, () => handler());
        go.AddComponent<UISprite>();
        go.AddComponent<UI_Button_State>().m_type = type;
    }

    /// <summary>
    /// Each popup starts inactive, gets its own Button_Close wired to ClosePopup, and joins the
    /// list in creation order; since Show reads m_goPopups[(int)state], reordering these calls
    /// changes which popup a state shows.
    /// </summary>
    static void Popups()
    {
        var popups = Add<UI_Popup>("UI_Popup");
        var list = new List<GameObject>();
        Func<string, GameObject> popup = name =>
        {
            var go = Go(name, popups.transform, false);
            Button("Button_Close", go.transform, popups.ClosePopup);
            list.Add(go);
            return go;
        };
        foreach (var name in new[] { "Popup_BigWin", "Popup_MegaWin", "Popup_UltraWin" })
        {
            var win = popup(name).AddComponent<Popup_Win>();
            win.labelWin = Label("Win", win.transform);
        }
        var free = popup("Popup_FreeSpinWin").AddComponent<Popup_Win_FreeSpin>();
        free.labelWin = Label("Win", free.transform);
        var levelUp = popup("Popup_LevelUp").AddComponent<Popup_LevelUp>();
        levelUp.labelLevel = Label("Level", levelUp.transform);
        levelUp.labelMaxBet = Label("MaxBet", levelUp.transform);
        levelUp.labelReward = Label("Reward", levelUp.transform);
        var payTable = popup("Popup_PayTable").AddComponent<Popup_Paytable>();
        payTable.m_label_PayCount = Label("PayCount", payTable.transform);
        // One pay-table row per symbol name other than none, each with a symbol sprite and a Pays
        // label.
        foreach (SymbolInfo.SymbolName name in Enum.GetValues(typeof(SymbolInfo.SymbolName)))
        {
            if (name == SymbolInfo.SymbolName.none) continue;
            var content = Add<UI_Paytable_Content>("Pay_" + name, payTable.transform);
            content.m_symbol_name = name;
            Sprite("Symbol", content.transform);
            Label("Pays", content.transform);
        }
        var alarm = popup("Popup_Shop_Alarm").AddComponent<Popup_Shop_Alarm>();
        Button("Button_GoShop", alarm.transform, alarm.OnButtonShop);
        var shop = popup("Popup_Shop").AddComponent<Popup_Shop>();
        // One shop entry per ShopTable key, each with a buy button named Buy_<key>, so click
        // Buy_<key> buys that item.
        shop.m_contents = ShopTable.Instance.Keys.Select(id =>
        {
            var content = Add<Popup_Shop_Content>("Shop_" + id, shop.transform);
            content.m_id = id;
            content.m_label_value = Label("Value", content.transform);
            content.m_label_price = Label("Price", content.transform);
            Button("Buy_" + id, content.transform, content.OnButtonBuy);
            return content;
        }).ToArray();
        var result = popup("Popup_Shop_Result").AddComponent<Popup_Shop_Result>();
        result.labelResult = Label("Result", result.transform);
        var likeUs = popup("Popup_LikeUs").AddComponent<Popup_LikeUs>();
        Button("Button_LikeUs", likeUs.transform, likeUs.OnButtonLikeUs);
        var video = popup("Popup_WatchVideo").AddComponent<Popup_WatchVideo>();
        video.label = Label("FreeCredits", video.transform);
        Button("Button_WatchVideo", video.transform, video.OnWatchVideo);
        var option = popup("Popup_Option").AddComponent<Popup_Option>();
        // Sound on and sound off both call OnButtonSound; their objects are kept so the popup can
        // show one or the other.
        option.m_goSoundON = Button("Button_SoundOn", option.transform, option.OnButtonSound).gameObject;
        option.m_goSoundOFF = Button("Button_SoundOff", option.transform, option.OnButtonSound).gameObject;
        Button("Button_FastMode", option.transform, option.OnButtonFastMode_Debug);
        Button("Button_NoneStop", option.transform, option.OnButtonNoneStopMode_Debug);
        Button("Button_ClearSave", option.transform, option.OnButtonClearSaveData_Debug);
        Button("Button_FirstTable", option.transform, option.OnButtonFirstTable_Debug);
        Button("Button_SecondTable", option.transform, option.OnButtonSecondTable_Debug);
        Button("Button_Share", option.transform, option.OnButtonShare);
        popups.m_goPopups = list.ToArray();
    }

    // --- machines: SlotResource assets with their tables, reel box, symbols and win box ---
    static void RegisterMachines()
    {
        // The reel box prefab is built once and shared by every machine: five boxes at x = (i - 2)
        // * 150, from -300 for i = 0 to 300 for i = 4, all at y 280, all using one Box prefab,
        // with their light, freeze and wait frames hidden.
        var reelBox = StandInEngine.CreatePrefab("ReelBox", root =>
        {
            root.AddComponent<ReelBoxManager>();
            var boxPrefab = StandInEngine.CreatePrefab("Box", go => { go.AddComponent<Box>(); go.AddComponent<SpriteRenderer>(); });
            for (int i = 0; i < 5; i++)
            {
                var box = Add<ReelBox>("ReelBox " + i, root.transform);
                box.transform.localPosition = new Vector3((i - 2) * 150f, 280f, 0f);
                box.m_goPositionBox = boxPrefab;
                box.m_goLightFrame = Sprite("Light", box.transform, false);
                box.m_goFreezFrame = Sprite("Freeze", box.transform, false);
                box.m_goWaitFrame = Sprite("Wait", box.transform, false);
            }
        });
        // The win box, theme and free-spin backgrounds are also single prefabs that every machine
        // shares.
        var winBox = StandInEngine.CreatePrefab("WinBox", go => Sprite("Box", go.transform));
        var theme = StandInEngine.CreatePrefab("SlotBG_Thema", go => go.AddComponent<SpriteRenderer>());
        var freeSpin = StandInEngine.CreatePrefab("SlotBG_FreeSpin", go => go.AddComponent<SpriteRenderer>());
        // One symbol prefab per symbol name except none, shared by all machines; only the
        // SymbolInfo differs per machine.
        var symbols = new Dictionary<SymbolInfo.SymbolName, GameObject>();
        foreach (SymbolInfo.SymbolName name in Enum.GetValues(typeof(SymbolInfo.SymbolName)))
            if (name != SymbolInfo.SymbolName.none) symbols[name] = SymbolPrefab(name.ToString());

        for (int m = 0; m < MachineIds.Length; m++)
        {
            var res = ScriptableObject.CreateInstance<SlotResource>();
            res.name = MachineIds[m];
            // The GameMode is the machine's index cast to the enum, and only the first machine
            // uses tutorial mode.
            res.m_GameMode = (SlotDefine.GameMode)m;
            res.UsingTutorialMode = m == 0;
            res.DelaySpinTime = 0.1f;
            res.m_bgm = "BGM_" + MachineIds[m];
            res.Spin_Speed = 14;
            // Every machine loads the same level, payline, supply and two payout tables from
            // Resources.
            res.m_LevelTable = Resources.Load<TextAsset>("Slots/LevelTables");
            res.m_PayLinesTable = Resources.Load<TextAsset>("Slots/PayLinesTables");
            res.m_SuppliedTable = Resources.Load<TextAsset>("Slots/SuppliedTables");
            res.PayOutTable_First = Resources.Load<TextAsset>("Slots/PayOutTable_A");
            res.PayOutTable_Second = Resources.Load<TextAsset>("Slots/PayOutTable_B");
            res.m_prefabReelBox = reelBox;
            res.m_prefabWinBox = winBox;
            res.m_prefabSlotBG_Thema = theme;
            res.m_prefabSlotBG_FreeSpin = freeSpin;
            // The red channel grows with the index: machine 4 gets 0.4, with green 0.2 and blue
            // 0.3 for all.
            res.m_frameBGColor = new Color(0.1f * m, 0.2f, 0.3f, 1f);
            // All five reels move down.
            res.m_Dirs = Enumerable.Repeat(ReelBox.eMOVE_DIR.down, 5).ToArray();
            // Each machine gets fresh SymbolInfo objects built with its own skill and mode, so an
            // edit to one machine's pack leaves the others unchanged.
            res.m_Pack = symbols.Select(p => new SymbolPack { m_info = SymbolInfoOf(p.Key, MachineSkills[m], res.m_GameMode), m_prefab = p.Value }).ToList();
            StandInEngine.RegisterResource(MachineIds[m], res);
        }
    }

    /// <summary>Types, wilds, heights and skills of each symbol; the skill symbol carries the
    /// machine's skill, and the big wild expands on the expanding-wild machine.</summary>
    static SymbolInfo SymbolInfoOf(SymbolInfo.SymbolName name, SymbolInfo.SKILL skill, SlotDefine.GameMode mode)
    {
        // Symbols not named in the switch keep SymbolInfo's defaults apart from the name and a
        // blank sprite.
        var info = new SymbolInfo { m_symbol_name = name, m_sprite = new Sprite() };
        switch (name)
        {
            case SymbolInfo.SymbolName.symbol_scatter: info.m_type = SymbolInfo.TYPE.scatter; info.m_AllowWild = false; break;
            case SymbolInfo.SymbolName.symbol_bonus: info.m_type = SymbolInfo.TYPE.bonus; info.m_AllowWild = false; break;
            case SymbolInfo.SymbolName.symbol_wild_small: info.m_wildPoint = SymbolInfo.WILD_POINT.x2; break;
            case SymbolInfo.SymbolName.symbol_wild_big:
                // The big wild is three rows tall and counts once; it expands only on the machine
                // whose mode is ExpendWild.
                info.m_wildPoint = SymbolInfo.WILD_POINT.x1; info.m_height = SymbolInfo.Height.h3; info.m_WildExpend = mode == SlotDefine.GameMode.ExpendWild; break;
            case SymbolInfo.SymbolName.symbol_skill:
                // The skill symbol takes its machine's skill and is marked m_OnlyOne; it freezes
                // its reel only with the freezing skill, which is the fifth machine's.
                info.m_skill = skill; info.m_OnlyOne = true; info.m_FreezingReel = skill == SymbolInfo.SKILL.freezing; break;
            case SymbolInfo.SymbolName.symbol_07: case SymbolInfo.SymbolName.symbol_08: case SymbolInfo.SymbolName.symbol_09:
                // Symbols 07, 08 and 09 share the any_low group.
                info.m_anygroup = "any_low"; break;
        }
        return info;
    }

    static GameObject SymbolPrefab(string name)
    {
        return StandInEngine.CreatePrefab(name, go =>
        {
            go.AddComponent<Symbol>();
            var state = go.AddComponent<SymbolState>();
            // One sprite per eState name, in value order; only the first starts active.
            state.m_goStats = Enum.GetNames(typeof(SymbolState.eState)).Select((n, i) => Sprite(n, go.transform, i == 0)).ToArray();
            Add<SymbolFXCtrl>("FX", go.transform);
        });
    }

    // --- show: what a player sees ---
    public static void Show(StringBuilder sb)
    {
        // Save values come from the save table; the #,##0 format groups thousands with the current
        // culture's separator.
        var save = JsonTable_SavePath<SaveSlotTable>.Instance;
        sb.AppendLine(string.Format("credits: {0:#,##0}  level: {1}  exp: {2}  spins: {3}", save.CurCredits, save.CurLevel, save.CurExp, save.TotalSpinCount));
        var slot = Gokit.Singleton<Slot>.Instance;
        // Machine lines are only written once a Slot singleton exists and reports itself ready.
        if (slot != null && slot.IsReadyToSlotMachine)
        {
            sb.AppendLine(string.Format("machine: {0} ({1})  bet: {2:#,##0}  total bet: {3:#,##0}  lines: {4}", SlotManager.s_select_slotID,
                SlotDefine.Instance.m_gameMode, LevelManager.Instance.Bet, LevelManager.Instance.totalBet, Slot.total_payline_count));
            // The row count comes from the first reel box; each row lists, reel by reel, the
            // paying symbol's name at that column and row, or - where there is none.
            int rows = UI_SlotFrame.BOX(0).VIEW_LINE_COUNT;
            for (int y = 0; y < rows; y++)
                sb.AppendLine("  row " + y + ": " + string.Join(" ", Slot.Reel.Reels.Select((r, x) =>
                {
                    var s = Slot.FindPayLinkSymbol(x, y);
                    return s == null ? "-" : s.GetName;
                })));
            // slotWin and freespin_mode are not public, so they are read by reflection; Get throws
            // if either name is absent.
            var win = (SlotWin)GameHost.Get(slot, "slotWin");
            sb.AppendLine(string.Format("last win: {0:#,##0}  free spins: {1}{2}  auto: {3}  spinning: {4}  spin button: {5}", win.m_total_win,
                slot.eventFreeSpinMode.GetFreeSpinCount, ((GameObject)GameHost.Get(UI_SlotFrame.Instance, "freespin_mode")).activeSelf ? " (free-spin frame)" : "",
                slot.IsAutoSpin, slot.IsPlayingSlotMachine, UI_Button_Spin.Instance.GetState));
            var doubleUp = UI_DoubleUpMode.Instance;
            sb.AppendLine(string.Format("double-up: {0:#,##0}{1}", doubleUp.TotalWin, UI_DoubleUpButtonGroup.Instance.m_root.activeSelf ? " (black/red/cash-out)" : ""));
        }
        var popups = UI_Popup.Instance;
        if (popups != null)
        {
            // The popup's current state is read by reflection; for any state but none, every label
            // in that popup is printed as parent.label=text, with line breaks shown as "; ".
            var state = (UI_Popup.PopupState)GameHost.Get(popups, "m_curstate");
            sb.Append("popup: " + state);
            if (state != UI_Popup.PopupState.none)
                foreach (var label in popups.m_goPopups[(int)state].GetComponentsInChildren<UILabel>())
                    sb.Append(" | " + label.transform.parent.name + "." + label.name + "=" + label.text.Replace("\n", "; "));
            sb.AppendLine();
        }
        if (UI_LabelInfo.Instance != null) sb.AppendLine("info: " + UI_LabelInfo.Instance.labelInfo.text);
        var menu = UnityEngine.Object.FindObjectOfType<UI_Menu>();
        if (menu != null)
        {
            // The bonus countdown only appears while its label is active, and a stage is marked
            // locked while its lock sprite is active.
            sb.AppendLine("menu: level " + menu.m_labelLevel.text + (menu.m_remainTime.gameObject.activeSelf ? "  bonus in " + menu.m_remainTime.text : ""));
            foreach (var c in menu.GetComponentsInChildren<UI_Menu_Content>())
                sb.AppendLine("  " + c.name + ": " + c.m_labelTitle.text + " - " + c.m_labelLevel.text + (c.m_goLock.activeSelf ? " (locked)" : ""));
        }
        var credits = UnityEngine.Object.FindObjectOfType<UI_Credits>();
        if (credits != null) sb.AppendLine("credits label: " + credits.labelCredits.text);
        // The wheel counts as open whenever a UI_WheelGame instance exists.
        if (UI_WheelGame.Instance != null) sb.AppendLine("wheel: open");
    }
}
