/*
 * A Windows Workflow Foundation state machine with two states. On entering InitialState, a
 * PolicyActivity evaluates the "Coffee Suggestion Rule Set" against this workflow, so its rules
 * can reach Selection. A SetStateActivity then moves to CompletedState, which is set as the
 * completed state and ends the workflow.
 */
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using WorkflowSimulator;
using CoffeeRules;

namespace CoffeeRulesStateMachineWorkflow
{
	/// <summary>
	/// The panel type is given as an assembly-qualified string, so it resolves only if that
	/// assembly can be loaded.
	/// </summary>
	[WorkflowSimulationUIAttribute(LocalServiceType="Default", UserInterfaceType="CoffeeRulesUI.CoffeeRulesPanel, CoffeeRulesUI")]
	public sealed class CoffeeRulesStateMachineWorkflow : StateMachineWorkflowActivity
	{
        private SetStateActivity setStateCompleted;
        private StateInitializationActivity evalSuggestionPolicy;
        private StateActivity CompletedState;
        private PolicyActivity coffeePolicy;
        private StateActivity InitialState;

        public CoffeeRulesStateMachineWorkflow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selection is kept in the activity's dependency property store through GetValue and
        /// SetValue, not in a field.
        /// </summary>
        public static readonly DependencyProperty SelectionProperty = DependencyProperty.Register("Selection", typeof(CoffeeRules.CoffeeSelection), typeof(CoffeeRulesStateMachineWorkflow));

        public CoffeeRules.CoffeeSelection Selection
        {
            get
            {
                return ((CoffeeRules.CoffeeSelection)(this.GetValue(CoffeeRulesStateMachineWorkflow.SelectionProperty)));
            }
            set
            {
                this.SetValue(CoffeeRulesStateMachineWorkflow.SelectionProperty, value);
            }
        }

        /// <summary>
        /// Children can only be added while CanModifyActivities is true. The policy is added before
        /// the state change, so rules run before the transition.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            RuleSetReference suggestionRuleSetReference = new RuleSetReference();
            this.setStateCompleted = new SetStateActivity();
            this.coffeePolicy = new PolicyActivity();
            this.evalSuggestionPolicy = new StateInitializationActivity();
            this.CompletedState = new StateActivity();
            this.InitialState = new StateActivity();

            // setStateCompleted
            this.setStateCompleted.Name = "setStateCompleted";
            this.setStateCompleted.TargetStateName = "CompletedState";

            // coffeePolicy
            this.coffeePolicy.Name = "coffeePolicy";
            suggestionRuleSetReference.RuleSetName = "Coffee Suggestion Rule Set";
            this.coffeePolicy.RuleSetReference = suggestionRuleSetReference;

            // evalSuggestionPolicy
            this.evalSuggestionPolicy.Activities.Add(this.coffeePolicy);
            this.evalSuggestionPolicy.Activities.Add(this.setStateCompleted);
            this.evalSuggestionPolicy.Name = "evalSuggestionPolicy";

            // CompletedState
            this.CompletedState.Name = "CompletedState";

            // InitialState
            this.InitialState.Activities.Add(this.evalSuggestionPolicy);
            this.InitialState.Name = "InitialState";

            // CoffeeRulesStateMachineWorkflow
            this.Activities.Add(this.InitialState);
            this.Activities.Add(this.CompletedState);
            this.CompletedStateName = "CompletedState";
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "InitialState";
            this.Name = "CoffeeRulesStateMachineWorkflow";
            this.CanModifyActivities = false;
        }
	}
}
