/*
 * Waits two seconds on the intro, then switches to the menu scene if a scene manager exists.
 */
using UnityEngine;
using System.Collections;

public class UI_Intro : MonoBehaviour 
{
	// Use this for initialization
    IEnumerator Start() 
    {
        yield return new WaitForSeconds(2f);
        if (null != Gokit.Singleton<Gokit.GoScene>.Instance) 
        {
            Gokit.Singleton<Gokit.GoScene>.Instance.gotoScene(SceneList.menu);
        }
    }
}
