// Part of the WF3 stand-in (stubs/): dynamic update (WorkflowChanges) and parameter bindings.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Workflow.ComponentModel.Compiler;

namespace System.Workflow.ComponentModel
{
    /// <summary>A transient copy of a running workflow; WorkflowInstance.ApplyWorkflowChanges carries its edits over.</summary>
    public sealed class WorkflowChanges
    {
        public static readonly DependencyProperty ConditionProperty = DependencyProperty.Register("Condition", typeof(ActivityCondition), typeof(WorkflowChanges));

        /// <summary>
        /// A null rootActivity fails in Clone with a NullReferenceException here, where the real
        /// WorkflowChanges constructor throws ArgumentNullException.
        /// </summary>
        public WorkflowChanges(Activity rootActivity)
        {
            OriginalWorkflow = rootActivity;
            TransientWorkflow = (CompositeActivity)rootActivity.Clone();
        }

        internal Activity OriginalWorkflow { get; private set; }

        public CompositeActivity TransientWorkflow { get; private set; }

        /// <summary>Checks that every activity name stays unique.</summary>
        public ValidationErrorCollection Validate()
        {
            var errors = new ValidationErrorCollection();
            foreach (var duplicate in WorkflowExecutor.Walk(TransientWorkflow).GroupBy(a => a.Name).Where(g => g.Count() > 1))
                errors.Add(new ValidationError("Activity name '" + duplicate.Key + "' is used more than once.", 0x119));
            return errors;
        }

        /// <summary>Makes the running tree match the transient one: its new children are added, the missing ones removed.</summary>
        internal void Apply(WorkflowExecutor executor)
        {
            Merge(executor, TransientWorkflow);
        }

        private static void Merge(WorkflowExecutor executor, CompositeActivity transient)
        {
            var original = (CompositeActivity)transient.CloneSource;
            var kept = transient.Activities.Where(a => a.CloneSource != null).Select(a => a.CloneSource).ToList();
            foreach (Activity removed in original.Activities.Where(a => !kept.Contains(a)).ToList())
            {
                original.Activities.Remove(removed);
                if (original.ExecutionStatus == ActivityExecutionStatus.Executing)
                    original.OnChildRemoved(executor.ContextFor(original), removed);
            }
            for (int i = 0; i < transient.Activities.Count; i++)
            {
                Activity child = transient.Activities[i];
                if (child.CloneSource != null)
                {
                    if (child is CompositeActivity) Merge(executor, (CompositeActivity)child);
                    continue;
                }
                original.Activities.Insert(Math.Min(i, original.Activities.Count), child);
                foreach (Activity added in WorkflowExecutor.Walk(child)) added.Initialize(executor.Instance.ServiceProvider);
                if (original.ExecutionStatus == ActivityExecutionStatus.Executing)
                    original.OnChildAdded(executor.ContextFor(original), child);
            }
        }
    }

    public sealed class WorkflowParameterBinding : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(WorkflowParameterBinding));

        public WorkflowParameterBinding() { }
        public WorkflowParameterBinding(string parameterName) { ParameterName = parameterName; }

        public string ParameterName { get; set; }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        internal Activity Owner { get; set; }

        internal override Activity BindContext { get { return Owner; } }
    }

    public sealed class WorkflowParameterBindingCollection : KeyedCollection<string, WorkflowParameterBinding>
    {
        private readonly Activity owner;

        public WorkflowParameterBindingCollection(Activity owner) { this.owner = owner; }

        protected override string GetKeyForItem(WorkflowParameterBinding item) { return item.ParameterName; }

        protected override void InsertItem(int index, WorkflowParameterBinding item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
        }
    }
}

namespace System.Workflow.ComponentModel.Compiler
{
    public enum ValidationOption { None, Optional, Required }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidationOptionAttribute : Attribute
    {
        /// <summary>
        /// The option is discarded; the real attribute keeps it in its ValidationOption property.
        /// </summary>
        public ValidationOptionAttribute(ValidationOption validationOption) { }
    }

    public class ValidationError
    {
        /// <summary>
        /// The error number is dropped, unlike the real ValidationError, which exposes it as
        /// ErrorNumber.
        /// </summary>
        public ValidationError(string errorText, int errorNumber) { ErrorText = errorText; }

        public string ErrorText { get; private set; }
        public bool IsWarning { get { return false; } }
    }

    public sealed class ValidationErrorCollection : Collection<ValidationError>
    {
        public bool HasErrors { get { return this.Any(e => !e.IsWarning); } }
    }

    /// <summary>The designer's type lookup service; the simulator only registers it.</summary>
    public interface ITypeProvider
    {
    }

    public sealed class TypeProvider : ITypeProvider
    {
        /// <summary>
        /// The argument is ignored and no types are resolved, unlike the real TypeProvider.
        /// </summary>
        public TypeProvider(IServiceProvider serviceProvider) { }
    }
}

namespace System.Workflow.ComponentModel.Serialization
{
    /// <summary>Present so that the project's using directives of this namespace resolve.</summary>
    internal static class NamespaceMarker { }
}
