/*
 * Runs a daily blog-feed monitor as a sequential workflow. Each loop pass waits until CollectAt,
 * runs one BlogMonitorActivity per FeedQuery in FeedsToMonitor, waits until SendAt, then passes
 * the gathered results to the host's SendNotification. Handlers wired in InitializeComponent set
 * each delay from the stored times, push both times a day forward after use, and store each feed's
 * data in MonitoringResults by URL. An Unsubscribe event, handled beside the loop, sets
 * MonitoringCanceled. The loop and both if-branches test that flag, so after a cancel the loop
 * ends and any collection or send not yet started is skipped.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using BlogMonitor;
using BlogMonitor.Properties;
using System.Collections.Generic;
using System.ServiceModel.Syndication;

namespace BlogMonitorSequentialWorkflow {
	/// <summary>
	/// Names the local service and panel types, as assembly-qualified strings, for a workflow
	/// simulator host.
	/// </summary>
	[WorkflowSimulator.WorkflowSimulationUI(LocalServiceType = "BlogMonitor.BlogMonitor, BlogMonitorLocalService",
		UserInterfaceType = "BlogMonitorUI.BlogMonitorPanel, BlogMonitorUI")]
	public sealed class BlogMonitorSequential: SequentialWorkflowActivity {
		private EventHandlersActivity eventHandlersActivity1;
		private EventDrivenActivity CancelMonitoring;
		private HandleExternalEventActivity OnUnsubscribe;
		private WhileActivity WhileMonitoring;
		private DelayActivity DelayUntilCollectAt;
		private SequenceActivity MonitoringSequence;
		private DelayActivity DelayUntilSendAt;
		private BlogMonitorActivity BlogMonitor;
		/// <summary>
		/// Runs the BlogMonitor template once per FeedQuery, one after another, taking its data
		/// from FeedsToMonitor.
		/// </summary>
		private ReplicatorActivity replicateMonitors;
		private CallExternalMethodActivity SendNotification;
		private IfElseBranchActivity DoNotCollect;
		private IfElseBranchActivity CollectNotCancelled;
		private IfElseActivity CollectIfNotCancelled;
		private IfElseBranchActivity DoNotSend;
		private IfElseBranchActivity SendNotCancelled;
		private IfElseActivity SendIfNotCancelled;
		private EventHandlingScopeActivity eventHandlingScopeActivity1;

		List<FeedQuery> feedsToMonitor;
		/// <summary>
		/// Measured from midnight of monitoringStartDay rather than as a clock time, so it grows
		/// past 24 hours as cycles pass.
		/// </summary>
		TimeSpan collectAt;
		TimeSpan sendAt;
		Dictionary<string, FeedResult> monitoringResults;
		bool monitoringCanceled;
		// CollectAt and SendAt gain a whole day each cycle, counted from this day.
		DateTime monitoringStartDay = DateTime.Today;

		/// <summary>
		/// Child activities can be added only while CanModifyActivities is true. The zero timeouts
		/// set here are replaced at run time by ComputeCollectAtDelay and ComputeSendAtDelay.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		private void InitializeComponent() {
			this.CanModifyActivities = true;
			ActivityBind resultsBind = new ActivityBind();
			WorkflowParameterBinding resultsParameter = new WorkflowParameterBinding();
			CodeCondition sendCondition = new CodeCondition();
			ActivityBind feedsBind = new ActivityBind();
			CodeCondition collectCondition = new CodeCondition();
			CodeCondition whileCondition = new CodeCondition();
			this.SendNotification = new CallExternalMethodActivity();
			this.DoNotSend = new IfElseBranchActivity();
			this.SendNotCancelled = new IfElseBranchActivity();
			this.BlogMonitor = new BlogMonitorActivity();
			this.SendIfNotCancelled = new IfElseActivity();
			this.DelayUntilSendAt = new DelayActivity();
			this.replicateMonitors = new ReplicatorActivity();
			this.DoNotCollect = new IfElseBranchActivity();
			this.CollectNotCancelled = new IfElseBranchActivity();
			this.OnUnsubscribe = new HandleExternalEventActivity();
			this.CollectIfNotCancelled = new IfElseActivity();
			this.DelayUntilCollectAt = new DelayActivity();
			this.CancelMonitoring = new EventDrivenActivity();
			this.MonitoringSequence = new SequenceActivity();
			this.eventHandlersActivity1 = new EventHandlersActivity();
			this.WhileMonitoring = new WhileActivity();
			this.eventHandlingScopeActivity1 = new EventHandlingScopeActivity();

			// SendNotification
			this.SendNotification.InterfaceType = typeof(IBlogMonitor);
			this.SendNotification.MethodName = "SendNotification";
			this.SendNotification.Name = "SendNotification";
			resultsBind.Name = "BlogMonitorSequential";
			resultsBind.Path = "MonitoringResults";
			resultsParameter.ParameterName = "results";
			resultsParameter.SetBinding(WorkflowParameterBinding.ValueProperty, resultsBind);
			this.SendNotification.ParameterBindings.Add(resultsParameter);
			this.SendNotification.MethodInvoking += new EventHandler(this.UpdateSendAt);

			// DoNotSend
			this.DoNotSend.Name = "DoNotSend";

			// SendNotCancelled
			this.SendNotCancelled.Activities.Add(this.SendNotification);
			sendCondition.Condition += new EventHandler<ConditionalEventArgs>(this.ShouldContinueMonitoring);
			this.SendNotCancelled.Condition = sendCondition;
			this.SendNotCancelled.Name = "SendNotCancelled";

			// BlogMonitor
			this.BlogMonitor.FeedItems = null;
			this.BlogMonitor.FeedTitle = null;
			this.BlogMonitor.FeedUrl = null;
			this.BlogMonitor.Name = "BlogMonitor";
			this.BlogMonitor.SummaryKeyword = "workflow";

			// SendIfNotCancelled
			this.SendIfNotCancelled.Activities.Add(this.SendNotCancelled);
			this.SendIfNotCancelled.Activities.Add(this.DoNotSend);
			this.SendIfNotCancelled.Name = "SendIfNotCancelled";

			// DelayUntilSendAt
			this.DelayUntilSendAt.Name = "DelayUntilSendAt";
			this.DelayUntilSendAt.TimeoutDuration = TimeSpan.Parse("00:00:00");
			this.DelayUntilSendAt.InitializeTimeoutDuration += new EventHandler(this.ComputeSendAtDelay);

			// replicateMonitors
			feedsBind.Name = "BlogMonitorSequential";
			feedsBind.Path = "FeedsToMonitor";
			this.replicateMonitors.Activities.Add(this.BlogMonitor);
			this.replicateMonitors.ExecutionType = ExecutionType.Sequence;
			this.replicateMonitors.Name = "replicateMonitors";
			this.replicateMonitors.ChildInitialized += new EventHandler<ReplicatorChildEventArgs>(this.InitMonitorActivity);
			this.replicateMonitors.ChildCompleted += new EventHandler<ReplicatorChildEventArgs>(this.CompleteMonitorActivity);
			this.replicateMonitors.Completed += new EventHandler(this.UpdateCollectAt);
			this.replicateMonitors.SetBinding(ReplicatorActivity.InitialChildDataProperty, feedsBind);

			// DoNotCollect
			this.DoNotCollect.Name = "DoNotCollect";

			// CollectNotCancelled
			this.CollectNotCancelled.Activities.Add(this.replicateMonitors);
			this.CollectNotCancelled.Activities.Add(this.DelayUntilSendAt);
			this.CollectNotCancelled.Activities.Add(this.SendIfNotCancelled);
			collectCondition.Condition += new EventHandler<ConditionalEventArgs>(this.ShouldContinueMonitoring);
			this.CollectNotCancelled.Condition = collectCondition;
			this.CollectNotCancelled.Name = "CollectNotCancelled";

			// OnUnsubscribe
			this.OnUnsubscribe.EventName = "Unsubscribe";
			this.OnUnsubscribe.InterfaceType = typeof(IBlogMonitor);
			this.OnUnsubscribe.Name = "OnUnsubscribe";
			this.OnUnsubscribe.Invoked += new EventHandler<ExternalDataEventArgs>(this.SetMonitoringCanceled);

			// CollectIfNotCancelled
			this.CollectIfNotCancelled.Activities.Add(this.CollectNotCancelled);
			this.CollectIfNotCancelled.Activities.Add(this.DoNotCollect);
			this.CollectIfNotCancelled.Name = "CollectIfNotCancelled";

			// DelayUntilCollectAt
			this.DelayUntilCollectAt.Name = "DelayUntilCollectAt";
			this.DelayUntilCollectAt.TimeoutDuration = TimeSpan.Parse("00:00:00");
			this.DelayUntilCollectAt.InitializeTimeoutDuration += new EventHandler(this.ComputeCollectAtDelay);

			// CancelMonitoring
			this.CancelMonitoring.Activities.Add(this.OnUnsubscribe);
			this.CancelMonitoring.Name = "CancelMonitoring";

			// MonitoringSequence
			this.MonitoringSequence.Activities.Add(this.DelayUntilCollectAt);
			this.MonitoringSequence.Activities.Add(this.CollectIfNotCancelled);
			this.MonitoringSequence.Name = "MonitoringSequence";

			// eventHandlersActivity1
			this.eventHandlersActivity1.Activities.Add(this.CancelMonitoring);
			this.eventHandlersActivity1.Name = "eventHandlersActivity1";

			// WhileMonitoring
			this.WhileMonitoring.Activities.Add(this.MonitoringSequence);
			whileCondition.Condition += new EventHandler<ConditionalEventArgs>(this.ShouldContinueMonitoring);
			this.WhileMonitoring.Condition = whileCondition;
			this.WhileMonitoring.Name = "WhileMonitoring";

			// eventHandlingScopeActivity1
			this.eventHandlingScopeActivity1.Activities.Add(this.WhileMonitoring);
			this.eventHandlingScopeActivity1.Activities.Add(this.eventHandlersActivity1);
			this.eventHandlingScopeActivity1.Name = "eventHandlingScopeActivity1";

			// BlogMonitorSequential
			this.Activities.Add(this.eventHandlingScopeActivity1);
			this.Name = "BlogMonitorSequential";
			this.CanModifyActivities = false;
		}

		public List<FeedQuery> FeedsToMonitor {
			get { return feedsToMonitor; }
			set { feedsToMonitor = value; }
		}

		public TimeSpan CollectAt {
			get { return collectAt; }
			set { collectAt = value; }
		}

		public TimeSpan SendAt {
			get { return sendAt; }
			set { sendAt = value; }
		}

		public Dictionary<string, FeedResult> MonitoringResults {
			get { return monitoringResults; }
			set { monitoringResults = value; }
		}

		public bool MonitoringCanceled {
			get { return monitoringCanceled; }
			set { monitoringCanceled = value; }
		}

		public BlogMonitorSequential() {
			InitializeComponent();
			// Initialize monitoring results
			MonitoringResults = new Dictionary<string, FeedResult>();
		}

		/// <summary>
		/// Called each time the collect delay starts, so every loop pass waits for the CollectAt
		/// value that holds at that moment.
		/// </summary>
		private void ComputeCollectAtDelay(object sender, EventArgs e) {
			// Check how much time from now to scheduled collection
			TimeSpan delay = ComputeDelay(CollectAt);

			// Update Delay Activity timeout
			System.Workflow.Activities.DelayActivity delayActivity = sender as System.Workflow.Activities.DelayActivity;
			delayActivity.TimeoutDuration = delay;
        }

		private void ComputeSendAtDelay(object sender, EventArgs e) {
			// Check how much time from now to scheduled send time
			TimeSpan delay = ComputeDelay(SendAt);

			// Update Delay Activity timeout
			System.Workflow.Activities.DelayActivity delayActivity = sender as System.Workflow.Activities.DelayActivity;
			delayActivity.TimeoutDuration = delay;
		}

		/// <summary>
		/// A target already passed gives zero, never a negative span, so a missed time runs at
		/// once.
		/// </summary>
		private TimeSpan ComputeDelay(TimeSpan targetTimeOfDay) {
			TimeSpan timeoutDuration;
			TimeSpan now = DateTime.Now - monitoringStartDay;
			// Now counts the days since monitoring started, as the target does once it has moved
			// past 24 hours. For example, target 09:30 with now 08:00 gives 01:30, now 10:00 gives
			// zero, and the next day's target 1.09:30 at 10:00 gives 23:30.
			if (now.TotalSeconds > targetTimeOfDay.TotalSeconds) {
				// This shouldn't happen unless monitor was created
				// after targetTimeOfDay... in that case, delay 0 time.
				timeoutDuration = new TimeSpan(0);
			}
			else {
				timeoutDuration = targetTimeOfDay - now;
			}

			return timeoutDuration;
		}

		/// <summary>
		/// e.InstanceData is one FeedQuery from FeedsToMonitor. Its keyword replaces the "workflow"
		/// keyword set in the designer.
		/// </summary>
		private void InitMonitorActivity(object sender, ReplicatorChildEventArgs e) {
			BlogMonitorActivity monitor = e.Activity as BlogMonitorActivity;
			FeedQuery instanceData = e.InstanceData as FeedQuery;
			monitor.FeedUrl = instanceData.FeedUrl;
			monitor.SummaryKeyword = instanceData.SearchKeyword;
		}

		/// <summary>
		/// Results are keyed by feed URL and kept across cycles. A feed polled again replaces its
		/// earlier entry, so SendNotification receives the latest result for every feed.
		/// </summary>
		private void CompleteMonitorActivity(object sender, ReplicatorChildEventArgs e) {
			BlogMonitorActivity monitor = e.Activity as BlogMonitorActivity;

			// Copy RSS items to where they can be accessed by service
			if (MonitoringResults.ContainsKey(monitor.FeedUrl)) {
				// Overwrite existing results
				MonitoringResults[monitor.FeedUrl] =
					new FeedResult() {
						FeedTitle = monitor.FeedTitle,
						FeedItems = monitor.FeedItems,
						LastPollTime = DateTime.Now
					};
			}
			else {
				// Insert new results
				MonitoringResults.Add(monitor.FeedUrl,
					new FeedResult() {
						FeedTitle = monitor.FeedTitle,
						FeedItems = monitor.FeedItems,
						LastPollTime = DateTime.Now
					});
			}
		}

		/// <summary>
		/// Runs on MethodInvoking, just before the call. For example, 18:00 becomes 1.18:00, which
		/// the next pass's delay then targets.
		/// </summary>
		private void UpdateSendAt(object sender, EventArgs e) {
			// Monitoring notifications are sent at the specified time each day
			SendAt = SendAt.Add(TimeSpan.FromDays(1));
		}

		/// <summary>
		/// Hooked to the replicator's Completed event, so it runs once per cycle, not once per
		/// feed.
		/// </summary>
		private void UpdateCollectAt(object sender, EventArgs e) {
			// Monitoring is next scheduled to take place at the same time tomorrow
			CollectAt = CollectAt.Add(TimeSpan.FromDays(1));
		}

		private void SetMonitoringCanceled(object sender, ExternalDataEventArgs e) {
			MonitoringCanceled = true;
		}

		/// <summary>
		/// Shared by the loop condition and both if-branch conditions.
		/// </summary>
		private void ShouldContinueMonitoring(object sender, ConditionalEventArgs e) {
			e.Result = !MonitoringCanceled;
		}

    }
}
