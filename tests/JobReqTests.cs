/*
 * Drives both job-requisition workflow types through the simulator the way the submit panel does.
 * It starts an instance with the req's fields, then sends one review decision through the local
 * service at each idle. The req's status and assignee are recorded at every idle and, at the end,
 * from the completion outputs, and the pipe-joined trace is compared with the expected one. The
 * idle handler hooked inside the start call checks that one idle was seen for each review, because
 * the last review ends the workflow instead of idling it.
 */
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;
using System.Threading;
using JobReqLocalService;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class JobReqTests
    {
        /// <summary>The req's status and assignee, read from the idle instance's workflow.</summary>
        private static string Req(Simulation sim)
        {
            // The root activity of the running instance is read, and reflection lets one helper
            // read both workflow types.
            Activity w = sim.Diagram.WorkflowInstance.GetWorkflowDefinition();
            return w.GetType().GetProperty("CurrentStatus").GetValue(w) + " / " + w.GetType().GetProperty("AssignedTo").GetValue(w);
        }

        /// <summary>
        /// The panel's Submit, then one Approve/Deny click per idle (each sends its ReviewData for the
        /// instance); the req as seen at each idle and, last, in the completion's outputs.
        /// </summary>
        [Theory]
        [InlineData(typeof(SimpleWorkflows.JobReqSequential), "Approved Approved", "Awaiting Senior Manager Review / Senior Manager | Senior Manager Approved / HR | HR Approved / HR")]
        [InlineData(typeof(SimpleWorkflows.JobReqSequential), "Denied", "Awaiting Senior Manager Review / Senior Manager | Denied / Senior Manager")]
        [InlineData(typeof(SimpleWorkflows.JobReqSequential), "Approved Denied", "Awaiting Senior Manager Review / Senior Manager | Senior Manager Approved / HR | Denied / HR")]
        [InlineData(typeof(global::JobReqStateMachine.JobReqStateMachine), "Approved Approved", "Awaiting Senior Manager Review / Senior Manager | Senior Manager Approved / HR | HR Approved / HR")]
        [InlineData(typeof(global::JobReqStateMachine.JobReqStateMachine), "Denied", "Awaiting Senior Manager Review / Senior Manager | Denied / Senior Manager")]
        [InlineData(typeof(global::JobReqStateMachine.JobReqStateMachine), "Approved Denied", "Awaiting Senior Manager Review / Senior Manager | Senior Manager Approved / HR | Denied / HR")]
        public void Req_goes_to_senior_manager_then_HR_until_approved_or_denied(Type workflowType, string reviews, string expected)
        {
            // Disposal stops the runtime and closes the diagram's form, so each case starts from a
            // fresh runtime.
            using (var sim = new Simulation(workflowType))
            {
                // As Submit: the panel hooks WorkflowIdled (which shows Approve/Deny) only after RunWorkflow.
                int shown = 0;
                // UntilIdle returns only after the simulation's own idle count rises past its
                // value from before the start, so the first Req call sees the req waiting for its
                // first review.
                sim.UntilIdle(() => sim.Ui(d =>
                {
                    d.RunWorkflow(new Dictionary<string, object> { { "JobCode", "QA-7" }, { "JobDescription", "Test engineer" },
                        { "PayGrade", "G5" }, { "RequestedBy", "Robin" }, { "CurrentStatus", "Awaiting Senior Manager Review" } });
                    // The increment is atomic in case idles are raised off the test thread while
                    // the final assert reads the count.
                    d.WorkflowRuntime.WorkflowIdled += (s, e) => Interlocked.Increment(ref shown);
                }));
                var seen = new List<string> { Req(sim) };
                // Reviews are space-separated, so "Denied" gives one step and "Approved Denied"
                // gives two.
                string[] steps = reviews.Split(' ');
                for (int i = 0; i < steps.Length; i++)
                {
                    // The decision travels with this instance's id so the local service can
                    // deliver it to the running req.
                    var review = new ReviewData(steps[i], sim.InstanceId);
                    Action click = () => ((SubmitJobReqReviewService)sim.LocalService).OnSubmitJobReqReview(review);
                    // The last review should complete the workflow, so there is no idle to wait
                    // for. Completion is awaited below, and every earlier review waits for the
                    // next idle and records the req.
                    if (i == steps.Length - 1) click();
                    else { sim.UntilIdle(click); seen.Add(Req(sim)); }
                }
                // The finished instance is gone, so the last trace entry comes from the outputs.
                // For "Denied", the trace is the first idle's entry followed by "Denied / Senior
                // Manager".
                Dictionary<string, object> outputs = sim.WaitForCompletion().OutputParameters;
                seen.Add(outputs["CurrentStatus"] + " / " + outputs["AssignedTo"]);
                Assert.Equal(expected, string.Join(" | ", seen));
                Assert.Equal(steps.Length, shown);
                // The job code given at start must come back unchanged in the outputs.
                Assert.Equal("QA-7", outputs["JobCode"]);
            }
        }
    }
}
