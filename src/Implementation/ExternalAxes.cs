/*
 * Enums naming external axes and external kinematic systems, plus ET_AX, which assigns an external
 * axis to each of three slots.
 */
namespace BelneVel.KinematicsModel.Implementation {
	public enum ExternalAxes {
		NONE = 0,
		E1,
		E2,
		E3,
		E4,
		E5,
		E6
	}

	public enum ExternalKinematikTypes {
		NONE = 0,
		EASYS,
		EBSYS,
		ECSYS,
		EDSYS,
		EESYS,
		EFSYS,
		ERSYS
	}

	public struct ET_AX {
		public ExternalAxes TR_A1;
		public ExternalAxes TR_A2;
		public ExternalAxes TR_A3;
	}
}
