/*
 * Checks the model that the library builds from the controller variables: its drives, axes and
 * kinematics and their links, lookup by type and name, reference resolution, rebuilding by Refresh
 * after the configuration changes, adding elements of one's own, case-insensitive typed
 * collections and ValidChanged. Test parallelization is turned off for the assembly because every
 * test class shares one model and one variable table, and several tests write controller variables
 * and must restore them before another test reads them. Tests that change the model end with
 * Refresh so later tests see it built from the original variables.
 */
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

        /// <summary>
        /// Reduces elements to their names so whole lists can be compared in order.
        /// </summary>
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
            // DC7 must have exactly one slave, DC8, itself a position slave with no slaves of its
            // own.
            Drive slave = Assert.Single(dc7.Slaves);
            Assert.Equal(LoopTypes.Master, dc7.LoopType);
            Assert.Equal("DC8", slave.Name);
            Assert.Equal(8, slave.Channel);
            Assert.Equal(LoopTypes.PosSlave, slave.LoopType);
            Assert.Empty(slave.Slaves);

            Axis[] axes = Model.Axes;
            Assert.Equal(new[] { "A1", "A2", "A3", "A4", "A5", "A6", "E1", "E2" }, Names(axes));
            // Index 1 is A2; its -90.0 is the value AxisDriveTests writes back after moving it.
            Assert.Equal(AxisTypes.Rotation, axes[1].AxisType);
            Assert.Equal(AxisPositionUnits.Degree, axes[1].AxisPosition.Unit);
            Assert.Equal(-90.0, axes[1].AxisPosition.Value);
            Assert.False(axes[1].IsExternal);
            Assert.Equal("DC2", axes[1].MasterDrive.Name);
            Assert.Equal(AxisTypes.Linear, axes[6].AxisType);
            Assert.Equal(AxisPositionUnits.Millimeter, axes[6].AxisPosition.Unit);
            Assert.True(axes[6].IsExternal);
            // E1 must hold the very DC7 instance found by name, not an equal copy.
            Assert.Same(dc7, axes[6].MasterDrive);
            // E2's master DC9 matches the 9 that RobotVariablesTests expects in DseChannels[7],
            // element 8 of $DSECHANNEL.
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
            // Lookup is by type as well as name: E2 is an axis, so asking for a drive named E2
            // gives null.
            Assert.Null(Model[typeof(Drive), "E2"]);
        }

        [Fact]
        public void AReferenceByNameResolvesToTheModelsElementOfItsType()
        {
            Assert.Same(Model[typeof(Axis), "A1"], new KinematicsReference("A1", typeof(Axis)).Instance);
            Assert.Same(Model[typeof(Drive), "DC8"], new KinematicsReference("DC8", typeof(Drive)).Instance);
            Assert.Same(Model[typeof(Kinematics), "ERSYS"], new KinematicsReference("ERSYS", typeof(Kinematics)).Instance);
            // A reference resolves only within its type, so A1 as a drive is null.
            Assert.Null(new KinematicsReference("A1", typeof(Drive)).Instance);
        }

        [Fact]
        public void TheModelIsValidAfterARefresh()
        {
            Model.Refresh();

            Assert.True(Model.IsValid);
            Assert.Equal(9, Model.Drives.Length);
        }

        [Fact]
        public void RefreshRebuildsTheModelAfterTheConfigurationChanged()
        {
            try
            {
                // One external axis, channel 0 for axis 8, and no kinematics in ET2 should drop
                // E2, its drive DC9 and EASYS. $DSECHANNEL[8] is stored as index 7 of the array
                // read as $DSECHANNEL[], since element 1 sits at index 0, and the $EX_KIN write
                // merges and changes only ET2.
                Controller.Write("$EX_AX_NUM", "1");
                Controller.Write("$DSECHANNEL[8]", "0");
                Controller.Write("$EX_KIN", "{ET2 #NONE}");
                Model.Refresh();

                Assert.Equal(new[] { "DC1", "DC2", "DC3", "DC4", "DC5", "DC6", "DC7", "DC8" }, Names(Model.Drives));
                Assert.Equal(new[] { "A1", "A2", "A3", "A4", "A5", "A6", "E1" }, Names(Model.Axes));
                Assert.Equal(new[] { "ERSYS", "ROBOT" }, Names(Model.Kinematics));
            }
            finally
            {
                // Writes the original configuration back and rebuilds, so later tests see nine
                // drives and eight axes again.
                Controller.Write("$EX_AX_NUM", "2");
                Controller.Write("$DSECHANNEL[8]", "9");
                Controller.Write("$EX_KIN", "{ET2 #EASYS}");
                Model.Refresh();
            }
        }

        [Fact]
        public void OwnElementsJoinTheModelAndInvalidOnesAreRefused()
        {
            try
            {
                Kinematics cell = new Kinematics("CELL");
                Model.AddElement(cell);
                // E6 joins after the eight configured axes, hence index 8 below.
                Model.AddElementRange(new Axis[] { new Axis("E6") });

                Assert.Same(cell, Model[typeof(Kinematics), "CELL"]);
                Assert.Equal("E6", Model.Axes[8].Name);
                Assert.Throws<ArgumentNullException>(() => Model.AddElementRange(null));
                // A name of blanks is refused, as is a second element named A1.
                Assert.Throws<ArgumentException>(() => Model.AddElement(new Axis(" ")));
                Assert.Throws<ArgumentException>(() => Model.AddElement(new Axis("A1")));
                Assert.Throws<ArgumentException>(() => Model.AddElementRange(new KinematicsBase[] { new Axis("E5"), new Drive("DC18", 18) }));
                Assert.Null(Model[typeof(Axis), "DC18"]);
            }
            finally
            {
                // The finally block relies on Refresh rebuilding the model from the controller
                // variables, which leaves out CELL and E6 again.
                Model.Refresh();
            }
        }

        [Fact]
        public void TypedCollectionsFindItemsByNameWhateverTheirCase()
        {
            Axis e1 = (Axis)Model[typeof(Axis), "E1"];
            Kinematics robot = (Kinematics)Model[typeof(Kinematics), "ROBOT"];
            KinematicsLink link = new KinematicsLink("TA1KR", robot, e1);

            Assert.Same(e1, new AxisCollection(Model.Axes)["e1"]);
            // The collection matches names whatever their case and gives null for a name it lacks.
            Assert.Null(new AxisCollection(Model.Axes)["E3"]);
            Assert.Same(link, new KinematicsAssociationCollection(new KinematicsAssociation[] { link })["ta1kr"]);
            // The model's indexer refuses the base type itself.
            Assert.Throws<ArgumentException>(() => Model[typeof(KinematicsBase), "A1"]);
        }

        /// <summary>
        /// Subclass that makes the protected SetValid callable from the test.
        /// </summary>
        class Element : KinematicsBase
        {
            public Element()
                : base("Element")
            {
            }

            public void Set(bool valid)
            {
                SetValid(valid);
            }
        }

        [Fact]
        public void ValidChangedFiresOnlyOnARealChange()
        {
            Element element = new Element();
            int changes = 0;
            element.ValidChanged += (sender, e) => changes++;

            element.Set(true);
            // The first Set(true) counts as a change and the second does not, so a new element
            // does not start valid.
            element.Set(true);
            Assert.Equal(1, changes);
            element.Set(false);
            Assert.Equal(2, changes);
        }
    }
}
