namespace BelneVel.KinematicsModel
{
    /// <summary>
    /// Represents a position of an axis.
    /// </summary>
    public struct AxisPosition
    {
        /// <summary>
        /// Unit of axis position.
        /// </summary>
        public readonly AxisPositionUnits Unit;

        /// <summary>
        /// Value of axis position.
        /// </summary>
        public readonly double Value;

        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="value">Value of axis position.</param>
        /// <param name="unit">Unit of axis position.</param>
        internal AxisPosition(double value, AxisPositionUnits unit)
        {
            Unit = unit;
            Value = value;
        }

        public static bool operator ==(AxisPosition ap1, AxisPosition ap2)
        {
            // Positions with the same magnitude but different units count as different; no unit
            // conversion is done.
            if (ap1.Value == ap2.Value && ap1.Unit == ap2.Unit)
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(AxisPosition ap1, AxisPosition ap2)
        {
            return !(ap1 == ap2);
        }

        public override bool Equals(object o2)
        {
            // The cast throws for null or for other types instead of returning false.
            return (this == (AxisPosition)o2);
        }

        public override int GetHashCode()
        {
            // Consistent with ==, since both the value and the unit take part.
            return Value.GetHashCode() ^ Unit.GetHashCode();
        }

        public override string ToString()
        {
            // For example, a value of 12.5 formats as "12.5 [unit]", using the current culture's
            // number format.
            return string.Format("{0} [{1}]", Value, Unit);
        }
    }
}
