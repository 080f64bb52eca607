using UnityEngine;

/// <summary>
/// Effects in the play field (skills, symbol breaks, lightning), found like FXManagerUI.
/// </summary>
public class FXManagerWorld : Gokit.FxManager
{
    static FXManagerWorld instance = null;
    public static FXManagerWorld Instance
    {
        get
        {
            if (null == instance)
            {
                instance = (FXManagerWorld)FindObjectOfType(typeof(FXManagerWorld));
            }
            return instance;
        }
    }
}
