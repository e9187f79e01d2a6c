/*
 * Checks the typed view of the controller variables: counts, per-axis arrays, external kinematics,
 * frames and track structs read from the controller data; that converting a non-struct value names
 * the parameter "value"; and that axis values are picked by name. Array indexes are zero-based, so
 * index 7 is KRL element 8.
 */
using System;
using BelneVel.KinematicsModel.Implementation;
using Xunit;

namespace BelneVel.KinematicsModel.Tests
{
    public class RobotVariablesTests
    {
        static readonly RobotVariables Variables = RobotVariables.Instance;

        [Fact]
        public void ConvertingAValueThatIsNoStructNamesTheValueParameter()
        {
            // Both conversions get a value that is not a struct and must throw ArgumentException
            // naming "value".
            Assert.Equal("value", Assert.Throws<ArgumentException>(() => Variables.GetFrame("$NUM_AX")).ParamName);
            Assert.Equal("value", Assert.Throws<ArgumentException>(() => Variables.GetET_AX("$ET1_NAME[]")).ParamName);
        }

        [Fact]
        public void TypedVariablesGiveTheControllersValues()
        {
            Assert.Equal(6, Variables.RobotAxesCount);
            Assert.Equal(2, Variables.ExternalAxesCount);
            Assert.Equal(AxisTypes.Endless, Variables.AxisTypes[7]);
            Assert.Equal(LoopTypes.PosSlave, Variables.LoopTypes[7]);
            Assert.Equal(7, Variables.MasterLoops[7]);
            Assert.Equal(9, Variables.DseChannels[7]);
            // Only the first three entries are compared: ET1 is ERSYS, ET2 EASYS and ET3 NONE.
            Assert.Equal(new[] { ExternalKinematikTypes.ERSYS, ExternalKinematikTypes.EASYS, ExternalKinematikTypes.NONE }, new ArraySegment<ExternalKinematikTypes>(Variables.ExtKinematiks, 0, 3));
            // Members not given here, Y and A, must be 0.
            Assert.Equal(new Frame { X = 1250.5, Z = 1400.0, B = 45.0, C = 180.0 }, Variables.GetFrame("$POS_ACT"));
            ET_AX track = Variables.GetET_AX("$ET1_AX");
            Assert.Equal(ExternalAxes.E1, track.TR_A1);
            Assert.Equal(ExternalAxes.NONE, track.TR_A2);
        }

        [Fact]
        public void AxisValuesArePickedByNameAndOtherNamesAreRefused()
        {
            // AxisAct takes axis names such as E2, AxisIncrement names such as I3; A10 and I1 are
            // refused by AxisAct, I10 and A1 by AxisIncrement.
            Assert.Equal(30.0, Variables.AxisAct["E2"]);
            Assert.Equal(4096.0, Variables.AxisIncrement["I3"]);
            foreach (string name in new[] { "A10", "I1" })
                Assert.Throws<ArgumentOutOfRangeException>(() => Variables.AxisAct[name]);
            foreach (string name in new[] { "I10", "A1" })
                Assert.Throws<ArgumentOutOfRangeException>(() => Variables.AxisIncrement[name]);
        }
    }
}
