// Part of the WF3 stand-in (stubs/): rule conditions and rule sets named in the workflow's .rules resource.
using System;
using System.Workflow.ComponentModel;

namespace System.Workflow.Activities.Rules
{
    /// <summary>A condition of the workflow's rules resource, evaluated with this = the root activity.</summary>
    public class RuleConditionReference : ActivityCondition
    {
        public string ConditionName { get; set; }

        public override bool Evaluate(Activity activity, IServiceProvider provider)
        {
            Activity root = activity;
            while (root.Parent != null) root = root.Parent;
            return RuleEngine.EvaluateCondition(root, ConditionName);
        }
    }

    public class RuleSetReference
    {
        public RuleSetReference() { }
        public RuleSetReference(string ruleSetName) { RuleSetName = ruleSetName; }

        public string RuleSetName { get; set; }
    }
}

namespace System.Workflow.Activities
{
    using System.Workflow.Activities.Rules;

    /// <summary>Runs a rule set of the workflow's rules resource against the root activity.</summary>
    public sealed class PolicyActivity : Activity
    {
        public PolicyActivity() { }

        public RuleSetReference RuleSetReference { get; set; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            Activity root = this;
            while (root.Parent != null) root = root.Parent;
            RuleEngine.ExecuteRuleSet(root, RuleSetReference.RuleSetName);
            return ActivityExecutionStatus.Closed;
        }
    }
}

namespace System.Workflow.Activities.Rules.Design
{
    /// <summary>Present so that the project's using directives of this namespace resolve.</summary>
    internal static class NamespaceMarker { }
}
