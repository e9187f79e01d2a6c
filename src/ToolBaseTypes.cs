namespace BelneVel.KinematicsModel {
	/// <summary>
	/// Maps the ADD_TYPE of KRC
	/// </summary>
	public enum ToolBaseTypes {
		/// <summary>
		/// None specific
		/// </summary>
		None = 0,
		/// <summary>
		/// Base type
		/// </summary>
		Base = 1,
		/// <summary>
		/// Tool TOOL_TYPE
		/// </summary>
		Tcp = 2
	}
}
