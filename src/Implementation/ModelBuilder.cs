/*
 * Defines E6Pos, a value struct holding a pose X to C with Status, Turn and six external axis
 * values, and ModelBuilder, which rebuilds the whole kinematics model. CreateModel clears the
 * model and then adds drives, axes and kinematics in that order. The order matters because
 * building axes looks up drives by name in the model, and building kinematics looks up axes the
 * same way. Each lookup reuses the stored instance, so the links end up on the objects the model
 * holds.
 */
using System;

namespace BelneVel.KinematicsModel.Implementation
{
    /// <summary>
    /// E6Pos - structure for E6-Position
    /// </summary>
    public struct E6Pos
    {
        public double X;
        public double Y;
        public double Z;
        public double A;
        public double B;
        public double C;
        public int Status;
        public int Turn;
        public double E1;
        public double E2;
        public double E3;
        public double E4;
        public double E5;
        public double E6;

        /// <summary>
        /// With init false, every coordinate is NaN so unset values can be told apart; with init
        /// true, they are 0.0. Status and Turn are 0 either way, because a struct constructor must
        /// assign every field.
        /// </summary>
        public E6Pos(bool init)
        {
            if(!init)
            {
                this.X = Double.NaN;
                this.Y = Double.NaN;
                this.Z = Double.NaN;
                this.A = Double.NaN;
                this.B = Double.NaN;
                this.C = Double.NaN;
                this.E1 = Double.NaN;
                this.E2 = Double.NaN;
                this.E3 = Double.NaN;
                this.E4 = Double.NaN;
                this.E5 = Double.NaN;
                this.E6 = Double.NaN;
            }
            else
            {
                this.X = 0.0;
                this.Y = 0.0;
                this.Z = 0.0;
                this.A = 0.0;
                this.B = 0.0;
                this.C = 0.0;
                this.E1 = 0.0;
                this.E2 = 0.0;
                this.E3 = 0.0;
                this.E4 = 0.0;
                this.E5 = 0.0;
                this.E6 = 0.0;
            }
            Status = 0;
            Turn = 0;
        }
    }

    /// <summary>
    /// construction of kinematics model
    /// </summary>
    public sealed class ModelBuilder
    {
        /// <summary>
        /// Prevents instances; CreateModel is used statically.
        /// </summary>
        private ModelBuilder()
        {
        }

        /// <summary>
        /// create kinematics model (clear old data)
        /// </summary>
        public static void CreateModel()
        {
            // Vorher alles löschen (etwas sehr global)
            KinematicsModel.Instance.Clear();

            // Drives DC1 - DC18
            KinematicsModel.Instance.AddElementRange(DrivesBuilder.CreateDrives());

            // Axes A1 - A6, E1 - E6
            KinematicsModel.Instance.AddElementRange(AxesBuilder.CreateAxes());

            // KINs ROBOT, EASYS ... ERSYS
            KinematicsModel.Instance.AddElementRange(KinematicsBuilder.CreateKinematics());
        }
    }
}
