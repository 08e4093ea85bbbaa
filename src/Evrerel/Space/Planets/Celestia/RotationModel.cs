/*
 * Contract for a rotation: quaternions computed at time t, plus a period.
 */
using Evrerel.Lib;

namespace Evrerel.Space.Planets.Celestia {
	public interface RotationModel {
		QuaternionD ComputeSpin(double t);
		QuaternionD ComputeEquatorOrientation(double t);
		double Period { get; }
	}
}
