/*
 * Holds per-scene slot settings as inspector fields, plus static debug flags and credit limits.
 * Slot.LoadTables overwrites the game mode, music, spin speed, spin delay and tutorial flag from
 * the SlotResource, replacing their inspector values.
 */
using UnityEngine;
using System;

public class SlotDefine : MonoBehaviour
{
    static SlotDefine instance;
    public enum GameMode { Normal, TetrisMode, ExpendWild, CopySymbol, CutReel }

    public int NEXT_COUNT_ADD;
    public int WAIT_COUNT_ADD;
    public float DelaySpinTime;

    public bool UsingTutorialMode;
    public GameMode m_gameMode = GameMode.Normal;
    public static bool DebugFastMode = false;
    public static bool DebugNoneStop = false;

    public uint SPIN_SPEED = 1;
    public int START_COUNT_ADD = 4; // view type=1,slot=5


    public static String INIT_CREDITS = "20000000";
    public static ulong MAX_CREDITS = ulong.MaxValue;
    public int FREE_CREDITS = 2000000;
    public float StopTweenTimer = 1f;
    public DG.Tweening.Ease StopTweenBegin = DG.Tweening.Ease.OutCirc;
    public DG.Tweening.Ease StopTweenEnd = DG.Tweening.Ease.OutCirc;
    public DG.Tweening.Ease MoveReelTween = DG.Tweening.Ease.OutCirc;

    public bool UsingFreeSpinMode = true;
    public string m_bgm = string.Empty;
    /// <summary>
    /// The first access searches the scene and caches the result; when none is found it returns
    /// null and searches again next time.
    /// </summary>
    public static SlotDefine Instance
    {
        get
        {
            if (null == instance) instance = (SlotDefine)FindObjectOfType(typeof(SlotDefine));
            return instance;
        }
    }
}
