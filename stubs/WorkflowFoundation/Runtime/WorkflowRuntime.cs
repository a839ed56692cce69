// Part of the WF3 stand-in (stubs/): the runtime, its instances, queues and events.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime
{
    public class WorkflowRuntime : IServiceProvider
    {
        private readonly List<object> services = new List<object>();
        private readonly Dictionary<Guid, WorkflowExecutor> executors = new Dictionary<Guid, WorkflowExecutor>();

        public event EventHandler<WorkflowEventArgs> WorkflowStarted;
        public event EventHandler<WorkflowCompletedEventArgs> WorkflowCompleted;
        public event EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminated;
        public event EventHandler<WorkflowEventArgs> WorkflowAborted;
        public event EventHandler<WorkflowEventArgs> WorkflowIdled;
        public event EventHandler<WorkflowEventArgs> WorkflowPersisted;
        public event EventHandler<WorkflowEventArgs> WorkflowUnloaded;
        public event EventHandler<WorkflowEventArgs> WorkflowLoaded;

        internal EventHandler<WorkflowEventArgs> WorkflowStartedHandler { get { return WorkflowStarted; } }
        internal EventHandler<WorkflowCompletedEventArgs> WorkflowCompletedHandler { get { return WorkflowCompleted; } }
        internal EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminatedHandler { get { return WorkflowTerminated; } }
        internal EventHandler<WorkflowEventArgs> WorkflowIdledHandler { get { return WorkflowIdled; } }
        internal EventHandler<WorkflowEventArgs> WorkflowPersistedHandler { get { return WorkflowPersisted; } }
        internal EventHandler<WorkflowEventArgs> WorkflowUnloadedHandler { get { return WorkflowUnloaded; } }
        internal EventHandler<WorkflowEventArgs> WorkflowLoadedHandler { get { return WorkflowLoaded; } }

        internal void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler == null) return;
            try { handler(this, args); }
            catch (Exception e) { Debug.WriteLine("A runtime event handler threw: " + e); }
        }

        public void AddService(object service)
        {
            if (service == null) throw new ArgumentNullException("service");
            lock (services) services.Add(service);
            var exchange = service as ExternalDataExchangeService;
            if (exchange != null) exchange.Runtime = this;
        }

        public object GetService(Type serviceType)
        {
            lock (services)
            {
                object found = services.FirstOrDefault(serviceType.IsInstanceOfType);
                if (found != null) return found;
                // Unlike the real runtime, a type not found among the added services is also
                // looked up through each ExternalDataExchangeService.
                return services.OfType<ExternalDataExchangeService>().Select(e => e.GetService(serviceType)).FirstOrDefault(s => s != null);
            }
        }

        internal System.Collections.ObjectModel.ReadOnlyCollection<T> GetAllServices<T>()
        {
            lock (services) return services.OfType<T>().ToList().AsReadOnly();
        }

        public void StopRuntime()
        {
            List<WorkflowExecutor> running;
            lock (executors) running = executors.Values.ToList();
            foreach (WorkflowExecutor executor in running) executor.Stop();
        }

        public WorkflowInstance CreateWorkflow(Type workflowType)
        {
            return CreateWorkflow(workflowType, null);
        }

        public WorkflowInstance CreateWorkflow(Type workflowType, Dictionary<string, object> namedArgumentValues)
        {
            // The type is created directly, without the validation the real runtime performs
            // before it creates an instance.
            var root = (Activity)Activator.CreateInstance(workflowType);
            var executor = new WorkflowExecutor(this, root, Guid.NewGuid());
            executor.Initialize(namedArgumentValues);
            lock (executors) executors[executor.InstanceId] = executor;
            return executor.Instance;
        }

        /// <summary>
        /// Only instances held in memory are found; unlike the real runtime, a removed instance is
        /// not loaded again from a persistence service.
        /// </summary>
        public WorkflowInstance GetWorkflow(Guid instanceId)
        {
            lock (executors)
            {
                WorkflowExecutor executor;
                if (!executors.TryGetValue(instanceId, out executor))
                    throw new InvalidOperationException("Workflow with id \"" + instanceId + "\" not found in state persistence store.");
                return executor.Instance;
            }
        }

        internal void Remove(WorkflowExecutor executor)
        {
            lock (executors) executors.Remove(executor.InstanceId);
        }
    }

    public sealed class WorkflowInstance
    {
        private readonly WorkflowExecutor executor;

        internal WorkflowInstance(WorkflowExecutor executor)
        {
            this.executor = executor;
            ServiceProvider = new InstanceServices(executor);
        }

        public Guid InstanceId { get { return executor.InstanceId; } }

        internal IServiceProvider ServiceProvider { get; private set; }

        public void Start() { executor.Start(); }

        /// <summary>The running definition; a WorkflowChanges made from it is applied through ApplyWorkflowChanges.</summary>
        public Activity GetWorkflowDefinition() { return executor.Root; }

        /// <summary>Applies the changes unless the root's dynamic update condition evaluates to false.</summary>
        public void ApplyWorkflowChanges(WorkflowChanges workflowChanges)
        {
            executor.Invoke(() =>
            {
                var condition = executor.Root.GetValue(WorkflowChanges.ConditionProperty) as ActivityCondition;
                if (condition != null && !condition.Evaluate(executor.Root, ServiceProvider))
                    throw new InvalidOperationException("Workflow changes can not be applied to instance '" + InstanceId + "' at this time. The WorkflowChanges Condition property on the root activity has evaluated to false.");
                workflowChanges.Apply(executor);
            });
        }

        /// <summary>
        /// pendingWork and workItem are ignored here, while the real runtime adds them to the work
        /// batch that it commits.
        /// </summary>
        public void EnqueueItem(IComparable queueName, object item, IPendingWork pendingWork, object workItem)
        {
            executor.Post(() => executor.Queuing.Deliver(queueName, item));
        }

        /// <summary>Delivers the item once the instance is idle.</summary>
        public void EnqueueItemOnIdle(IComparable queueName, object item, IPendingWork pendingWork, object workItem)
        {
            executor.PostOnIdle(() => executor.Queuing.Deliver(queueName, item));
        }

        private sealed class InstanceServices : IServiceProvider
        {
            private readonly WorkflowExecutor executor;
            public InstanceServices(WorkflowExecutor executor) { this.executor = executor; }
            public object GetService(Type serviceType) { return executor.GetService(serviceType); }
        }
    }

    public interface IPendingWork
    {
    }

    public class WorkflowEventArgs : EventArgs
    {
        internal WorkflowEventArgs(WorkflowInstance instance) { WorkflowInstance = instance; }

        public WorkflowInstance WorkflowInstance { get; private set; }
    }

    public class WorkflowCompletedEventArgs : WorkflowEventArgs
    {
        internal WorkflowCompletedEventArgs(WorkflowInstance instance, Activity definition, Dictionary<string, object> outputs)
            : base(instance)
        {
            WorkflowDefinition = definition;
            OutputParameters = outputs;
        }

        public Dictionary<string, object> OutputParameters { get; private set; }

        public Activity WorkflowDefinition { get; private set; }
    }

    public class WorkflowTerminatedEventArgs : WorkflowEventArgs
    {
        internal WorkflowTerminatedEventArgs(WorkflowInstance instance, Exception exception) : base(instance) { Exception = exception; }

        public Exception Exception { get; private set; }
    }

    public class QueueEventArgs : EventArgs
    {
        internal QueueEventArgs(IComparable queueName) { QueueName = queueName; }

        public IComparable QueueName { get; private set; }
    }

    /// <summary>The named queues of one instance.</summary>
    public class WorkflowQueuingService
    {
        private readonly WorkflowExecutor executor;
        private readonly Dictionary<IComparable, WorkflowQueue> queues = new Dictionary<IComparable, WorkflowQueue>();
        private readonly List<Timer> timers = new List<Timer>();

        internal WorkflowQueuingService(WorkflowExecutor executor) { this.executor = executor; }

        /// <summary>
        /// The transactional flag is ignored in this stub.
        /// </summary>
        public WorkflowQueue CreateWorkflowQueue(IComparable queueName, bool transactional)
        {
            if (queues.ContainsKey(queueName)) throw new InvalidOperationException("Queue '" + queueName + "' already exists.");
            var queue = new WorkflowQueue(executor, queueName);
            queues[queueName] = queue;
            return queue;
        }

        public bool Exists(IComparable queueName) { return queues.ContainsKey(queueName); }

        public WorkflowQueue GetWorkflowQueue(IComparable queueName)
        {
            WorkflowQueue queue;
            if (!queues.TryGetValue(queueName, out queue)) throw new InvalidOperationException("Queue '" + queueName + "' does not exist.");
            return queue;
        }

        public void DeleteWorkflowQueue(IComparable queueName) { queues.Remove(queueName); }

        /// <summary>Puts an item that arrived from outside into its queue; an item for a queue that is gone is dropped.</summary>
        internal void Deliver(IComparable queueName, object item)
        {
            WorkflowQueue queue;
            if (queues.TryGetValue(queueName, out queue)) queue.Enqueue(item);
            else Debug.WriteLine("No workflow queue '" + queueName + "': item dropped.");
        }

        /// <summary>Delivers a timer item to the queue after the delay (scaled by the test setting).</summary>
        internal Timer StartTimer(IComparable queueName, TimeSpan delay)
        {
            long due = Math.Max(0, (long)(delay.TotalMilliseconds * WorkflowExecutor.TimerScale));
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (timers) timers.Remove(timer);
                executor.Post(() => Deliver(queueName, DateTime.UtcNow));
            }, null, Timeout.Infinite, Timeout.Infinite);
            lock (timers) timers.Add(timer);
            timer.Change(due, Timeout.Infinite);
            return timer;
        }

        internal void StopTimer(Timer timer)
        {
            if (timer == null) return;
            lock (timers) timers.Remove(timer);
            timer.Dispose();
        }

        internal void DisposeTimers()
        {
            lock (timers)
            {
                foreach (Timer timer in timers) timer.Dispose();
                timers.Clear();
            }
        }
    }

    public class WorkflowQueue
    {
        private readonly WorkflowExecutor executor;
        private readonly Queue<object> items = new Queue<object>();
        private readonly List<IActivityEventListener<QueueEventArgs>> listeners = new List<IActivityEventListener<QueueEventArgs>>();

        internal WorkflowQueue(WorkflowExecutor executor, IComparable queueName)
        {
            this.executor = executor;
            QueueName = queueName;
        }

        public IComparable QueueName { get; private set; }

        public int Count { get { return items.Count; } }

        public object Dequeue() { return items.Dequeue(); }

        public void Enqueue(object item)
        {
            items.Enqueue(item);
            foreach (IActivityEventListener<QueueEventArgs> listener in listeners.ToList())
            {
                IActivityEventListener<QueueEventArgs> target = listener;
                executor.Post(() =>
                {
                    if (!listeners.Contains(target) || items.Count == 0) return;
                    try { target.OnEvent(executor.ContextFor(target as Activity ?? executor.Root), new QueueEventArgs(QueueName)); }
                    catch (Exception e) { executor.Fault(target as Activity ?? executor.Root, e); }
                });
            }
        }

        public void RegisterForQueueItemAvailable(IActivityEventListener<QueueEventArgs> eventListener)
        {
            listeners.Add(eventListener);
            if (items.Count > 0)
                executor.Post(() =>
                {
                    if (listeners.Contains(eventListener) && items.Count > 0)
                        eventListener.OnEvent(executor.ContextFor(eventListener as Activity ?? executor.Root), new QueueEventArgs(QueueName));
                });
        }

        public void UnregisterForQueueItemAvailable(IActivityEventListener<QueueEventArgs> eventListener)
        {
            listeners.Remove(eventListener);
        }
    }
}
