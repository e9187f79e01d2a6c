/*
 * Prints the kinematics model to the console: each drive with its channel, loop type and slaves,
 * each axis with its type, master drive and position, and each kinematics with its linked axes. It
 * then prints the robot's Cartesian pose with status and turn. Finally it subscribes handlers to
 * tool, base and A1 position events and writes a new A1 value into the controller's variable
 * table, so the handlers print what the model reports after the write.
 */
using System;
using System.Collections.Generic;
using BelneVel.KinematicsModel;
using BelneVel.KRCModel.Robot;

namespace KinematicsExample
{
    /// <summary>
    /// Prints the kinematics model that the library builds from the controller's variables, then
    /// moves A1 through the controller stand-in and prints what the model reports.
    /// </summary>
    class Program
    {
        static void Main()
        {
            KinematicsModel model = KinematicsModel.Instance;

            Console.WriteLine("Drives:");
            foreach (Drive drive in model.Drives)
            {
                // A drive without slaves joins to an empty string, which the next line prints as
                // "-".
                string slaves = string.Join(", ", Array.ConvertAll(drive.Slaves, d => d.Name));
                Console.WriteLine("  {0,-4} channel {1,-2} {2,-8} slaves: {3}", drive.Name, drive.Channel, drive.LoopType, slaves.Length > 0 ? slaves : "-");
            }

            Console.WriteLine("Axes:");
            foreach (Axis axis in model.Axes)
                Console.WriteLine("  {0}  {1,-10} external: {2,-5}  master drive: {3,-4}  position: {4}", axis.Name, axis.AxisType, axis.IsExternal, axis.MasterDrive.Name, axis.AxisPosition);

            Console.WriteLine("Kinematics:");
            foreach (Kinematics kin in model.Kinematics)
            {
                List<string> axes = new List<string>();
                foreach (KinematicsReference link in kin.Descendents)
                {
                    // Null entries in Descendents are skipped, so only named links are listed.
                    if (link != null)
                        axes.Add(link.Name);
                }
                Console.WriteLine("  {0,-5} {1,-7} external: {2,-5}  {3,-14} axes: {4}", kin.Name, kin.KinematicsType, kin.IsExternal, kin.Description, string.Join(", ", axes));
            }

            // The indexer takes the element type and a name and returns the common base type,
            // hence the cast; ModelTests show it returns null when no element of that type has the
            // name.
            Kinematics robot = (Kinematics)model[typeof(Kinematics), "ROBOT"];
            CartesianPosition position = robot.CartesianPosition;
            Console.WriteLine("Robot position: {0}  S {1}  T {2}", Describe(position.Value), position.Status, position.Turn);

            ToolBaseModel toolBase = ToolBaseModel.Instance;
            // The handlers ignore the event arguments and read CurrentTool and CurrentBase from
            // the model each time.
            toolBase.ToolChanged += (sender, e) => Console.WriteLine("Current tool: {0}", Describe(toolBase.CurrentTool));
            toolBase.BaseChanged += (sender, e) => Console.WriteLine("Current base: {0}", Describe(toolBase.CurrentBase));

            Axis a1 = (Axis)model[typeof(Axis), "A1"];
            // The handler must be attached before the write below, or the move goes unseen.
            a1.AxisPositionChanged += (sender, e) => Console.WriteLine("A1 position changed: {0}", a1.AxisPosition);
            Console.WriteLine("Moving A1 to 25.5 through $AXIS_ACT");
            // The value uses data-file struct syntax; the table merges it into the existing
            // $AXIS_ACT struct, so only A1 changes and the other axes keep their values, and then
            // each monitor of $AXIS_ACT is told.
            RobotImpl.Instance.KRLVariables.Write("$AXIS_ACT", "{A1 25.5}");
        }

        static string Describe(ToolBaseData data)
        {
            // No tool or base selected prints as "none".
            if (data == null)
                return "none";
            return string.Format("{0} \"{1}\" ({2}) {3}", data.Index, data.Name, data.Type, Describe(data.Data));
        }

        /// <summary>
        /// Frame is a value type, as KinematicsTests shows by copying it through an array, so no
        /// null check is needed.
        /// </summary>
        static string Describe(Frame frame)
        {
            return string.Format("X {0} Y {1} Z {2} A {3} B {4} C {5}", frame.X, frame.Y, frame.Z, frame.A, frame.B, frame.C);
        }
    }
}
