// Part of the WF3 stand-in (stubs/): fault, compensation, cancellation and transaction activities.
using System;
using System.Linq;
using System.Transactions;

namespace System.Workflow.ComponentModel
{
    /// <summary>
    /// This interface declares nothing here, unlike the real ICompensatableActivity, which requires
    /// Compensate(ActivityExecutionContext); this stub's executor instead schedules the activity's
    /// CompensationHandlerActivity child.
    /// </summary>
    public interface ICompensatableActivity
    {
    }

    public sealed class FaultHandlersActivity : CompositeActivity
    {
        public FaultHandlersActivity() { }

        /// <summary>The handler whose FaultType matched the fault being handled.</summary>
        internal FaultHandlerActivity Chosen { get; set; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            if (Chosen == null) return ActivityExecutionStatus.Closed;
            executionContext.ExecuteActivity(Chosen);
            return ActivityExecutionStatus.Executing;
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child)
        {
            context.CloseActivity();
        }
    }

    public sealed class FaultHandlerActivity : CompositeActivity
    {

        public FaultHandlerActivity() { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) { return ExecuteInSequence(executionContext); }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { ContinueInSequence(context, child); }

        public Exception Fault { get; internal set; }

        public Type FaultType { get; set; }
    }

    public sealed class CompensationHandlerActivity : CompositeActivity
    {
        public CompensationHandlerActivity() { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) { return ExecuteInSequence(executionContext); }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { ContinueInSequence(context, child); }
    }

    public sealed class CancellationHandlerActivity : CompositeActivity
    {
        public CancellationHandlerActivity() { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) { return ExecuteInSequence(executionContext); }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { ContinueInSequence(context, child); }
    }

    public sealed class ThrowActivity : Activity
    {
        public Type FaultType { get; set; }

        /// <summary>
        /// Only FaultType is read, and the exception is built with its parameterless constructor;
        /// the real ThrowActivity also has a Fault property that holds the exception instance to
        /// throw.
        /// </summary>
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            throw (Exception)Activator.CreateInstance(FaultType ?? typeof(Exception));
        }
    }

    public sealed class WorkflowTransactionOptions
    {
        public IsolationLevel IsolationLevel { get; set; } = IsolationLevel.Serializable;
    }

    /// <summary>Runs its children inside an ambient System.Transactions transaction, committed when they all succeed.</summary>
    public sealed class CompensatableTransactionScopeActivity : CompositeActivity, ICompensatableActivity
    {
        public CompensatableTransactionScopeActivity() { }

        public WorkflowTransactionOptions TransactionOptions { get; set; } = new WorkflowTransactionOptions();

        internal CommittableTransaction Transaction { get; private set; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            Transaction = new CommittableTransaction(new TransactionOptions
            {
                IsolationLevel = TransactionOptions.IsolationLevel
            });
            return ExecuteInSequence(executionContext);
        }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { ContinueInSequence(context, child); }

        internal void EndTransaction(bool commit)
        {
            CommittableTransaction transaction = Transaction;
            Transaction = null;
            if (transaction == null) return;
            try
            {
                if (commit) transaction.Commit();
                else transaction.Rollback();
                transaction.Dispose();
            }
            catch (Exception e) when (e is ObjectDisposedException || e.InnerException is ObjectDisposedException)
            {
                // Mono's SqlClient throws here after the server has already committed or rolled
                // back (mono/mono#16440), and Dispose then rolls back again and throws; the outcome stands.
            }
        }
    }
}
