/*
 * A named link from an antecedent to a descendent kinematics object, each held as a
 * KinematicsReference.
 */
namespace BelneVel.KinematicsModel
{
    public class KinematicsAssociation : KinematicsBase
    {
        public readonly KinematicsReference Antecendent;
        public readonly KinematicsReference Descendent;

        public KinematicsAssociation(string name, KinematicsReference antecendent, KinematicsReference descendent)
            : base(name)
        {
            this.Antecendent = antecendent;
            this.Descendent = descendent;
        }

        public KinematicsAssociation(string name, KinematicsObject antecendent, KinematicsObject descendent)
            : base(name)
        {
            // The antecedent must not be null, since the reference constructor throws
            // ArgumentNullException. A null descendent is allowed and leaves Descendent null.
            this.Antecendent = new KinematicsReference(antecendent);

            if (descendent == null)
            {
                this.Descendent = null;
            }
            else
            {
                this.Descendent = new KinematicsReference(descendent);
            }
        }
    }
}
