using System.Collections.Generic;

namespace Evrerel.Interface.Menu
{
    // <summary>
    // Describes available lists
    // </summary>
    public interface IMenuDescription
    {
        /// <summary>
        /// Exposed as IEnumerable, so callers can enumerate it but cannot index or modify it.
        /// </summary>
        IEnumerable<ListDescription> Lists { get; }
    }
}
