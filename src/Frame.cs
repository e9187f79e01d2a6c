/*
 * Six-component pose with X, Y, Z translations and A, B, C rotations, compared by exact double
 * equality on every component and hashed by XOR over the same components. Frames that differ only
 * by rounding, such as X 1.0 against 1.0000001, count as different.
 */
namespace BelneVel.KinematicsModel
{
    public struct Frame
    {
        public double C;
        public double B;
        public double A;
        public double Z;
        public double Y;
        public double X;

        public static bool operator ==(Frame fr1, Frame fr2)
        {
            if (
                fr1.A == fr2.A &&
                fr1.B == fr2.B &&
                fr1.C == fr2.C &&
                fr1.X == fr2.X &&
                fr1.Y == fr2.Y &&
                fr1.Z == fr2.Z
                )
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(Frame fr1, Frame fr2)
        {
            return !(fr1 == fr2);
        }

        public override bool Equals(object o2)
        {
            // Unboxes the argument and reuses ==, which keeps Equals and the operator in step.
            return (this == (Frame) o2);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^
                A.GetHashCode() ^ B.GetHashCode() ^ C.GetHashCode();
        }
    }
}
