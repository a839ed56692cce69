/*
 * Runs the CRM lead workflows with a custom tracking service alongside the SQL one, so tests can
 * read the user tracking records in the order they were sent. A lead is closed either by an
 * outcome event on CrmService, invoked by reflection, or by an expiry branch added to the running
 * instance with WorkflowChanges. The AllowUpdates start parameter decides whether such changes are
 * accepted, and ExpiryBranches reads the running definition to show what was applied.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Tracking;
using Crm;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class CrmTests
    {
        /// <summary>Keeps the user tracking records ("key=data") that the panel's SqlTrackingService stores unseen.</summary>
        private sealed class UserRecords : TrackingService
        {
            /// <summary>
            /// A single list is shared by every channel this service creates and is locked on each
            /// add and read, because tracking runs on workflow threads.
            /// </summary>
            private readonly List<string> seen = new List<string>();

            /// <summary>
            /// Returns a copy, so callers can compare it while records are still arriving.
            /// </summary>
            public string[] Seen { get { lock (seen) return seen.ToArray(); } }

            protected override TrackingProfile GetProfile(Guid workflowInstanceId) { return new TrackingProfile(); }
            protected override TrackingProfile GetProfile(Type workflowType, Version profileVersionId) { return new TrackingProfile(); }
            /// <summary>
            /// Any workflow type gets a new empty profile, and the return value true reports that
            /// one was found.
            /// </summary>
            protected override bool TryGetProfile(Type workflowType, out TrackingProfile profile) { profile = new TrackingProfile(); return true; }
            protected override bool TryReloadProfile(Type workflowType, Guid workflowInstanceId, out TrackingProfile profile) { profile = null; return false; }
            /// <summary>
            /// Every channel writes into the same list, so records from any instance end up
            /// together.
            /// </summary>
            protected override TrackingChannel GetTrackingChannel(TrackingParameters parameters) { return new Channel(seen); }

            private sealed class Channel : TrackingChannel
            {
                private readonly List<string> seen;
                public Channel(List<string> seen) { this.seen = seen; }
                protected override void InstanceCompletedOrTerminated() { }
                protected override void Send(TrackingRecord record)
                {
                    var user = record as UserTrackingRecord;
                    // Only user tracking records are kept, formatted as key=data, for example
                    // LeadAssigned with the salesperson's name as its data.
                    if (user != null) lock (seen) seen.Add(user.UserDataKey + "=" + user.UserData);
                }
            }
        }

        /// <summary>As btnSubmitLead_Click: the tracking store is added with the runtime, then the lead is run until it waits.</summary>
        private static UserRecords Submit(Simulation sim, string salesPerson, bool? allowUpdates)
        {
            var records = new UserRecords();
            // The services are added when the runtime is created, so they are in place before the
            // instance starts.
            sim.Ui(d => d.AfterCreateWorkflowRuntime += delegate
            {
                d.WorkflowRuntime.AddService(new SqlTrackingService(ConfigurationManager.ConnectionStrings["SqlTrackingStore"].ConnectionString));
                d.WorkflowRuntime.AddService(records);
            });
            var lead = new SalesLead { SalesPerson = salesPerson, CustomerName = "Pat Customer" };
            // UntilIdle returns once the lead is assigned and the instance is waiting for an
            // outcome.
            sim.UntilIdle(() => sim.Run(new Dictionary<string, object> { { "SalesLead", lead }, { "AllowUpdates", allowUpdates } }));
            return records;
        }

        /// <summary>As btnAddExpiration_Click with UpdateSequentialVersion / UpdateStateMachineVersion.</summary>
        private static void AddExpiration(Simulation sim, string delay)
        {
            WorkflowInstance instance = sim.Diagram.WorkflowInstance;
            // Changes are made to a transient copy of the running definition and take effect only
            // when applied.
            var changes = new WorkflowChanges(instance.GetWorkflowDefinition());
            // A sequential root keeps its branches in listenActivity1; a state machine keeps them
            // in InitialState.
            bool sequential = changes.TransientWorkflow is SequentialWorkflowActivity;
            var parent = (CompositeActivity)changes.TransientWorkflow.GetActivityByName(sequential ? "listenActivity1" : "InitialState");
            // Removing an existing branch first means a second call replaces the expiry instead of
            // adding a duplicate name.
            if (parent.GetActivityByName("expiryEventDriven") is EventDrivenActivity)
                parent.Activities.Remove(changes.TransientWorkflow.GetActivityByName("expiryEventDriven"));
            var branch = new EventDrivenActivity("expiryEventDriven");
            branch.Activities.Add(new DelayActivity("WaitForExpiry") { TimeoutDuration = TimeSpan.Parse(delay) });
            // TrackData produces the user record Closed-LeadExpired with System as its data.
            branch.Activities.Add(new TrackData { Name = "TrackExpired", UserDataKey = "Closed-LeadExpired", UserDataValue = "System" });
            // The state machine needs an explicit move to Complete to finish; in the sequential
            // workflow the listen simply ends when this branch wins.
            if (!sequential) branch.Activities.Add(new SetStateActivity("SetExpiryComplete") { TargetStateName = "Complete" });
            parent.Activities.Add(branch);
            Assert.False(changes.Validate().HasErrors);
            // The test below expects this call to throw InvalidOperationException when
            // AllowUpdates is false, leaving zero expiry branches.
            instance.ApplyWorkflowChanges(changes);
        }

        private static int ExpiryBranches(Simulation sim)
        {
            Activity root = sim.Diagram.WorkflowInstance.GetWorkflowDefinition();
            var parent = (CompositeActivity)root.GetActivityByName(root is SequentialWorkflowActivity ? "listenActivity1" : "InitialState");
            // Counts by name, so a count of 1 after two AddExpiration calls shows the branch was
            // replaced rather than added twice.
            return parent.Activities.Count(a => a.Name == "expiryEventDriven");
        }

        [Theory]
        [InlineData(typeof(CrmSequentialWorkflow), "Deal")]
        [InlineData(typeof(CrmSequentialWorkflow), "NoDeal")]
        [InlineData(typeof(CrmSequentialWorkflow), "NoResponse")]
        [InlineData(typeof(CrmStateMachineWorkflow), "Deal")]
        [InlineData(typeof(CrmStateMachineWorkflow), "NoDeal")]
        [InlineData(typeof(CrmStateMachineWorkflow), "NoResponse")]
        public void Lead_is_assigned_then_closed_by_the_outcome_the_user_picks(Type workflowType, string outcome)
        {
            using (var sim = new Simulation(workflowType))
            {
                UserRecords records = Submit(sim, "Rita Seller", true);
                Assert.Equal(new[] { "LeadAssigned=Rita Seller" }, records.Seen);

                // As btnDeal_Click / btnNoDeal_Click / btnNoResponse_Click.
                var crmService = (CrmService)sim.LocalService;
                // The method name is built from the outcome, for example "OnNoDeal", and is called
                // with the instance id as its only argument.
                typeof(CrmService).GetMethod("On" + outcome).Invoke(crmService, new object[] { sim.InstanceId });
                sim.WaitForCompletion();
                // The close record's key is "Closed-" plus the outcome, for example Closed-NoDeal,
                // with the salesperson as its data.
                Assert.Equal(new[] { "LeadAssigned=Rita Seller", "Closed-" + outcome + "=Rita Seller" }, records.Seen);
            }
        }

        [Theory]
        [InlineData(typeof(CrmSequentialWorkflow))]
        [InlineData(typeof(CrmStateMachineWorkflow))]
        public void AddExpiration_is_refused_without_AllowUpdates(Type workflowType)
        {
            using (var sim = new Simulation(workflowType))
            {
                Submit(sim, "Rita Seller", false);
                Assert.Throws<InvalidOperationException>(() => AddExpiration(sim, "00:00:01"));
                Assert.Equal(0, ExpiryBranches(sim));
            }
        }

        [Theory]
        [InlineData(typeof(CrmSequentialWorkflow))]
        [InlineData(typeof(CrmStateMachineWorkflow))]
        public void AddExpiration_again_replaces_the_branch_which_then_expires_the_lead(Type workflowType)
        {
            using (var sim = new Simulation(workflowType))
            {
                UserRecords records = Submit(sim, "Rita Seller", true);
                // The first delay (3 min even when scaled) would outlast the wait; only its replacement can close the lead.
                AddExpiration(sim, "01:00:00");
                AddExpiration(sim, "00:00:01");
                Assert.Equal(1, ExpiryBranches(sim));
                sim.WaitForCompletion();
                Assert.Equal(new[] { "LeadAssigned=Rita Seller", "Closed-LeadExpired=System" }, records.Seen);
            }
        }
    }
}
