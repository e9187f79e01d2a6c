namespace BelneVel.KinematicsModel {
	/// <summary>
	/// Maps the position units of an axis to KRC representation
	/// </summary>
	public enum AxisPositionUnits {
		/// <summary>
		/// No position units available. Position data not valid
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Position in degree / grad
		/// </summary>
		Degree = 1,
		/// <summary>
		/// Position in mm
		/// </summary>
		Millimeter = 2
	}
}
