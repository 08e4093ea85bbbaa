/*
 * Menu items check whether they are enabled and trigger actions or clicks. They read and write
 * named settings through typed boolean, string and float accessors. Listeners subscribe to
 * orientation changes.
 */
using System;

namespace Evrerel.Interface.Menu
{
    // <summary>
    // Encapsulation of menu state
    // </summary>
    public interface IMenuController
    {
        event Action OrientationChanged;

        bool IsItemEnabled(string name);

        void PlayClick();
        void PerformAction(string name, string parameter);

        bool GetBoolean(string name);
        void SetBoolean(string name, bool value);

        string GetString(string name);
        void SetString(string name, string value);

        float GetFloat(string name);
        void SetFloat(string name, float value);
    }
}
