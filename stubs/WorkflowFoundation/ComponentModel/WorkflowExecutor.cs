// Part of the WF3 stand-in (stubs/): runs one workflow instance on a worker thread of its own.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Transactions;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;
using System.Workflow.Runtime.Tracking;

namespace System.Workflow.ComponentModel
{
    /// <summary>
    /// Takes work items (execute an activity, a child closed, a queue item arrived, a timer fired)
    /// from its queue; with no work and the root not closed the instance is idle.
    /// </summary>
    internal sealed class WorkflowExecutor
    {
        private readonly object sync = new object();
        private readonly Queue<Action> work = new Queue<Action>();
        private readonly List<Action> onIdle = new List<Action>();
        private readonly List<TrackingChannel> channels = new List<TrackingChannel>();
        private readonly List<Activity> compensatable = new List<Activity>();
        private readonly Dictionary<Activity, Exception> faults = new Dictionary<Activity, Exception>();
        private Thread thread;
        private bool done, idle, unloaded;
        private int eventOrder;

        internal WorkflowExecutor(WorkflowRuntime runtime, Activity root, Guid instanceId)
        {
            Runtime = runtime;
            Root = root;
            InstanceId = instanceId;
            Queuing = new WorkflowQueuingService(this);
            Instance = new WorkflowInstance(this);
            root.Executor = this;
        }

        internal WorkflowRuntime Runtime { get; private set; }
        internal Activity Root { get; private set; }
        internal Guid InstanceId { get; private set; }
        internal WorkflowInstance Instance { get; private set; }
        internal WorkflowQueuingService Queuing { get; private set; }

        /// <summary>Timer scale from the optional appSettings key "WorkflowStandIn.TimerScale" (tests only).</summary>
        internal static double TimerScale
        {
            get
            {
                double scale;
                string value = ConfigurationManager.AppSettings["WorkflowStandIn.TimerScale"];
                return value != null && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out scale) ? scale : 1.0;
            }
        }

        internal void Initialize(Dictionary<string, object> parameters)
        {
            foreach (Activity a in Walk(Root)) a.CallInitializeProperties();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> p in parameters)
                {
                    PropertyInfo property = Root.GetType().GetProperty(p.Key);
                    if (property == null || !property.CanWrite)
                        throw new ArgumentException("The workflow has no settable property '" + p.Key + "'.");
                    property.SetValue(Root, p.Value, null);
                }
            }
            foreach (Activity a in Walk(Root)) a.Initialize(Instance.ServiceProvider);
            foreach (TrackingService service in Runtime.GetAllServices<TrackingService>())
                channels.Add(service.GetTrackingChannel(new TrackingParameters(InstanceId)));
        }

        internal static IEnumerable<Activity> Walk(Activity activity)
        {
            yield return activity;
            var composite = activity as CompositeActivity;
            if (composite != null)
                foreach (Activity child in composite.Activities)
                    foreach (Activity a in Walk(child))
                        yield return a;
        }

        internal void Start()
        {
            // Each instance runs on a background thread of its own, whereas the real runtime hands
            // work to its WorkflowSchedulerService, which by default uses a thread pool shared by
            // instances.
            thread = new Thread(Run) { IsBackground = true, Name = "Workflow " + InstanceId };
            Runtime.Raise(Runtime.WorkflowStartedHandler, new WorkflowEventArgs(Instance));
            Schedule(Root);
            thread.Start();
        }

        internal void Post(Action item)
        {
            lock (sync)
            {
                work.Enqueue(item);
                Monitor.PulseAll(sync);
            }
        }

        internal void PostOnIdle(Action item)
        {
            lock (sync)
            {
                onIdle.Add(item);
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>Runs the action on the instance's thread and waits for it; exceptions reach the caller.</summary>
        internal void Invoke(Action action)
        {
            if (Thread.CurrentThread == thread || thread == null) { action(); return; }
            Exception error = null;
            using (var finished = new ManualResetEvent(false))
            {
                Post(() => { try { action(); } catch (Exception e) { error = e; } finally { finished.Set(); } });
                finished.WaitOne();
            }
            if (error != null) throw error;
        }

        private void Run()
        {
            while (true)
            {
                Action item = null;
                lock (sync)
                {
                    if (done) return;
                    if (work.Count > 0) item = work.Dequeue();
                    else if (onIdle.Count > 0 && idle)
                    {
                        foreach (Action a in onIdle) work.Enqueue(a);
                        onIdle.Clear();
                        continue;
                    }
                    else if (idle) { Monitor.Wait(sync); continue; }
                }
                if (item == null) { idle = true; OnIdle(); continue; }
                if (unloaded)
                {
                    unloaded = false;
                    Runtime.Raise(Runtime.WorkflowLoadedHandler, new WorkflowEventArgs(Instance));
                }
                idle = false;
                try { item(); }
                catch (Exception e) { Terminate(e); }
            }
        }

        private void OnIdle()
        {
            Runtime.Raise(Runtime.WorkflowIdledHandler, new WorkflowEventArgs(Instance));
            SqlWorkflowPersistenceService persistence = Runtime.GetAllServices<SqlWorkflowPersistenceService>().FirstOrDefault();
            // Persistence is only announced: the Persisted and Unloaded events are raised, but no
            // state is written to SQL Server and the instance stays in memory, whereas the real
            // SqlWorkflowPersistenceService saves and unloads it; the next work item then raises
            // Loaded.
            if (persistence != null && persistence.UnloadOnIdle && !done)
            {
                Runtime.Raise(Runtime.WorkflowPersistedHandler, new WorkflowEventArgs(Instance));
                unloaded = true;
                Runtime.Raise(Runtime.WorkflowUnloadedHandler, new WorkflowEventArgs(Instance));
            }
        }

        internal object GetService(Type serviceType)
        {
            if (serviceType == typeof(WorkflowQueuingService)) return Queuing;
            return Runtime.GetService(serviceType);
        }

        internal ActivityExecutionContext ContextFor(Activity activity)
        {
            return new ActivityExecutionContext(this, activity);
        }

        // ---- execution ----

        internal void Schedule(Activity activity)
        {
            if (activity.ExecutionStatus == ActivityExecutionStatus.Closed) activity.ResetStatus();
            activity.ExecutionStatus = ActivityExecutionStatus.Executing;
            Post(() => Execute(activity));
        }

        private void Execute(Activity activity)
        {
            if (activity.ExecutionStatus != ActivityExecutionStatus.Executing) return;
            Track(activity, ActivityExecutionStatus.Executing);
            ActivityExecutionStatus status;
            try
            {
                using (Ambient(activity))
                    status = activity.Execute(ContextFor(activity));
            }
            catch (Exception e)
            {
                Fault(activity, e);
                return;
            }
            if (status == ActivityExecutionStatus.Closed) Close(activity);
        }

        internal void Close(Activity activity) { Close(activity, true); }

        private void Close(Activity activity, bool notifyParent)
        {
            if (activity.ExecutionStatus == ActivityExecutionStatus.Closed) return;
            switch (activity.ExecutionStatus)
            {
                case ActivityExecutionStatus.Canceling: activity.ExecutionResult = ActivityExecutionResult.Canceled; break;
                case ActivityExecutionStatus.Faulting: activity.ExecutionResult = ActivityExecutionResult.Faulted; break;
                case ActivityExecutionStatus.Compensating: activity.ExecutionResult = ActivityExecutionResult.Compensated; break;
                default: activity.ExecutionResult = ActivityExecutionResult.Succeeded; break;
            }
            SetStatus(activity, ActivityExecutionStatus.Closed);
            if (activity.ExecutionResult == ActivityExecutionResult.Succeeded && activity is ICompensatableActivity)
                compensatable.Add(activity);
            var scope = activity as CompensatableTransactionScopeActivity;
            if (scope != null) scope.EndTransaction(activity.ExecutionResult == ActivityExecutionResult.Succeeded);
            if (activity.ExecutionResult == ActivityExecutionResult.Compensated)
            {
                Action then = activity.CompensationDone;
                activity.CompensationDone = null;
                if (then != null) Post(then);
                return;
            }
            if (activity.Parent == null)
            {
                if (activity == Root) Complete();
                return;
            }
            if (notifyParent) Post(() => ChildClosed(activity));
        }

        private void ChildClosed(Activity child)
        {
            CompositeActivity parent = child.Parent;
            if (parent == null) return;
            switch (parent.ExecutionStatus)
            {
                case ActivityExecutionStatus.Executing:
                    try
                    {
                        using (Ambient(parent))
                            parent.OnChildClosed(ContextFor(parent), child);
                    }
                    catch (Exception e) { Fault(parent, e); }
                    break;
                case ActivityExecutionStatus.Canceling:
                    if (child is CancellationHandlerActivity || !Busy(parent)) FinishCancel(parent, child is CancellationHandlerActivity);
                    break;
                case ActivityExecutionStatus.Faulting:
                    if (child is FaultHandlersActivity) Close(parent);
                    else if (!Busy(parent)) HandleFault(parent);
                    break;
                case ActivityExecutionStatus.Compensating:
                    if (child is CompensationHandlerActivity) Close(parent);
                    break;
            }
        }

        private static bool Busy(CompositeActivity composite)
        {
            return Children(composite).Any(c => c.ExecutionStatus != ActivityExecutionStatus.Closed && c.ExecutionStatus != ActivityExecutionStatus.Initialized);
        }

        /// <summary>Declared children and the replicator's running copies.</summary>
        internal static IEnumerable<Activity> Children(CompositeActivity composite)
        {
            var replicator = composite as System.Workflow.Activities.ReplicatorActivity;
            return replicator != null ? composite.Activities.Concat(replicator.DynamicActivities) : composite.Activities;
        }

        internal void Cancel(Activity activity)
        {
            if (activity.ExecutionStatus != ActivityExecutionStatus.Executing) return;
            SetStatus(activity, ActivityExecutionStatus.Canceling);
            ActivityExecutionStatus status;
            try { status = activity.Cancel(ContextFor(activity)); }
            catch (Exception e) { Fault(activity, e); return; }
            if (status == ActivityExecutionStatus.Closed) FinishCancel(activity, false);
        }

        private void FinishCancel(Activity activity, bool handlerRan)
        {
            CancellationHandlerActivity handler = handlerRan ? null : Handler<CancellationHandlerActivity>(activity);
            if (handler != null) Schedule(handler);
            else Close(activity);
        }

        private static T Handler<T>(Activity activity) where T : Activity
        {
            var composite = activity as CompositeActivity;
            return composite == null ? null : composite.Activities.OfType<T>().FirstOrDefault();
        }

        // ---- faults and compensation ----

        internal void Fault(Activity activity, Exception exception)
        {
            if (exception is TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
            if (activity.ExecutionStatus == ActivityExecutionStatus.Closed) return;
            faults[activity] = exception;
            SetStatus(activity, ActivityExecutionStatus.Faulting);
            var composite = activity as CompositeActivity;
            if (composite != null)
                foreach (Activity child in Children(composite).ToList())
                    Cancel(child);
            if (composite == null || !Busy(composite)) HandleFault(activity);
        }

        private void HandleFault(Activity activity)
        {
            Exception exception = faults[activity];
            var scope = activity as CompensatableTransactionScopeActivity;
            if (scope != null) scope.EndTransaction(false);
            FaultHandlersActivity handlers = Handler<FaultHandlersActivity>(activity);
            FaultHandlerActivity handler = handlers == null ? null : handlers.Activities.OfType<FaultHandlerActivity>()
                .FirstOrDefault(h => h.FaultType == null || h.FaultType.IsInstanceOfType(exception));
            if (handler != null)
            {
                handler.Fault = exception;
                handlers.Chosen = handler;
                Schedule(handlers);
                return;
            }
            CompositeActivity parent = activity.Parent;
            if (parent == null)
            {
                // Unhandled at the root: compensate what completed, newest first, then terminate.
                List<Activity> toCompensate = compensatable.Where(a => Handler<CompensationHandlerActivity>(a) != null).Reverse().ToList();
                compensatable.Clear();
                CompensateAll(toCompensate, () => Terminate(exception));
                return;
            }
            bool propagate = parent.ExecutionStatus == ActivityExecutionStatus.Executing;
            Close(activity, !propagate);
            if (propagate) Fault(parent, exception);
        }

        private void CompensateAll(List<Activity> activities, Action then)
        {
            if (activities.Count == 0) { then(); return; }
            Activity next = activities[0];
            activities.RemoveAt(0);
            next.CompensationDone = () => CompensateAll(activities, then);
            SetStatus(next, ActivityExecutionStatus.Compensating);
            Schedule(Handler<CompensationHandlerActivity>(next));
        }

        // ---- completion ----

        private void Complete()
        {
            var outputs = new Dictionary<string, object>();
            foreach (PropertyInfo property in Root.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (property.CanRead && property.GetIndexParameters().Length == 0 && typeof(Activity).IsAssignableFrom(property.DeclaringType) && property.DeclaringType.Assembly != typeof(Activity).Assembly)
                    outputs[property.Name] = property.GetValue(Root, null);
            Finish();
            Runtime.Raise(Runtime.WorkflowCompletedHandler, new WorkflowCompletedEventArgs(Instance, Root, outputs));
        }

        internal void Terminate(Exception exception)
        {
            if (done) return;
            Finish();
            Runtime.Raise(Runtime.WorkflowTerminatedHandler, new WorkflowTerminatedEventArgs(Instance, exception));
        }

        private void Finish()
        {
            lock (sync) { done = true; Monitor.PulseAll(sync); }
            Queuing.DisposeTimers();
            foreach (TrackingChannel channel in channels) channel.InstanceCompletedOrTerminated();
            Runtime.Remove(this);
        }

        internal void Stop()
        {
            lock (sync) { done = true; Monitor.PulseAll(sync); }
            Queuing.DisposeTimers();
        }

        // ---- tracking ----

        private void SetStatus(Activity activity, ActivityExecutionStatus status)
        {
            activity.ExecutionStatus = status;
            Track(activity, status);
        }

        private void Track(Activity activity, ActivityExecutionStatus status)
        {
            var record = new ActivityTrackingRecord(activity.GetType(), activity.QualifiedName, status, DateTime.UtcNow, Interlocked.Increment(ref eventOrder));
            // Every record goes to every channel, whereas real tracking services first filter
            // records through the tracking profile that the service supplies.
            foreach (TrackingChannel channel in channels) channel.Send(record);
        }

        internal void TrackUser(Activity activity, string key, object data)
        {
            var record = new UserTrackingRecord(activity.GetType(), activity.QualifiedName, key, data, DateTime.UtcNow, Interlocked.Increment(ref eventOrder));
            foreach (TrackingChannel channel in channels) channel.Send(record);
        }

        // ---- transactions ----

        /// <summary>Makes the transaction of the nearest executing transaction scope ambient while the activity runs.</summary>
        private static IDisposable Ambient(Activity activity)
        {
            for (Activity a = activity; a != null; a = a.Parent)
            {
                var scope = a as CompensatableTransactionScopeActivity;
                if (scope != null && scope.Transaction != null) return new AmbientTransaction(scope.Transaction);
            }
            return new AmbientTransaction(null);
        }

        private sealed class AmbientTransaction : IDisposable
        {
            private readonly Transaction previous = Transaction.Current;

            public AmbientTransaction(Transaction transaction) { Transaction.Current = transaction; }

            public void Dispose() { Transaction.Current = previous; }
        }
    }
}
