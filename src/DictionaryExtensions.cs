/*
 * Looks up a key in any IDictionary and returns defaultValue when it is absent, without throwing
 * or adding the key.
 */
using System.Collections.Generic;
using Runtime=System.Runtime.InteropServices;

public static class DictionaryExtensions
{
    public static Value GetOrElse<Key, Value>(
        this IDictionary<Key, Value> dictionary,
        Key key,
        [Runtime.Optional] Value defaultValue
    ) {
        Value value;
        return dictionary.TryGetValue(key, out value) ? value : defaultValue;
    }
}
