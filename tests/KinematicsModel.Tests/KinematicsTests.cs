/*
 * Checks kinematics read from the shared model: which are external, that the robot's Cartesian
 * position follows writes to $POS_ACT, that each of two handlers on the position event is told
 * once on subscribing and once per write, and that Frame and CartesianPosition equality compares
 * every member. Get looks a kinematics up by name and casts the model's base-typed result.
 */
using System;
using Xunit;

namespace BelneVel.KinematicsModel.Tests
{
    public class KinematicsTests
    {
        static Kinematics Get(string name)
        {
            return (Kinematics)KinematicsModel.Instance[typeof(Kinematics), name];
        }

        [Fact]
        public void OnlyTheExternalKinematicsAreExternal()
        {
            Assert.False(Get("ROBOT").IsExternal);
            Assert.True(Get("ERSYS").IsExternal);
            Assert.True(Get("EASYS").IsExternal);
        }

        [Fact]
        public void CartesianPositionReadsTheControllerAfterTheRobotMoved()
        {
            Kinematics robot = Get("ROBOT");
            Assert.True(robot.IsValid);
            // 1250.5 is the X the controller data starts with; the finally block below writes it
            // back.
            Assert.Equal(1250.5, robot.CartesianPosition.Value.X);

            Controller.Write("$POS_ACT", "{X 900.0}");
            try
            {
                // The new X is read without any subscription, so the position is read from the
                // controller on access.
                Assert.Equal(900.0, robot.CartesianPosition.Value.X);
            }
            finally
            {
                Controller.Write("$POS_ACT", "{X 1250.5}");
            }
        }

        [Fact]
        public void CartesianPositionCarriesThePoseStatusAndTurnAndReportsMoves()
        {
            Kinematics robot = Get("ROBOT");
            CartesianPosition position = robot.CartesianPosition;
            Assert.Equal(new Frame { X = 1250.5, Y = 0.0, Z = 1400.0, A = 0.0, B = 45.0, C = 180.0 }, position.Value);
            Assert.Equal(2, position.Status);
            Assert.Equal(10, position.Turn);

            int first = 0, second = 0;
            EventHandler firstHandler = (sender, e) => first++;
            EventHandler secondHandler = (sender, e) => second++;
            try
            {
                robot.CartesianPositionChanged += firstHandler;
                robot.CartesianPositionChanged += secondHandler;
                // The second handler is told once as it is added; first ending at 2 after one
                // write shows that adding the second did not call the first again.
                Assert.Equal(1, second);
                Controller.Write("$POS_ACT", "{S 6}");

                Assert.Equal(2, first);
                Assert.Equal(2, second);
                // The write merges into the $POS_ACT struct and changes only S, so X, Y, Z, A, B,
                // C and T keep their values.
                Assert.Equal(6, robot.CartesianPosition.Status);
            }
            finally
            {
                robot.CartesianPositionChanged -= firstHandler;
                robot.CartesianPositionChanged -= secondHandler;
                Controller.Write("$POS_ACT", "{S 2}");
            }
        }

        [Fact]
        public void FramesAndCartesianPositionsCompareAllTheirMembers()
        {
            Frame frame = new Frame { X = 1, Y = 2, Z = 3, A = 4, B = 5, C = 6 };
            // Frame is a value type, so each array slot is a copy and the lines below each change
            // one member of one copy while frame stays as built.
            Frame[] frames = { frame, frame, frame, frame, frame, frame };
            frames[0].X = 0;
            frames[1].Y = 0;
            frames[2].Z = 0;
            frames[3].A = 0;
            frames[4].B = 0;
            frames[5].C = 0;
            Assert.True(frame == new Frame { X = 1, Y = 2, Z = 3, A = 4, B = 5, C = 6 });
            foreach (Frame other in frames)
                Assert.True(frame != other);

            CartesianPosition position = new CartesianPosition { Value = frame, Tool = frame, Base = frame, Status = 2, Turn = 3 };
            // CartesianPosition is a value type as well; each copy below differs in one of Value,
            // Tool, Base, Status, Turn or InterpolationMode.
            CartesianPosition[] positions = { position, position, position, position, position, position };
            positions[0].Value = frames[0];
            positions[1].Tool = frames[0];
            positions[2].Base = frames[0];
            positions[3].Status = 0;
            positions[4].Turn = 0;
            positions[5].InterpolationMode = true;
            Assert.True(position == new CartesianPosition { Value = frame, Tool = frame, Base = frame, Status = 2, Turn = 3 });
            foreach (CartesianPosition other in positions)
                Assert.True(position != other);
        }
    }
}
