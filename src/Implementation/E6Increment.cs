namespace BelneVel.KinematicsModel.Implementation {
	/// <summary>
	/// Maps KRL type E6INT
	/// </summary>
	public struct E6Increment {
		/// <summary>
		/// Increment counts for robot axes I1 to I6, as whole numbers.
		/// </summary>
		public int I1;				// int
		public int I2;				// int
		public int I3;				// int
		public int I4;				// int
		public int I5;				// int
		public int I6;				// int
		/// <summary>
		/// Increment counts for external axes E1 to E6.
		/// </summary>
		public int E1;				// int
		public int E2;				// int
		public int E3;				// int
		public int E4;				// int
		public int E5;				// int
		public int E6;				// int
	}
}
