namespace BelneVel.KinematicsModel.Implementation {
	/// <summary>
	/// Maps KRL type E6AXIS
	/// </summary>
	public struct E6Axis {
		/// <summary>
		/// Robot axes A1 to A6; each value is in degree for rotary axes or mm for linear axes,
		/// depending on the axis type.
		/// </summary>
		public double A1;			// double in degree or mm
		public double A2;			// double in degree or mm
		public double A3;			// double in degree or mm
		public double A4;			// double in degree or mm
		public double A5;			// double in degree or mm
		public double A6;			// double in degree or mm
		/// <summary>
		/// External axes E1 to E6 use the same units per axis type.
		/// </summary>
		public double E1;			// double in degree or mm
		public double E2;			// double in degree or mm
		public double E3;			// double in degree or mm
		public double E4;			// double in degree or mm
		public double E5;			// double in degree or mm
		public double E6;			// double in degree or mm
	}
}
