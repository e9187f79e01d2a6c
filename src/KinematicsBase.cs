using System;

// Kinematik mit Dom
namespace BelneVel.KinematicsModel
{
    /// <summary>
    ///  Basisklasse für alle Kinematikelemente (z.B. Roboter-Achsen, Zusatz-Achsen, DSE Kanäle, Kinematiken)
    /// </summary>
    public abstract class KinematicsBase : IComparable
    {
        /// <summary>
        /// Name is readonly because it is the key in KinematicsElementsCollection and the sort key
        /// in CompareTo; changing it after adding would break lookups.
        /// </summary>
        public readonly string Name;
        string description;
        object tag;
        bool isValid;

        EventHandler validChangedEvent;

        public KinematicsBase(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Description of element
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Tag for user data purpose
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Validity of kinematics element
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
        }

        /// <summary>
        /// Set Validity-Flag
        /// </summary>
        /// <param name="valid"></param>
        protected internal void SetValid(bool valid)
        {
            // The event fires only on a real change, so repeated SetValid calls with the same
            // value raise nothing.
            if(isValid != valid)
            {
                isValid = valid;
                if(validChangedEvent != null) validChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// User will be informed about changes of the IsValid-Flag
        /// </summary>
        public event EventHandler ValidChanged
        {
            add { validChangedEvent += value; }
            remove { validChangedEvent -= value; }
        }

        /// <summary>
        /// Orders by Name with culture-sensitive string comparison; any non-kinematics object is
        /// compared by its ToString, and a null obj throws.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            string _name;
            if(obj is KinematicsBase)
                _name = ((KinematicsBase)obj).Name;
            else
                _name = obj.ToString();

            return Name.CompareTo(_name);
        }
    }
}
