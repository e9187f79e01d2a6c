using System;

namespace BelneVel.KinematicsModel.Implementation
{
    /// <summary>
    /// construction of all axes
    /// </summary>
    public sealed class AxesBuilder
    {
        /// <summary>
        /// Axis names
        /// </summary>
        enum AxisNames
        {
            A1,
            A2,
            A3,
            A4,
            A5,
            A6,
            E1,
            E2,
            E3,
            E4,
            E5,
            E6
        }

        public static Axis[] CreateAxes()
        {
            // The external axis loop takes slots 6 onward of the type and channel arrays
            // regardless of robAxes; e.g. robAxes 4, E1 uses axisTypes[6] and dseChannels[6] and
            // lands in axes[4].
            int robAxes = RobotVariables.Instance.RobotAxesCount;
            int extAxes = RobotVariables.Instance.ExternalAxesCount;

            // Axis types - 6 for robot and 6 for external axes
            AxisTypes[] axisTypes = RobotVariables.Instance.AxisTypes;

            // DSE-Channels (max. 18) - 18 because of master and slave
            int[] dseChannels = RobotVariables.Instance.DseChannels;

            Axis[] axes = new Axis[robAxes + extAxes];

            for(int i = 0; i < robAxes; i++)
            {
                string axisName = string.Format("A{0}", i + 1);
                axes[i] = CreateAxis(axisName, dseChannels[i]);
                axes[i].AxisType = axisTypes[i];
                axes[i].SetExternal(false);
                axes[i].SetValid(true);
            }

            for(int i = 0; i < extAxes; i++)
            {
                string axisName = string.Format("E{0}", i + 1);
                axes[i + robAxes] = CreateAxis(axisName, dseChannels[i + 6]);
                axes[i + robAxes].AxisType = axisTypes[i + 6];
                axes[i + robAxes].SetExternal(true);
                axes[i + robAxes].SetValid(true);
            }

            return axes;
        }

        /// <summary>
        /// Create drive links
        /// </summary>
        /// <param name="axisName"></param>
        /// <param name="dseChannel"></param>
        /// <returns></returns>
        static Axis CreateAxis(string axisName, int dseChannel)
        {
            // Reuses the axis from the model if one exists by that name, then links its drive.
            Axis axis = CreateAxis(axisName);

            // The drive name comes from the channel, e.g. channel 7 gives DC7; channel 0 does not
            // parse and throws.
            string driveName = string.Format("DC{0}", dseChannel);
            Drive drive = DrivesBuilder.CreateDrive(driveName);
            LinkDrive(axis, drive);

            return axis;
        }

        /// <summary>
        /// Link Antecedent (Axis) to Descendent (Drive)
        /// </summary>
        /// <param name="a"></param>
        /// <param name="d"></param>
        static void LinkDrive(Axis a, Drive d)
        {
            string assocName = string.Format("Link{0}To{1}", a.Name, d.Name);
            KinematicsAssociation assoc = new KinematicsAssociation(assocName, new KinematicsReference(a), new KinematicsReference(d));
            a.descendents.Add(assoc);
            d.antecendents.Add(assoc);
        }

        /// <summary>
        /// Create a new Axis instance with defined instance name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal static Axis CreateAxis(string name)
        {
            // Case-sensitive parse, so only A1..A6 and E1..E6 are accepted; other names throw.
            AxisNames axis = (AxisNames)Enum.Parse(typeof(AxisNames), name, false);

            return CreateAxis(axis);
        }

        /// <summary>
        /// Create a new Axis instance with defined instance name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        static Axis CreateAxis(AxisNames name)
        {
            Axis a = (Axis)KinematicsModel.Instance[typeof(Axis), name.ToString()];
            if(a == null)
                a = new Axis(name.ToString());

            return a;
        }
    }
}
