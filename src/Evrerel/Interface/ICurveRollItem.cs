/*
 * Lets an item be told whenever its visual progress changes.
 */
using UnityEngine;
namespace Evrerel.Interface {
	public interface ICurveRollItem {
		void VisualProgressDidChanged(float visualProgress);
	}
}
