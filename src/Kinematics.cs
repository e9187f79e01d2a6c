/*
 * Models a kinematics device whose Cartesian position is read live from the controller's $POS_ACT
 * through RobotVariables and converted to a CartesianPosition. The first subscriber to
 * CartesianPositionChanged hooks the controller variable's Changed event. Each notification reads
 * $POS_ACT and passes it through the property setter, which raises the model event only when the
 * value differs from the last one stored. Removing the last handler unhooks the controller event
 * again.
 */
using System;
using BelneVel.KinematicsModel.Implementation;

namespace BelneVel.KinematicsModel
{
    /// <summary>
    /// Represents a kinematics device.
    /// </summary>
    public class Kinematics : KinematicsObject
    {
        private CartesianPosition lastCartesianPosition;

        public Kinematics(string name)
            : base(name)
        { }

        /// <summary>
        /// The model's kinematics of that name, null where there is none (resolves a KinematicsReference)
        /// </summary>
        public static Kinematics GetInstanceByName(string name)
        {
            // KinematicsReference finds this method by reflection under the name
            // GetInstanceByName, so renaming it breaks reference resolution. The model indexer it
            // calls creates an empty Kinematics group if none exists yet.
            return (Kinematics)KinematicsModel.Instance[typeof(Kinematics), name];
        }

        public CartesianPosition CartesianPosition
        {
            get
            {
                // get value from robot controller (not from this instance)
                if (IsValid && cartesianPositionChangedEvent == null)
                {
                    // The refresh happens only when the model is valid and nobody subscribes. With
                    // subscribers, the read below decodes the value already held, without a
                    // refresh.
                    RobotVariables.Instance.PosAct.Refresh();
                }
                return ConvertE6Pos(RobotVariables.Instance.PosAct.Value);
            }
            set
            {
                // Only a real change is stored and announced. A notification carrying the same X,
                // Y, Z, A, B, C, status and turn as before raises nothing.
                if (lastCartesianPosition != value)
                {
                    lastCartesianPosition = value;
                    RaiseCartesianPositionChanged();
                }
            }
        }

        #region EventCartesianPositionChanged
        private event EventHandler cartesianPositionChangedEvent = null;
        public event EventHandler CartesianPositionChanged
        {
            add
            {
                if (cartesianPositionChangedEvent == null)
                {
                    // Resetting to the default makes the first controller reading after the first
                    // subscription count as a change, unless that reading is all zeros.
                    lastCartesianPosition = new CartesianPosition();
                    cartesianPositionChangedEvent += value;
                    RobotVariables.Instance.PosAct.Changed += new EventHandler(OnCartesianPositionChanged);
                }
                else
                {
                    cartesianPositionChangedEvent += value;
                    // catch up to last value
                    value(this, EventArgs.Empty);
                }
            }
            remove
            {
                cartesianPositionChangedEvent -= value;
                if (cartesianPositionChangedEvent == null)
                {
                    // A new delegate over the same instance and method compares equal to the one
                    // added earlier, so this removes the hook.
                    RobotVariables.Instance.PosAct.Changed -= new EventHandler(OnCartesianPositionChanged);
                }
            }
        }

        private void OnCartesianPositionChanged(object sender, EventArgs ae)
        {
            CartesianPosition = ConvertE6Pos(RobotVariables.Instance.PosAct.Value);
        }

        private CartesianPosition ConvertE6Pos(E6Pos pos)
        {
            // Only pose, status and turn are copied. Base, Tool and InterpolationMode stay at
            // their defaults and $POS_ACT's E1 to E6 are dropped, so the setter's comparison
            // ignores all of them.
            CartesianPosition cartesianPosition = new CartesianPosition();
            cartesianPosition.Value.A = pos.A;
            cartesianPosition.Value.B = pos.B;
            cartesianPosition.Value.C = pos.C;
            cartesianPosition.Value.X = pos.X;
            cartesianPosition.Value.Y = pos.Y;
            cartesianPosition.Value.Z = pos.Z;
            cartesianPosition.Status = pos.Status;
            cartesianPosition.Turn = pos.Turn;
            return cartesianPosition;
        }

        private void RaiseCartesianPositionChanged()
        {
            if (cartesianPositionChangedEvent != null)
            {
                cartesianPositionChangedEvent(this, EventArgs.Empty);
            }
        }
        #endregion

        private KinematicsTypes kinematicsType;
        public KinematicsTypes KinematicsType
        {
            get { return kinematicsType; }
            set { kinematicsType = value; }
        }

        public bool isExternal = false;

        internal string krcExternalKinematicsIndex = string.Empty;

        public bool IsExternal
        {
            get
            {
                return isExternal;
            }
        }

        internal void SetExternal(bool external)
        {
            isExternal = external;
        }
    }
}
