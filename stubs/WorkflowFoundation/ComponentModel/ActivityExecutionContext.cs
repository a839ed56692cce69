// Part of the WF3 stand-in (stubs/): the context an activity executes in.
using System;

namespace System.Workflow.ComponentModel
{
    public sealed class ActivityExecutionContext : IServiceProvider
    {
        private readonly WorkflowExecutor executor;

        internal ActivityExecutionContext(WorkflowExecutor executor, Activity activity)
        {
            this.executor = executor;
            Activity = activity;
        }

        public Activity Activity { get; private set; }

        internal WorkflowExecutor Executor { get { return executor; } }

        public object GetService(Type serviceType) { return executor.GetService(serviceType); }

        public T GetService<T>() { return (T)executor.GetService(typeof(T)); }

        /// <summary>Schedules the child; it runs on the instance's thread after the current work item.</summary>
        public void ExecuteActivity(Activity activity) { executor.Schedule(activity); }

        public void CancelActivity(Activity activity) { executor.Cancel(activity); }

        public void CloseActivity() { executor.Close(Activity); }

        public void TrackData(string userDataKey, object userData) { executor.TrackUser(Activity, userDataKey, userData); }
    }
}
