/*
 * Hosts a WorkflowDiagram on its own STA thread running a WinForms message loop. Tests reach the
 * diagram only through Ui, which blocks on form.Invoke until the call finishes on that thread. The
 * constructor waits for the form's Load, then loads the workflow type and hooks
 * AfterCreateWorkflowRuntime, so every runtime the diagram reports has its completed, terminated
 * and idled events recorded. UntilIdle and WaitForEnd wait on those records from the test thread,
 * and Dispose stops the runtime and closes the form, ending the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Workflow.Runtime;
using WorkflowSimulator;
using Xunit;

// One WinForms message loop and one runtime at a time: the tests share the machine's two cores.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorkflowSimulator.Tests
{
    /// <summary>
    /// A WorkflowDiagram on a thread that pumps messages, loaded as the simulator's LoadWorkflow
    /// loads a workflow type, with the runtime's events recorded for the test to wait on.
    /// </summary>
    public sealed class Simulation : IDisposable
    {
        /// <summary>
        /// This one bound covers every wait: form start, idle, end and thread join.
        /// </summary>
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private readonly Thread thread;
        private Form form;
        /// <summary>
        /// Each completion or termination adds one entry and WaitForEnd takes one, so a later run
        /// waits for its own end.
        /// </summary>
        private readonly BlockingCollection<string> outcomes = new BlockingCollection<string>();
        /// <summary>
        /// The idle counter is incremented with Interlocked by runtime events and read by
        /// UntilIdle's spin.
        /// </summary>
        private int idles;

        public WorkflowDiagram Diagram { get; private set; }
        public WorkflowCompletedEventArgs Completed { get; private set; }
        public WorkflowTerminatedEventArgs Terminated { get; private set; }

        public Simulation(Type workflowType)
        {
            var ready = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                form = new Form();
                Diagram = new WorkflowDiagram { Dock = DockStyle.Fill };
                form.Controls.Add(Diagram);
                // Invoke needs the form's handle, so the test thread waits for Load before any Ui
                // call.
                form.Load += (s, e) => ready.Set();
                Application.Run(form);
            });
            // WinForms controls require a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread cannot keep the test process alive if the loop hangs.
            thread.IsBackground = true;
            thread.Start();
            Assert.True(ready.Wait(Timeout), "the diagram's form did not start");
            Ui(d =>
            {
                // As WorkflowSimulationHost.LoadWorkflow: the attribute names the local service.
                var attributes = (WorkflowSimulationUIAttribute[])workflowType.GetCustomAttributes(typeof(WorkflowSimulationUIAttribute), true);
                // The local service type is set only when exactly one simulation attribute is
                // present. GetType with false returns null instead of throwing when the name does
                // not resolve.
                if (attributes.Length == 1)
                    d.LocalServiceType = Type.GetType(attributes[0].LocalServiceType, false);
                d.WorkflowType = workflowType;
                d.DisplayWorkflow();
                // The runtime is hooked whenever the diagram raises this event, not just once
                // here.
                d.AfterCreateWorkflowRuntime += (s, e) => Watch(d.WorkflowRuntime);
            });
        }

        private void Watch(WorkflowRuntime runtime)
        {
            runtime.WorkflowCompleted += (s, e) => { Completed = e; outcomes.Add("completed"); };
            runtime.WorkflowTerminated += (s, e) => { Terminated = e; outcomes.Add("terminated"); };
            runtime.WorkflowIdled += (s, e) => Interlocked.Increment(ref idles);
        }

        public void Ui(Action<WorkflowDiagram> action)
        {
            // Invoke runs the action on the form's thread and rethrows its exceptions on the
            // caller's thread.
            form.Invoke(new MethodInvoker(() => action(Diagram)));
        }

        public T Ui<T>(Func<WorkflowDiagram, T> function)
        {
            T result = default(T);
            // Invoke is synchronous, so the captured result is set by the time it returns.
            Ui(d => { result = function(d); });
            return result;
        }

        public object LocalService { get { return Diagram.LocalServiceInstance; } }

        public Guid InstanceId { get { return Diagram.WorkflowInstance.InstanceId; } }

        public int Idles { get { return idles; } }

        public void Run(Dictionary<string, object> parameters = null)
        {
            Ui(d => d.RunWorkflow(parameters));
        }

        /// <summary>Runs the action, then waits until the instance has gone idle once more.</summary>
        public void UntilIdle(Action action)
        {
            // The count is taken before the action, so an idle the action causes is seen even if
            // it fires before the spin starts.
            int before = idles;
            action();
            // Any pending outcome also ends the wait, so an action that finishes the instance
            // without idling does not time out.
            Assert.True(SpinWait.SpinUntil(() => idles > before || outcomes.Count > 0, Timeout), "the instance did not go idle");
        }

        public string WaitForEnd()
        {
            string outcome;
            Assert.True(outcomes.TryTake(out outcome, Timeout), "the instance neither completed nor terminated");
            return outcome;
        }

        public WorkflowCompletedEventArgs WaitForCompletion()
        {
            string outcome = WaitForEnd();
            // On termination, the failure message carries the runtime's exception.
            Assert.True(outcome == "completed", "the instance terminated: " + (Terminated != null ? Terminated.Exception.ToString() : ""));
            return Completed;
        }

        public void Dispose()
        {
            // The runtime is stopped before the form closes. The join is bounded so a stuck loop
            // cannot hang disposal.
            if (Diagram.WorkflowRuntime != null) Diagram.WorkflowRuntime.StopRuntime();
            form.BeginInvoke(new MethodInvoker(form.Close));
            thread.Join(Timeout);
        }
    }
}
