// Part of the WF3 stand-in (stubs/): state machine workflows of System.Workflow.Activities.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Workflow.ComponentModel;

namespace System.Workflow.Activities
{
    public class StateActivity : CompositeActivity
    {
        public StateActivity() { }

        internal StateMachineWorkflowActivity Machine
        {
            get
            {
                Activity a = this;
                while (!(a is StateMachineWorkflowActivity)) a = a.Parent;
                return (StateMachineWorkflowActivity)a;
            }
        }

        /// <summary>A state stays executing while it is current; entering the current leaf runs its initialization.</summary>
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            if (Machine.Entering == this)
            {
                StateInitializationActivity initialization = Activities.OfType<StateInitializationActivity>().FirstOrDefault();
                if (initialization != null) executionContext.ExecuteActivity(initialization);
                else Machine.StateReady(executionContext);
            }
            return ActivityExecutionStatus.Executing;
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child)
        {
            if (child is StateInitializationActivity || child is EventDrivenActivity) Machine.StepClosed(context);
        }

        internal override void OnChildAdded(ActivityExecutionContext context, Activity child) { Machine.BranchAdded(context, this, child); }

        internal override void OnChildRemoved(ActivityExecutionContext context, Activity child) { Machine.BranchRemoved(context, child); }
    }

    public sealed class StateInitializationActivity : SequenceActivity
    {
        public StateInitializationActivity() { }
    }

    /// <summary>Names the state the machine moves to once the current branch or initialization closes.</summary>
    public sealed class SetStateActivity : Activity
    {
        public SetStateActivity() { }
        public SetStateActivity(string name) : base(name) { }

        public string TargetStateName { get; set; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            Activity a = this;
            while (!(a is StateMachineWorkflowActivity)) a = a.Parent;
            ((StateMachineWorkflowActivity)a).NextState = TargetStateName;
            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// Enters InitialStateName, then waits on the event-driven branches of the current state and its
    /// parents; a branch that sets a state moves the machine there; CompletedStateName completes it.
    /// </summary>
    public class StateMachineWorkflowActivity : StateActivity
    {
        private BranchSubscriptions subscriptions;
        private StateActivity current;

        public StateMachineWorkflowActivity() { }

        public string InitialStateName { get; set; }
        public string CompletedStateName { get; set; }

        public ActivityCondition DynamicUpdateCondition
        {
            get { return (ActivityCondition)GetValue(WorkflowChanges.ConditionProperty); }
            set { SetValue(WorkflowChanges.ConditionProperty, value); }
        }

        internal StateActivity Entering { get; private set; }
        internal string NextState { get; set; }
        private bool listening;

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            subscriptions = new BranchSubscriptions(Fired);
            current = null;
            MoveTo(executionContext, InitialStateName);
            return ActivityExecutionStatus.Executing;
        }

        private static List<StateActivity> PathOf(StateActivity state)
        {
            var path = new List<StateActivity>();
            for (Activity a = state; a != null && !(a is StateMachineWorkflowActivity); a = a.Parent) path.Insert(0, (StateActivity)a);
            return path;
        }

        private void MoveTo(ActivityExecutionContext context, string stateName)
        {
            var target = GetActivityByName(stateName, true) as StateActivity;
            if (target == null) throw new InvalidOperationException("State '" + stateName + "' was not found.");
            List<StateActivity> path = PathOf(target);
            // Leaving a state here only closes it and its parents that the target does not share.
            // WF3 first runs the StateFinalizationActivity of each state it leaves.
            if (current != null)
                foreach (StateActivity state in Enumerable.Reverse(PathOf(current)).Where(s => s == current || !path.Contains(s)))
                    context.Executor.Close(state);
            current = target;
            Entering = target;
            foreach (StateActivity state in path.Where(s => s.ExecutionStatus != ActivityExecutionStatus.Executing))
                context.ExecuteActivity(state);
        }

        /// <summary>The current state's initialization (or a branch) is done: move on, complete, or listen again.</summary>
        internal void StateReady(ActivityExecutionContext context)
        {
            Entering = null;
            if (NextState != null)
            {
                string next = NextState;
                NextState = null;
                MoveTo(context, next);
                return;
            }
            if (current.Name == CompletedStateName)
            {
                foreach (StateActivity state in Enumerable.Reverse(PathOf(current))) context.Executor.Close(state);
                context.Executor.Close(this);
                return;
            }
            listening = true;
            for (Activity a = current; a != null; a = a.Parent)
                foreach (EventDrivenActivity branch in ((CompositeActivity)a).Activities.OfType<EventDrivenActivity>())
                    subscriptions.Subscribe(context, branch);
        }

        internal void StepClosed(ActivityExecutionContext context)
        {
            StateReady(context);
        }

        private void Fired(ActivityExecutionContext context, EventDrivenActivity branch)
        {
            if (!listening) return;
            listening = false;
            subscriptions.UnsubscribeAll(context);
            context.ExecuteActivity(branch);
        }

        internal void BranchAdded(ActivityExecutionContext context, StateActivity state, Activity child)
        {
            var branch = child as EventDrivenActivity;
            if (branch != null && listening && (state == this || PathOf(current).Contains(state))) subscriptions.Subscribe(context, branch);
        }

        internal void BranchRemoved(ActivityExecutionContext context, Activity child)
        {
            var branch = child as EventDrivenActivity;
            if (branch != null) subscriptions.Unsubscribe(context, branch);
        }

        protected internal override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            listening = false;
            if (subscriptions != null) subscriptions.UnsubscribeAll(executionContext);
            return base.Cancel(executionContext);
        }
    }
}
