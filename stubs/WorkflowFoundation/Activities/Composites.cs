// Part of the WF3 stand-in (stubs/): the composite activities of System.Workflow.Activities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    public class SequenceActivity : CompositeActivity
    {
        public SequenceActivity() { }
        public SequenceActivity(string name) : base(name) { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) { return ExecuteInSequence(executionContext); }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { ContinueInSequence(context, child); }
    }

    public class SequentialWorkflowActivity : SequenceActivity
    {
        public SequentialWorkflowActivity() { }

        public ActivityCondition DynamicUpdateCondition
        {
            get { return (ActivityCondition)GetValue(WorkflowChanges.ConditionProperty); }
            set { SetValue(WorkflowChanges.ConditionProperty, value); }
        }
    }

    public class CompensatableSequenceActivity : SequenceActivity, ICompensatableActivity
    {
        public CompensatableSequenceActivity() { }
    }

    public sealed class EventDrivenActivity : SequenceActivity
    {
        public EventDrivenActivity() { }
        public EventDrivenActivity(string name) : base(name) { }
    }

    public interface IEventActivity
    {
        IComparable QueueName { get; }
        void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler);
        void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler);
    }

    /// <summary>Subscribes to the first child of each event-driven branch and reports the branch whose queue gets an item.</summary>
    internal sealed class BranchSubscriptions
    {
        private readonly Action<ActivityExecutionContext, EventDrivenActivity> fired;
        private readonly Dictionary<EventDrivenActivity, Listener> active = new Dictionary<EventDrivenActivity, Listener>();

        public BranchSubscriptions(Action<ActivityExecutionContext, EventDrivenActivity> fired) { this.fired = fired; }

        public void Subscribe(ActivityExecutionContext context, EventDrivenActivity branch)
        {
            var eventActivity = branch.Activities.FirstOrDefault() as IEventActivity;
            if (eventActivity == null || active.ContainsKey(branch)) return;
            if (branch.ExecutionStatus == ActivityExecutionStatus.Closed) branch.ResetStatus();
            var listener = new Listener(this, branch);
            active[branch] = listener;
            eventActivity.Subscribe(context, listener);
        }

        public void Unsubscribe(ActivityExecutionContext context, EventDrivenActivity branch)
        {
            Listener listener;
            if (!active.TryGetValue(branch, out listener)) return;
            active.Remove(branch);
            ((IEventActivity)branch.Activities.First()).Unsubscribe(context, listener);
        }

        public void UnsubscribeAll(ActivityExecutionContext context)
        {
            foreach (EventDrivenActivity branch in active.Keys.ToList()) Unsubscribe(context, branch);
        }

        private sealed class Listener : IActivityEventListener<QueueEventArgs>
        {
            private readonly BranchSubscriptions owner;
            private readonly EventDrivenActivity branch;

            public Listener(BranchSubscriptions owner, EventDrivenActivity branch)
            {
                this.owner = owner;
                this.branch = branch;
            }

            public void OnEvent(object sender, QueueEventArgs e)
            {
                Listener current;
                if (owner.active.TryGetValue(branch, out current) && current == this)
                    owner.fired((ActivityExecutionContext)sender, branch);
            }
        }
    }

    /// <summary>Waits on every branch and runs the one whose event comes first.</summary>
    public sealed class ListenActivity : CompositeActivity
    {
        private BranchSubscriptions subscriptions;
        private bool chosen;

        public ListenActivity() { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            chosen = false;
            subscriptions = new BranchSubscriptions(Fired);
            foreach (EventDrivenActivity branch in Activities.OfType<EventDrivenActivity>())
                subscriptions.Subscribe(executionContext, branch);
            return ActivityExecutionStatus.Executing;
        }

        private void Fired(ActivityExecutionContext context, EventDrivenActivity branch)
        {
            if (chosen || ExecutionStatus != ActivityExecutionStatus.Executing) return;
            chosen = true;
            subscriptions.UnsubscribeAll(context);
            context.ExecuteActivity(branch);
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { context.CloseActivity(); }

        internal override void OnChildAdded(ActivityExecutionContext context, Activity child)
        {
            if (!chosen && child is EventDrivenActivity) subscriptions.Subscribe(context, (EventDrivenActivity)child);
        }

        internal override void OnChildRemoved(ActivityExecutionContext context, Activity child)
        {
            if (child is EventDrivenActivity) subscriptions.Unsubscribe(context, (EventDrivenActivity)child);
        }

        protected internal override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            if (subscriptions != null) subscriptions.UnsubscribeAll(executionContext);
            return base.Cancel(executionContext);
        }
    }

    /// <summary>Runs each event-driven branch every time its event arrives, until the scope cancels it.</summary>
    public sealed class EventHandlersActivity : CompositeActivity
    {
        private BranchSubscriptions subscriptions;

        public EventHandlersActivity() { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            subscriptions = new BranchSubscriptions(Fired);
            foreach (EventDrivenActivity branch in Activities.OfType<EventDrivenActivity>())
                subscriptions.Subscribe(executionContext, branch);
            return ActivityExecutionStatus.Executing;
        }

        private void Fired(ActivityExecutionContext context, EventDrivenActivity branch)
        {
            if (ExecutionStatus != ActivityExecutionStatus.Executing) return;
            subscriptions.Unsubscribe(context, branch);
            context.ExecuteActivity(branch);
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child)
        {
            subscriptions.Subscribe(context, (EventDrivenActivity)child);
        }

        protected internal override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            if (subscriptions != null) subscriptions.UnsubscribeAll(executionContext);
            return base.Cancel(executionContext);
        }
    }

    /// <summary>Runs its body with its event handlers listening; when the body closes the handlers are cancelled.</summary>
    public sealed class EventHandlingScopeActivity : CompositeActivity
    {
        public EventHandlingScopeActivity() { }

        private EventHandlersActivity Handlers { get { return Activities.OfType<EventHandlersActivity>().FirstOrDefault(); } }

        private Activity Body { get { return Activities.FirstOrDefault(a => !IsHandler(a)); } }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            if (Body == null) return ActivityExecutionStatus.Closed;
            if (Handlers != null) executionContext.ExecuteActivity(Handlers);
            executionContext.ExecuteActivity(Body);
            return ActivityExecutionStatus.Executing;
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child)
        {
            if (child == Body && Handlers != null && Handlers.ExecutionStatus == ActivityExecutionStatus.Executing)
                context.CancelActivity(Handlers);
            else if (Body.ExecutionStatus == ActivityExecutionStatus.Closed && (Handlers == null || Handlers.ExecutionStatus == ActivityExecutionStatus.Closed))
                context.CloseActivity();
        }
    }

    public sealed class IfElseBranchActivity : SequenceActivity
    {
        public IfElseBranchActivity() { }

        public ActivityCondition Condition { get; set; }
    }

    /// <summary>Runs the first branch whose condition is true (a branch with no condition always is).</summary>
    public sealed class IfElseActivity : CompositeActivity
    {
        public IfElseActivity() { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            IfElseBranchActivity branch = Activities.OfType<IfElseBranchActivity>()
                .FirstOrDefault(b => b.Condition == null || b.Condition.Evaluate(b, executionContext));
            if (branch == null) return ActivityExecutionStatus.Closed;
            executionContext.ExecuteActivity(branch);
            return ActivityExecutionStatus.Executing;
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { context.CloseActivity(); }
    }

    /// <summary>Runs its body again for as long as its condition is true.</summary>
    public sealed class WhileActivity : CompositeActivity
    {
        public WhileActivity() { }

        public ActivityCondition Condition { get; set; }

        private bool RunBody(ActivityExecutionContext context)
        {
            Activity body = Activities.FirstOrDefault(a => !IsHandler(a));
            if (body == null || Condition == null || !Condition.Evaluate(this, context)) return false;
            // The same body instance is executed again on every pass, whereas WF runs each
            // iteration in a new execution context with its own copy of the body.
            context.ExecuteActivity(body);
            return true;
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return RunBody(executionContext) ? ActivityExecutionStatus.Executing : ActivityExecutionStatus.Closed;
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child)
        {
            if (!RunBody(context)) context.CloseActivity();
        }
    }

    public sealed class ConditionalEventArgs : EventArgs
    {
        public bool Result { get; set; }
    }

    /// <summary>A condition answered by a handler of its Condition event; the sender is the activity it belongs to.</summary>
    public class CodeCondition : ActivityCondition
    {
        public event EventHandler<ConditionalEventArgs> Condition;

        public override bool Evaluate(Activity activity, IServiceProvider provider)
        {
            var args = new ConditionalEventArgs();
            if (Condition != null) Condition(activity, args);
            return args.Result;
        }
    }

    /// <summary>
    /// Only Sequence exists in this stub, while System.Workflow.Activities also has Parallel, which
    /// runs all of a replicator's copies at once.
    /// </summary>
    public enum ExecutionType { Sequence }

    public sealed class ReplicatorChildEventArgs : EventArgs
    {
        public ReplicatorChildEventArgs(object instanceData, Activity activity)
        {
            InstanceData = instanceData;
            Activity = activity;
        }

        public object InstanceData { get; private set; }
        public Activity Activity { get; private set; }
    }

    /// <summary>Runs a copy of its template child for each item of InitialChildData.</summary>
    public sealed class ReplicatorActivity : CompositeActivity
    {
        public static readonly DependencyProperty InitialChildDataProperty = DependencyProperty.Register("InitialChildData", typeof(IList), typeof(ReplicatorActivity));

        private readonly List<Activity> running = new List<Activity>();
        private readonly Dictionary<Activity, object> data = new Dictionary<Activity, object>();
        private int next;

        public ReplicatorActivity() { }

        public event EventHandler<ReplicatorChildEventArgs> ChildInitialized;
        public event EventHandler<ReplicatorChildEventArgs> ChildCompleted;
        public event EventHandler Completed;

        public IList InitialChildData
        {
            get { return (IList)GetValue(InitialChildDataProperty); }
            set { SetValue(InitialChildDataProperty, value); }
        }

        /// <summary>
        /// Nothing in this stub reads this property: copies always run one after another, and each
        /// starts only when the previous one closes.
        /// </summary>
        public ExecutionType ExecutionType { get; set; }

        public ActivityCondition UntilCondition { get; set; }

        /// <summary>Every item of InitialChildData has had its copy run to completion.</summary>
        public bool AllChildrenComplete
        {
            get { return next >= Count && running.All(a => a.ExecutionStatus == ActivityExecutionStatus.Closed); }
        }

        internal IList<Activity> DynamicActivities { get { return running; } }

        private Activity Template { get { return Activities.FirstOrDefault(a => !IsHandler(a)); } }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            running.Clear();
            data.Clear();
            next = 0;
            if (Done(executionContext)) return Finish();
            Start(executionContext);
            return ActivityExecutionStatus.Executing;
        }

        private int Count { get { return InitialChildData == null || Template == null ? 0 : InitialChildData.Count; } }

        private bool Done(ActivityExecutionContext context)
        {
            if (UntilCondition != null) return UntilCondition.Evaluate(this, context);
            return next >= Count && AllChildrenComplete;
        }

        private bool Start(ActivityExecutionContext context)
        {
            if (next >= Count) return false;
            object item = InitialChildData[next++];
            // Each copy is cloned from the template, has its parent set by hand and runs in this
            // activity's own context, whereas WF gives each copy an execution context of its own.
            Activity child = Template.Clone();
            child.Parent = this;
            foreach (Activity a in WorkflowExecutor.Walk(child)) a.Initialize(context);
            running.Add(child);
            data[child] = item;
            if (ChildInitialized != null) ChildInitialized(this, new ReplicatorChildEventArgs(item, child));
            context.ExecuteActivity(child);
            return true;
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child)
        {
            if (ChildCompleted != null) ChildCompleted(this, new ReplicatorChildEventArgs(data[child], child));
            if (!Done(context))
                Start(context);
            else if (Finish() == ActivityExecutionStatus.Closed)
                context.CloseActivity();
        }

        private ActivityExecutionStatus Finish()
        {
            if (Completed != null) Completed(this, EventArgs.Empty);
            return ActivityExecutionStatus.Closed;
        }
    }
}
