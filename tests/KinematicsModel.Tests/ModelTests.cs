using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelneVel.KinematicsModel.Tests
{
    /// <summary>
    /// The model as the library builds it from the stand-in's robot.dat.
    /// </summary>
    public class ModelTests
    {
        static readonly KinematicsModel Model = KinematicsModel.Instance;

        static string[] Names(KinematicsBase[] elements)
        {
            return Array.ConvertAll(elements, e => e.Name);
        }

        [Fact]
        public void BuildsDrivesAxesAndKinematicsFromTheControllerVariables()
        {
            Assert.True(Model.IsValid);
            Assert.Equal(new[] { "DC1", "DC2", "DC3", "DC4", "DC5", "DC6", "DC7", "DC8", "DC9" }, Names(Model.Drives));
            Drive dc7 = (Drive)Model[typeof(Drive), "DC7"];
            Drive slave = Assert.Single(dc7.Slaves);
            Assert.Equal(LoopTypes.Master, dc7.LoopType);
            Assert.Equal("DC8", slave.Name);
            Assert.Equal(8, slave.Channel);
            Assert.Equal(LoopTypes.PosSlave, slave.LoopType);
            Assert.Empty(slave.Slaves);

            Axis[] axes = Model.Axes;
            Assert.Equal(new[] { "A1", "A2", "A3", "A4", "A5", "A6", "E1", "E2" }, Names(axes));
            Assert.Equal(AxisTypes.Rotation, axes[1].AxisType);
            Assert.Equal(AxisPositionUnits.Degree, axes[1].AxisPosition.Unit);
            Assert.Equal(-90.0, axes[1].AxisPosition.Value);
            Assert.False(axes[1].IsExternal);
            Assert.Equal("DC2", axes[1].MasterDrive.Name);
            Assert.Equal(AxisTypes.Linear, axes[6].AxisType);
            Assert.Equal(AxisPositionUnits.Millimeter, axes[6].AxisPosition.Unit);
            Assert.True(axes[6].IsExternal);
            Assert.Same(dc7, axes[6].MasterDrive);
            Assert.Equal("DC9", axes[7].MasterDrive.Name);

            Kinematics[] kinematics = Model.Kinematics;
            Assert.Equal(new[] { "EASYS", "ERSYS", "ROBOT" }, Names(kinematics));
            Assert.Equal(KinematicsTypes.Base, kinematics[0].KinematicsType);
            Assert.Equal("TURNTABLE", kinematics[0].Description);
            Assert.Equal(KinematicsTypes.RobRoot, kinematics[1].KinematicsType);
            Assert.Equal("E1", kinematics[1].Descendents[0].Name);
            Assert.Equal(KinematicsTypes.Robot, kinematics[2].KinematicsType);
            Assert.Equal(new[] { "A1", "A2", "A3", "A4", "A5", "A6" }, Array.ConvertAll(kinematics[2].Descendents, r => r.Name));

            Assert.Same(axes[7], Model[typeof(Axis), "E2"]);
            Assert.Null(Model[typeof(Drive), "E2"]);
        }

        [Fact]
        public void AReferenceByNameResolvesToTheModelsElementOfItsType()
        {
            Assert.Same(Model[typeof(Axis), "A1"], new KinematicsReference("A1", typeof(Axis)).Instance);
            Assert.Same(Model[typeof(Drive), "DC8"], new KinematicsReference("DC8", typeof(Drive)).Instance);
            Assert.Same(Model[typeof(Kinematics), "ERSYS"], new KinematicsReference("ERSYS", typeof(Kinematics)).Instance);
            Assert.Null(new KinematicsReference("A1", typeof(Drive)).Instance);
        }

        [Fact]
        public void TheModelIsValidAfterARefresh()
        {
            Model.Refresh();

            Assert.True(Model.IsValid);
            Assert.Equal(9, Model.Drives.Length);
        }
    }
}
