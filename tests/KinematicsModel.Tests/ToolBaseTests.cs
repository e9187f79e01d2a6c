/*
 * Checks that the shared tool/base model raises each change event once when a handler subscribes,
 * exposes its tool and base entries, and switches its current tool and base when the controller's
 * active-index variables are written. The finally block unsubscribes and writes index 1 back.
 */
using System;
using Xunit;

namespace BelneVel.KinematicsModel.Tests
{
    public class ToolBaseTests
    {
        /// <summary>
        /// The model is a shared singleton, so changes made here outlive this test.
        /// </summary>
        static readonly ToolBaseModel Model = ToolBaseModel.Instance;

        [Fact]
        public void ToolsAndBasesFollowTheControllerAfterTheirFirstReports()
        {
            int toolReports = 0, baseReports = 0;
            EventHandler toolHandler = (sender, e) => toolReports++;
            EventHandler baseHandler = (sender, e) => baseReports++;
            Assert.Equal(3, Model.Tools.Length);
            Assert.Equal(2, Model.Bases.Length);
            try
            {
                Model.ToolChanged += toolHandler;
                Model.BaseChanged += baseHandler;
                // Subscribing alone raises each event once, so both counts are already 1 before
                // any write.
                Assert.Equal(1, toolReports);
                Assert.Equal(1, baseReports);

                ToolBaseData torch = Model.Tools[1];
                Assert.Equal("WELD TORCH", torch.Name);
                // Tools[1] has Index 2, so writing "2" to $ACT_TOOL selects Tools[1].
                Assert.Equal(2, torch.Index);
                Assert.Equal(ToolBaseTypes.Tcp, torch.Type);
                Assert.True(torch.IsDefined);
                Assert.Equal(new Frame { X = 12.5, Z = 320.0, B = 30.0 }, torch.Data);
                Assert.False(Model.Tools[2].IsDefined);
                Assert.Same(Model.Tools[0], Model.CurrentTool);
                Assert.Equal("WORK TABLE", Model.CurrentBase.Name);
                Assert.Equal(ToolBaseTypes.Base, Model.CurrentBase.Type);
                Assert.Equal(1600.0, Model.CurrentBase.Data.X);
                Assert.False(Model.Bases[1].IsDefined);

                Controller.Write("$ACT_TOOL", "2");
                Controller.Write("$ACT_BASE", "2");
                Assert.Equal(2, toolReports);
                Assert.Equal(2, baseReports);
                Assert.Same(torch, Model.CurrentTool);
                Assert.Same(Model.Bases[1], Model.CurrentBase);

                // Index 0 selects no tool, which leaves CurrentTool null.
                Controller.Write("$ACT_TOOL", "0");
                Assert.Null(Model.CurrentTool);
            }
            finally
            {
                Model.ToolChanged -= toolHandler;
                Model.BaseChanged -= baseHandler;
                // Restores Tools[0] and the work table as current for later tests.
                Controller.Write("$ACT_TOOL", "1");
                Controller.Write("$ACT_BASE", "1");
            }
        }
    }
}
