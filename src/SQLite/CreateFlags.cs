/*
 * Bit flags that can be combined with bitwise OR.
 */
using System;

namespace SQLite
{
    [Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPK = 1,
        ImplicitIndex = 2,
        /// <summary>
        /// Equals ImplicitPK | ImplicitIndex, since 1 | 2 = 3.
        /// </summary>
        AllImplicit = 3,
        AutoIncPK = 4
    }
}
