/*
 * Runs a sales lead through a state machine workflow. The constructor builds the activity tree:
 * the initial state records the lead's sales person, then waits for a deal, no-deal or no-response
 * event, records a closing entry and moves to Complete. AreUpdatesAllowed is registered as the
 * dynamic update condition, so whether the running instance accepts changes depends on
 * AllowUpdates when the check is made.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace Crm
{
    [WorkflowSimulator.WorkflowSimulationUIAttribute(LocalServiceType="Crm.CrmService, CrmLocalService", UserInterfaceType="Crm.CrmPanel, CrmUI")]
    public sealed partial class CrmStateMachineWorkflow : StateMachineWorkflowActivity
    {
        /// <summary>
        /// Backing store for SalesLead; the designer binds each tracking activity's value to the
        /// path "SalesLead.SalesPerson" through it.
        /// </summary>
        public static readonly DependencyProperty SalesLeadProperty = DependencyProperty.Register("SalesLead", typeof(Crm.SalesLead), typeof(Crm.CrmStateMachineWorkflow));

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [BrowsableAttribute(true)]
        [CategoryAttribute("Misc")]
        public Crm.SalesLead SalesLead
        {
            get
            {
                return ((Crm.SalesLead)(base.GetValue(Crm.CrmStateMachineWorkflow.SalesLeadProperty)));
            }
            set
            {
                base.SetValue(Crm.CrmStateMachineWorkflow.SalesLeadProperty, value);
            }
        }

        public static readonly DependencyProperty AllowUpdatesProperty = DependencyProperty.Register("AllowUpdates", typeof(System.Boolean), typeof(Crm.CrmStateMachineWorkflow));

        public bool AllowUpdates
        {
            get
            {
                return ((bool)(base.GetValue(CrmStateMachineWorkflow.AllowUpdatesProperty)));
            }
            set
            {
                base.SetValue(CrmStateMachineWorkflow.AllowUpdatesProperty, value);
            }
        }

        public CrmStateMachineWorkflow()
        {
            // Builds the states and transitions and hooks AreUpdatesAllowed as the update
            // condition.
            InitializeComponent();
        }

        /// <summary>
        /// A false result makes the runtime refuse changes to this running instance.
        /// </summary>
        private void AreUpdatesAllowed(object sender, ConditionalEventArgs e)
        {
            e.Result = AllowUpdates;
        }
    }
}
