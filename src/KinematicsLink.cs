namespace BelneVel.KinematicsModel
{
    /// <summary>
    /// Represents a kinematical link between kinematics device and axis.
    /// </summary>
    public class KinematicsLink : KinematicsAssociation
    {
        private Frame linkFrame;

        public KinematicsLink(string name, Kinematics kin, Axis ax)
            : base(name, kin, ax)
        {
        }

        /// <summary>
        /// Gets the kinematics device.
        /// </summary>
        public Kinematics Kinematics
        {
            // Resolves through the reference on first use and throws InvalidCastException if the
            // antecedent is not a Kinematics.
            get { return (Kinematics)Antecendent.Instance; }
        }

        /// <summary>
        /// Gets the axis of the link.
        /// </summary>
        public Axis Axis
        {
            get { return (Axis)Descendent.Instance; }
        }

        /// <summary>
        /// Gets or sets the link frame.
        /// </summary>
        public Frame LinkFrame
        {
            get { return linkFrame; }
            set { linkFrame = value; }
        }
    }
}
