using UnityEngine;

/// <summary>
/// Lightning effect between two transforms: its LineRenderer follows both ends every frame until
/// either end is gone.
/// </summary>
public class LightingBoltCtrl : MonoBehaviour
{
    Transform m_start;
    Transform m_end;
    LineRenderer m_line;

    void Awake()
    {
        m_line = GetComponent<LineRenderer>();
    }

    public void SetStart(Transform start)
    {
        m_start = start;
        Update();
    }

    public void SetEnd(Transform end)
    {
        m_end = end;
        Update();
    }

    void Update()
    {
        if (null == m_line || null == m_start || null == m_end)
            return;

        m_line.positionCount = 2;
        m_line.SetPosition(0, m_start.position);
        m_line.SetPosition(1, m_end.position);
    }
}
