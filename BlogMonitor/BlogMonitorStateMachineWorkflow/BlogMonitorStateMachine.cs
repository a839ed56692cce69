/*
 * Runs a state machine workflow that polls a list of blog feeds once a day at CollectAt and sends
 * the results once a day at SendAt, until an Unsubscribe event ends it. It starts in PollingState,
 * which waits for CollectAt, runs one BlogMonitorActivity per FeedQuery in turn, stores each
 * result in MonitoringResults, and then moves to NotificationState. NotificationState waits for
 * SendAt, passes MonitoringResults to the external SendNotification method and returns to
 * PollingState. Both states sit inside MonitoringState, so its Unsubscribe handler can move the
 * workflow to FinalState from either one.
 */
#pragma warning disable 1591

namespace BlogMonitorStateMachineWorkflow
{
    using WorkflowSimulator;
    
    
    [WorkflowSimulationUIAttribute(LocalServiceType="BlogMonitor.BlogMonitor, BlogMonitorLocalService", UserInterfaceType="BlogMonitorUI.BlogMonitorPanel, BlogMonitorUI")]
    public sealed class BlogMonitorStateMachine : System.Workflow.Activities.StateMachineWorkflowActivity
    {
        #region Designer generated code
        
        /// <summary>
        /// Builds the activity tree and sets CanModifyActivities to true while adding children,
        /// then back to false at the end so the tree is fixed once built.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.WorkflowParameterBinding workflowparameterbinding1 = new System.Workflow.ComponentModel.WorkflowParameterBinding();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            this.BlogMonitor = new global::BlogMonitor.BlogMonitorActivity();
            this.setStatePoll = new System.Workflow.Activities.SetStateActivity();
            this.SendNotification = new System.Workflow.Activities.CallExternalMethodActivity();
            this.DelayUntilSendAt = new System.Workflow.Activities.DelayActivity();
            this.setStateNotify = new System.Workflow.Activities.SetStateActivity();
            this.replicateMonitors = new System.Workflow.Activities.ReplicatorActivity();
            this.DelayUntilCollectAt = new System.Workflow.Activities.DelayActivity();
            this.setStateFinal = new System.Workflow.Activities.SetStateActivity();
            this.OnUnsubscribe = new System.Workflow.Activities.HandleExternalEventActivity();
            this.WaitForSendAt = new System.Workflow.Activities.EventDrivenActivity();
            this.WaitForCollectAt = new System.Workflow.Activities.EventDrivenActivity();
            this.CancelMonitoring = new System.Workflow.Activities.EventDrivenActivity();
            this.NotificationState = new System.Workflow.Activities.StateActivity();
            this.PollingState = new System.Workflow.Activities.StateActivity();
            this.FinalState = new System.Workflow.Activities.StateActivity();
            this.MonitoringState = new System.Workflow.Activities.StateActivity();
            #region BlogMonitor
            this.BlogMonitor.FeedItems = ((System.Collections.Generic.List<System.ServiceModel.Syndication.SyndicationItem>)(null));
            this.BlogMonitor.FeedTitle = ((string)(null));
            this.BlogMonitor.FeedUrl = ((string)(null));
            this.BlogMonitor.Name = "BlogMonitor";
            this.BlogMonitor.SummaryKeyword = "workflow";
            #endregion
            #region setStatePoll
            this.setStatePoll.Name = "setStatePoll";
            this.setStatePoll.TargetStateName = "PollingState";
            #endregion
            #region SendNotification
            this.SendNotification.InterfaceType = typeof(global::BlogMonitor.IBlogMonitor);
            this.SendNotification.MethodName = "SendNotification";
            this.SendNotification.Name = "SendNotification";
            activitybind1.Name = "BlogMonitorStateMachine";
            activitybind1.Path = "MonitoringResults";
            workflowparameterbinding1.ParameterName = "results";
            workflowparameterbinding1.SetBinding(System.Workflow.ComponentModel.WorkflowParameterBinding.ValueProperty, activitybind1);
            this.SendNotification.ParameterBindings.Add(workflowparameterbinding1);
            this.SendNotification.MethodInvoking += new System.EventHandler(this.UpdateSendAt);
            #endregion
            #region DelayUntilSendAt
            this.DelayUntilSendAt.Name = "DelayUntilSendAt";
            this.DelayUntilSendAt.TimeoutDuration = System.TimeSpan.Parse("00:00:00");
            this.DelayUntilSendAt.InitializeTimeoutDuration += new System.EventHandler(this.ComputeSendAtDelay);
            #endregion
            #region setStateNotify
            this.setStateNotify.Name = "setStateNotify";
            this.setStateNotify.TargetStateName = "NotificationState";
            #endregion
            #region replicateMonitors
            this.replicateMonitors.Activities.Add(this.BlogMonitor);
            this.replicateMonitors.ExecutionType = System.Workflow.Activities.ExecutionType.Sequence;
            this.replicateMonitors.Name = "replicateMonitors";
            this.replicateMonitors.ChildInitialized += new System.EventHandler<System.Workflow.Activities.ReplicatorChildEventArgs>(this.InitMonitorActivity);
            this.replicateMonitors.ChildCompleted += new System.EventHandler<System.Workflow.Activities.ReplicatorChildEventArgs>(this.CompleteMonitorActivity);
            this.replicateMonitors.Completed += new System.EventHandler(this.UpdateCollectAt);
            activitybind2.Name = "BlogMonitorStateMachine";
            activitybind2.Path = "FeedsToMonitor";
            this.replicateMonitors.SetBinding(System.Workflow.Activities.ReplicatorActivity.InitialChildDataProperty, activitybind2);
            #endregion
            #region DelayUntilCollectAt
            this.DelayUntilCollectAt.Name = "DelayUntilCollectAt";
            this.DelayUntilCollectAt.TimeoutDuration = System.TimeSpan.Parse("00:00:00");
            this.DelayUntilCollectAt.InitializeTimeoutDuration += new System.EventHandler(this.ComputeCollectAtDelay);
            #endregion
            #region setStateFinal
            this.setStateFinal.Name = "setStateFinal";
            this.setStateFinal.TargetStateName = "FinalState";
            #endregion
            #region OnUnsubscribe
            this.OnUnsubscribe.EventName = "Unsubscribe";
            this.OnUnsubscribe.InterfaceType = typeof(global::BlogMonitor.IBlogMonitor);
            this.OnUnsubscribe.Name = "OnUnsubscribe";
            #endregion
            #region WaitForSendAt
            this.WaitForSendAt.Activities.Add(this.DelayUntilSendAt);
            this.WaitForSendAt.Activities.Add(this.SendNotification);
            this.WaitForSendAt.Activities.Add(this.setStatePoll);
            this.WaitForSendAt.Name = "WaitForSendAt";
            #endregion
            #region WaitForCollectAt
            this.WaitForCollectAt.Activities.Add(this.DelayUntilCollectAt);
            this.WaitForCollectAt.Activities.Add(this.replicateMonitors);
            this.WaitForCollectAt.Activities.Add(this.setStateNotify);
            this.WaitForCollectAt.Name = "WaitForCollectAt";
            #endregion
            #region CancelMonitoring
            this.CancelMonitoring.Activities.Add(this.OnUnsubscribe);
            this.CancelMonitoring.Activities.Add(this.setStateFinal);
            this.CancelMonitoring.Name = "CancelMonitoring";
            #endregion
            #region NotificationState
            this.NotificationState.Activities.Add(this.WaitForSendAt);
            this.NotificationState.Name = "NotificationState";
            #endregion
            #region PollingState
            this.PollingState.Activities.Add(this.WaitForCollectAt);
            this.PollingState.Name = "PollingState";
            #endregion
            #region FinalState
            this.FinalState.Name = "FinalState";
            #endregion
            #region MonitoringState
            this.MonitoringState.Activities.Add(this.PollingState);
            this.MonitoringState.Activities.Add(this.NotificationState);
            this.MonitoringState.Activities.Add(this.CancelMonitoring);
            this.MonitoringState.Name = "MonitoringState";
            #endregion
            #region BlogMonitorStateMachine
            this.Activities.Add(this.MonitoringState);
            this.Activities.Add(this.FinalState);
            this.CompletedStateName = "FinalState";
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "PollingState";
            this.Name = "BlogMonitorStateMachine";
            this.CanModifyActivities = false;
            #endregion
        }
        
        #endregion
        
        private BlogMonitor.BlogMonitorActivity BlogMonitor;
        
        private System.Workflow.Activities.ReplicatorActivity replicateMonitors;
        
        private System.Workflow.Activities.StateActivity PollingState;
        
        private System.Workflow.Activities.StateActivity NotificationState;
        
        private System.Workflow.Activities.StateActivity MonitoringState;
        
        private System.Workflow.Activities.StateActivity FinalState;
        
        private System.Workflow.Activities.EventDrivenActivity WaitForCollectAt;
        
        private System.Workflow.Activities.DelayActivity DelayUntilCollectAt;
        
        private System.Workflow.Activities.SetStateActivity setStatePoll;
        
        private System.Workflow.Activities.EventDrivenActivity CancelMonitoring;
        
        private System.Workflow.Activities.SetStateActivity setStateFinal;
        
        private System.Workflow.Activities.HandleExternalEventActivity OnUnsubscribe;
        
        private System.Workflow.Activities.SetStateActivity setStateNotify;
        
        private System.Workflow.Activities.EventDrivenActivity WaitForSendAt;
        
        private System.Workflow.Activities.CallExternalMethodActivity SendNotification;
        
        private System.Workflow.Activities.DelayActivity DelayUntilSendAt;
        
        /// <summary>
        /// Bound as the replicator's InitialChildData, so each FeedQuery in this list produces one
        /// monitor child.
        /// </summary>
        private System.Collections.Generic.List<global::BlogMonitor.FeedQuery> _feedsToMonitor;
        
        /// <summary>
        /// A time-of-day offset from _monitoringStartDay, which UpdateCollectAt grows by a day
        /// after each poll.
        /// </summary>
        private System.TimeSpan _collectAt;
        
        private System.TimeSpan _sendAt;
        
        // CollectAt and SendAt gain a whole day each cycle, counted from this day.
        private System.DateTime _monitoringStartDay = System.DateTime.Today;
        
        /// <summary>
        /// Holds the latest result for each feed, keyed by feed URL, and is bound to the "results"
        /// parameter of SendNotification.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, global::BlogMonitor.FeedResult> _monitoringResults;
        
        public System.Collections.Generic.List<global::BlogMonitor.FeedQuery> FeedsToMonitor {
            get {
                return this._feedsToMonitor;
            }
            set {
                this._feedsToMonitor = value;
            }
        }
        
        public System.TimeSpan CollectAt {
            get {
                return this._collectAt;
            }
            set {
                this._collectAt = value;
            }
        }
        
        public System.TimeSpan SendAt {
            get {
                return this._sendAt;
            }
            set {
                this._sendAt = value;
            }
        }
        
        public System.Collections.Generic.Dictionary<string, global::BlogMonitor.FeedResult> MonitoringResults {
            get {
                return this._monitoringResults;
            }
            set {
                this._monitoringResults = value;
            }
        }
        
        public BlogMonitorStateMachine()
        {
            this.InitializeComponent();
        }
        
        protected override void Initialize(System.IServiceProvider provider)
        {
            base.Initialize(provider);
            // Each workflow instance gets its own empty dictionary here, and
            // CompleteMonitorActivity relies on it not being null.
            this.MonitoringResults = new System.Collections.Generic.Dictionary<string, global::BlogMonitor.FeedResult>();
        }
        
        private void ComputeCollectAtDelay(object sender, System.EventArgs e)
        {
            System.TimeSpan delay = this.ComputeDelay(this.CollectAt);
            // Sets the duration on the delay instance that raised the event, not on the designer
            // field, so the timer that is actually running gets the computed wait.
            System.Workflow.Activities.DelayActivity timer = sender as System.Workflow.Activities.DelayActivity;
            timer.TimeoutDuration = delay;
        }
        
        private void ComputeSendAtDelay(object sender, System.EventArgs e)
        {
            System.TimeSpan delay = this.ComputeDelay(this.SendAt);
            System.Workflow.Activities.DelayActivity timer = sender as System.Workflow.Activities.DelayActivity;
            timer.TimeoutDuration = delay;
        }
        
        private System.TimeSpan ComputeDelay(System.TimeSpan targetTimeOfDay)
        {
            System.TimeSpan retVal;
            System.TimeSpan currentTimeOfDay = System.DateTime.Now - this._monitoringStartDay;
            // Current time counts the days since monitoring started, as the target grows by a day
            // after each cycle. Example: CollectAt 08:00 becomes 1.08:00 after the first
            // collection, so at 09:00 the next delay is 1.08:00 - 09:00 = 23 hours, as is 2.08:00
            // at 1.09:00 the next day.
            if ((currentTimeOfDay.TotalSeconds > targetTimeOfDay.TotalSeconds)) {
                // A target that has already passed gives a zero delay, so the step runs at once.
                // Example: with CollectAt 08:00 and a start at 10:00, 10:00 is later than 08:00,
                // so polling starts immediately.
                retVal = new System.TimeSpan(0);
            }
            else {
                retVal = (targetTimeOfDay - currentTimeOfDay);
            }
            return retVal;
        }
        
        private void InitMonitorActivity(object sender, System.Workflow.Activities.ReplicatorChildEventArgs e)
        {
            // The replicator clones the BlogMonitor template for each FeedQuery. It copies that
            // query's URL and keyword in, replacing the designer's default keyword "workflow".
            BlogMonitor.BlogMonitorActivity activity = (e.Activity as BlogMonitor.BlogMonitorActivity);
            BlogMonitor.FeedQuery query = (e.InstanceData as BlogMonitor.FeedQuery);
            activity.FeedUrl = query.FeedUrl;
            activity.SummaryKeyword = query.SearchKeyword;
        }
        
        private void CompleteMonitorActivity(object sender, System.Workflow.Activities.ReplicatorChildEventArgs e)
        {
            BlogMonitor.BlogMonitorActivity activity = (e.Activity as BlogMonitor.BlogMonitorActivity);
            // Results are keyed by FeedUrl, so a later poll of the same URL replaces the earlier
            // result instead of adding a second entry.
            if (this.MonitoringResults.ContainsKey(activity.FeedUrl)) {
                this.MonitoringResults[activity.FeedUrl] = new global::BlogMonitor.FeedResult {
                    FeedTitle = activity.FeedTitle, 
                        FeedItems = activity.FeedItems, 
                        LastPollTime = System.DateTime.Now};
            }
            else {
                this.MonitoringResults.Add(activity.FeedUrl, new global::BlogMonitor.FeedResult {
                    FeedTitle = activity.FeedTitle, 
                        FeedItems = activity.FeedItems, 
                        LastPollTime = System.DateTime.Now});
            }
        }
        
        private void UpdateSendAt(object sender, System.EventArgs e)
        {
            // MethodInvoking fires before the external call, so SendAt has already moved to the
            // next day when the notification goes out and the state returns to polling.
            this.SendAt = this.SendAt.Add(System.TimeSpan.FromDays(1));
        }
        
        private void UpdateCollectAt(object sender, System.EventArgs e)
        {
            // Runs when the replicator finishes after all feeds are polled and before
            // setStateNotify, so the next visit to PollingState waits for the following day's
            // collection time.
            this.CollectAt = this.CollectAt.Add(System.TimeSpan.FromDays(1));
        }
    }
}
#pragma warning restore 1591
