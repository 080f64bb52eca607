// What the game does, each run from the host as a player would, then the rules it rests on.
using System;
using System.Linq;
using Gokit;
using GoKit;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The getter runs again on every access rather than caching the table in a field, so each use
    /// reads whatever JsonTable_SavePath's Instance gives at that moment; this matters across the
    /// restarts and resets in these tests.
    /// </summary>
    static SaveSlotTable Save { get { return JsonTable_SavePath<SaveSlotTable>.Instance; } }

    /// <summary>
    /// A null dir leaves the data directory to TestHost.Start. Passing the same dir to two starts
    /// lets the second start read what the first one saved.
    /// </summary>
    static GameHost Game(string dir = null) { return TestHost.Start("game", dir); }

    /// <summary>Spins with a supplied layout (as the tutorial spins do) and waits until the spin is over.</summary>
    static void Spin(GameHost h, int layout = -1, bool auto = false)
    {
        // bool.ToString gives "True" or "False", so the defaults send "call Slot.DoInput False
        // -1". The default -1 is the same value the plain spins elsewhere in this class pass.
        h.Command("call Slot.DoInput " + auto + " " + layout);
        // Idle stops once the machine no longer reports playing, so the spin is over when Spin
        // returns, unless the frame cap ran out first.
        Idle(h);
    }

    static void Idle(GameHost h, float seconds = 60)
    {
        // The cap counts 60 frames per second, so the default 60 seconds allows at most 3600
        // frames. Unlike Until, nothing is asserted, so a spin that outlasts the cap only shows up
        // in later asserts.
        for (int i = 0; i < seconds * 60 && Slot.Instance.IsPlayingSlotMachine; i++) h.Frame();
    }

    static void Until(GameHost h, Func<bool> done, float seconds = 60)
    {
        // Uses the same frame budget as Idle, for example 120 seconds gives up to 7200 frames, but
        // the loop stops as soon as done is true.
        for (int i = 0; i < seconds * 60 && !done(); i++) h.Frame();
        // done is evaluated once more after the loop, so a timeout fails the test here and not at
        // some later, less telling assert.
        Assert.True(done());
    }

    /// <summary>
    /// Reads UI_Popup's private m_curstate by name through GameHost.Get and casts it. Renaming that
    /// field or changing its type breaks every popup check in this class.
    /// </summary>
    static UI_Popup.PopupState Popup { get { return (UI_Popup.PopupState)GameHost.Get(UI_Popup.Instance, "m_curstate"); } }

    /// <summary>
    /// Joins the names at x = 0..4 in row y with single spaces, giving strings such as the
    /// five-symbol rows compared after spins.
    /// </summary>
    static string Row(int y) { return string.Join(" ", Enumerable.Range(0, 5).Select(x => Slot.FindPayLinkSymbol(x, y).GetName)); }

    /// <summary>Leaves play for the menu through the back key, as a player would.</summary>
    static void ToMenu(GameHost h) { h.Run("key Escape", "click OK", "wait 2"); }

    /// <summary>Takes the daily wheel's reward (none), which closes it and gives the menu its input back.</summary>
    static void CloseWheel(GameHost h) { h.Run("call UI_WheelGame.EndGame 0", "wait 2"); }

    /// <summary>
    /// Last with a predicate picks the final matching entry in AllLiveObjects order and skips
    /// inactive copies with the same name; it throws when none matches.
    /// </summary>
    static GameObject Find(string name) { return StandInEngine.AllLiveObjects.Last(g => g.name == name && g.activeInHierarchy); }

    /// <summary>
    /// Reads Slot's private slotWin and its m_total_win, so a spin's win can be checked without
    /// reading labels.
    /// </summary>
    static ulong LastWin { get { return ((SlotWin)GameHost.Get(Slot.Instance, "slotWin")).m_total_win; } }

    [Fact]
    public void BootGoesToPlayOnANewSaveThenToTheMenuAndSavesOnSceneLoads()
    {
        // A fresh data dir has no save, so the first start lands in scene_play. The same dir is
        // reused below so that the second start reads what the first one wrote.
        string dir = TestHost.NewDataDir();
        var h = Game(dir);
        Assert.StartsWith("scene: scene_play", h.Command("show"));
        Spin(h);
        ToMenu(h);
        Assert.Equal(SceneList.menu, Singleton<GoScene>.Instance.CurScene);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Slot>());
        // The save is JSON in PlayerPrefs under "SaveSlotTable", with the spin count as a quoted
        // string. This shows that the count was written on the way to the menu, before any
        // restart.
        Assert.Contains("\"m_totalSpinCount\":\"1\"", PlayerPrefs.GetString("SaveSlotTable"));
        h.Stop();
        // After a stop and a start on the same dir, a save with one spin boots into the menu
        // instead of play.
        h = Game(dir);
        Assert.StartsWith("scene: scene_menu", h.Command("show"));
        Assert.Equal(1ul, Save.TotalSpinCount);
    }

    [Fact]
    public void MenuListsStagesLockedOrOpenAndOpensTheChosenMachine()
    {
        var h = Game();
        // A new save boots into play, so one spin and the back key lead to the menu. The daily
        // wheel that opens there must be closed before menu clicks reach the stages.
        Spin(h);
        ToMenu(h);
        CloseWheel(h);
        string menu = h.Command("show");
        Assert.Contains("Stage_Slot001: Classic - OPEN", menu);
        Assert.Contains("Stage_Slot002: Tetris - Level 2 (locked)", menu);
        // A locked stage does not change the scene; it raises the Lock World box, which the OK
        // below dismisses.
        h.Command("click Stage_Slot002");
        Assert.Contains("message box: Lock World", h.Command("show"));
        h.Run("click OK", "click Stage_Slot001", "wait 2");
        Assert.Equal(SceneList.play, Singleton<GoScene>.Instance.CurScene);
        Assert.Equal(SlotManager.SelectSlotID.Slot001, SlotManager.s_select_slotID);
    }

    [Fact]
    public void DailyWheelCreditsTheRewardAndRestartsTheTimer()
    {
        var h = Game();
        Spin(h);
        ToMenu(h);
        Assert.NotNull(UI_WheelGame.Instance);
        ulong before = Save.CurCredits;
        // EndGame's argument is the reward: the 50,000 is added to the credits and the wheel
        // instance is gone afterwards.
        h.Run("call UI_WheelGame.EndGame 50000", "wait 2");
        Assert.Equal(before + 50000, Save.CurCredits);
        Assert.Null(UI_WheelGame.Instance);
        // After the reward, the menu shows the next bonus 1h:59m away and DailyBonusGame says it
        // is not due, in line with the two-hour rule tested near the end.
        Assert.Contains("bonus in 1h:59m", h.Command("show"));
        Assert.False(Save.DailyBonusGame());
    }

    [Fact]
    public void MachineStartsAtMaxBetAndAnUnknownIdGoesBackToTheMenu()
    {
        var h = Game();
        Assert.Equal(5, Slot.Reel.TotalCountReel);
        Assert.True(LevelManager.Instance.IsMaxBet);
        // The 10,000 start bet is 20 lines times 500, the same value MaxBet reaches in the
        // bet-button test.
        Assert.Equal(10000ul, LevelManager.Instance.totalBet);
        Assert.Equal("Playing 20 lines - Good Luck!", UI_LabelInfo.Instance.labelInfo.text);
        Assert.Equal("PayOutTable_A", Slot.Instance.CurPayTableName());
        ToMenu(h);
        // Selecting Slot006 and loading play shows the error 887 box, and OK on that box leads
        // back to the menu.
        SlotManager.SelectSlot(SlotManager.SelectSlotID.Slot006);
        Singleton<GoScene>.Instance.gotoScene(SceneList.play);
        h.Wait(2);
        Assert.Contains("message box: Oops! [Error:887]", h.Command("show"));
        h.Run("click OK", "wait 2");
        Assert.Equal(SceneList.menu, Singleton<GoScene>.Instance.CurScene);
    }

    [Fact]
    public void SpinTakesTheBetStopsTheReelsAndPaysTheLines()
    {
        var h = Game();
        h.Run("call UI_Button_Spin.OnSpin_Press", "call UI_Button_Spin.OnSpin_Release");
        // The bet is taken on release, before any frame runs: 20,000,000 start credits minus the
        // 10,000 max bet.
        Assert.Equal(20000000ul - 10000, Save.CurCredits);
        Idle(h);
        Assert.True(Slot.Reel.IsStopAll());
        Assert.Equal("symbol_05 symbol_05 symbol_05 symbol_09 symbol_04", Row(1));
        Assert.Equal(5000ul, LastWin);
        Assert.Equal(1ul, Save.TotalSpinCount);
        Assert.Equal(10ul, Save.CurExp);
        Assert.Contains("Line 1 - Pay 5,000", h.Command("show"));
        // Counts the active children under the line root; only the winning line stays shown.
        Assert.Equal(1, Slot.Instance.GetComponent<SlotLines>().m_lineRoot.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        // Starting a spin first credits the pending 5,000 win. The resulting 9,000 is still below
        // the 10,000 bet, so Shop_Alarm opens and no spin starts.
        Save.CurCredits = 4000;
        h.Command("call Slot.DoInput false -1");
        Assert.Equal(UI_Popup.PopupState.Shop_Alarm, Popup);
        Assert.Equal(4000ul + 5000, Save.CurCredits);
        Assert.False(Slot.Instance.IsPlayingSlotMachine);
    }

    [Fact]
    public void HoldingSpinStartsAutoSpinAndAPressSnapsAndStopsIt()
    {
        // Uses free spins on and tutorial off, so the held button spins at random instead of
        // replaying tutorial layouts.
        var h = Machine("Slot001", null, true, false);
        h.Command("call UI_Button_Spin.OnSpin_Press");
        // Holding for 1.5 seconds without a release turns auto spin on, whereas a quick press and
        // release gives a single spin.
        h.Wait(1.5f);
        Assert.True(Slot.Instance.IsAutoSpin);
        h.Command("call UI_Button_Spin.OnSpin_Release");
        // Two counted spins after the release show that auto spin goes on with no further input.
        Until(h, () => Save.TotalSpinCount == 2);
        h.Wait(0.5f);
        Assert.True(Slot.Instance.IsPlayingSlotMachine);
        // A press and release while the reels turn ends auto spin and leaves the button in snap.
        // The current spin still finishes, counted below, and no new spin starts.
        h.Run("call UI_Button_Spin.OnSpin_Press", "call UI_Button_Spin.OnSpin_Release");
        Assert.False(Slot.Instance.IsAutoSpin);
        Assert.Equal(UI_Button_Spin.Button_State.snap, UI_Button_Spin.Instance.GetState);
        ulong spins = Save.TotalSpinCount;
        Idle(h);
        h.Wait(1);
        Assert.Equal(spins + 1, Save.TotalSpinCount);
        Assert.False(Slot.Instance.IsPlayingSlotMachine);
    }

    [Fact]
    public void BetButtonsStayWithinTheLevelsBetsAndLockAtTheEnds()
    {
        var h = Game();
        var next = Find("Button_NextBet");
        // A new game starts at the top bet, so NextBet is disabled and shows its lock sprite.
        Assert.Equal("button Button_NextBet is disabled", h.Command("click Button_NextBet"));
        Assert.Equal("bot_buton_bet_lock", next.GetComponent<UISprite>().spriteName);
        // After five PrevBet clicks the index is 0, and at that end PrevBet is disabled.
        for (int i = 0; i < 5; i++) h.Command("click Button_PrevBet");
        Assert.Equal(0, Save.BetIndex);
        Assert.False(Find("Button_PrevBet").GetComponent<UIButton>().isEnabled);
        // Bets are per line over 20 lines: 50 at index 0, 100 at index 1, and 500 at max bet,
        // which is the 10,000 a machine starts with.
        Assert.Equal(20ul * 50, LevelManager.Instance.totalBet);
        h.Command("click Button_NextBet");
        Assert.Equal(20ul * 100, LevelManager.Instance.totalBet);
        h.Command("click Button_MaxBet");
        Assert.Equal(20ul * 500, LevelManager.Instance.totalBet);
    }

    [Fact]
    public void LevelUpPaysTheRewardCarriesTheExpAndOffersTheUnlockedGame()
    {
        var h = Game();
        // 95 plus the 10 exp a max-bet spin gave in the spin test makes 105. The save ends at
        // level 2 with 5 left, so the step to level 2 took 100.
        Save.CurExp = 95;
        ulong credits = Save.CurCredits;
        // Layout 9 pays nothing (see the payline theory), so the only credit changes are the
        // 10,000 bet and the 1,000,000 level reward.
        h.Command("call Slot.DoInput false 9");
        Until(h, () => Popup == UI_Popup.PopupState.levelup);
        // m_goPopups[4] is the level-up popup; its label already shows the new level before the
        // wait.
        Assert.Equal("2", UI_Popup.Instance.m_goPopups[4].GetComponent<Popup_LevelUp>().labelLevel.text);
        h.Wait(6);
        Assert.Equal(2, Save.CurLevel);
        Assert.Equal(5ul, Save.CurExp);
        Assert.Equal(0ul, LastWin);
        Assert.Equal(credits - 10000 + 1000000, Save.CurCredits);
        // Level 2 opens Stage_Slot002, so the game offers it; OK goes to the menu, where that
        // stage is now listed as OPEN.
        Assert.Contains("message box: A New Game Unlocked! Play Now?", h.Command("show"));
        h.Run("click OK", "wait 2");
        Assert.Equal(SceneList.menu, Singleton<GoScene>.Instance.CurScene);
        Assert.Contains("Stage_Slot002: Tetris - OPEN", h.Command("show"));
    }

    [Theory]
    [InlineData(3, UI_Popup.PopupState.bigWin, 112500)]
    [InlineData(5, UI_Popup.PopupState.megaWin, 262500)]
    [InlineData(6, UI_Popup.PopupState.ultraWin, 500000)]
    public void BigMegaAndUltraWinsOpenTheirPopupAndTheSpinWaits(int layout, UI_Popup.PopupState popup, int win)
    {
        var h = Game();
        // Auto spin is on for these spins, yet after the popup is closed auto spin is found off.
        h.Command("call Slot.DoInput true " + layout);
        Until(h, () => Popup == popup);
        h.Wait(3.5f);
        // The label uses thousands separators, so for example 112500 reads "112,500".
        Assert.Equal(win.ToString("#,##0"), UI_Popup.Instance.m_goPopups[(int)popup].GetComponent<Popup_Win>().labelWin.text);
        // The machine still counts as playing while the win popup is open and only finishes after
        // Button_Close.
        Assert.True(Slot.Instance.IsPlayingSlotMachine);
        // As in the ads test, level 4 is set before the step whose ad is then checked in the log.
        Save.CurLevel = 4;
        h.Command("click Button_Close");
        Idle(h);
        Assert.False(Slot.Instance.IsAutoSpin);
        Assert.Contains("interstitial ad", EasyADS.Log);
    }

    [Theory]
    [InlineData(1, 5)]
    [InlineData(7, 8)]
    [InlineData(8, 10)]
    public void ScattersGiveFreeSpinsThatRunWithoutABet(int layout, int spins)
    {
        var h = Machine("Slot001", null, true, false);
        // before is the balance once the triggering bet is taken; the free spins must not lower it
        // further.
        ulong before = Save.CurCredits - LevelManager.Instance.totalBet;
        h.Command("call Slot.DoInput false " + layout);
        Until(h, () => Slot.Instance.eventFreeSpinMode.GetFreeSpinCount > 0);
        Assert.Equal(spins, Slot.Instance.eventFreeSpinMode.GetFreeSpinCount);
        Assert.True(Slot.Instance.IsAutoSpin);
        // Only layout 1, which gives 5 free spins, is played to the end; the other layouts stop
        // once the count is checked.
        if (layout != 1) return;
        h.Wait(4);
        Assert.True(((GameObject)GameHost.Get(UI_SlotFrame.Instance, "freespin_mode")).activeSelf);
        h.Wait(1);
        Assert.True(Slot.Instance.eventFreeSpinMode.IsFreeSpinMode);
        // The free spins run on their own and may take long, so up to 120 seconds, 7200 frames,
        // are allowed.
        Until(h, () => !Slot.Instance.eventFreeSpinMode.IsFreeSpinMode, 120);
        Until(h, () => Popup == UI_Popup.PopupState.freespinWin);
        h.Wait(3.5f);
        // At this point TotalWin is the free-spin sum that the result popup displays.
        ulong total = UI_DoubleUpMode.Instance.TotalWin;
        Assert.Equal(total.ToString("#,##0"), UI_Popup.Instance.m_goPopups[3].GetComponent<Popup_Win_FreeSpin>().labelWin.text);
        h.Command("click Button_Close");
        Idle(h);
        // Six counted spins are the triggering spin plus its 5 free spins.
        Assert.Equal(6ul, Save.TotalSpinCount);
        // the free-spin wins are credited; only the last spin's win is left for double-up
        Assert.Equal((before + total, LastWin), (Save.CurCredits + UI_DoubleUpMode.Instance.TotalWin, UI_DoubleUpMode.Instance.TotalWin));
        // The free-spin frame is switched off again once the mode has ended.
        Assert.False(((GameObject)GameHost.Get(UI_SlotFrame.Instance, "freespin_mode")).activeSelf);
    }

    [Fact]
    public void ThreeBonusSymbolsAddTheBonusSceneWhenFreeSpinsAreOff()
    {
        // With free spins off, layout 4 loads bonus_01 while the scene manager also reports it as
        // loaded alongside play.
        var h = TestHost.Start("game", freeSpins: false);
        Spin(h, 4);
        h.Wait(1);
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("bonus_01").isLoaded);
        Assert.True(Singleton<GoScene>.Instance.IsLoadLevel(SceneList.bonus_01));
    }

    /// <summary>Starts the game on a machine, as the menu's choice would; the test may give the
    /// machine's skill symbol another skill first, as its asset could hold.</summary>
    static GameHost Machine(string id, SymbolInfo.SKILL? skill = null, bool freeSpins = true, bool tutorial = true)
    {
        // Starts through GameHost with a fresh data dir of its own, so each machine test begins on
        // a new save.
        var h = GameHost.Start("game", TestHost.NewDataDir(), freeSpins);
        SlotManager.SelectSlot((SlotManager.SelectSlotID)Enum.Parse(typeof(SlotManager.SelectSlotID), id));
        // Edits the loaded SlotResource asset in memory: the pack entry whose symbol is
        // symbol_skill gets the requested skill.
        if (skill != null) Resources.Load<SlotResource>(id).m_Pack.Find(p => p.m_info.m_symbol_name == SymbolInfo.SymbolName.symbol_skill).m_info.m_skill = skill.Value;
        // &= can only turn the tutorial off: it stays on only if the asset had it on and tutorial
        // is true.
        Resources.Load<SlotResource>(id).UsingTutorialMode &= tutorial;
        // A fixed seed makes the random spins that follow the same in every run.
        RNGManager.rng = new MersenneTwister(7);
        h.Wait(1);
        return h;
    }

    /// <summary>
    /// Joins the names of reel x over rows 0 to 2, for comparing whole columns.
    /// </summary>
    static string Column(int x) { return string.Join(" ", Enumerable.Range(0, 3).Select(y => Slot.FindPayLinkSymbol(x, y).GetName)); }

    [Theory]
    [InlineData(SymbolInfo.SKILL.change_vertical, "symbol_wild_small symbol_wild_small symbol_wild_small")]
    [InlineData(SymbolInfo.SKILL.change_bomb, "symbol_wild_small symbol_wild_small symbol_wild_small")]
    [InlineData(SymbolInfo.SKILL.change_vertical_big, "symbol_wild_big symbol_wild_big symbol_wild_big")]
    [InlineData(SymbolInfo.SKILL.change_random, null)]
    public void SkillSymbolsTurnSymbolsWild(SymbolInfo.SKILL skill, string column)
    {
        var h = Machine("Slot001", skill);
        Spin(h, 2);
        // For the column skills, all three cells of reel 2 turn wild; the random skill is checked
        // only by counting 4 small wilds over the whole result.
        if (column != null) Assert.Equal(column, Column(2));
        else Assert.Equal(4, Slot.ResultSymbolListAll().Count(s => s.GetName == "symbol_wild_small"));
    }

    [Fact]
    public void FreezingKeepsFrozenCopiesUntilFreeSpinsEnd()
    {
        var h = Machine("Slot001", SymbolInfo.SKILL.freezing);
        Spin(h);
        // This plain spin follows the first one; the loop then runs until a third spin is counted,
        // for up to 3600 frames.
        h.Command("call Slot.DoInput false -1");
        for (int i = 0; i < 60 * 60 && Save.TotalSpinCount < 3; i++) h.Frame();
        var frozen = (System.Collections.IDictionary)GameHost.Get(Slot.Instance.GetComponent<EventFreezingSymbol>(), "m_freezing_symbols");
        // m_freezing_symbols holds one frozen copy while the free spins go on.
        Assert.Equal(1, frozen.Count);
        // Waits up to 7200 frames for free spins to end, then closes any result popup so the
        // machine can finish.
        for (int i = 0; i < 60 * 120 && Slot.Instance.eventFreeSpinMode.IsFreeSpinMode; i++) h.Frame();
        Idle(h);
        if (Popup != UI_Popup.PopupState.none) h.Command("click Button_Close");
        Idle(h);
        Spin(h, 9);
        // Once free spins have ended and a further spin has run, no frozen copies are left.
        Assert.Equal(0, frozen.Count);
        // the frozen copies are keyed by position alone
        Assert.Single(new System.Collections.Generic.HashSet<PayLineIndex> { new PayLineIndex(1, 2) { symbolID = 3 }, new PayLineIndex(1, 2) });
    }

    [Fact]
    public void TetrisModeBreaksTheWinningSymbolsAndTheRestFall()
    {
        var h = Machine("Slot002");
        Assert.Equal(SlotDefine.GameMode.TetrisMode, SlotDefine.Instance.m_gameMode);
        int broken = 0, rounds = 0;
        // Spins up to 20 times until one pays. On each frame it records break effects and reels
        // holding fewer than 5 symbols.
        for (int spin = 0; spin < 20 && LastWin == 0; spin++)
        {
            h.Command("call Slot.DoInput false -1");
            for (int i = 0; i < 60 * 60 && Slot.Instance.IsPlayingSlotMachine; i++)
            {
                h.Frame();
                // Keeps the largest count of FX_Break children seen on any single frame under the
                // world FX manager.
                broken = Math.Max(broken, FXManagerWorld.Instance.transform.Cast<Transform>().Count(t => t.name.StartsWith("FX_Break")));
                // Counts frames in which some reel is short of its 5 symbols, that is, broken
                // symbols have not yet been refilled.
                if (Slot.Reel.Reels.Any(r => r.SymbolCount < 5)) rounds++;
            }
        }
        Assert.True(LastWin > 0);
        Assert.True(broken >= 3);
        Assert.True(rounds > 0);
        // After the paying spin every reel holds 5 symbols again and has stopped.
        Assert.True(Slot.Reel.Reels.All(r => r.SymbolCount == 5 && r.IsStopAll()));
    }

    [Fact]
    public void ExpandingWildHoldsTheLastReelThenSpinsItAgain()
    {
        var h = Machine("Slot003");
        h.Command("call Slot.DoInput false 0");
        bool held = false, spunAfter = false;
        for (int i = 0; i < 60 * 30 && Slot.Instance.IsPlayingSlotMachine; i++)
        {
            h.Frame();
            // held records that reel 0 spins again while the last reel is still Freezing.
            if (Slot.Reel.GetReel(0).CurState == Reel.ReelState.Spin && Slot.Reel.LastReel.CurState == Reel.ReelState.Freezing) held = true;
            // spunAfter records that reel 0 has stopped while the last reel is spinning.
            if (Slot.Reel.GetReel(0).IsStoped && Slot.Reel.LastReel.CurState == Reel.ReelState.Spin) spunAfter = true;
        }
        Assert.True(held);
        Assert.True(spunAfter);
    }

    [Fact]
    public void CopySymbolFillsTheReelsWithRunsOfOneSymbol()
    {
        var h = Machine("Slot004");
        Spin(h);
        // Each reel's three cells may show at most two different names; the column string is
        // passed as the failure message.
        for (int x = 0; x < 5; x++)
            Assert.True(Column(x).Split(' ').Distinct().Count() <= 2, Column(x));
    }

    [Fact]
    public void CutReelCutsTheFirstReelOnAWinAndByKeyR()
    {
        var h = Machine("Slot005");
        // Keeps the first reel so its removal can be seen: in Unity a destroyed object compares
        // equal to null with ==.
        var first = Slot.Reel.GetReel(0);
        Spin(h, 0);
        Assert.True(first == null);
        // The count stays 5, so a new reel takes the place of the cut one.
        Assert.Equal(5, Slot.Reel.TotalCountReel);
        first = Slot.Reel.GetReel(0);
        h.Run("key R", "wait 1");
        Assert.True(first == null);
        // After key R, the new first reel is named "Reel 00" and the count is again 5.
        Assert.Equal("Reel 00", Slot.Reel.GetReel(0).name);
        Assert.Equal(5, Slot.Reel.TotalCountReel);
    }

    [Fact]
    public void DoubleUpDoublesOrLosesTheWinAndCashOutCreditsIt()
    {
        var h = Game();
        Spin(h);
        // credits is read with the first spin's 5,000 still pending in the double-up.
        ulong credits = Save.CurCredits;
        Assert.Equal(5000ul, UI_DoubleUpMode.Instance.TotalWin);
        h.Run("click Button_Black", "call Slot.DoInput false", "wait 4"); // a spin pressed while the gamble plays neither pays nor spins
        // Black doubles 5,000 to 10,000, and the credits and spin count stay as they were.
        Assert.Equal((10000ul, credits, 1ul), (UI_DoubleUpMode.Instance.TotalWin, Save.CurCredits, Save.TotalSpinCount));
        h.Run("click Button_CashOut", "wait 1");
        Assert.Equal(credits + 10000, Save.CurCredits);
        Assert.Equal(0ul, UI_DoubleUpMode.Instance.TotalWin);
        Spin(h, 0);
        // With m_win_chance at 0 this gamble loses, so the layout-0 win drops to 0 and only its
        // 10,000 bet is gone.
        GameHost.Set(UI_DoubleUpMode.Instance, "m_win_chance", 0);
        h.Run("click Button_Red", "wait 3");
        Assert.Equal(0ul, UI_DoubleUpMode.Instance.TotalWin);
        Assert.Equal(credits + 10000 - 10000, Save.CurCredits);
        Spin(h, 0);
        Spin(h, 9);
        // Three 10,000 bets follow the cash-out. The second layout-0 win of 5,000 is credited when
        // the layout-9 spin starts, and layout 9 pays nothing.
        Assert.Equal(credits + 10000 - 30000 + 5000, Save.CurCredits);
    }

    [Fact]
    public void TutorialSpinsUseTheSuppliedLayouts()
    {
        // Free spins are off and the tutorial is on, so each Spin without a layout plays the next
        // tutorial row.
        var h = Machine("Slot001", null, false);
        var rows = new[] { "symbol_05 symbol_05 symbol_05 symbol_09 symbol_04", "symbol_scatter symbol_04 symbol_scatter symbol_05 symbol_scatter",
            "symbol_03 symbol_03 symbol_wild_small symbol_05 symbol_08", "symbol_03 symbol_03 symbol_03 symbol_03 symbol_03" };
        foreach (var row in rows)
        {
            Spin(h);
            // Any win popup is closed so the machine can finish before the row is read.
            if (Popup != UI_Popup.PopupState.none) h.Command("click Button_Close");
            Idle(h);
            Assert.Equal(row, Row(1));
        }
    }

    [Fact]
    public void PaytableListsThePaysOfEachSymbol()
    {
        var h = Game();
        h.Command("click Button_PayTable");
        string show = h.Command("show");
        Assert.Contains("popup: payTable", show);
        Assert.Contains("Pay_symbol_00.Pays=5x: 1000; 4x: 200; 3x: 50", show);
        Assert.Contains("Pay_symbol_scatter.Pays=3, 4 or 5 scatters anywhere give 5, 8 or 10 free spins", show);
        Assert.Contains("PayCount=20 lines", show);
    }

    [Fact]
    public void ShopBuysThroughTheBillingServiceWhichAnswersUnpaid()
    {
        var h = Game();
        ulong credits = Save.CurCredits;
        h.Run("click Button_Shop");
        Assert.Contains("Shop_ITEM_001.Value=1,000,000 | Shop_ITEM_001.Price=$0.99", h.Command("show"));
        h.Command("click Buy_ITEM_001");
        // By default the billing service answers unpaid, so a buy leaves the credits unchanged and
        // the shop stays open.
        Assert.Equal(credits, Save.CurCredits);
        Assert.Equal(UI_Popup.PopupState.Shop, Popup);
        // Once purchases report as paid, the same buy adds ITEM_001's 1,000,000 and opens the
        // result popup.
        EasyADS.PurchasesPaid = true;
        h.Command("click Buy_ITEM_001");
        Assert.Equal(credits + 1000000, Save.CurCredits);
        Assert.Contains("popup: Shop_Result | Popup_Shop_Result.Result=1,000,000", h.Command("show"));
        UI_Popup.Instance.ClosePopup();
        // Shop_Alarm is opened directly to check that its GoShop button leads to the shop.
        UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.Shop_Alarm);
        h.Command("click Button_GoShop");
        Assert.Equal(UI_Popup.PopupState.Shop, Popup);
    }

    [Fact]
    public void WatchVideoAddsTheFreeCreditsOrSaysItFailed()
    {
        var h = Game();
        ulong credits = Save.CurCredits;
        h.Command("click Button_WatchADS");
        Assert.Contains("FreeCredits=2,000,000", h.Command("show"));
        h.Command("click Button_WatchVideo");
        Assert.Equal(credits + 2000000, Save.CurCredits);
        // A failed video result shows the error box and adds no credits.
        EasyADS.VideoResult = UnityEngine.Advertisements.ShowResult.Failed;
        h.Run("click Button_WatchADS", "click Button_WatchVideo");
        Assert.Contains("message box: Video ads are not showing up!", h.Command("show"));
        Assert.Equal(credits + 2000000, Save.CurCredits);
    }

    [Fact]
    public void LikeUsOpensOnceFromLevelFifty()
    {
        string dir = TestHost.NewDataDir();
        var h = Game(dir);
        Spin(h);
        // Level 50 is set before leaving play, so the first entry into a machine opens LikeUs.
        Save.CurLevel = 50;
        ToMenu(h);
        CloseWheel(h);
        h.Run("click Stage_Slot001", "wait 2");
        Assert.Equal(UI_Popup.PopupState.LikeUs, Popup);
        h.Command("click Button_LikeUs");
        Assert.Contains("open url", EasyADS.Log);
        Assert.Equal(UI_Popup.PopupState.none, Popup);
        // No CloseWheel is needed this time, because the wheel was taken once and is not due again
        // within two hours.
        ToMenu(h);
        h.Run("click Stage_Slot001", "wait 2");
        Assert.Equal(UI_Popup.PopupState.none, Popup);
    }

    [Fact]
    public void OptionsSwitchSoundAndTheDebugModesAfterOk()
    {
        var h = Game();
        // Outside dev mode Button_Option opens no popup here; after ToggleDevMode it opens Debug.
        h.Command("click Button_Option");
        Assert.Equal(UI_Popup.PopupState.none, Popup);
        main.ToggleDevMode();
        h.Command("click Button_Option");
        Assert.Equal(UI_Popup.PopupState.Debug, Popup);
        // Button_SoundOn sets the global volume to 0 and stores "False", and Button_SoundOff sets
        // the volume back to 1.
        h.Command("click Button_SoundOn");
        Assert.Equal(0f, AudioController.GetGlobalVolume());
        Assert.Equal("False", PlayerPrefs.GetString("sound"));
        h.Command("click Button_SoundOff");
        Assert.Equal(1f, AudioController.GetGlobalVolume());
        // Each debug switch asks first: Cancel leaves fast mode off, while OK applies the switch.
        h.Run("click Button_FastMode", "click Cancel");
        Assert.False(SlotDefine.DebugFastMode);
        h.Run("click Button_FastMode", "click OK", "click Button_NoneStop", "click OK");
        Assert.True(SlotDefine.DebugFastMode && SlotDefine.DebugNoneStop);
        h.Run("click Button_SecondTable", "click OK");
        Assert.Equal("PayOutTable_B", Slot.Instance.CurPayTableName());
        h.Run("click Button_FirstTable", "click OK");
        Assert.Equal("PayOutTable_A", Slot.Instance.CurPayTableName());
        // ClearSave restores a new save, so the credits go from 5 back to the 20,000,000 start.
        Save.CurCredits = 5;
        h.Run("click Button_ClearSave", "click OK");
        Assert.Equal(20000000ul, Save.CurCredits);
    }

    [Fact]
    public void DeveloperButtonHeldFiveSecondsTogglesDevMode()
    {
        var h = Game();
        Spin(h);
        ToMenu(h);
        CloseWheel(h);
        // Four seconds of holding leaves dev mode off; about 5.2 seconds, then a release, turns it
        // on and stores "True".
        h.Run("call UI_Menu.OnDeveloperMode_Press", "wait 4");
        Assert.False(main.UsingDevMode);
        h.Run("wait 1.2", "call UI_Menu.OnDeveloperMode_Release");
        Assert.True(main.UsingDevMode);
        Assert.Equal("True", PlayerPrefs.GetString("UsingDevMode"));
        // In dev mode Stage_Slot005 is listed as OPEN, and the play info label is prefixed with
        // the pay table name in brackets.
        Assert.Contains("Stage_Slot005: Cut Reel - OPEN", h.Command("show"));
        Assert.Contains("gui: Developer Mode : ", h.Command("show"));
        h.Run("click Stage_Slot005", "wait 5");
        Assert.StartsWith("[PayOutTable_A] Playing 20 lines", UI_LabelInfo.Instance.labelInfo.text);
        Assert.Equal(SlotDefine.GameMode.CutReel, SlotDefine.Instance.m_gameMode);
    }

    [Fact]
    public void BackKeyClosesPopupsAndAsksBeforeLeaving()
    {
        var h = Game();
        // Escape first closes the open pay table. Only with no popup open does it ask about going
        // to the lobby.
        h.Run("click Button_PayTable", "key Escape");
        Assert.Equal(UI_Popup.PopupState.none, Popup);
        h.Command("key Escape");
        Assert.Contains("message box: go to the lobby?", h.Command("show"));
        // Cancel stays in play, and Button_Home goes to the menu.
        h.Run("click Cancel", "click Button_Home", "wait 2");
        Assert.Equal(SceneList.menu, Singleton<GoScene>.Instance.CurScene);
        CloseWheel(h);
        h.Run("key Escape");
        // In the menu, Escape asks to quit, and OK sets h.Quit.
        Assert.Contains("message box: Quit?", h.Command("show"));
        h.Command("click OK");
        Assert.True(h.Quit);
    }

    [Fact]
    public void AdsAndAnalyticsFollowTheScenes()
    {
        var h = Game();
        Assert.Contains("banner shown", EasyADS.Log);
        Assert.Contains("analytics game Slot001 PayOutTable_A", EasyADS.Log);
        ToMenu(h);
        Assert.Contains("banner hidden", EasyADS.Log);
        // The first trip to the menu logs no video ad. After a level-4 save plays a machine and
        // leaves, one is logged.
        Assert.DoesNotContain(EasyADS.Log, l => l.StartsWith("video ad"));
        Save.CurLevel = 4;
        CloseWheel(h);
        h.Run("click Stage_Slot001", "wait 2");
        ToMenu(h);
        Assert.Contains(EasyADS.Log, l => l.StartsWith("video ad"));
    }

    [Fact]
    public void RankSaysNoConnectionAndShareButtonsPost()
    {
        var h = Game();
        h.Command("click Button_Rank");
        Assert.Contains("message box: No connection!", h.Command("show"));
        // The OK button of the no-connection box is named "Button (OK)" and is given in quotes
        // because the name has a space.
        h.Run("click \"Button (OK)\"", "click Button_Share", "click Button_Facebook", "click Button_Twitter", "click Button_Instagram");
        Assert.Contains("post text", EasyADS.Log);
        Assert.Contains("post screenshot facebook", EasyADS.Log);
        Assert.Contains("post screenshot twitter", EasyADS.Log);
        Assert.Contains("post screenshot instagram", EasyADS.Log);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        string dir = TestHost.NewDataDir();
        var h = Game(dir);
        Spin(h);
        h.Command("click Button_PrevBet");
        Save.CurLevel = 2;
        ToMenu(h);
        h.Stop();
        // Captured after Stop, so the restarted game's loaded values can be compared with those
        // saved.
        var saved = new { Save.CurCredits, Save.CurExp, Save.BetIndex, Save.m_dailyBonusTime };
        h = Game(dir);
        Assert.Equal(saved.CurCredits, Save.CurCredits);
        Assert.Equal(2, Save.CurLevel);
        // 10 exp is the single spin's exp, which shows the captured values came from play and not
        // from defaults.
        Assert.Equal(10ul, saved.CurExp);
        Assert.Equal(saved.CurExp, Save.CurExp);
        Assert.Equal(saved.BetIndex, Save.BetIndex);
        Assert.Equal(1ul, Save.TotalSpinCount);
        Assert.Equal(saved.m_dailyBonusTime, Save.m_dailyBonusTime);
    }

    [Fact]
    public void IntroWaitsTwoSecondsThenGoesToTheMenu()
    {
        // Play is still the current scene at first; after 1.5 seconds of waiting the menu is.
        var h = TestHost.Start("intro");
        Assert.Equal(SceneList.play, Singleton<GoScene>.Instance.CurScene);
        h.Wait(1.5f);
        Assert.Equal(SceneList.menu, Singleton<GoScene>.Instance.CurScene);
    }

    // --- the rules the game rests on ---

    [Theory]
    [InlineData(10, 20000)] // 3 x symbol_03 with one x2 wild on the middle line: 20 x 2 x bet 500
    [InlineData(11, 4000)]  // symbol_07, 08, 09, 07 pay as their any-group: 8 x bet 500
    [InlineData(9, 0)]
    public void PaylinesPayWithWildsAnyGroupsAndWildMultipliers(int layout, int win)
    {
        var h = Game();
        Spin(h, layout);
        Assert.Equal((ulong)win, LastWin);
    }

    [Fact]
    public void DoubleUpWinsTheFirstTryThenFollowsItsStreak()
    {
        var h = Game();
        Spin(h);
        // Even with m_win_chance at 0, this first gamble of the game doubles 5,000 to 10,000.
        GameHost.Set(UI_DoubleUpMode.Instance, "m_win_chance", 0);
        h.Run("click Button_Red", "wait 4");
        Assert.Equal(10000ul, UI_DoubleUpMode.Instance.TotalWin);
        // With m_win_chance at 2, two guesses in a row win (10,000 to 20,000 to 40,000) and the
        // third one loses it all.
        GameHost.Set(UI_DoubleUpMode.Instance, "m_win_chance", 2);
        h.Run("click Button_Red", "wait 4", "click Button_Black", "wait 4");
        Assert.Equal(40000ul, UI_DoubleUpMode.Instance.TotalWin);
        h.Run("click Button_Red", "wait 4");
        Assert.Equal(0ul, UI_DoubleUpMode.Instance.TotalWin);
    }

    [Fact] // rule: free-spin wins, the first one too, are credited as they come and add up for the result popup
    public void FreeSpinWinsAreCreditedAtOnceAndAddUp()
    {
        var h = Game();
        ulong credits = Save.CurCredits;
        var doubleUp = UI_DoubleUpMode.Instance;
        // The two calls with 1,000 and 2,000 are credited at once, giving credits + 3,000. The
        // third call with 500 opens the result popup, which shows the 3,500 sum.
        doubleUp.StartCoroutine(doubleUp.BeginGame(true, true, true, 1000));
        h.Wait(1);
        doubleUp.StartCoroutine(doubleUp.BeginGame(true, true, true, 2000));
        h.Wait(1);
        Assert.Equal(credits + 3000, Save.CurCredits);
        doubleUp.StartCoroutine(doubleUp.BeginGame(false, false, true, 500));
        h.Wait(3.5f);
        Assert.Equal("3,500", UI_Popup.Instance.m_goPopups[3].GetComponent<Popup_Win_FreeSpin>().labelWin.text);
        h.Run("click Button_Close", "wait 1");
        // After the close, the 500 is kept as the double-up win and is not credited, while the
        // 3,000 already is.
        Assert.Equal((credits + 3000, 500ul), (Save.CurCredits, doubleUp.TotalWin));
    }

    [Fact]
    public void CreditsNeverGoBelowZeroAndOverflowToTheCap()
    {
        // A decrease larger than the balance, or of 0, is refused and changes nothing; one equal
        // to the balance leaves 0.
        var save = new SaveSlotTable { CurCredits = 50 };
        Assert.False(save.DecreaseCredits(100));
        Assert.False(save.DecreaseCredits(0));
        Assert.Equal(50ul, save.CurCredits);
        Assert.True(save.DecreaseCredits(50));
        Assert.Equal(0ul, save.CurCredits);
        StandInEngine.Reset(TestHost.NewDataDir());
        // 10 added to ulong.MaxValue - 1 exceeds ulong's range, yet the result is MAX_CREDITS
        // rather than a wrapped small number.
        save.CurCredits = ulong.MaxValue - 1;
        save.IncreaseCredits(10);
        Assert.Equal(SlotDefine.MAX_CREDITS, save.CurCredits);
    }

    [Fact]
    public void DailyBonusIsDueAtOnceThenEveryTwoHours()
    {
        // A fresh save has the bonus due. Asking once starts the timer, so a second ask is refused
        // with just under two hours left.
        StandInEngine.Reset(TestHost.NewDataDir());
        var save = new SaveSlotTable();
        Assert.True(save.DailyBonusGame());
        Assert.False(save.DailyBonusGame());
        Assert.StartsWith("1h:59m", save.RemainTime_DailyBonusGame());
        // Moving the time one second into the past makes the bonus due again and the remaining
        // time reads zero.
        save.m_dailyBonusTime = DateTime.Now.AddSeconds(-1);
        Assert.True(save.DailyBonusGame());
        Assert.Equal("0h:0m:0s", save.RemainTime_DailyBonusGame());
    }

    [Fact]
    public void StagesOpenByTheirFlagAndLevelOrInDevMode()
    {
        StandInEngine.Reset(TestHost.NewDataDir());
        // On a fresh save IsOpenNewGame gives true for 2 and false for 6, and Slot009 has no table
        // and gives null.
        Assert.True(StageTable.IsOpenNewGame(2));
        Assert.False(StageTable.IsOpenNewGame(6));
        Assert.Null(StageTable.GetTable("Slot009"));
        var h = Game();
        Spin(h);
        // At level 3 stage 3 is open and stage 4 still asks for level 4; the menu text is read
        // with the wheel still open.
        Save.CurLevel = 3;
        ToMenu(h);
        string menu = h.Command("show");
        Assert.Contains("Stage_Slot003: Expanding Wild - OPEN", menu);
        Assert.Contains("Stage_Slot004: Copy Symbol - Level 4 (locked)", menu);
    }
}
