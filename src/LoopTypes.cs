namespace BelneVel.KinematicsModel {
	/// <summary>
	/// Maps the add TYPE of KRC
	/// </summary>
	public enum LoopTypes {
		/// <summary>
		/// Unknown loop type
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Position master
		/// </summary>
		Master = 1,
		/// <summary>
		/// Position slave
		/// </summary>
		PosSlave = 2,
		/// <summary>
		/// Torque slave
		/// </summary>
		TorqueSlave = 3,
		/// <summary>
		/// Parallel KSD loop type; values 7 and 8 are not mapped here.
		/// </summary>
		ParallelKSD = 4,
		/// <summary>
		/// Not controlled
		/// </summary>
		NonControlled = 5,
		/// <summary>
		/// Force controlled
		/// </summary>
		ForceControlled = 6,
		/// <summary>
		/// Axis tension slave
		/// </summary>
		AxisTensionSlave = 9
	}
}
