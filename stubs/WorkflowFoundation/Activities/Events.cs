// Part of the WF3 stand-in (stubs/): delays, local-service events and calls of System.Workflow.Activities.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    /// <summary>Waits on a queue that a timer fills after TimeoutDuration.</summary>
    public sealed class DelayActivity : Activity, IEventActivity, IActivityEventListener<QueueEventArgs>
    {
        private string queueName;
        private Timer timer;

        public DelayActivity() { }
        public DelayActivity(string name) : base(name) { }

        public TimeSpan TimeoutDuration { get; set; }

        public event EventHandler InitializeTimeoutDuration;

        public IComparable QueueName { get { return queueName; } }

        private WorkflowQueue Queue(ActivityExecutionContext context)
        {
            var queuing = context.GetService<WorkflowQueuingService>();
            if (queueName == null)
            {
                if (InitializeTimeoutDuration != null) InitializeTimeoutDuration(this, EventArgs.Empty);
                queueName = Name + ":" + Guid.NewGuid();
                queuing.CreateWorkflowQueue(queueName, false);
                timer = queuing.StartTimer(queueName, TimeoutDuration);
            }
            return queuing.GetWorkflowQueue(queueName);
        }

        private void Release(ActivityExecutionContext context)
        {
            var queuing = context.GetService<WorkflowQueuingService>();
            queuing.StopTimer(timer);
            if (queueName != null) queuing.DeleteWorkflowQueue(queueName);
            timer = null;
            queueName = null;
        }

        public void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            Queue(parentContext).RegisterForQueueItemAvailable(parentEventHandler);
        }

        /// <summary>A delay whose timer has fired keeps its queue, so that the branch that won can run it.</summary>
        public void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            if (queueName == null) return;
            WorkflowQueue queue = Queue(parentContext);
            queue.UnregisterForQueueItemAvailable(parentEventHandler);
            if (queue.Count == 0) Release(parentContext);
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            WorkflowQueue queue = Queue(executionContext);
            if (queue.Count > 0)
            {
                Release(executionContext);
                return ActivityExecutionStatus.Closed;
            }
            queue.RegisterForQueueItemAvailable(this);
            return ActivityExecutionStatus.Executing;
        }

        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            if (ExecutionStatus != ActivityExecutionStatus.Executing) return;
            var context = (ActivityExecutionContext)sender;
            Release(context);
            context.CloseActivity();
        }

        protected internal override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            Release(executionContext);
            return ActivityExecutionStatus.Closed;
        }
    }

    [Serializable]
    public class ExternalDataEventArgs : EventArgs
    {
        /// <summary>
        /// Only InstanceId is kept here; WF3's ExternalDataEventArgs also carries Identity,
        /// WaitForIdle, WorkHandler and WorkItem, and this stub neither holds nor reads any of
        /// them.
        /// </summary>
        public ExternalDataEventArgs(Guid instanceId) { InstanceId = instanceId; }

        public Guid InstanceId { get; set; }
    }

    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class ExternalDataExchangeAttribute : Attribute
    {
    }

    /// <summary>Hooks every event of a local service's [ExternalDataExchange] interfaces and queues its arguments to the instance they name.</summary>
    public class ExternalDataExchangeService
    {
        private readonly List<object> services = new List<object>();

        /// <summary>
        /// Unlike WF3's ExternalDataExchangeService, which derives from WorkflowRuntimeService,
        /// this class holds the runtime in this internal property, and Forwarder.Raise dereferences
        /// it, so it has to be set before any service event fires.
        /// </summary>
        internal WorkflowRuntime Runtime { get; set; }

        internal static string EventQueueName(Type interfaceType, string eventName)
        {
            // WF3 names these queues with EventQueueName objects that also carry correlation
            // values; this stub builds a plain string, so two handlers in one workflow for the
            // same interface and event wait on the same queue.
            return interfaceType.FullName + "." + eventName;
        }

        public virtual void AddService(object service)
        {
            lock (services) services.Add(service);
            foreach (Type contract in service.GetType().GetInterfaces().Where(i => i.IsDefined(typeof(ExternalDataExchangeAttribute), false)))
                foreach (EventInfo e in contract.GetEvents())
                {
                    var forwarder = new Forwarder(this, EventQueueName(contract, e.Name));
                    e.AddEventHandler(service, Delegate.CreateDelegate(e.EventHandlerType, forwarder, typeof(Forwarder).GetMethod("Raise")));
                }
        }

        public virtual object GetService(Type serviceType)
        {
            lock (services) return services.FirstOrDefault(serviceType.IsInstanceOfType);
        }

        private sealed class Forwarder
        {
            private readonly ExternalDataExchangeService owner;
            private readonly string queueName;

            public Forwarder(ExternalDataExchangeService owner, string queueName)
            {
                this.owner = owner;
                this.queueName = queueName;
            }

            public void Raise(object sender, ExternalDataEventArgs e)
            {
                owner.Runtime.GetWorkflow(e.InstanceId).EnqueueItem(queueName, e, null, null);
            }
        }
    }

    /// <summary>Waits for an event of a local service interface; the queue is named after the interface and event.</summary>
    public class HandleExternalEventActivity : Activity, IEventActivity, IActivityEventListener<QueueEventArgs>
    {
        private Type interfaceType;
        private string eventName;

        public HandleExternalEventActivity() { }

        public virtual Type InterfaceType
        {
            get { return interfaceType; }
            set { interfaceType = value; }
        }

        public virtual string EventName
        {
            get { return eventName; }
            set { eventName = value; }
        }

        public event EventHandler<ExternalDataEventArgs> Invoked;

        public IComparable QueueName { get { return ExternalDataExchangeService.EventQueueName(InterfaceType, EventName); } }

        protected virtual void OnInvoked(EventArgs e) { }

        private WorkflowQueue Queue(ActivityExecutionContext context)
        {
            var queuing = context.GetService<WorkflowQueuingService>();
            if (!queuing.Exists(QueueName)) queuing.CreateWorkflowQueue(QueueName, false);
            return queuing.GetWorkflowQueue(QueueName);
        }

        public void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            Queue(parentContext).RegisterForQueueItemAvailable(parentEventHandler);
        }

        public void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            var queuing = parentContext.GetService<WorkflowQueuingService>();
            if (queuing.Exists(QueueName)) queuing.GetWorkflowQueue(QueueName).UnregisterForQueueItemAvailable(parentEventHandler);
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            WorkflowQueue queue = Queue(executionContext);
            if (queue.Count > 0)
            {
                Process(queue);
                return ActivityExecutionStatus.Closed;
            }
            queue.RegisterForQueueItemAvailable(this);
            return ActivityExecutionStatus.Executing;
        }

        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            if (ExecutionStatus != ActivityExecutionStatus.Executing) return;
            var context = (ActivityExecutionContext)sender;
            WorkflowQueue queue = Queue(context);
            if (queue.Count == 0) return;
            queue.UnregisterForQueueItemAvailable(this);
            Process(queue);
            context.CloseActivity();
        }

        private void Process(WorkflowQueue queue)
        {
            var args = (ExternalDataEventArgs)queue.Dequeue();
            if (Invoked != null) Invoked(this, args);
            OnInvoked(args);
        }

        protected internal override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            Unsubscribe(executionContext, this);
            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>Calls a method of a local service; arguments come from the parameter bindings named after the parameters.</summary>
    public class CallExternalMethodActivity : Activity
    {
        public CallExternalMethodActivity() { ParameterBindings = new WorkflowParameterBindingCollection(this); }

        public virtual Type InterfaceType { get; set; }
        public virtual string MethodName { get; set; }
        public WorkflowParameterBindingCollection ParameterBindings { get; private set; }

        public event EventHandler MethodInvoking;

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            if (MethodInvoking != null) MethodInvoking(this, EventArgs.Empty);
            object service = executionContext.GetService(InterfaceType);
            if (service == null) throw new InvalidOperationException("No local service implements " + InterfaceType.FullName + ".");
            MethodInfo method = InterfaceType.GetMethod(MethodName);
            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = parameters.Select(p => ParameterBindings.Contains(p.Name) ? ParameterBindings[p.Name].Value : null).ToArray();
            // The return value and any out or ref values are dropped here, while WF3's activity
            // writes them back to the parameter bindings, with the return value under
            // "(ReturnValue)".
            method.Invoke(service, arguments);
            return ActivityExecutionStatus.Closed;
        }
    }
}
