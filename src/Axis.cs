/*
 * Models a robot axis whose position is read by name from RobotVariables.Instance.AxisAct, with a
 * unit that follows its axis type, plus typed collections for axes, associations and model
 * elements. Reading AxisPosition refreshes AxisAct first, but only for a valid axis with no
 * subscribers. Subscribing to AxisPositionChanged hooks AxisAct.Changed, and each change pushes a
 * fresh position through the setter, which raises the event only when the value differs from the
 * last one. KinematicsElementsCollection keys elements by Name within one element type, and
 * KinematicsElementsCollectionCollection keys those collections by that type.
 */
using System;
using System.Collections;
using BelneVel.KinematicsModel.Implementation;

// Kinematik mit Dom
namespace BelneVel.KinematicsModel
{
    /// <summary>
    /// Methods, Properties of Axis
    /// </summary>
    public class Axis : KinematicsObject
    {
        /// <summary>
        /// Last position passed to the setter; new values are compared against it so
        /// AxisPositionChanged fires only on a change. It is reset to default whenever a first
        /// subscriber attaches.
        /// </summary>
        AxisPosition lastAxisPosition;
        public bool isExternal = false;
        /// <summary>
        /// Determines the unit that GetUnit reports, and so the unit of every AxisPosition this
        /// axis builds.
        /// </summary>
        AxisTypes axisType;

        public Axis(string name)
            : base(name)
        {
        }

        /// <summary>
        /// The model's axis of that name, null where there is none (resolves a KinematicsReference)
        /// </summary>
        public static Axis GetInstanceByName(string name)
        {
            // The cast assumes the model stores only Axis instances under typeof(Axis).
            return (Axis)KinematicsModel.Instance[typeof(Axis), name];
        }

        /// <summary>
        /// Master Drive of axis
        /// </summary>
        public Drive MasterDrive
        {
            get
            {
                // Only the first descendant association counts, and its descendant must be a
                // Drive, as AxesBuilder.LinkDrive makes it; an axis with no descendants has no
                // master drive.
                if(this.descendents.Count > 0)
                    return (Drive)this.descendents[0].Descendent.Instance;
                else
                    return null;
            }
        }

        /// <summary>
        /// Actual axis position
        /// </summary>
        public AxisPosition AxisPosition
        {
            // AxisAct is refreshed only for a valid axis with no subscriber; with a subscriber
            // attached, the value is read as it stands.
            get
            {
                // auf alle Fälle aktuelle Werte anfordern
                if(IsValid && axisPositionChangedEvent == null)
                    RobotVariables.Instance.AxisAct.Refresh();

                // Each read builds a new AxisPosition from the AxisAct entry under this axis's
                // Name and the unit from GetUnit; it never returns lastAxisPosition.
                return new AxisPosition(RobotVariables.Instance.AxisAct[Name], GetUnit());
            }
            // Setting sends nothing to the robot; it only records the value and notifies
            // subscribers when it differs from the previous one under AxisPosition's != operator.
            set
            {
                if(this.lastAxisPosition != value)
                {
                    this.lastAxisPosition = value;
                    RaiseAxisPositionChanged();
                }
            }
        }
        /// <summary>
        /// Private Event für interne Ereignisverarbeitung
        /// </summary>
        private event EventHandler axisPositionChangedEvent;

        /// <summary>
        /// Raises the AxesPositionChanged event
        /// </summary>
        public event EventHandler AxisPositionChanged
        {
            // The first subscriber resets lastAxisPosition to default and attaches
            // OnAxesPositionChanged to AxisAct.Changed. Each later non-null subscriber is called
            // once at once with EventArgs.Empty so it can read the current position; earlier
            // subscribers are not called again.
            add
            {
                if(this.axisPositionChangedEvent == null)
                {
                    lastAxisPosition = default(AxisPosition);
                    this.axisPositionChangedEvent += value;
                    RobotVariables.Instance.AxisAct.Changed += new EventHandler(OnAxesPositionChanged);
                }
                else if(value != null)   // spezielle Anfrage für den Kunden (erstmalig)
                {
                    this.axisPositionChangedEvent += value;
                    value(this, EventArgs.Empty);
                }
            }
            // When the last handler is removed, the AxisAct.Changed hook is detached; a new
            // delegate for the same target and method compares equal, so the removal matches the
            // one added.
            remove
            {
                this.axisPositionChangedEvent -= value;

                if(this.axisPositionChangedEvent == null)
                    RobotVariables.Instance.AxisAct.Changed -= new EventHandler(OnAxesPositionChanged);
            }
        }

        /// <summary>
        /// Reads the current AxisAct value by name and routes it through the setter, so subscribers
        /// hear only real changes, e.g. the same position reported twice raises the event once.
        /// </summary>
        void OnAxesPositionChanged(object sender, EventArgs ae)
        {
            this.AxisPosition = new AxisPosition(RobotVariables.Instance.AxisAct[this.Name], GetUnit());
        }

        /// <summary>
        /// Does nothing while no handler is subscribed.
        /// </summary>
        void RaiseAxisPositionChanged()
        {
            if(this.axisPositionChangedEvent != null) this.axisPositionChangedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Linear and Spindle map to Millimeter; Rotation, NonEndless and Endless map to Degree;
        /// any other type, including one never set, gives Unknown.
        /// </summary>
        AxisPositionUnits GetUnit()
        {
            AxisPositionUnits unit = AxisPositionUnits.Unknown;

            switch(this.AxisType)
            {
                case AxisTypes.Linear:
                case AxisTypes.Spindle:
                    unit = AxisPositionUnits.Millimeter;
                    break;

                case AxisTypes.Rotation:
                case AxisTypes.NonEndless:
                case AxisTypes.Endless:
                    unit = AxisPositionUnits.Degree;
                    break;

                default:
                    unit = AxisPositionUnits.Unknown;
                    break;
            }

            return unit;
        }

        /// <summary>
        /// Use axis type instead
        /// </summary>
        public bool IsExternal
        {
            // AxesBuilder sets this to false for A axes and true for E axes.
            get { return isExternal; }
        }

        /// <summary>
        /// Set external flag
        /// </summary>
        /// <param name="external"></param>
        internal void SetExternal(bool external)
        {
            isExternal = external;
        }

        /// <summary>
        /// Type of axis
        /// </summary>
        public AxisTypes AxisType
        {
            get { return axisType; }
            set { axisType = value; }
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase.List; it allows duplicates and nulls, and its name lookup
    /// is a linear scan.
    /// </summary>
    public class AxisCollection : CollectionBase
    {
        #region ctor

        public AxisCollection()
        {
        }

        /// <summary>
        /// The null check in AddRange makes a null argument throw ArgumentNullException.
        /// </summary>
        public AxisCollection(Axis[] value)
        {
            this.AddRange(value);
        }

        public AxisCollection(AxisCollection value)
        {
            this.AddRange(value);
        }

        #endregion

        #region indexers

        /// <summary>
        /// Indexer by index
        /// </summary>
        public Axis this[int index]
        {
            get { return (Axis)this.List[index]; }
            set { this.List[index] = value;  }
        }

        /// <summary>
        /// Indexer by name
        /// </summary>
        public Axis this[string name]
        {
            // The match ignores case, so "a1" finds "A1". With duplicate names the first in list
            // order wins, and null is returned when nothing matches.
            get
            {
                Axis item;
                foreach(object o in this.List)
                {
                    item = (Axis)o;

                    if(String.Compare(name, item.Name, true) == 0)
                        return item;
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Appends without any duplicate check and returns the new element's index.
        /// </summary>
        public int Add(Axis value)
        {
            return this.List.Add(value);
        }

        /// <summary>
        /// Copies by index in the source's order.
        /// </summary>
        public void AddRange(AxisCollection value)
        {
            if(value == null)
                throw new ArgumentNullException("value");

            for(int i = 0; i < value.Count; i++)
            {
                Add(value[i]);
            }
        }

        public void AddRange(Axis[] value)
        {
            if(value == null)
                throw new ArgumentNullException("value");

            for(int i = 0; i < value.Length; i++)
            {
                Add(value[i]);
            }
        }

        /// <summary>
        /// Membership is by object equality, not by name; neither Axis nor KinematicsBase overrides
        /// Equals, so a different Axis with the same Name is not found.
        /// </summary>
        public bool Contains(Axis value)
        {
            return this.List.Contains(value);
        }

        public void CopyTo(Axis[] array, int index)
        {
            this.List.CopyTo(array, index);
        }
    }

    /// <summary>
    /// Same pattern as AxisCollection, for associations; KinematicsObject keeps its antecendents
    /// and descendents in two of these.
    /// </summary>
    public class KinematicsAssociationCollection : CollectionBase
    {
        #region ctor

        public KinematicsAssociationCollection()
        {
        }

        public KinematicsAssociationCollection(KinematicsAssociation[] value)
        {
            this.AddRange(value);
        }

        public KinematicsAssociationCollection(KinematicsAssociationCollection value)
        {
            this.AddRange(value);
        }

        #endregion

        #region indexers

        /// <summary>
        /// Indexer by index
        /// </summary>
        public KinematicsAssociation this[int index]
        {
            get { return (KinematicsAssociation)this.List[index]; }
            set { this.List[index] = value;  }
        }

        /// <summary>
        /// Indexer by name
        /// </summary>
        public KinematicsAssociation this[string name]
        {
            get
            {
                KinematicsAssociation item;
                foreach(object o in this.List)
                {
                    item = (KinematicsAssociation)o;

                    // Lookup uses the association's own Name, case-insensitive, first match wins.
                    if(String.Compare(name, item.Name, true) == 0)
                        return item;
                }

                return null;
            }
        }

        #endregion

        public int Add(KinematicsAssociation value)
        {
            return this.List.Add(value);
        }

        public void AddRange(KinematicsAssociationCollection value)
        {
            if(value == null)
                throw new ArgumentNullException("value");

            for(int i = 0; i < value.Count; i++)
            {
                Add(value[i]);
            }
        }

        public void AddRange(KinematicsAssociation[] value)
        {
            if(value == null)
                throw new ArgumentNullException("value");

            for(int i = 0; i < value.Length; i++)
            {
                Add(value[i]);
            }
        }

        public bool Contains(KinematicsAssociation value)
        {
            return this.List.Contains(value);
        }

        public void CopyTo(KinematicsAssociation[] array, int index)
        {
            this.List.CopyTo(array, index);
        }

        /// <summary>
        /// Resolves each association's Descendent reference to its instance, in list order; the
        /// array is empty when Count is 0. Drive.Slaves casts these results to Drive.
        /// </summary>
        public KinematicsObject[] DescendentObjects 
        {
            get 
            {
                KinematicsObject[] ret = new KinematicsObject[this.Count];
                for(int i = 0; i < this.Count; i++)
                    ret[i] = ((KinematicsAssociation)this.InnerList[i]).Descendent.Instance;

                return ret;
            }
        }
    }

    /// <summary>
    /// Collection of kinematics elements
    /// </summary>
    public class KinematicsElementsCollection : DictionaryBase
    {
        /// <summary>
        /// Set once by the constructor; it drives the type check in Add, the array check in CopyTo
        /// and the array type in GetAllElements.
        /// </summary>
        Type elementType;   // Type of KinematicsBase derived class

        /// <summary>
        /// Get type of element within collection
        /// </summary>
        /// <returns></returns>
        public Type GetElementType()
        {
            return elementType;
        }

        /// <summary>
        /// Initializes a new element of this type
        /// </summary>
        /// <param name="elementType"></param>
        internal KinematicsElementsCollection(Type elementType)
        {
            // Only strict subclasses are accepted, so passing typeof(KinematicsBase) itself
            // throws.
            if(!elementType.IsSubclassOf(typeof(KinematicsBase)))
                throw new ArgumentException("Wrong Type", "elementType");

            this.elementType = elementType;
        }

        /// <summary>
        /// Add range of KinematicsBase elements
        /// </summary>
        /// <param name="value"></param>
        public void AddRange(KinematicsBase[] value)
        {
            // Each element goes through Add, so an invalid element throws after the ones before it
            // have already been added.
            for(int i = 0; i < value.Length; i++)
            {
                Add(value[i]);
            }
        }

        /// <summary>
        /// Add a KinematicsBase element to this collection
        /// KinematicsBase.Name is the main key
        /// </summary>
        /// <param name="value"></param>
        public void Add(KinematicsBase value)
        {
            // Name ist Schlüssel (Kinematiken dürfen nicht mehrfach vorkommen)
            if(value == null)
                throw new ArgumentNullException("value");

            // Names that are empty or whitespace only are rejected, but the key is the untrimmed
            // Name, so " A1" and "A1" become different keys.
            if((value.Name == null) || (value.Name.Trim().Length == 0))
                throw new ArgumentException("Item has no valid Name", "value");

            // Accepts the exact element type or any subclass of it.
            if((value.GetType() != elementType) && (!value.GetType().IsSubclassOf(elementType)))
                throw new ArgumentException("Item has no wrong Type", "value");

            // DictionaryBase keeps a Hashtable, so adding a second element with the same Name
            // throws ArgumentException.
            Dictionary.Add(value.Name, value);
        }

        /// <summary>
        /// Returns true, if item exists in collection
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(KinematicsBase value)
        {
            if(value == null)
                throw new ArgumentNullException("value");
            
            if((value.Name == null) || (value.Name.Trim().Length == 0))
                throw new ArgumentException("Item has no valid Name", "value");

            // Membership is by name only, so a different object with an equal Name counts as
            // contained.
            return Contains(value.Name);
        }

        /// <summary>
        /// Returns true, if item exists in collection identified by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Contains(string name)
        {
            if(name == null)
                throw new ArgumentNullException("name");

            return Dictionary.Contains(name);
        }

        /// <summary>
        /// Copies all elements to a type safe array
        /// </summary>
        /// <param name="items"></param>
        /// <param name="index"></param>
        public void CopyTo(System.Array items, int index)
        {
            // The array's element type must equal elementType exactly; an array of a base type
            // throws even though it could hold the values.
            if(items.GetType().GetElementType() != elementType)
                throw new ArrayTypeMismatchException();

            Dictionary.Values.CopyTo(items, index);
        }

        /// <summary>
        /// Returns all item as a array of type elementType
        /// </summary>
        /// <returns></returns>
        public Array GetAllElements()
        {
            // Values come out of the dictionary in hash order and are then sorted through
            // KinematicsBase's IComparable, which compares Names as strings. For example, "DC10"
            // sorts before "DC2".
            Array ret = Array.CreateInstance(elementType, this.Count);
            CopyTo(ret, 0);
            Array.Sort(ret);

            return ret;
        }

        public KinematicsBase this[string name]
        {
            get
            {
                if(name == null)
                    throw new ArgumentNullException("name");

                // A missing name yields null rather than an exception.
                return (KinematicsBase)Dictionary[name];
            }
        }

        /// <summary>
        /// A view in hash order, not sorted; use GetAllElements for a name-ordered array.
        /// </summary>
        public ICollection Values
        {
            get { return Dictionary.Values; }
        }
    }

    /// <summary>
    /// Collection of KinematicsElementsCollection
    /// </summary>
    public class KinematicsElementsCollectionCollection : DictionaryBase
    {
        /// <summary>
        /// Initializes an element of this type
        /// </summary>
        internal KinematicsElementsCollectionCollection()
        {
        }

        /// <summary>
        /// One collection per element type; adding a second collection for the same type throws
        /// ArgumentException from the dictionary.
        /// </summary>
        public void Add(KinematicsElementsCollection value)
        {
            // Type ist Schlüssel (Lookup nach Axis, Kinematic, Drive, etc.)
            if(value == null)
                throw new ArgumentNullException("value");

            if(value.GetElementType() == null)
                throw new ArgumentException("Item has no valid element Type", "value");

            Dictionary.Add(value.GetElementType(), value);
        }

        /// <summary>
        /// Returns true, if item exists in collection identified by Type
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        public bool Contains(Type elementType)
        {
            if(elementType == null)
                throw new ArgumentNullException("elementType");

            return Dictionary.Contains(elementType);
        }

        /// <summary>
        /// Copies all array elements to a collection of KinematicsElementsCollection
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="index"></param>
        public void CopyTo(KinematicsElementsCollection[] elements, int index)
        {
            // Copies in hash order, not in insertion order.
            Dictionary.Values.CopyTo(elements, index);
        }

        public KinematicsElementsCollection this[Type elementType]
        {
            get
            {
                if(elementType == null)
                    throw new ArgumentNullException("elementType");

                // An unregistered type yields null.
                return (KinematicsElementsCollection)Dictionary[elementType];
            }
        }

        public ICollection Values
        {
            get { return Dictionary.Values; }
        }
    }
}
