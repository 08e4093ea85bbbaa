/*
 * Lets a curve roll create item controls, veto their destruction, report clicks, and place and
 * size items by a progress value.
 */
using UnityEngine;
using Evrerel.Interface;


namespace Evrerel.Interface {
    public interface ICurveRoll
    {
        Control CreateItem(int index);
        bool WillItemDestroy(Control ctrl, int index) ;
        void OnItemClick(int index);
        Vector2 CurveOffset(float progress);
        Vector2 CurveSize(float progress);
    }
}
