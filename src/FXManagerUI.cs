using UnityEngine;

public class FXManagerUI : Gokit.FxManager
{
    static FXManagerUI instance = null;
    public static new FXManagerUI Instance
    {
        get
        {
            // The manager is found once and then cached. It stays null if no manager is in the
            // scene.
            if (null == instance)
            {
                instance = (FXManagerUI)FindObjectOfType(typeof(FXManagerUI));
            }
            return instance;
        }
    }



    // Paytable 에서 사용할 이펙트에 관한 내용은 Paytable 에 있는 효과들을 이용하면 됨.(변경가능한것도 이미 반영됨.)
    public enum eType
    {
        FX_MegaWin          = 0,
        FX_FreeSpin         = 1,
        FX_5ofKind          = 2,
        FX_Credits          = 3,
        FX_DoubleUpWin      = 4,
        FX_DoubleUp_CashOut = 5,
        FX_WinText          = 6,
    };
}
