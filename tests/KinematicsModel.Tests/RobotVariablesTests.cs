using System;
using BelneVel.KinematicsModel.Implementation;
using Xunit;

namespace BelneVel.KinematicsModel.Tests
{
    public class RobotVariablesTests
    {
        [Fact]
        public void ConvertingAValueThatIsNoStructNamesTheValueParameter()
        {
            Assert.Equal("value", Assert.Throws<ArgumentException>(() => RobotVariables.Instance.GetFrame("$NUM_AX")).ParamName);
            Assert.Equal("value", Assert.Throws<ArgumentException>(() => RobotVariables.Instance.GetET_AX("$ET1_NAME[]")).ParamName);
        }
    }
}
