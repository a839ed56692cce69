// Part of the WF3 stand-in (stubs/): the activity model of System.Workflow.ComponentModel, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;

namespace System.Workflow.ComponentModel
{
    public enum ActivityExecutionStatus { Initialized, Executing, Canceling, Closed, Compensating, Faulting }

    internal enum ActivityExecutionResult { None, Succeeded, Canceled, Compensated, Faulted }

    public sealed class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType)
        {
            Name = name;
            PropertyType = propertyType;
        }

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }

        /// <summary>
        /// The owner type is ignored and the property is recorded nowhere in this stub, whereas
        /// WF3's Register records each property under its owner type so that it can later be found
        /// by name and owner.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return new DependencyProperty(name, propertyType);
        }

        internal object DefaultValue
        {
            get { return PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null; }
        }

        public override string ToString() { return Name; }
    }

    /// <summary>Values and binds kept per property; a bind is read on every get and written on every set.</summary>
    public abstract class DependencyObject : Component
    {
        private Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        private Dictionary<DependencyProperty, ActivityBind> binds = new Dictionary<DependencyProperty, ActivityBind>();

        public object GetValue(DependencyProperty dependencyProperty)
        {
            ActivityBind bind;
            if (binds.TryGetValue(dependencyProperty, out bind))
                return bind.GetRuntimeValue(this);
            object value;
            return values.TryGetValue(dependencyProperty, out value) ? value : dependencyProperty.DefaultValue;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value)
        {
            ActivityBind bind;
            if (binds.TryGetValue(dependencyProperty, out bind))
                bind.SetRuntimeValue(this, value);
            else
                values[dependencyProperty] = value;
        }

        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind)
        {
            binds[dependencyProperty] = bind;
        }

        protected virtual void InitializeProperties() { }

        internal void CallInitializeProperties() { InitializeProperties(); }

        /// <summary>A member-wise copy with its own tables of values and binds.</summary>
        internal DependencyObject CloneObject()
        {
            var copy = (DependencyObject)MemberwiseClone();
            copy.values = new Dictionary<DependencyProperty, object>(values);
            copy.binds = new Dictionary<DependencyProperty, ActivityBind>(binds);
            return copy;
        }

        /// <summary>The activity a bind on this object starts its search from.</summary>
        internal virtual Activity BindContext { get { return null; } }
    }

    /// <summary>Name = an activity found from the bound object outwards, Path = dotted members, public or not.</summary>
    public class ActivityBind
    {
        public ActivityBind() { }

        public string Name { get; set; }
        public string Path { get; set; }

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        private object Source(DependencyObject owner)
        {
            Activity start = owner as Activity ?? owner.BindContext;
            for (Activity a = start; a != null; a = a.Parent)
            {
                if (a.Name == Name) return a;
                Activity found = a.GetActivityByName(Name, true);
                if (found != null) return found;
            }
            throw new InvalidOperationException("Activity '" + Name + "' of a bind was not found.");
        }

        public object GetRuntimeValue(DependencyObject owner)
        {
            object target = Source(owner);
            if (string.IsNullOrEmpty(Path)) return target;
            // The path is split on dots only, so a segment with an indexer such as Items[0] is
            // looked up as a member of that whole name, is not found, and the read throws, whereas
            // WF3 bind paths also accept indexers.
            foreach (string member in Path.Split('.'))
            {
                if (target == null) return null;
                target = Read(target, member);
            }
            return target;
        }

        public void SetRuntimeValue(DependencyObject owner, object value)
        {
            object target = Source(owner);
            string[] members = Path.Split('.');
            for (int i = 0; i < members.Length - 1; i++)
                target = Read(target, members[i]);
            Type type = target.GetType();
            PropertyInfo property = type.GetProperty(members[members.Length - 1], Members);
            if (property != null)
                property.SetValue(target, value, null);
            else
                type.GetField(members[members.Length - 1], Members).SetValue(target, value);
        }

        private static object Read(object target, string member)
        {
            Type type = target.GetType();
            PropertyInfo property = type.GetProperty(member, Members);
            if (property != null) return property.GetValue(target, null);
            FieldInfo field = type.GetField(member, Members);
            if (field == null) throw new InvalidOperationException("Member '" + member + "' was not found on " + type.FullName + ".");
            return field.GetValue(target);
        }
    }

    [DesignTimeVisible(false)]
    [Designer(typeof(System.Workflow.ComponentModel.Design.ActivityDesigner), typeof(System.ComponentModel.Design.IDesigner))]
    [Designer(typeof(System.Workflow.ComponentModel.Design.WorkflowRootDesigner), typeof(System.ComponentModel.Design.IRootDesigner))]
    public class Activity : DependencyObject
    {
        public Activity() { }
        public Activity(string name) { Name = name; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string QualifiedName { get { return Name; } }
        public CompositeActivity Parent { get; internal set; }
        public ActivityExecutionStatus ExecutionStatus { get; internal set; }
        internal ActivityExecutionResult ExecutionResult { get; set; }

        internal WorkflowExecutor Executor { get; set; }

        public Guid WorkflowInstanceId
        {
            get { return RootActivity.Executor != null ? RootActivity.Executor.InstanceId : Guid.Empty; }
        }

        internal Activity RootActivity
        {
            get { Activity a = this; while (a.Parent != null) a = a.Parent; return a; }
        }

        protected internal virtual void Initialize(IServiceProvider provider) { }

        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }

        protected internal virtual ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }

        public Activity GetActivityByName(string activityQualifiedName)
        {
            return GetActivityByName(activityQualifiedName, false);
        }

        /// <summary>Searches this activity's subtree; without withinThisActivityOnly, the whole workflow.</summary>
        public Activity GetActivityByName(string activityQualifiedName, bool withinThisActivityOnly)
        {
            Activity start = withinThisActivityOnly ? this : RootActivity;
            if (start.Name == activityQualifiedName) return start;
            var composite = start as CompositeActivity;
            if (composite == null) return null;
            foreach (Activity child in composite.Activities)
            {
                Activity found = child.GetActivityByName(activityQualifiedName, true);
                if (found != null) return found;
            }
            return null;
        }

        internal override Activity BindContext { get { return this; } }

        /// <summary>A copy of this activity and its subtree, in its initial state.</summary>
        internal virtual Activity Clone()
        {
            var copy = (Activity)CloneObject();
            copy.Parent = null;
            copy.Executor = null;
            copy.ExecutionStatus = ActivityExecutionStatus.Initialized;
            copy.ExecutionResult = ActivityExecutionResult.None;
            copy.CloneSource = this;
            return copy;
        }

        /// <summary>Runs when this activity's compensation has finished.</summary>
        internal Action CompensationDone { get; set; }

        /// <summary>The activity this one was cloned from (used when changes are applied).</summary>
        internal Activity CloneSource { get; set; }

        /// <summary>Returns this subtree to its initial state so that it can run again.</summary>
        internal virtual void ResetStatus()
        {
            ExecutionStatus = ActivityExecutionStatus.Initialized;
            ExecutionResult = ActivityExecutionResult.None;
        }

        public override string ToString() { return Name + " [" + GetType().FullName + "]"; }
    }

    public class ActivityCollection : Collection<Activity>
    {
        private readonly CompositeActivity owner;

        public ActivityCollection(CompositeActivity owner) { this.owner = owner; }

        /// <summary>
        /// In this stub, adding a child sets its parent but never checks the owner's
        /// CanModifyActivities, so children can be added at any time, whereas WF3 throws an
        /// InvalidOperationException when a composite's children change while that flag is false.
        /// </summary>
        protected override void InsertItem(int index, Activity item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Activity item)
        {
            item.Parent = owner;
            base.SetItem(index, item);
        }
    }

    public class CompositeActivity : Activity
    {
        private ActivityCollection activities;

        public CompositeActivity() { activities = new ActivityCollection(this); }
        public CompositeActivity(string name) : base(name) { activities = new ActivityCollection(this); }

        public ActivityCollection Activities { get { return activities; } }


        protected internal bool CanModifyActivities { get; set; }

        /// <summary>Called on the instance's thread when an executing child has closed.</summary>
        internal virtual void OnChildClosed(ActivityExecutionContext context, Activity child) { }

        /// <summary>Called when a change set added a child to this activity while it executes.</summary>
        internal virtual void OnChildAdded(ActivityExecutionContext context, Activity child) { }

        /// <summary>Called when a change set removed a child from this activity while it executes.</summary>
        internal virtual void OnChildRemoved(ActivityExecutionContext context, Activity child) { }

        internal static bool IsHandler(Activity activity)
        {
            return activity is FaultHandlersActivity || activity is CompensationHandlerActivity || activity is CancellationHandlerActivity
                || activity is System.Workflow.Activities.EventHandlersActivity;
        }

        private Activity NextInSequence(Activity child)
        {
            var steps = new List<Activity>(activities).FindAll(a => !IsHandler(a));
            int index = child == null ? 0 : steps.IndexOf(child) + 1;
            return index < steps.Count ? steps[index] : null;
        }

        /// <summary>Sequence behaviour: runs the enabled children, handlers left out, one after the other.</summary>
        internal ActivityExecutionStatus ExecuteInSequence(ActivityExecutionContext executionContext)
        {
            Activity first = NextInSequence(null);
            if (first == null) return ActivityExecutionStatus.Closed;
            executionContext.ExecuteActivity(first);
            return ActivityExecutionStatus.Executing;
        }

        internal void ContinueInSequence(ActivityExecutionContext executionContext, Activity child)
        {
            Activity next = NextInSequence(child);
            if (next != null) executionContext.ExecuteActivity(next);
            else executionContext.CloseActivity();
        }

        protected internal override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            bool waiting = false;
            foreach (Activity child in activities)
            {
                if (child.ExecutionStatus == ActivityExecutionStatus.Executing)
                    executionContext.CancelActivity(child);
                if (child.ExecutionStatus != ActivityExecutionStatus.Closed && child.ExecutionStatus != ActivityExecutionStatus.Initialized)
                    waiting = true;
            }
            return waiting ? ActivityExecutionStatus.Canceling : ActivityExecutionStatus.Closed;
        }

        internal override Activity Clone()
        {
            var copy = (CompositeActivity)base.Clone();
            copy.activities = new ActivityCollection(copy);
            foreach (Activity child in activities)
                copy.activities.Add(child.Clone());
            return copy;
        }

        internal override void ResetStatus()
        {
            base.ResetStatus();
            foreach (Activity child in activities)
                child.ResetStatus();
        }
    }

    public abstract class ActivityCondition : DependencyObject
    {
        public abstract bool Evaluate(Activity activity, IServiceProvider provider);
    }

    public interface IActivityEventListener<T> where T : EventArgs
    {
        void OnEvent(object sender, T e);
    }
}
