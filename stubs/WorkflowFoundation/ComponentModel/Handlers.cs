// Part of the WF3 stand-in (stubs/): fault, compensation, cancellation and transaction activities.
using System;
using System.Linq;
using System.Transactions;

namespace System.Workflow.ComponentModel
{
    public interface ICompensatableActivity
    {
    }

    public sealed class FaultHandlersActivity : CompositeActivity
    {
        public FaultHandlersActivity() { }
        public FaultHandlersActivity(string name) : base(name) { }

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
        public static readonly DependencyProperty FaultProperty = DependencyProperty.Register("Fault", typeof(Exception), typeof(FaultHandlerActivity));
        public static readonly DependencyProperty FaultTypeProperty = DependencyProperty.Register("FaultType", typeof(Type), typeof(FaultHandlerActivity));

        public FaultHandlerActivity() { }
        public FaultHandlerActivity(string name) : base(name) { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) { return ExecuteInSequence(executionContext); }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { ContinueInSequence(context, child); }

        public Exception Fault { get { return (Exception)GetValue(FaultProperty); } }

        public Type FaultType
        {
            get { return (Type)GetValue(FaultTypeProperty); }
            set { SetValue(FaultTypeProperty, value); }
        }
    }

    public sealed class CompensationHandlerActivity : CompositeActivity
    {
        public CompensationHandlerActivity() { }
        public CompensationHandlerActivity(string name) : base(name) { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) { return ExecuteInSequence(executionContext); }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { ContinueInSequence(context, child); }
    }

    public sealed class CancellationHandlerActivity : CompositeActivity
    {
        public CancellationHandlerActivity() { }
        public CancellationHandlerActivity(string name) : base(name) { }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) { return ExecuteInSequence(executionContext); }

        internal override void OnChildClosed(ActivityExecutionContext context, Activity child) { ContinueInSequence(context, child); }
    }

    public sealed class ThrowActivity : Activity
    {
        public static readonly DependencyProperty FaultProperty = DependencyProperty.Register("Fault", typeof(Exception), typeof(ThrowActivity));
        public static readonly DependencyProperty FaultTypeProperty = DependencyProperty.Register("FaultType", typeof(Type), typeof(ThrowActivity));

        public ThrowActivity() { }
        public ThrowActivity(string name) : base(name) { }

        public Exception Fault
        {
            get { return (Exception)GetValue(FaultProperty); }
            set { SetValue(FaultProperty, value); }
        }

        public Type FaultType
        {
            get { return (Type)GetValue(FaultTypeProperty); }
            set { SetValue(FaultTypeProperty, value); }
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            throw Fault ?? (Exception)Activator.CreateInstance(FaultType ?? typeof(Exception));
        }
    }

    public sealed class WorkflowTransactionOptions
    {
        public IsolationLevel IsolationLevel { get; set; } = IsolationLevel.Serializable;
        public TimeSpan TimeoutDuration { get; set; } = TimeSpan.FromSeconds(30);
    }

    /// <summary>Runs its children inside an ambient System.Transactions transaction, committed when they all succeed.</summary>
    public sealed class CompensatableTransactionScopeActivity : CompositeActivity, ICompensatableActivity
    {
        public CompensatableTransactionScopeActivity() { }
        public CompensatableTransactionScopeActivity(string name) : base(name) { }

        public WorkflowTransactionOptions TransactionOptions { get; set; } = new WorkflowTransactionOptions();

        internal CommittableTransaction Transaction { get; private set; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            Transaction = new CommittableTransaction(new TransactionOptions
            {
                IsolationLevel = TransactionOptions.IsolationLevel,
                Timeout = TransactionOptions.TimeoutDuration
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

        internal override Activity Clone()
        {
            var copy = (CompensatableTransactionScopeActivity)base.Clone();
            copy.Transaction = null;
            copy.TransactionOptions = new WorkflowTransactionOptions { IsolationLevel = TransactionOptions.IsolationLevel, TimeoutDuration = TransactionOptions.TimeoutDuration };
            return copy;
        }
    }
}
