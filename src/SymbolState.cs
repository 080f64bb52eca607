/*
 * Shows one visual state per symbol by activating the child object for an eState and hiding the
 * rest. It also sets the sprite on every child SpriteRenderer. m_goStats is indexed by eState
 * value, so its slots must follow the order normal, win, stop, skill.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SymbolState : MonoBehaviour
{
    public enum eState
    {
        normal,
        win,
        stop,
        skill
    }

    private SpriteRenderer[] m_sprites;
    private SymbolFXCtrl m_fxCtrl;

    public GameObject[] m_goStats;
    public bool m_KeepNormalState = false;

    void Awake()
    {
        // Passing true includes inactive children, so SetSprite also updates state objects that
        // are currently hidden.
        m_sprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
        if (m_sprites == null)
            Debug.LogError("Not Find Componet SpriteRenderer");

        m_fxCtrl = transform.GetComponentInChildren<SymbolFXCtrl>(true);
    }

    public void SetSprite(Sprite spr)
    {
        for (int i = 0; i < m_sprites.Length; i++)
            m_sprites[i].sprite = spr;       
    }

    public void ToggleObject(eState target, Color color)
    {
        // The request is dropped while this object is inactive, since it runs as a coroutine here.
        if(gameObject.activeSelf == true)
            StartCoroutine(_ToggleObject(target, color));
    }

    public IEnumerator _ToggleObject(eState target, Color color)
    {
        // When there is no object for the requested state, everything stays unchanged, including
        // the tint.
        if ((int)target >= m_goStats.Length)
            yield break;

        if (m_goStats[(int)target] == null)
            yield break;

        if (null != m_fxCtrl)
        {
            m_fxCtrl.SetColor(color);
        }

        for (int i = 0; i < m_goStats.Length; i++)
        {
            GameObject g = m_goStats[i];
            if (null == g)
                continue;

            if (i != (int)target)
            {
                // With m_KeepNormalState set, the normal object stays visible beneath the win,
                // stop or skill object.
                if (i == (int)eState.normal && m_KeepNormalState == true)
                    continue;

                g.SetActive(false);
            }
                
        }

        if ((int)target >= 0 && (int)target < m_goStats.Length)
        {
            GameObject goActive = m_goStats[(int)target];
            if (null != goActive)
            {
                goActive.SetActive(true);
            }
        }            
            

        yield return new WaitForEndOfFrame();
    }
}
