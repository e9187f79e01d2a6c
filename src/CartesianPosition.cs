/*
 * Value type pairing a pose Frame with base and tool frames, turn, status and an interpolation
 * flag. Equality compares all six fields, and the hash XORs the hashes of the same six fields, so
 * two positions that are equal under == always give the same hash code.
 */
namespace BelneVel.KinematicsModel
{
    public struct CartesianPosition
    {
        public bool InterpolationMode;
        public Frame Base;
        public Frame Tool;
        public int Turn;
        public int Status;
        public Frame Value;

        public static bool operator ==(CartesianPosition cp1, CartesianPosition cp2)
        {
            if (
                cp1.Value == cp2.Value &&
                cp1.Status == cp2.Status &&
                cp1.Turn == cp2.Turn &&
                cp1.Tool == cp2.Tool &&
                cp1.Base == cp2.Base &&
                cp1.InterpolationMode == cp2.InterpolationMode
                )
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(CartesianPosition cp1, CartesianPosition cp2)
        {
            return !(cp1 == cp2);
        }

        public override bool Equals(object o2)
        {
            // Equals unboxes the argument and defers to ==, so it follows the same six-field rule
            // as the operator.
            return (this == (CartesianPosition)o2);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode() ^ Status.GetHashCode() ^ Turn.GetHashCode() 
                ^ Tool.GetHashCode() ^ Base.GetHashCode() ^ InterpolationMode.GetHashCode();
        }
    }
}
