using System;
using UnityEngine;

namespace Evrerel.Interface.Menu
{

    // <summary>
    // Lists can contain header items, stack items, control items.
    // <p>
    // This interface provides the ability to retrieve a control for a given
    // list item that can be used in conjunction with internal list form mechanics.
    // </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// Init receives the controller, builder and parent Transform, while Update later receives
        /// only the controller.
        /// </summary>
        void Init(IMenuController controller, IMenuBuilder builder, Transform parent);

        void Update(IMenuController controller);

        Evrerel.Interface.Control Control { get; }

        float Space { get; }

        String Name { get; }

        /// <summary>
        /// Write-only property: callers can set the enabled state but never read it back.
        /// </summary>
        bool IsEnabled { set; }
    }
}
