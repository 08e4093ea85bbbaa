namespace LitJson
{
    /// <summary>
    /// Custom object exporter delegate. Give a handler you wrote for an object type to a <see cref="JsonMapper"/> method, and the mapper will then call that handler when Json serialization is performed.
    /// </summary>
    /// <param name="obj">The object to export to JSON via <see cref="JsonWriter"/>.</param>
    /// <param name="writer">The output writer.</param>
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
