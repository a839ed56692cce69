using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using SimpleWorkflows;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class SimulatorTests
    {
        private static Bitmap Paint(WorkflowDiagram diagram)
        {
            Control view = diagram.Controls.OfType<WorkflowView>().Single();
            var bitmap = new Bitmap(Math.Max(view.Width, 1), Math.Max(view.Height, 1));
            view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            return bitmap;
        }

        private static bool Same(Bitmap a, Bitmap b)
        {
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
            return true;
        }

        [Fact]
        public void StateMachineSample_is_displayed_run_tracked_and_run_again()
        {
            using (var sim = new Simulation(typeof(StateMachineSample)))
            {
                // Displayed: every activity is a component named by its qualified name.
                string[] names = sim.Ui(d => d.GetDesignerHost().Container.Components.Cast<IComponent>().Select(c => c.Site.Name).ToArray());
                Assert.Equal(new[] { "StateMachineSample", "FirstDelayState", "WaitForDelay1", "delayActivity1", "setStateTo",
                    "SecondDelayState", "WaitForDelay2", "delayActivity2", "setStateToDone", "DoneState" }, names);

                var selected = new List<string>();
                sim.Ui(d =>
                {
                    d.ActivitySelected += (s, e) => { if (e.Component != null) selected.Add(e.Component.Site.Name); };
                    d.ActivityRefreshDelay = 20;
                });
                Bitmap before = sim.Ui(d => Paint(d));
                var watch = Stopwatch.StartNew();
                sim.Run();
                sim.WaitForCompletion();

                // Every activity was tracked; the states ran in order and each pause was taken.
                Dictionary<string, ActivityStatus> statuses = sim.Diagram.LatestActivityStatus;
                Assert.Equal(names.OrderBy(n => n), statuses.Keys.OrderBy(n => n));
                Assert.All(statuses.Values, s => Assert.Equal(ActivityExecutionStatus.Closed, s.ActivityTrackingRecords.Last().ExecutionStatus));
                DateTime[] entered = new[] { "FirstDelayState", "SecondDelayState", "DoneState" }
                    .Select(n => statuses[n].ActivityTrackingRecords.First().EventDateTime).ToArray();
                Assert.True(entered[0] < entered[1] && entered[1] < entered[2]);
                int records = statuses.Values.Sum(s => s.ActivityTrackingRecords.Count);
                Assert.True(watch.ElapsedMilliseconds >= records * 20);
                // The root is selected on display, so its start is not a change of selection.
                Assert.Equal(names.Skip(1).OrderBy(n => n), selected.Distinct().OrderBy(n => n));

                // The completed badges are painted, and the AEC counter adds its text.
                Bitmap done = sim.Ui(d => Paint(d));
                Assert.False(Same(before, done));
                sim.Ui(d => d.ShowAECCounter = true);
                Assert.False(Same(done, sim.Ui(d => Paint(d))));

                // A second run starts from clear statuses.
                sim.Run();
                sim.WaitForCompletion();
                Assert.Equal(1, statuses["delayActivity1"].ActivityTrackingRecords.Count(r => r.ExecutionStatus == ActivityExecutionStatus.Executing));

                // A run started while the last one waits on its delay stops the last one: only the new one completes.
                sim.UntilIdle(() => sim.Run());
                sim.Run();
                Assert.Equal(sim.InstanceId, sim.WaitForCompletion().WorkflowInstance.InstanceId);

                // With no diagram displayed the run is still tracked and completes.
                sim.Ui(d => d.ResetDisplay());
                sim.Run();
                sim.WaitForCompletion();
                Assert.Equal(ActivityExecutionStatus.Closed, statuses["DoneState"].ActivityTrackingRecords.Last().ExecutionStatus);
            }
        }
    }
}
