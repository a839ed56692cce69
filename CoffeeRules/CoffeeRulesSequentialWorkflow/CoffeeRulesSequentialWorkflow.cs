/*
 * Builds a sequential workflow with one policy step that runs the rule set named "Coffee
 * Suggestion Rule Set", and exposes a coffee selection through a dependency property.
 */
namespace CoffeeRulesSequentialWorkflow {
    using System.ComponentModel.Design;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    
    
    [WorkflowSimulator.WorkflowSimulationUIAttribute(LocalServiceType="Default", UserInterfaceType="CoffeeRulesUI.CoffeeRulesPanel, CoffeeRulesUI")]
    public sealed class CoffeeRulesSequentialWorkflow : SequentialWorkflowActivity {
        
        /// <summary>
        /// Registers "Selection" with this class as owner, so the Selection accessors read and
        /// write the activity's property store instead of a field.
        /// </summary>
        public static readonly DependencyProperty SelectionProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Selection", typeof(CoffeeRules.CoffeeSelection), typeof(CoffeeRulesSequentialWorkflow));
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitializeComponent() {
            this.CanModifyActivities = true;
            System.Workflow.Activities.Rules.RuleSetReference ruleset = new System.Workflow.Activities.Rules.RuleSetReference();
            this.coffeePolicy = new System.Workflow.Activities.PolicyActivity();
            // coffeePolicy
            this.coffeePolicy.Name = "coffeePolicy";
            // ruleset
            ruleset.RuleSetName = "Coffee Suggestion Rule Set";
            // coffeePolicy
            this.coffeePolicy.RuleSetReference = ruleset;
            // CoffeeRulesSequentialWorkflow
            this.Activities.Add(this.coffeePolicy);
            this.Name = "CoffeeRulesSequentialWorkflow";
            this.CanModifyActivities = false;
        }
        private PolicyActivity coffeePolicy;
        public CoffeeRules.CoffeeSelection Selection {
            get {
                return ((CoffeeRules.CoffeeSelection)(this.GetValue(SelectionProperty)));
            }
            set {
                this.SetValue(SelectionProperty, value);
            }
        }
        public CoffeeRulesSequentialWorkflow() {
            this.InitializeComponent();
        }
    }
}
