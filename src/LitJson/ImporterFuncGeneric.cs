namespace LitJson
{
    /// <summary>
    /// Custom value importer delegate. Give a handler you wrote for an object type to a <see cref="JsonMapper"/> method, and the mapper will then call that handler when Json deserialization is performed.
    /// </summary>
    /// <param name="input">The value retrieved from the internal Json reader, either a <see cref="string"/>,<see cref="System.Int64"/>, or a <see cref="System.Double"/>. Return a value from this to be assigned as a property or member value.</param>
    /// <returns>The converted value.</returns>
    /// <typeparam name="TJson">The value type delivered to the importer function. This type is expected to match what the Json deserializer will return, such as a <see cref="string"/>,<see cref="System.Int64"/>, or <see cref="System.Double"/>.</typeparam>
    /// <typeparam name="TValue">The value type returned from the importer function.</typeparam>
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
