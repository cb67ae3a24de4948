/*
 * Drives workflows through WorkflowManager with no user by replacing two static hooks: the message
 * box, whose texts are recorded, and the dialog-opened callback, which runs a test's button
 * presses. A logging workflow with one task and one command records the order in which the runner
 * calls the action, the command's execute and finish steps, and accept. It does this both when the
 * dialog is shown and when the task only runs its post command. The other tests build the map
 * option panels or the real map options workflow, check that empty values are refused, and save
 * and restore the static settings they touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Map;
using Brimeto.SCS900.Resources;
using Brimeto.SCS900.UI;
using Xunit;

namespace SCS900Map.Tests
{
    public class WorkflowTests
    {
        #region A workflow that logs what the runner calls
        /// <summary>
        /// The task's validation passes only when Valid is set, and its action appends to the
        /// shared log.
        /// </summary>
        private class LoggingTask : WorkflowPanelTask
        {
            public bool Valid;
            private readonly List<string> m_log;

            public LoggingTask(IWorkflowArgs args, List<string> log, bool postCommandOnly) : base(args)
            {
                m_log = log;
                PostCommandOnly = postCommandOnly;
                // In post-command-only mode the task owns the command; otherwise the workflow
                // supplies it as the final command, so exactly one command logs execute and finish
                // in either mode.
                if (postCommandOnly)
                    SetPostCommand(new LoggingCommand(this, log));
            }

            protected override bool OnCreatePanel(IGCExpandablePanel panel, IGCUIFactory UIFactory)
            {
                panel.AddControl(UIFactory.CreateStaticTextControl());
                return true;
            }

            protected override bool OnValidateData(out NLSmartString errorMsg)
            {
                // A null message goes with success; the fixed text "bad" is what Run records when
                // OK is refused.
                errorMsg = Valid ? null : NLSmartString.FromFixedText("bad");
                return Valid;
            }

            protected override bool OnAction()
            {
                m_log.Add("action");
                return true;
            }
        }

        /// <summary>
        /// The command's execute and finish steps append to the same log, and execute first updates
        /// the wait message box.
        /// </summary>
        private class LoggingCommand : SynchronousCommand
        {
            private readonly List<string> m_log;

            public LoggingCommand(WorkflowPanelTask task, List<string> log) : base(task)
            {
                m_log = log;
            }

            protected override bool OnExecute()
            {
                UpdateWaitMessageBox(NLSmartString.FromFixedText("working"));
                m_log.Add("execute");
                return true;
            }

            protected override bool OnFinish()
            {
                m_log.Add("finish");
                return true;
            }
        }

        private class LoggingWorkflow : PanelBasedWorkflow
        {
            public readonly List<string> Log = new List<string>();
            public readonly LoggingTask Task;
            private readonly bool m_bFinalCommand;

            public LoggingWorkflow(bool postCommandOnly) : base(new WorkflowArgsTable())
            {
                // Args comes from the base constructor, so the task shares the workflow's args
                // table.
                Task = new LoggingTask(Args, Log, postCommandOnly);
                m_bFinalCommand = !postCommandOnly;
                AddInitialTask(Task);
            }

            protected override WorkflowCommand OnCreateFinalCommand(WorkflowPanelTask task)
            {
                // Returns null in post-command-only mode so the task's own command does not run
                // twice.
                return m_bFinalCommand ? new LoggingCommand(task, Log) : null;
            }

            protected override bool OnWorkflowAccept()
            {
                Log.Add("accept");
                return true;
            }
        }

        /// <summary>Runs the workflow; press acts on its dialog, which is cancelled if press throws.</summary>
        private static bool Run(IWorkflow workflow, Action<WorkflowDialog> press, List<string> messages)
        {
            Exception error = null;
            // The current message box function is kept so that finally can put it back.
            Func<string, MessageBoxButtons, MessageBoxIcon, DialogResult> show = WorkflowMessageBox.Show;
            // The replacement records each text and answers OK, so no real box blocks the test.
            WorkflowMessageBox.Show = delegate (string text, MessageBoxButtons b, MessageBoxIcon i)
            {
                messages.Add(text);
                return DialogResult.OK;
            };
            // Opened fires when the runner shows the dialog; the caught exception is held so it
            // can be rethrown once RunWorkflow has returned.
            WorkflowDialog.Opened = delegate (WorkflowDialog dialog)
            {
                try
                {
                    press(dialog);
                }
                catch (Exception e)
                {
                    error = e;
                    dialog.PressCancel();
                }
            };
            try
            {
                bool accepted = WorkflowManager.Instance.RunWorkflow(workflow, null);
                // Rethrowing here makes a failed assertion inside press fail the test.
                if (error != null)
                    throw error;
                return accepted;
            }
            finally
            {
                // Both hooks are static and would reach later tests if they were left set.
                WorkflowDialog.Opened = null;
                WorkflowMessageBox.Show = show;
            }
        }
        #endregion

        [Fact]
        public void RunnerKeepsDialogOpenWhileValidationFailsThenRunsFinalCommand()
        {
            LoggingWorkflow workflow = new LoggingWorkflow(false);
            List<string> messages = new List<string>();
            bool openAfterFailure = false;
            bool accepted = Run(workflow, delegate (WorkflowDialog dialog)
            {
                // The first OK fails validation: the dialog stays unaccepted and nothing is
                // logged, because the action runs only after validation passes.
                dialog.PressOk();
                openAfterFailure = !dialog.Accepted && workflow.Log.Count == 0;
                workflow.Task.Valid = true;
                // The second OK passes, so the runner closes the dialog and runs the action, the
                // final command and accept, in that order.
                dialog.PressOk();
            }, messages);

            Assert.True(openAfterFailure);
            // Only the refused OK showed a message.
            Assert.Equal(new[] { "bad" }, messages);
            Assert.True(accepted);
            Assert.Equal(new[] { "action", "execute", "finish", "accept" }, workflow.Log);
        }

        [Fact]
        public void PostCommandOnlyTaskRunsItsCommandWithoutDialog()
        {
            LoggingWorkflow workflow = new LoggingWorkflow(true);
            workflow.Task.Valid = true;
            bool opened = false;
            bool accepted = Run(workflow, delegate (WorkflowDialog dialog)
            {
                opened = true;
                dialog.PressCancel();
            }, new List<string>());

            // The press would have cancelled, so accepted being true while opened stays false
            // shows that the runner skipped the dialog and still ran the task's command.
            Assert.False(opened);
            Assert.True(accepted);
            Assert.Equal(new[] { "action", "execute", "finish", "accept" }, workflow.Log);
        }

        /// <summary>The display tab's grid size and the map tab's contour interval, each ticked with its value emptied.</summary>
        [Fact]
        public void OptionsRefuseEmptyGridSizeAndContourInterval()
        {
            bool showGrid = MapOptionArgs.ShowGrid.BoolValue;
            double gridSize = MeasurementSettingBaseArgs.GridSize.DoubleValue;
            bool showContours = MapOptionArgs.ShowDesignContours.BoolValue;
            try
            {
                // Both option tasks go through the same steps on the third control of their panel.
                foreach (WorkflowPanelTask task in new WorkflowPanelTask[] { new MapDisplayOptionsTask(new WorkflowArgsTable()), new MapOptionsTask(new WorkflowArgsTable()) })
                {
                    GCExpandablePanel panel = new GCExpandablePanel();
                    task.BuildPanel(panel, new GCUIFactory());
                    IGCCheckBoxGroupControl group = (IGCCheckBoxGroupControl)panel.Controls[2];
                    // Ticking the first box of the group and emptying its single value field sets
                    // up the refused case.
                    group.SetChecked(0, true);
                    ((Control)group).Controls.OfType<IGCEditableTextControl>().Single().ValueText = NLSmartString.Empty;

                    NLSmartString errorMsg;
                    Assert.False(task.Validate(out errorMsg));
                    // The error text must be the empty-value resource string.
                    Assert.Equal(SCS900Strings.Err_ValueCannotBeEmpty.ToString(), errorMsg.ToString());
                }
            }
            finally
            {
                MapOptionArgs.ShowGrid.BoolValue = showGrid;
                MeasurementSettingBaseArgs.GridSize.DoubleValue = gridSize;
                MapOptionArgs.ShowDesignContours.BoolValue = showContours;
            }
        }

        [Fact]
        public void OptionsCancelAfterRefusedOkGivesBackTheSettings()
        {
            bool showPointName = MapOptionArgs.ShowPointName.BoolValue;
            bool showGrid = MapOptionArgs.ShowGrid.BoolValue;
            double gridSize = MeasurementSettingBaseArgs.GridSize.DoubleValue;
            try
            {
                List<string> messages = new List<string>();
                // Runs the real map options workflow, created by its type, with the controls
                // looked up through MainWindowTests.FindCheckBox by their resource text.
                bool accepted = Run(WorkflowManager.Instance.CreateWorkflow(WORKFLOW_TYPE.MAP_OPTIONS), delegate (WorkflowDialog dialog)
                {
                    // Point names are flipped, the coverage grid is ticked and its value emptied,
                    // so OK is refused and the flip must not survive the cancel.
                    MainWindowTests.FindCheckBox(dialog, SCS900Strings.Item_PointNames.ToString()).Checked = !showPointName;
                    CheckBox grid = MainWindowTests.FindCheckBox(dialog, SCS900Strings.Item_CoverageGrid.ToString());
                    grid.Checked = true;
                    grid.Parent.Controls.OfType<IGCEditableTextControl>().Single().ValueText = NLSmartString.Empty;
                    dialog.PressOk();
                    dialog.PressCancel();
                }, messages);

                Assert.False(accepted);
                // Exactly one message appears, from the refused OK.
                Assert.Equal(new[] { SCS900Strings.Err_ValueCannotBeEmpty.ToString() }, messages);
                // The point-name and grid settings read back as they were before the run.
                Assert.Equal(showPointName, MapOptionArgs.ShowPointName.BoolValue);
                Assert.Equal(showGrid, MapOptionArgs.ShowGrid.BoolValue);
                Assert.Equal(gridSize, MeasurementSettingBaseArgs.GridSize.DoubleValue);
            }
            finally
            {
                MapOptionArgs.ShowPointName.BoolValue = showPointName;
                MapOptionArgs.ShowGrid.BoolValue = showGrid;
                MeasurementSettingBaseArgs.GridSize.DoubleValue = gridSize;
            }
        }

        [Fact]
        public void RotationTaskStoresChosenCustomBearing()
        {
            int rotationType = MapOptionArgs.MapRotationType.IntValue;
            try
            {
                // Starting from no rotation, the bearing group must begin disabled.
                MapOptionArgs.MapRotationType.IntValue = (int)MapRotationTypes.None;
                MapRotationOptionTask task = new MapRotationOptionTask(new WorkflowArgsTable());
                GCExpandablePanel panel = new GCExpandablePanel();
                task.BuildPanel(panel, new GCUIFactory());
                Control rotationGroup = panel.Controls[0];
                Control bearingGroup = rotationGroup.Controls.OfType<GCRadioButtonGroupControl>().Single();
                Assert.False(bearingGroup.Enabled);

                // Choosing the third rotation option enables the bearing group.
                rotationGroup.Controls.OfType<RadioButton>().ElementAt(2).Checked = true;
                Assert.True(bearingGroup.Enabled);
                ((IGCRadioButtonGroupControl)bearingGroup).SelectedItem = MapOptionArgs.m_rotationTypes[(int)MapRotationTypes.UseStationAsNorthBearing];

                NLSmartString errorMsg;
                // Validate succeeds and stores the chosen rotation type into the shared setting.
                Assert.True(task.Validate(out errorMsg));
                Assert.Equal((int)MapRotationTypes.UseStationAsNorthBearing, MapOptionArgs.MapRotationType.IntValue);
            }
            finally
            {
                // The rotation type is a static setting, so it is put back for later tests.
                MapOptionArgs.MapRotationType.IntValue = rotationType;
            }
        }
    }
}
