/*
 * Controls the spin button: one child object per state is shown at a time, a glow lights while the
 * button is held in the spin state, and press and release are forwarded to UI_HUD. Awake starts it
 * in the spin state with the glow off, and a hold sound plays during a press in the spin state.
 */
using Gokit;
using UnityEngine;

public class UI_Button_Spin : Singleton<UI_Button_Spin>
{
    /// <summary>
    /// Each value is an index into goButtons, so the array needs one object per state in this
    /// order, five in all.
    /// </summary>
    public enum Button_State
    {
        spin = 0,
        stop,
        snap,
        auto,
        free,
    };

    public GameObject[] goButtons;
    public GameObject goFX;
    public UILabel m_labelFreeSpin;

    Button_State button_state;
    public Button_State GetState { get { return button_state; } }

    void Awake()
    {
        SetButtonState(Button_State.spin);
        TurnOff();
    }

    public void TurnOn()
    {
        if (goFX.activeSelf == false)
        {
            // The glow lights only in the spin state; a press in stop, snap, auto or free leaves
            // it off.
            if (button_state == Button_State.spin)
                goFX.SetActive(true);
        }
    }

    public void TurnOff()
    {
        if (goFX.activeSelf == true)
        {
            goFX.SetActive(false);
        }
    }

    public void OnSpin_Press()
    {
        if (iAudio.Instance != null && button_state == Button_State.spin)
        {
            AudioController.Play("button_spin_hold");
        }

        Singleton<UI_HUD>.Instance.OnButtonSpinPress();
        TurnOn();
    }

    public void OnSpin_Release()
    {
        if (iAudio.Instance != null)
        {
            // The playing check comes first, and the sound is stopped whatever the current state.
            if (AudioController.IsPlaying("button_spin_hold"))
                AudioController.Stop("button_spin_hold");
        }

        Singleton<UI_HUD>.Instance.OnButtonSpinRelease();
        TurnOff();
    }

    public void SetButtonState(Button_State state)
    {
        button_state = state;
        goButtons[(int)state].SetActive(true);

        // Every other entry is turned off, so exactly one state object stays active afterwards.
        for (int i = 0; i < goButtons.Length; i++)
        {
            GameObject go = goButtons[i];
            if (i == (int)state)
                go.SetActive(true);
            else
                go.SetActive(false);
        }
    }

    public void SetFreeSpinCount(string text)
    {
        m_labelFreeSpin.text = text;
    }
}
