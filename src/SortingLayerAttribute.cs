using System;

/// <summary>
/// Marks a string field that holds a sorting layer name (an editor shows it as a layer list).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SortingLayerAttribute : Attribute
{
}
