/*
 * Checks that an axis position carries the unit of the axis type, that A1's position event follows
 * writes to $AXIS_ACT only while subscribed and only when A1 itself changes, and that a drive's
 * increments follow its channel's field in $LOOP_AXIS_INC. Tests that write controller variables
 * restore them in finally blocks because the model and variable table are shared by all tests.
 */
using System;
using Xunit;

namespace BelneVel.KinematicsModel.Tests
{
    public class AxisDriveTests
    {
        [Fact]
        public void AxisPositionCarriesTheUnitOfTheAxisType()
        {
            Axis e1 = new Axis("E1");
            // The three rotary types must give degrees, and linear and spindle axes must give
            // millimetres.
            AxisTypes[] rotary = { AxisTypes.Rotation, AxisTypes.NonEndless, AxisTypes.Endless };
            AxisTypes[] linear = { AxisTypes.Linear, AxisTypes.Spindle };
            foreach (AxisTypes type in rotary)
            {
                e1.AxisType = type;
                Assert.Equal(AxisPositionUnits.Degree, e1.AxisPosition.Unit);
            }
            foreach (AxisTypes type in linear)
            {
                e1.AxisType = type;
                Assert.Equal(AxisPositionUnits.Millimeter, e1.AxisPosition.Unit);
            }
            AxisPosition millimetres = e1.AxisPosition;
            // Switching the type to Unknown changes only the unit; the value, 1500.0 here, stays
            // as read.
            e1.AxisType = AxisTypes.Unknown;

            Assert.Equal(AxisPositionUnits.Unknown, e1.AxisPosition.Unit);
            Assert.Equal(1500.0, e1.AxisPosition.Value);
            Assert.Equal(millimetres.Value, e1.AxisPosition.Value);
            // Equal values with different units compare unequal, so position equality includes the
            // unit.
            Assert.True(millimetres != e1.AxisPosition);
        }

        [Fact]
        public void AxisPositionChangedReportsMovesOfItsAxisUntilRemoved()
        {
            Axis a1 = (Axis)KinematicsModel.Instance[typeof(Axis), "A1"];
            int reports = 0;
            EventHandler handler = (sender, e) => reports++;
            try
            {
                a1.AxisPositionChanged += handler;
                // Subscribing reports once at once, as the variable table's Changed event calls a
                // new handler with the current value.
                Assert.Equal(1, reports);

                Controller.Write("$AXIS_ACT", "{A1 12.5}");
                Assert.Equal(2, reports);
                Assert.Equal(12.5, a1.AxisPosition.Value);
                Controller.Write("$AXIS_ACT", "{A2 -80.0}");
                // The write still notifies every monitor of $AXIS_ACT, yet the count stays 2, so
                // A1's event ignores changes to other axes.
                Assert.Equal(2, reports);

                a1.AxisPositionChanged -= handler;
                Controller.Write("$AXIS_ACT", "{A1 20.0}");
                Assert.Equal(2, reports);
                // With no handler the position still reads 20.0, so reading does not depend on a
                // subscription.
                Assert.Equal(20.0, a1.AxisPosition.Value);
            }
            finally
            {
                a1.AxisPositionChanged -= handler;
                // Restores A1 to 0.0 and A2 to -90.0, the value ModelTests expects for A2.
                Controller.Write("$AXIS_ACT", "{A1 0.0,A2 -90.0}");
            }
        }

        [Fact]
        public void DriveIncrementsReadTheLoopOfTheirChannel()
        {
            Drive dc8 = (Drive)KinematicsModel.Instance[typeof(Drive), "DC8"];
            int reports = 0;
            EventHandler handler = (sender, e) => reports++;
            // A drive made for channel 12, outside the model, reports int.MaxValue as its
            // increments.
            Assert.Equal(int.MaxValue, new Drive("DC12", 12).Increments);
            Assert.Equal(61432, dc8.Increments);
            try
            {
                Controller.Write("$LOOP_AXIS_INC", "{LOOP8 100}");
                // Increments follows the write without any subscription.
                Assert.Equal(100, dc8.Increments);

                dc8.IncrementsChanged += handler;
                Controller.Write("$LOOP_AXIS_INC", "{LOOP8 61432}");
                // One report on subscribing plus one for the write gives 2.
                Assert.Equal(2, reports);
            }
            finally
            {
                dc8.IncrementsChanged -= handler;
                Controller.Write("$LOOP_AXIS_INC", "{LOOP8 61432}");
            }
        }
    }
}
