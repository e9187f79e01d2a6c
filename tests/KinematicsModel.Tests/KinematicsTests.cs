using BelneVel.KRCModel.Robot;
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
            Assert.Equal(1250.5, robot.CartesianPosition.Value.X);

            RobotImpl.Instance.KRLVariables.Write("$POS_ACT", "{X 900.0}");
            try
            {
                Assert.Equal(900.0, robot.CartesianPosition.Value.X);
            }
            finally
            {
                RobotImpl.Instance.KRLVariables.Write("$POS_ACT", "{X 1250.5}");
            }
        }
    }
}
