namespace BelneVel.KinematicsModel {
	/// <summary>
	/// Maps the position type of KRC
	/// </summary>
	public enum AxisTypes {
		/// <summary>
		/// None specific
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Linear translation axis
		/// </summary>
		Linear = 1,
		/// <summary>
		/// Spindle axis
		/// </summary>
		Spindle = 2,
		/// <summary>
		/// Rotation axis
		/// </summary>
		Rotation = 3,
		/// <summary>
		/// Rotation axis with start and end point
		/// </summary>
		NonEndless = 4,
		/// <summary>
		/// Rotation axis without start and end point
		/// </summary>
		Endless = 5
	}
}
