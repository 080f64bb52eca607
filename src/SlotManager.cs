/*
 * Starts the selected slot and turns a long hold of the spin button into an auto input. The slot
 * id is kept in a static field; None falls back to the inspector's debug id when Start runs.
 * PressSpinButton sets a deadline 1.4 seconds ahead. If Update sees the deadline pass, it calls
 * DoInput(true) and plays the auto sound; releasing earlier calls DoInput(false) instead.
 */
using System.Collections;
using System.Collections.Generic;
using Gokit;
using UnityEngine;

public class SlotManager : Singleton<SlotManager>
{
	public enum SelectSlotID
	{
		None  = 0,
		Slot001,
		Slot002,
		Slot003,		
		Slot004,
		Slot005,
		Slot006,
		Slot007,
		Slot008,
		Slot009,
		Slot010,
		Slot011,
		Slot012
	}
	
	/// <summary>
	/// Static, so a value set through SelectSlot is shared by every instance and read in Start.
	/// </summary>
	public static SelectSlotID s_select_slotID = SelectSlotID.None;
	
	public GameObject root;
	
	public SelectSlotID m_debug_slect_slotID = SelectSlotID.None;
	
	public Slot m_curSlot = null;

	float m_InputTimer = 0f;

	void Awake()
	{
		// The root stays inactive from Awake until Start has picked the slot id.
		root.SetActive(false);
	}
	
	public void PressSpinButton()
	{
		m_InputTimer = Time.time + 1.4f;
	}

	public void ReleaseSpinButton()
	{
		// A non-zero timer means the 1.4-second hold has not fired yet. Update zeroes it when it
		// fires, so a release after a long hold sends no second input.
		if(0 != m_InputTimer)
		{
			m_curSlot.DoInput(false);
		}
		m_InputTimer = 0f;
	}

	void DebugInput()
	{
	}

    public static void SelectSlot(SelectSlotID id)
	{
		s_select_slotID = id;
    }
	
	IEnumerator Start()
	{
		if(SelectSlotID.None == s_select_slotID)
		{
		    s_select_slotID = m_debug_slect_slotID;
		}
				
		root.SetActive(true);


		// The enum name is passed as text, for example "Slot003".
		yield return m_curSlot.Init(s_select_slotID.ToString());		
	}
	
	void Update ()
	{
		if(m_InputTimer != 0 && m_InputTimer < Time.time)
		{
			m_InputTimer = 0f;
			m_curSlot.DoInput(true);

            if (null != Singleton<iAudio>.Instance)
            {
                AudioController.Play("autobutton");
                
                if (AudioController.IsPlaying("button_spin_hold"))
                {
                    AudioController.Stop("button_spin_hold");
                }
            }                
		}
		
		DebugInput();
	}
}
