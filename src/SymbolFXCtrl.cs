using UnityEngine;

/// <summary>
/// The effect layer of a symbol; SetColor tints its sprites, e.g. in the colour of the winning line.
/// </summary>
public class SymbolFXCtrl : MonoBehaviour
{
    public void SetColor(Color color)
    {
        foreach (SpriteRenderer item in GetComponentsInChildren<SpriteRenderer>(true))
        {
            item.color = color;
        }
    }
}
