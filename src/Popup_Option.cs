/*
 * Drives the options popup: a sound toggle kept in PlayerPrefs, plus debug buttons. The sound flag
 * is read and written through the static property, and SetSound_Button_State mirrors it onto the
 * two indicator objects and the audio singleton. Each debug button opens an OK/Cancel box and acts
 * only on OK.
 */
using Gokit;
using GoKit;
using UnityEngine;

public class Popup_Option : MonoBehaviour
{
    /// <summary>
    /// Stored as bool.ToString(), so "True" or "False". Only the exact text "False" turns sound
    /// off; a missing key or any other text reads as on, so a fresh install starts with sound on.
    /// </summary>
    public static bool s_bSoundON
    {
        get
        {
            if (PlayerPrefs.HasKey("sound"))
            {
                if (PlayerPrefs.GetString("sound").Equals("False"))
                    return false;
            }
            return true;
        }
        set
        {
            PlayerPrefs.SetString("sound", value.ToString());
        }
    }

    public GameObject m_goSoundON;
    public GameObject m_goSoundOFF;

    void Start()
    {
        SetSound_Button_State();
    }

    public void SetSound_Button_State()
    {
        if (m_goSoundON == null || m_goSoundOFF == null)
            return;

        if (s_bSoundON == true)
        {
            m_goSoundON.SetActive(true);
            m_goSoundOFF.SetActive(false);

            Debug.Log("Sound On");
        }
        else
        {
            m_goSoundON.SetActive(false);
            m_goSoundOFF.SetActive(true);

            Debug.Log("Sound Off");
        }

        // Because of the early return above, the audio singleton is only updated when both
        // indicator objects are assigned.
        if (iAudio.Instance != null)
            iAudio.Instance.SetActiveSound(s_bSoundON);
    }

    public void OnButtonSound()
    {
        // Reads the stored flag, writes its inverse, then refreshes the visuals and audio from the
        // newly stored value.
        s_bSoundON = !s_bSoundON;
        SetSound_Button_State();
    }

    public void OnButtonShare()
    {
        if (EasyADS.Instance != null)
            EasyADS.Instance.PostText();
    }

    public void OnButtonFastMode_Debug()
    {
        GoMessageBoxNGUI.Instance.Open(GoMessageBoxNGUI.ButtonType.OKCancel, "Toogle FaseMode", (clickresult) => {
            if (clickresult == GoMessageBoxNGUI.ClickResult.OK)
            {
                // Flips a static flag that other code reads: IncreaseCredits skips saving while it
                // is set, and the credit and free-spin win labels show final values instead of
                // counting up.
                SlotDefine.DebugFastMode = !SlotDefine.DebugFastMode;
            }
        });
    }

    public void OnButtonNoneStopMode_Debug()
    {
        GoMessageBoxNGUI.Instance.Open(GoMessageBoxNGUI.ButtonType.OKCancel, "Toogle NoneStop Mode", (clickresult) => {
            if (clickresult == GoMessageBoxNGUI.ClickResult.OK)
            {
                SlotDefine.DebugNoneStop = !SlotDefine.DebugNoneStop;
            }
        });
    }

    public void OnButtonClearSaveData_Debug()
    {
        GoMessageBoxNGUI.Instance.Open(GoMessageBoxNGUI.ButtonType.OKCancel, "Clear SaveTable", (clickresult) => {
            if (clickresult == GoMessageBoxNGUI.ClickResult.OK)
            {
                // save data clear
                PlayerPrefs.DeleteAll();
                // The DeleteAll above also removes the sound and like-us keys, so sound reads as
                // on again. ClearTable then resets only credits, level and experience; the other
                // fields keep their values.
                JsonTable_SavePath<SaveSlotTable>.Instance.ClearTable();
            }
        });
    }

    public void OnButtonFirstTable_Debug()
    {
        GoMessageBoxNGUI.Instance.Open(GoMessageBoxNGUI.ButtonType.OKCancel, "First PayOutTable", (clickresult) => {
            if (clickresult == GoMessageBoxNGUI.ClickResult.OK)
            {
                Slot.Instance.Debug_Select_FirstTable();
            }
        });
    }

    public void OnButtonSecondTable_Debug()
    {
        GoMessageBoxNGUI.Instance.Open(GoMessageBoxNGUI.ButtonType.OKCancel, "Second PayOutTable", (clickresult) => {
            if (clickresult == GoMessageBoxNGUI.ClickResult.OK)
            {
                Slot.Instance.Debug_Select_SecondTable();
            }
        });
    }
}
