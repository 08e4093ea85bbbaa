namespace LitJson
{
    /// <summary>
    /// Non-generic delegate type for custom data exporters. You should never need to use this type.
    /// </summary>
    /// <param name="obj">The object to export to JSON via <see cref="JsonWriter"/>.</param>
    /// <param name="writer">The output writer.</param>
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
}
