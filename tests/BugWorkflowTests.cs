/*
 * Drives the bug-report workflows through their assignment chain as the panel's buttons would.
 * Submit starts the instance with a report and collects every BugReportAssigned report in order.
 * Next takes the next one and formats its role and user, and Click raises one service event for
 * the instance and waits until the instance is idle, so the following assignment is already queued
 * before the next Next. The last theory draws the workflow view to a bitmap to check the custom
 * activity designer's size and colour.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using BugWorkflow;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class BugWorkflowTests
    {
        /// <summary>The panel's fresh report and first Submit: marks it Active, names its user the submitter, starts the instance with it, then hears the assignments.</summary>
        private static BlockingCollection<BugReport> Submit(Simulation sim)
        {
            var assigned = new BlockingCollection<BugReport>();
            var report = new BugReport { Title = "Crash on save", AssignedToRole = "QA", AssignedToUser = "Quinn Checker" };
            // Status and Submitter are set as the panel does before the first submit, with the
            // initial assignee as the submitter.
            report.Status = "Active";
            report.Submitter = report.AssignedToUser;
            // Wrapping the start in UntilIdle returns only once the instance is waiting for its
            // first button.
            sim.UntilIdle(() => sim.Ui(d =>
            {
                d.RunWorkflow(new Dictionary<string, object> { { "BugReport", report } });
                ((BugWorkflowService)d.LocalServiceInstance).BugReportAssigned += (s, e) => assigned.Add(e.BugReport);
            }));
            return assigned;
        }

        /// <summary>The role and user of the next assignment; the panel shows that report from then on.</summary>
        private static string Next(BlockingCollection<BugReport> assigned, ref BugReport report)
        {
            // The assigned report replaces the caller's, so the following Click sends the report
            // the workflow last produced.
            Assert.True(assigned.TryTake(out report, Simulation.Timeout), "no BugReportAssigned");
            return report.AssignedToRole + ": " + report.AssignedToUser;
        }

        /// <summary>A button of the panel: raises the service's event for the instance, then waits until it is idle again.</summary>
        private static void Click(Simulation sim, Action<BugWorkflowService, BugReportEventArgs> raise, BugReport report)
        {
            // The args carry sim.InstanceId, which routes the event to this simulation's running
            // instance.
            sim.UntilIdle(() => raise((BugWorkflowService)sim.LocalService, new BugReportEventArgs(report, sim.InstanceId)));
        }

        [Fact]
        public void StateMachine_goes_manager_developer_QA_manager_and_closes()
        {
            using (var sim = new Simulation(typeof(BugWorkflowStateMachine)))
            {
                BugReport report = null;
                var assigned = Submit(sim);
                Assert.Equal("Development Manager: Morgan Ellery", Next(assigned, ref report));
                Click(sim, (s, e) => s.OnApprove(e), report);
                Assert.Equal("Developer: Dana Whitfield", Next(assigned, ref report));
                Click(sim, (s, e) => s.OnReturn(e), report);
                Assert.Equal("QA: Quinn Checker", Next(assigned, ref report));
                Click(sim, (s, e) => s.OnSubmit(e), report);
                Assert.Equal("Development Manager: Morgan Ellery", Next(assigned, ref report));
                // Status is set to Closed before OnClose, as the panel does.
                report.Status = "Closed";
                Click(sim, (s, e) => s.OnClose(e), report);
                sim.WaitForCompletion();
                // No assignment is raised after closing, so nothing is left in the collection.
                Assert.Empty(assigned);
                Dictionary<string, ActivityStatus> statuses = sim.Diagram.LatestActivityStatus;
                // The manager review starts twice: once after the submit and again after QA sends
                // the report back.
                Assert.Equal(2, statuses["InitDevManagerReview"].ActivityTrackingRecords.Count(r => r.ExecutionStatus == ActivityExecutionStatus.Executing));
                // close1 is the manager's close branch; close2, the QA close branch, is never
                // reached on this path.
                Assert.True(statuses.ContainsKey("close1") && !statuses.ContainsKey("close2"));
            }
        }

        [Fact]
        public void StateMachine_manager_returns_to_QA_who_closes()
        {
            using (var sim = new Simulation(typeof(BugWorkflowStateMachine)))
            {
                BugReport report = null;
                var assigned = Submit(sim);
                Assert.Equal("Development Manager: Morgan Ellery", Next(assigned, ref report));
                Click(sim, (s, e) => s.OnReturn(e), report);
                Assert.Equal("QA: Quinn Checker", Next(assigned, ref report));
                report.Status = "Closed";
                Click(sim, (s, e) => s.OnClose(e), report);
                sim.WaitForCompletion();
                // Here QA closes, so the close2 branch is the one tracked.
                Assert.True(sim.Diagram.LatestActivityStatus.ContainsKey("close2"));
            }
        }

        [Fact]
        public void Sequential_goes_round_the_review_loop_and_completes_on_QA_close()
        {
            using (var sim = new Simulation(typeof(BugWorkflowSequential)))
            {
                BugReport report = null;
                var assigned = Submit(sim);
                // The sequential workflow assigns different manager and developer users than the
                // state machine does.
                Assert.Equal("Development Manager: Sam Rivera", Next(assigned, ref report));
                Click(sim, (s, e) => s.OnApprove(e), report);
                Assert.Equal("Developer: Alex Morgan", Next(assigned, ref report));
                Click(sim, (s, e) => s.OnReturn(e), report);
                Assert.Equal("QA: Quinn Checker", Next(assigned, ref report));
                // QA sends it back: one decision ends the listen, and the loop's second round starts.
                Click(sim, (s, e) => s.OnSubmit(e), report);
                Assert.Equal("Development Manager: Sam Rivera", Next(assigned, ref report));
                Click(sim, (s, e) => s.OnReturn(e), report);
                Assert.Equal("QA: Quinn Checker", Next(assigned, ref report));
                report.Status = "Closed";
                Click(sim, (s, e) => s.OnClose(e), report);
                // The BugReport output parameter carries the status set before the final Click.
                Assert.Equal("Closed", ((BugReport)sim.WaitForCompletion().OutputParameters["BugReport"]).Status);
                Assert.Empty(assigned);
            }
        }

        [Theory]
        [InlineData(typeof(BugWorkflowStateMachine))]
        [InlineData(typeof(BugWorkflowSequential))]
        public void Bug_activities_are_laid_out_and_painted_by_their_designer(Type workflowType)
        {
            using (var sim = new Simulation(workflowType))
            {
                sim.Ui(d =>
                {
                    // BugActivityDesigner sizes the box 200 wide and fills an event step gold.
                    WorkflowView view = d.Controls.OfType<WorkflowView>().Single();
                    IDesignerHost host = d.GetDesignerHost();
                    // EnsureVisible scrolls approve1 into view, so its box is part of the drawn
                    // bitmap.
                    view.EnsureVisible(host.Container.Components["approve1"]);
                    var bitmap = new Bitmap(view.Width, view.Height);
                    view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                    Assert.Equal(200, ((ActivityDesigner)host.GetDesigner(host.Container.Components["approve1"])).Size.Width);
                    // Each index maps to a pixel as column i % width and row i / width; for
                    // example, with a width of 400, index 401 is pixel (1, 1).
                    Assert.Contains(Enumerable.Range(0, bitmap.Width * bitmap.Height),
                        i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb() == Color.Gold.ToArgb());
                });
            }
        }
    }
}
