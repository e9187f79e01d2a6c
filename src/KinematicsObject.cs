// Kinematik mit Dom
namespace BelneVel.KinematicsModel
{
    /// <summary>
    /// Basisklasse für alle Kinematikelemente, die verbunden sind
    /// </summary>
    public abstract class KinematicsObject : KinematicsBase
    {
        // antecedents    - voraufgehende Objekte
        // descenedents   - nachberufene Objekte

        protected internal KinematicsAssociationCollection antecendents = new KinematicsAssociationCollection();
        /// <summary>
        /// An association is added to the antecedent's descendents and to the descendent's
        /// antecendents, so both ends see the same link.
        /// </summary>
        protected internal KinematicsAssociationCollection descendents = new KinematicsAssociationCollection();

        public KinematicsObject(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Returns a list of antecendts with undefined type
        /// </summary>
        public KinematicsReference[] Antecendents
        {
            get
            {
                // Builds a fresh array on each call, so changing it does not alter the links.
                KinematicsReference[] ret = new KinematicsReference[this.antecendents.Count];
                for(int i = 0; i < this.antecendents.Count; i++)
                    ret[i] = this.antecendents[i].Antecendent;

                return ret;
            }
        }

        /// <summary>
        /// Returns a list of descendents with undefined type
        /// </summary>
        public KinematicsReference[] Descendents
        {
            get
            {
                KinematicsReference[] ret = new KinematicsReference[this.descendents.Count];
                for(int i = 0; i < this.descendents.Count; i++)
                    ret[i] = this.descendents[i].Descendent;

                return ret;
            }

        }
    }
}
