namespace LitJson
{
    /// <summary>
    /// Non-generic delegate type for custom data importers. You should not ever need to use this type.
    /// </summary>
    internal delegate object ImporterFunc(object input);
}
