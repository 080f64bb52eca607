/*
 * Unless debug fast mode is on, opens the bonus scene once the count reaches three or more. The
 * scene load runs as a separate coroutine on this component, so BeginEvent finishes without
 * waiting for it.
 */
using UnityEngine;
using System.Collections;
using Gokit;

public class EventBonusGame : MonoBehaviour
{
    public IEnumerator BeginEvent(int nBonus)
    {
        if (SlotDefine.DebugFastMode == true) 
            yield break;

        if (nBonus < 3)
            yield break;
        Debug.LogWarning("보너스게임");


        if (Singleton<GoScene>.Instance != null)
        {
             StartCoroutine(Singleton<GoScene>.Instance.AddScene(SceneList.bonus_01, (bool r) => {  }, false));
        }
    }
}
