namespace BelneVel.KinematicsModel {
	/// <summary>
	/// Maps kinematic types of KRC
	/// </summary>
	public enum KinematicsTypes {
		/// <summary>
		/// No kinematics at all
		/// </summary>
		None = 0,
		/// <summary>
		/// Kinematics attached to robot base
		/// </summary>
		RobRoot = 1,
		/// <summary>
		/// Up to 3 axes are attached to robot base
		/// </summary>
		Base = 2,
		/// <summary>
		/// System is attached to a robot tool
		/// </summary>
		Robot = 3
	}
}
