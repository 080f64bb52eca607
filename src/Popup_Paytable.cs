/*
 * Writes the pay-line rule into the label once at start, e.g. a count of 25 gives "25 lines,
 * symbols must match…"; a missing label is skipped.
 */
using System;
using UnityEngine;

public class Popup_Paytable : MonoBehaviour
{
    public UILabel m_label_PayCount;

    void Start()
    {
        if(m_label_PayCount != null)
        {
            String content = String.Format("{0} lines, symbols must match left-to-right on active pay-lines to win", Slot.total_payline_count);
            m_label_PayCount.text = content;
        }
    }
}
