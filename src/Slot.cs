/*
 * Runs a slot machine from resource loading to payout display. Init loads a named SlotResource,
 * builds the tables, initialises symbols, reels and win display, then marks the machine ready. In
 * dev mode it first tries to download a first pay-out table. DoInput handles spin presses: it
 * either snaps running reels or charges the bet and starts BeginSlotMachine. BeginSlotMachine
 * chains DoStart (spin and stop), DoWin (skills, payouts, free spins, bonus and mode-specific
 * repeats) and DoEnd (level-up and gamble). IsPlayingSlotMachine blocks overlapping rounds, and
 * IsAutoSpin makes a finished round call DoInput again.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Gokit;
using DG.Tweening;
using GoKit;
using System;

public class Slot : Singleton<Slot>
{
    private SlotResource m_resources;
    private PayLinesTables m_payline_table;
    /// <summary>
    /// Table behind payout_table and GetPayOut; it changes only through SetPayOutTable, which also
    /// reloads symbol frequencies from it.
    /// </summary>
    private PayOutTables m_payout_table_select;
    /// <summary>
    /// May already hold a downloaded table before LoadTables runs; LoadTables only fills it while
    /// it is still null.
    /// </summary>
    public PayOutTables m_payout_table_easy;
    private SuppliedTables m_supplied_table;
    private GenericSymbols m_genericSymbol;
    private ReelManager m_reel_manager;
    private EventBonusGame eventBonusGame;
    private SkillChangeVertical skillChangeVertical;
    private SkillChangeRandom skillChangeRandom;
    private EventFreezingSymbol eventFreezingSymbol;

    /// <summary>
    /// When true at the end of a round, BeginSlotMachine calls DoInput(true) again. It is cleared
    /// by a snap press, lack of credits, a power win outside free spins, or a new level opening.
    /// </summary>
    public bool IsAutoSpin { get; protected set; }
    private SlotWin slotWin { get; set; }
    /// <summary>
    /// Set true only at the very end of a successful Init; every failure path leaves it false.
    /// </summary>
    public bool IsReadyToSlotMachine { get; protected set; }
    /// <summary>
    /// True from BeginSlotMachine's checks until its round ends; DoInput treats presses during that
    /// span as snap requests.
    /// </summary>
    public bool IsPlayingSlotMachine { get; protected set; }
    public EventFreeSpinMode eventFreeSpinMode { get; protected set; }

    // Get
    public static SlotResource resources { get { return Instance.m_resources; } }
    public static Dictionary<int, PayLinesTables> payline_table { get { return Instance.m_payline_table.Instance; } }
    public static int total_payline_count { get { return Instance.m_payline_table.Instance.Count; } }
    /// <summary>
    /// Resolves through the selected table, so it needs SetPayOutTable to have run first.
    /// </summary>
    public static Dictionary<string, PayOutTables> payout_table { get { return Instance.m_payout_table_select.Instance; } }
    public static GenericSymbols genericSymbol { get { return Instance.m_genericSymbol; } }

    public static ReelManager Reel { get { return Instance.m_reel_manager; } }
    /// <summary>
    /// Returns the predetermined list for that supplied-table key, or null for an unknown key.
    /// DoTutorial passes this null straight on to DoSpinAll.
    /// </summary>
    public static List<int> GetSupplieds(int index)
    {
        if (Instance.m_supplied_table.Instance.ContainsKey(index))
            return Instance.m_supplied_table.Instance[index].Supplieds;
        return null;
    }
    /// <summary>
    /// Returns 0 for an unknown id, a null table or an index outside pays. For example, with five
    /// pays, index 5 logs an error and yields 0.
    /// </summary>
    public static int GetPayOut(string id, int index)
    {
        if (payout_table.ContainsKey(id) == false)
            return 0;
        PayOutTables table = payout_table[id];
        if (table != null)
        {
            if (index >= 0 && index < table.pays.Count)
                return table.pays[index];
            Debug.LogError("Out of Index:" + id + "->" + index);
        }
        return 0;
    }

    /// <summary>
    /// Collects reel x's result symbols in line order, skipping null and non-result entries. It
    /// returns null for a missing reel and an empty list when nothing qualifies.
    /// </summary>
    public static List<Symbol> ResultSymbolList(int x)
    {
        List<Symbol> symbols = new List<Symbol>();
        Reel reel = Instance.m_reel_manager.GetReel(x);
        if (reel == null)
        {
            Debug.LogErrorFormat("Not Find GetReel - {0}", x);
            return null;
        }
        for (int index = 0; index < reel.SymbolCount; index++)
        {
            Symbol s = reel.GetLineToSymbol(index);
            if (s != null && s.IsResultSymbol)
                symbols.Add(s);
        }
        return symbols;
    }
    /// <summary>
    /// Unlike ResultSymbolListAll, gives null instead of an empty list when nothing matches, which
    /// is what EventPrevWin tests for.
    /// </summary>
    public static List<Symbol> ResultSymbolSkillList(SymbolInfo.SKILL skill)
    {
        List<Symbol> result = ResultSymbolListAll().FindAll(s => s.GetSymbolSkill == skill);
        if (result.Count == 0)
            return null;
        return result;
    }
    public static List<Symbol> ResultSymbolTypeList(SymbolInfo.TYPE type)
    {
        List<Symbol> result = ResultSymbolListAll().FindAll(s => s.GetSymbolType == type);
        if (result.Count == 0)
            return null;
        return result;
    }
    /// <summary>
    /// Walks reels in manager order and each reel's lines in order; the list it returns may be
    /// empty but is never null.
    /// </summary>
    public static List<Symbol> ResultSymbolListAll()
    {
        List<Symbol> symbols = new List<Symbol>();
        foreach (var reel in Instance.m_reel_manager.Reels)
        {
            for (int index = 0; index < reel.SymbolCount; index++)
            {
                Symbol s = reel.GetLineToSymbol(index);
                if (s != null && s.IsResultSymbol)
                    symbols.Add(s);
            }
        }
        return symbols;
    }
    /// <summary>
    /// The owning reel is looked up by the symbol's LINE_X. The effect and the sound only play when
    /// bEffect is set, and the sound also needs the iAudio singleton.
    /// </summary>
    public static void DestroySymbol(Symbol symbol, bool bEffect = false)
    {
        if (bEffect)
        {
            FXManagerWorld.Instance.CreateFx(1, symbol._transform.position, 1, 0);
            if (Singleton<iAudio>.Instance != null)
                AudioController.Play("skill_electric_end");
        }
        Reel.GetReel(symbol.LINE_X).DestroySymbol(symbol);
    }
    /// <summary>
    /// x selects the reel and y is passed to that reel's own pay-symbol search.
    /// </summary>
    public static Symbol FindPaySymbol(PayLineIndex index)
    {
        return Instance.m_reel_manager.GetReel(index.x).FindPaySymbol(index.y);
    }
    public static Symbol FindPayLinkSymbol(int x, int y)
    {
        return Instance.m_reel_manager.GetReel(x).FindPayLinkSymbol(y);
    }
    /// <summary>
    /// Swaps target for a symbol of the given name on its own reel and returns whatever the reel's
    /// ChangeSymbol returns.
    /// </summary>
    public static Symbol ChangeSymbol(Symbol target, SymbolInfo.SymbolName symbolName, bool bEffect)
    {
        Reel reel = Reel.GetReel(target.LINE_X);
        if (reel == null)
            Debug.LogErrorFormat("GetReel null {0}", target.LINE_Y);
        return reel.ChangeSymbol(target, symbolName, bEffect);
    }

    /// <summary>
    /// Copies resource settings into SlotDefine, sets up the frame and box directions, then loads
    /// the payline, first pay-out, supplied and level tables. It stops with false at the first
    /// failure. It does not select a pay-out table; Init does that once generic symbols exist.
    /// </summary>
    bool LoadTables()
    {

        SlotDefine.Instance.m_gameMode = m_resources.m_GameMode;
        SlotDefine.Instance.m_bgm = m_resources.m_bgm;
        SlotDefine.Instance.SPIN_SPEED = m_resources.Spin_Speed;
        SlotDefine.Instance.DelaySpinTime = m_resources.DelaySpinTime;
        SlotDefine.Instance.UsingTutorialMode = m_resources.UsingTutorialMode;

        UI_SlotFrame.Instance.Init(m_resources.m_prefabReelBox, m_resources.m_prefabSlotBG_Thema, m_resources.m_prefabSlotBG_FreeSpin);
        // Direction i goes to box i; an entry whose box is missing is skipped.
        for (int index = 0; index < m_resources.m_Dirs.Length; index++)
        {
            ReelBox box = UI_SlotFrame.BOX(index);
            if (box != null)
                box.m_moveDir = m_resources.m_Dirs[index];
        }

        m_payline_table = new PayLinesTables();
        if (m_payline_table.Load(resources.m_PayLinesTable) == false)
        {
            Debug.LogError("Failed Load m_PayLinesTable");
            return false;
        }
        // The null check lets a table stored by CompleteDownloadTable win over the bundled asset;
        // table_id gets the asset name only when loading here.
        if (m_payout_table_easy == null && resources.PayOutTable_First != null)
        {
            m_payout_table_easy = new PayOutTables();
            if (m_payout_table_easy.Load(resources.PayOutTable_First) == false)
            {
                Debug.LogError("Faild Load PayOutTable_First");
                return false;
            }
            m_payout_table_easy.table_id = resources.PayOutTable_First.name;
        }


        m_supplied_table = new SuppliedTables();
        if (m_supplied_table.Load(resources.m_SuppliedTable) == false)
        {
            Debug.LogError("Failed Load m_SuppliedTable");
            return false;
        }

        if (LevelManager.Instance.LoadTable(resources) == false)
        {
            Debug.LogError("Failed LoadTable");
            return false;
        }

        // end
        return true;
    }
    public void Debug_Select_FirstTable()
    {
        SetPayOutTable(m_payout_table_easy);
    }
    /// <summary>
    /// A new PayOutTables object is built on each call, so SetPayOutTable's reference test always
    /// sees a change and reloads frequencies.
    /// </summary>
    public void Debug_Select_SecondTable()
    {
        PayOutTables table = new PayOutTables();
        if (resources.PayOutTable_Second == null || table.Load(resources.PayOutTable_Second) == false)
        {
            Debug.LogError("Faild Load PayOutTable_Second");
            return;
        }
        table.table_id = resources.PayOutTable_Second.name;
        SetPayOutTable(table);
    }
    public string CurPayTableName()
    {
        // Before any selection the name is the empty string.
        if (m_payout_table_select == null)
            return string.Empty;
        return m_payout_table_select.table_id;
    }
    /// <summary>
    /// A null table is logged and ignored, and re-selecting the same reference does nothing. The
    /// assignment must come before ReloadFrequency, because payout_table reads the selected field.
    /// </summary>
    void SetPayOutTable(PayOutTables table)
    {
        if (table == null)
        {
            Debug.LogError("Faild Table");
            return;
        }
        if (m_payout_table_select != table)
        {
            m_payout_table_select = table;
            m_genericSymbol.ReloadFrequency(payout_table);
            Debug.LogWarning("페이테이블 로딩: " + table.table_id);
        }
    }
    void OnDestroy()
    {
        if (UI_DoubleUpMode.Instance != null)
            UI_DoubleUpMode.Instance.DoCashOutNow();
    }

    /// <summary>
    /// The id becomes "FTP:" plus the file name. Only a name containing "_A" replaces the first
    /// table; any other download is named and then dropped.
    /// </summary>
    void CompleteDownloadTable(PayOutTables table, String fileName)
    {
        table.table_id = "FTP:" + fileName;
        if (fileName.Contains("_A"))
            m_payout_table_easy = table;

    }
    /// <summary>
    /// Init yields this coroutine, so setup waits for it. The WWW object is disposed on every exit,
    /// and the callback runs only after a successful parse.
    /// </summary>
    IEnumerator DownloadPayOutTable(string fileName, Action<PayOutTables, String> CompleteDownload)
    {
        string url = "http://paytables.example/tables/" + fileName + ".txt";
        WWW www = new WWW(url);
        // Gives up after 3 seconds of game time; on timeout, error or an unreadable table the
        // callback is never called and LoadTables falls back to the bundled table.
        float timeOut = Time.time + 3f;
        bool bTimeOutError = false;
        while (!www.isDone)
        {
            if (Time.time > timeOut)
            {
                bTimeOutError = true;
                break;
            }
            yield return null;
        }
        if (bTimeOutError)
        {
            Debug.LogError("TimeOut");
            www.Dispose();
            yield break;
        }
        if (www.error != null)
        {
            Debug.LogError("Download Failed:" + www.error);
            www.Dispose();
            yield break;
        }
        PayOutTables table = new PayOutTables();
        if (table.Load(www.text) == null)
        {
            Debug.LogError("Download Failed:" + url);
            www.Dispose();
            yield break;
        }
        Debug.LogWarning("Download Completed:" + url);
        www.Dispose();
        CompleteDownload(table, fileName);
    }


    /// <summary>
    /// EventFreeSpinMode must already sit on the same GameObject. The skill and event components
    /// are added here so they exist before Init runs.
    /// </summary>
    void Awake()
    {
        eventFreeSpinMode = GetComponent<EventFreeSpinMode>();
        skillChangeVertical = gameObject.AddComponent<SkillChangeVertical>();
        skillChangeRandom = gameObject.AddComponent<SkillChangeRandom>();
        eventFreezingSymbol = gameObject.AddComponent<EventFreezingSymbol>();
        eventBonusGame = gameObject.AddComponent<EventBonusGame>();
    }

    /// <summary>
    /// Failures show a message box whose OK returns to the menu, and stop before
    /// IsReadyToSlotMachine is set. The order matters: tables first, then generic symbols, which
    /// SetPayOutTable needs, then pay-out selection, reels and win display.
    /// </summary>
    public IEnumerator Init(string id)
    {
        main.SetEnvironment();
        IsAutoSpin = false;
        IsReadyToSlotMachine = false;
        IsPlayingSlotMachine = false;
        m_resources = Resources.Load<SlotResource>(id);
        if (m_resources == null)
        {
            Debug.LogErrorFormat("Faild Load SlotResource {0}", id);
            SingletonLauncher<GoMessageBoxNGUI>.Instance.Open(GoMessageBoxNGUI.ButtonType.OK, "Oops! [Error:887]",
            (GoMessageBoxNGUI.ClickResult clickresult) =>
            {
                if (Singleton<GoScene>.Instance != null)
                    Singleton<GoScene>.Instance.gotoScene(SceneList.menu);
            });
            yield break;
        }
        // The download runs before LoadTables so that LoadTables' null check keeps the downloaded
        // table.
        if (main.UsingDevMode)
        {
            GoWaitingNGUI.BeginLoading();
            yield return DownloadPayOutTable(m_resources.PayOutTable_First.name, CompleteDownloadTable);
            GoWaitingNGUI.EndLoading();
        }
        if (LoadTables() == false)
        {
            Debug.LogError("Faild LoadTable");

            SingletonLauncher<GoMessageBoxNGUI>.Instance.Open(GoMessageBoxNGUI.ButtonType.OK, "Oops! [Error:888]",
            (GoMessageBoxNGUI.ClickResult clickresult) =>
            {
                if (Singleton<GoScene>.Instance != null)
                    Singleton<GoScene>.Instance.gotoScene(SceneList.menu);
            });
            yield break;
        }

        // genericSymbol -> -> reelbox
        m_genericSymbol = transform.GetComponentInChildren<GenericSymbols>();
        m_genericSymbol.Init(id);

        SetPayOutTable(m_payout_table_easy);
        EasyADS.AnalyticsInitGame(id, m_payout_table_easy.table_id);

        // D3 pads 1 to three digits, giving the key INFO_001.
        string info_text = string.Format("INFO_{0:D3}", 1);
        UI_LabelInfo.Instance.SetLabelInfo(LocalizationTable.Text(info_text), false);

        m_reel_manager = transform.GetComponentInChildren<ReelManager>();

        // Init 호출 순서
        m_reel_manager.Init();

        slotWin = GetComponent<SlotWin>();
        slotWin.Init(resources.m_prefabWinBox);

        if (PlayCameraCtrl.Instance != null)
            PlayCameraCtrl.Instance.Init(resources.m_frameBGColor);
        // Outside dev mode every session starts at maximum bet.
        if (!main.UsingDevMode)
        {
            Debug.LogWarning("[LOG] Change Max Betting");
            LevelManager.Instance.OnButton_MaxBet();
        }
        IsReadyToSlotMachine = true;
        // set normal mode
        eventFreeSpinMode.ChangeNormalMode();

        if (LevelManager.Instance != null)
            StartCoroutine(LevelManager.Instance.DoLikeUs());
    }
    /// <summary>
    /// Charges totalBet. If the credits fall short and a double-up mode exists, it cashes that out
    /// and retries once, returning the retry's result. It returns false when no save table exists.
    /// </summary>
    bool trySpin()
    {
        if (JsonTable_SavePath<SaveSlotTable>.Instance == null)
        {
            Debug.LogError("Not Find SaveSlotTable");
            return false;
        }
        bool result = JsonTable_SavePath<SaveSlotTable>.Instance.DecreaseCredits(LevelManager.Instance.totalBet);
        if (!result && UI_DoubleUpMode.Instance != null)
        {
            UI_DoubleUpMode.Instance.DoCashOutNow();
            return JsonTable_SavePath<SaveSlotTable>.Instance.DecreaseCredits(LevelManager.Instance.totalBet);
        }
        return result;
    }
    /// <summary>
    /// Same charge as trySpin, but a failure also sends a NO_MONEY analytics message and opens the
    /// shop popup.
    /// </summary>
    bool DoTrySpin()
    {
        if (trySpin() == false)
        {
            EasyADS.AnalyticsMsg("NO_MONEY");
            UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.Shop_Alarm);
            return false;
        }
        return true;
    }
    /// <summary>
    /// An explicit id of zero or more always wins. Otherwise, in tutorial mode, spin counts 0 to 3
    /// use supplied entries 0 to 3; for example, a count of 2 uses GetSupplieds(2). Later spins get
    /// null, meaning no predetermined result.
    /// </summary>
    List<int> DoTutorial(int suppliedID)
    {
        List<int> supplieds = null;
        if (suppliedID >= 0)
            supplieds = GetSupplieds(suppliedID);
        else if (SlotDefine.Instance.UsingTutorialMode)
        {
            if (JsonTable_SavePath<SaveSlotTable>.Instance.TotalSpinCount == 0)
                supplieds = GetSupplieds(0);
            else if (JsonTable_SavePath<SaveSlotTable>.Instance.TotalSpinCount == 1)
                supplieds = GetSupplieds(1);
            else if (JsonTable_SavePath<SaveSlotTable>.Instance.TotalSpinCount == 2)
                supplieds = GetSupplieds(2);
            else if (JsonTable_SavePath<SaveSlotTable>.Instance.TotalSpinCount == 3)
                supplieds = GetSupplieds(3);
        }
        return supplieds;
    }
    /// <summary>
    /// Free-spin state takes precedence over auto; a manual spin shows the stop state.
    /// </summary>
    public void UpdateButtons(bool bFreeSpinMode, bool bAutoSpin)
    {
        if (bFreeSpinMode)
            UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.free);
        else if (bAutoSpin)
            UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.auto);
        else
            UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.stop);
    }
    /// <summary>
    /// Only runs when both debug flags are off, StageTable reports a new game at the current level
    /// and a scene object exists. It stops auto spin, opens the level and waits while a message box
    /// stays open.
    /// </summary>
    IEnumerator UnlockGame()
    {
        if (!SlotDefine.DebugFastMode && !SlotDefine.DebugNoneStop && StageTable.IsOpenNewGame(JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel))
            if (Singleton<GoScene>.Instance != null)
            {
                IsAutoSpin = false;
                main.openLevel();
                while (GoMessageBoxNGUI.IsOpenMessageBox())
                    yield return new WaitForEndOfFrame();
            }
    }
    /// <summary>
    /// Fast mode skips spinning and fills each reel directly. Otherwise ExpendWild locks the last
    /// reel so EventBetweenWin can spin it alone. The reels then spin, all of them must stop, and
    /// the freezing step runs.
    /// </summary>
    IEnumerator DoStart(int suppliedID)
    {
        if (SlotDefine.DebugFastMode)
        {
            // not spin, busted
            for (int i = 0; i < Reel.Reels.Count; i++)
            {
                Reel r = Reel.Reels[i];
                if (r != null)
                    r.FirstAddSymbol(i, eventFreeSpinMode.IsFreeSpinMode);
            }
        }
        else
        {
            // 여기서 내려가면서 위치를 새로만든다.
            if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.ExpendWild)
                Reel.LastReel.Lock();

            yield return Reel.DoSpinAll(eventFreeSpinMode.IsFreeSpinMode, DoTutorial(suppliedID));

            // await result stop
            while (Reel.IsStopAll() == false)
                yield return new WaitForEndOfFrame();

            // 프리징 효과
            yield return Reel.DoFreezingMode(eventFreeSpinMode.IsFreeSpinMode);
        }
    }
    /// <summary>
    /// Runs only when free-spin mode is disabled; link symbols are excluded from the bonus count.
    /// </summary>
    public IEnumerator DoBonusGame()
    {
        if (SlotDefine.Instance.UsingFreeSpinMode == false && eventBonusGame != null)
        {
            List<Symbol> result_all = Slot.ResultSymbolListAll();
            int nCountBonus = result_all.Count(s => s.GetSymbolType == SymbolInfo.TYPE.bonus && s.IsLinkSymbol == false);
            // BONUS GAME
            yield return eventBonusGame.BeginEvent(nCountBonus);
        }
    }

    /// <summary>
    /// Link symbols are excluded from the scatter count. The event's callback decides IsAutoSpin,
    /// so entering or leaving free spins can switch auto spin.
    /// </summary>
    public IEnumerator DoFreeSpinMode(bool bRetry)
    {
        if (SlotDefine.Instance.UsingFreeSpinMode)
        {
            List<Symbol> result_all = Slot.ResultSymbolListAll();
            int nCountScatter = result_all.Count(s => s.GetSymbolType == SymbolInfo.TYPE.scatter && s.IsLinkSymbol == false);
            // free spin mode
            yield return eventFreeSpinMode.BeginEvent(bRetry, nCountScatter, result =>
            {
                IsAutoSpin = result;
            });
        }
    }
    /// <summary>
    /// The level-up event runs first, then the gamble game receives the round's total win; fast
    /// mode skips the gamble.
    /// </summary>
    IEnumerator DoEnd(bool bLevelUp)
    {
        if (bLevelUp)
            yield return LevelManager.Instance.BeginEvent();

        if( !SlotDefine.DebugFastMode && UI_DoubleUpMode.Instance != null)
            yield return UI_DoubleUpMode.Instance.BeginGame(this.IsAutoSpin, eventFreeSpinMode.IsFreeSpinMode, LevelManager.Instance.IsMaxBet, slotWin.m_total_win);
    }
    /// <summary>
    /// The bet is already charged by DoInput. A round is refused while another plays or while reels
    /// move. A running gamble aborts it, and the previous win is settled: fast mode credits it
    /// directly, otherwise EndGame runs. Level-up is decided before the spin, and the spin count
    /// rises after DoEnd, so DoTutorial sees the new count next round.
    /// </summary>
    IEnumerator BeginSlotMachine(System.Boolean auto, int suppliedID)
    {

        if (IsPlayingSlotMachine)
        {
            Debug.LogError("Already BeginSlotMachine");
            yield break;
        }
        if (Reel.IsStopAll() == false)
        {
            Debug.LogError("Faild BeginSlotMachine Reel Is Not StopAll");
            yield break;
        }
        IsPlayingSlotMachine = true;

        if (UI_DoubleUpMode.Instance != null)
        {
            if (UI_DoubleUpMode.Instance.IsPlaying)
            {
                IsPlayingSlotMachine = false;
                yield break;
            }
            if (SlotDefine.DebugFastMode)
                JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits(slotWin.m_total_win);
            else
                yield return UI_DoubleUpMode.Instance.EndGame(0.2f);
        }
        // reel spin finished
        bool bLevelUp = LevelManager.Instance.AccumulateExp();
        UpdateButtons(eventFreeSpinMode.IsFreeSpinMode, IsAutoSpin);

        if (eventFreeSpinMode.IsFreeSpinMode == false)
            eventFreezingSymbol.EndEvent();

        slotWin.StopDisplayWins();

        yield return DoStart(suppliedID);

        yield return DoWin();

        yield return DoEnd(bLevelUp);

        JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseSpinCount();

        if (bLevelUp && eventFreeSpinMode.IsFreeSpinMode == false)
            yield return UnlockGame();


        // auto 
        IsPlayingSlotMachine = false;
        // The flag is cleared above first; otherwise DoInput would treat this call as a snap
        // request.
        if (IsAutoSpin)
        {
            DoInput(true, -1);          
        }
        else
        {
            UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.spin);
        }
    }
    /// <summary>
    /// The spin button is turned off first. A press during a round snaps the reels and stops auto
    /// spin, except in free spins, where it does nothing more. Free-spin rounds are not charged. A
    /// failed charge resets auto spin and restores the spin button.
    /// </summary>
    public void DoInput(bool auto, int suppliedID = -1)
    {
        UI_Button_Spin.Instance.TurnOff();

        if (IsPlayingSlotMachine)
        {
            if (eventFreeSpinMode.IsFreeSpinMode == false)
            {
                IsAutoSpin = false;
                StartCoroutine(Reel.DoSnap());
                UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.snap);
            }
        }
        // A press while a gamble plays or a reel still moves neither pays nor spins, since
        // BeginSlotMachine would refuse it.
        else if (Reel.IsStopAll() && (UI_DoubleUpMode.Instance == null || UI_DoubleUpMode.Instance.IsPlaying == false))
        {
            IsAutoSpin = auto;
            if (eventFreeSpinMode.IsFreeSpinMode == false)
            {
                if (trySpin() == false)
                {
                    EasyADS.AnalyticsMsg("NO_MONEY");
                    IsAutoSpin = false;
                    UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.Shop_Alarm);
                    UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.spin);
                    return;
                }
            }

            StartCoroutine(BeginSlotMachine(auto, suppliedID));
        }
    }
    /// <summary>
    /// The while(true) acts as a breakable block, so only the first skill found runs. The priority
    /// is change_vertical, change_vertical_big, change_bomb, then change_random, which works on all
    /// result symbols. Freezing follows in free-spin mode.
    /// </summary>
    private IEnumerator EventPrevWin()
    {
        List<Symbol> results = null;
        while (true)
        {
            results = ResultSymbolSkillList(SymbolInfo.SKILL.change_vertical);
            if (results != null)
            {
                yield return skillChangeVertical.DoSkill(results);
                break;
            }

            results = ResultSymbolSkillList(SymbolInfo.SKILL.change_vertical_big);
            if (results != null)
            {
                yield return skillChangeVertical.DoSkill(results);
                break;
            }
            results = ResultSymbolSkillList(SymbolInfo.SKILL.change_bomb);
            if (results != null)
            {
                yield return skillChangeVertical.DoSkill(results);
                break;
            }

            results = ResultSymbolSkillList(SymbolInfo.SKILL.change_random);
            if (results != null)
            {
                yield return skillChangeRandom.DoSkill(ResultSymbolListAll());
                break;
            }
            break;
        }
        if (eventFreeSpinMode.IsFreeSpinMode)
            yield return eventFreezingSymbol.BeginEvent();
    }
    /// <summary>
    /// ExpendWild only: unlocks the last reel and spins it for twice its box's visible line count;
    /// 3 visible lines give 6.
    /// </summary>
    private IEnumerator EventBetweenWin()
    {
        if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.ExpendWild)
        {
            Reel.LastReel.UnLock();
            int remainCount = UI_SlotFrame.BOX(Reel.LastReel.m_ReelIndex).VIEW_LINE_COUNT * 2;
            yield return Reel.DoExtendModeSpin(Reel.LastReel.m_ReelIndex, eventFreeSpinMode.IsFreeSpinMode, remainCount);
        }
    }
    /// <summary>
    /// callback(true) fires only in TetrisMode or CutReel after a win; otherwise it never fires and
    /// DoWin's loop ends. Tetris flashes each winning symbol, waits 0.6 seconds, destroys them and
    /// waits for the reels to settle. CutReel shifts the reel, animated unless fast mode is on.
    /// </summary>
    private IEnumerator EventAfterWin(List<PayLineIndex> win_indexs, Action<bool> callback)
    {
        if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.TetrisMode)
        {
            if (win_indexs != null && win_indexs.Count > 0)
            {
                if (SlotDefine.DebugFastMode == false)
                {
                    foreach (PayLineIndex index in win_indexs)
                    {
                        Symbol s = FindPaySymbol(index);
                        if (s != null)
                            slotWin.CreateFXWins(s.transform.position, Color.white);
                    }
                    yield return new WaitForSeconds(0.6f);
                }
                slotWin.StopDisplayWins();
                foreach (PayLineIndex index in win_indexs)
                {
                    Symbol s = FindPaySymbol(index);
                    if (s != null)
                        DestroySymbol(s, true);
                    else
                        Debug.LogErrorFormat("not found symbol {0}", index);
                }
                yield return Reel.WaitingStopSymbol();
                callback(true);
            }
        }
        else if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.CutReel)
        {
            if (win_indexs != null && win_indexs.Count > 0)
            {
                if (SlotDefine.DebugFastMode == true)
                {
                    slotWin.StopDisplayWins();
                    Reel.ShiftReel();
                }
                else
                {
                    // animation
                    slotWin.StopDisplayWins();

                    if (Singleton<iAudio>.Instance != null)
                        AudioController.Play("reel_cut");

                    UI_SlotFrame.BOX(0).SetWaitFX(true);
                    yield return new WaitForSeconds(0.5f);

                    Reel.ShiftReel();
                    yield return new WaitForSeconds(1f);
                    UI_SlotFrame.BOX(0).SetWaitFX(false);

                }
                callback(true);
            }
        }
    }
    /// <summary>
    /// Each pass runs pre-win skills, payout, the between-win spin, end-win, free spins and bonus.
    /// A free-spin start ends the loop; otherwise EventAfterWin may request another pass.
    /// retry_event is false on the first pass and true on repeats.
    /// </summary>
    IEnumerator DoWin()
    {
        bool retry_event = false;
        slotWin.Reset();
        do
        {
            yield return EventPrevWin();

            // update pay and set result & create fx
            bool isWin = false;
            yield return slotWin.BeginWin(IsAutoSpin, eventFreeSpinMode.IsFreeSpinMode, r => { isWin = r; });
            if (isWin)
                yield return EventBetweenWin();


            yield return slotWin.EndWin(eventFreeSpinMode.IsFreeSpinMode, isPowerWin =>
            {
                if (!eventFreeSpinMode.IsFreeSpinMode && isPowerWin && SlotDefine.DebugNoneStop == false)
                    IsAutoSpin = false;
            });

            yield return Slot.Instance.DoFreeSpinMode(retry_event);
            yield return DoBonusGame();

            if (Slot.Instance.eventFreeSpinMode.IsStartFreeSpinMode)
                break;

            // Must reset before each EventAfterWin, because the callback only ever sets it true.
            retry_event = false;
            yield return EventAfterWin(slotWin.WinSymbolListAll(), retry =>
            {
                if (retry)
                    retry_event = true;
            });
        } while (retry_event);


        // Wins are redisplayed only for manual play with a nonzero total.
        if (IsAutoSpin == false && slotWin.m_total_win > 0)
            slotWin.StartDisplayWins();
    }
}

[System.Serializable]
public class ChangeTable
{
    public int start;
    public int end;
}
