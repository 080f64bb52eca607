/*
 * Each frame, sets whether one bet button can be pressed and which sprite it shows. Nothing
 * changes until the slot machine reports ready, and during a spin or auto spin the button is
 * disabled. The previous and next bet buttons switch to the lock sprite at the minimum and maximum
 * bet, the max bet button is disabled at the maximum, and every other case enables the button.
 */
using Gokit;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UI_Button_State : MonoBehaviour
{
    public enum ButtonType
    {
        none = 0,
        bet_prev,
        bet_next,
        bet_max,
    }

    private UIButton m_button;
    private UISprite m_sprite;
    public ButtonType m_type;

    void Start()
    {
        // RequireComponent guarantees the UIButton. The UISprite is fetched too, and only the prev
        // and next types use it.
        m_button = gameObject.GetComponent<UIButton>();
        m_sprite = gameObject.GetComponent<UISprite>();
    }

    void LateUpdate()
    {
        // 슬롯머신이 준비되지 않았다면 무시
        if (Slot.Instance == null || Slot.Instance.IsReadyToSlotMachine == false)
            return;

        // 슬롯작동중에는 모든 버튼이 잠근다
        if (Slot.Instance.IsPlayingSlotMachine || Slot.Instance.IsAutoSpin)
        {
            // The sprite is left as it was, so whatever art was showing stays during the spin.
            m_button.isEnabled = false;
            return;
        }

        // A none button skips all three branches and is simply enabled once the slot is idle.
        if (m_type == ButtonType.bet_prev)
        {
            if (LevelManager.Instance.IsMinBet == true)
            {
                m_button.isEnabled = false;
                m_sprite.spriteName = "bot_buton_bet_lock";
                return;
            }
            else {
                m_sprite.spriteName = "bot_buton_bet_prev";
            }
        }
        else if(m_type == ButtonType.bet_next)
        {
            if (LevelManager.Instance.IsMaxBet == true)
            {
                m_button.isEnabled = false;
                m_sprite.spriteName = "bot_buton_bet_lock";
                return;
            }
            else
            {
                m_sprite.spriteName = "bot_buton_bet_next";
            }
        }
        else if (m_type == ButtonType.bet_max)
        {
            // The sprite is not changed here, so this type keeps the same art when disabled.
            if (LevelManager.Instance.IsMaxBet == true)
            {
                m_button.isEnabled = false;
                return;
            }
        }

        // 버튼 활성화
        m_button.isEnabled = true;
    }
}
