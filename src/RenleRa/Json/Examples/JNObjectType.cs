namespace RenleRa.Json.Examples
{
    /// <summary>
    /// Which model a sample object stands for.
    /// </summary>
    public enum JNObjectType
    {
        BaseClass,
    }
}
