/*
 * Singleton registry of model elements, grouped by runtime type and looked up by name. The static
 * constructor creates the instance, has ModelBuilder fill it and marks it valid. Clear marks it
 * invalid and empties it; Refresh builds again and marks it valid. Drives, Axes and Kinematics
 * fill their group from a builder on first access, while the indexer and the Add methods create
 * empty groups as needed.
 */
using System;
using BelneVel.KinematicsModel.Implementation;


namespace BelneVel.KinematicsModel
{
    /// <summary>
    /// Represents an instance for a kinematics model.
    /// </summary>
    public class KinematicsModel : KinematicsBase
    {
        public static readonly KinematicsModel Instance;
        static KinematicsModel()
        {
            // Instance is assigned before CreateModel runs, so any code reached from the builder
            // that reads Instance gets this object rather than null.
            Instance = new KinematicsModel();
            // build model
            ModelBuilder.CreateModel();
            // set valid (robot supports kinematics)
            Instance.SetValid(true);
        }

        /// <summary>
        /// Private constructor. (singleton).
        /// </summary>
        private KinematicsModel()
            : base("KinematicsModel")
		{ 
		}

        KinematicsElementsCollectionCollection elements = new KinematicsElementsCollectionCollection();

        /// <summary>
        /// Clear all elements.
        /// </summary>
        internal void Clear()
        {
            Instance.SetValid(false);
            elements.Clear();
        }

        public void Refresh()
        {
            // Refresh removes nothing itself; it runs the builder and then marks the model valid.
            ModelBuilder.CreateModel();
            Instance.SetValid(true);
        }

        /// <summary>
        /// Returns the instance by type and index.
        /// </summary>
        /// <remarks>
        /// For example: model[typeof(Drive), "A1"]
        /// </remarks>
        public KinematicsBase this[Type elementType, string instanceName]
        {
            get
            {
                // A missing group is created empty, so asking for an unknown type returns whatever
                // an empty group yields for the name instead of failing on the type.
                if (!elements.Contains(elementType))
                {
                    elements.Add(new KinematicsElementsCollection(elementType));
                }
                return elements[elementType][instanceName];
            }
        }

        public Drive[] Drives
        {
            get
            {
                // The builder runs only when no Drive group exists yet. A group made earlier by
                // the indexer or AddElement keeps it from running, and later calls return the
                // stored elements.
                if (!elements.Contains(typeof(Drive)))
                {
                    elements.Add(new KinematicsElementsCollection(typeof(Drive)));
                    elements[typeof(Drive)].AddRange(DrivesBuilder.CreateDrives());
                }
                return (Drive[])elements[typeof(Drive)].GetAllElements();
            }
        }

        public Axis[] Axes
        {
            get
            {
                if (!elements.Contains(typeof(Axis)))
                {
                    elements.Add(new KinematicsElementsCollection(typeof(Axis)));
                    elements[typeof(Axis)].AddRange(AxesBuilder.CreateAxes());
                }
                return (Axis[])elements[typeof(Axis)].GetAllElements();
            }
        }

        public Kinematics[] Kinematics
        {
            get
            {
                if (!elements.Contains(typeof(Kinematics)))
                {
                    elements.Add(new KinematicsElementsCollection(typeof(Kinematics)));
                    elements[typeof(Kinematics)].AddRange(KinematicsBuilder.CreateKinematics());
                }
                return (Kinematics[])elements[typeof(Kinematics)].GetAllElements();
            }
        }

        public void AddElement(KinematicsBase value)
        {
            // Grouping uses the runtime type, so an instance of a subclass lands in the subclass's
            // group, not the base type's.
            if (!elements.Contains(value.GetType()))
            {
                elements.Add(new KinematicsElementsCollection(value.GetType()));
            }
            elements[value.GetType()].Add(value);
        }

        public void AddElementRange(KinematicsBase[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (value.Length == 0)
            {
                return;
            }
            // The whole range goes into the group of the first element's runtime type, whatever
            // the types of the other elements.
            if (!elements.Contains(value[0].GetType()))
            {
                elements.Add(new KinematicsElementsCollection(value[0].GetType()));
            }
            elements[value[0].GetType()].AddRange(value);
        }
    }
}
