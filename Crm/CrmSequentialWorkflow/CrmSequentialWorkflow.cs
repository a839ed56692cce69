/*
 * Defines a workflow that first records the lead assignment, then waits for whichever of the deal,
 * no-deal or no-response events arrives first and records that outcome. Each record carries
 * SalesLead.SalesPerson through an activity binding. AllowUpdates decides whether a running
 * instance may be changed.
 */
namespace Crm
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.Runtime;
    using WorkflowSimulator;

    [WorkflowSimulationUIAttribute(LocalServiceType = "Crm.CrmService, CrmLocalService", UserInterfaceType = "Crm.CrmPanel, CrmUI")]
    public sealed partial class CrmSequentialWorkflow: SequentialWorkflowActivity
    {
        /// <summary>
        /// The tracking steps reach the sales person through bindings on this property's path, so
        /// the name registered here must stay "SalesLead".
        /// </summary>
        public static readonly DependencyProperty SalesLeadProperty = DependencyProperty.Register("SalesLead", typeof(Crm.SalesLead), typeof(Crm.CrmSequentialWorkflow));

        [DescriptionAttribute("SalesLead")]
        [CategoryAttribute("SalesLead Category")]
        [BrowsableAttribute(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public SalesLead SalesLead
        {
            get
            {
                return ((SalesLead)(base.GetValue(Crm.CrmSequentialWorkflow.SalesLeadProperty)));
            }
            set
            {
                base.SetValue(Crm.CrmSequentialWorkflow.SalesLeadProperty, value);
            }
        }

        public static readonly DependencyProperty AllowUpdatesProperty = DependencyProperty.Register("AllowUpdates", typeof(bool), typeof(Crm.CrmSequentialWorkflow));      

        [DescriptionAttribute("AllowUpdates")]
        [CategoryAttribute("AllowUpdates Category")]
        [BrowsableAttribute(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AllowUpdates
        {
            get
            {
                return ((bool)(base.GetValue(Crm.CrmSequentialWorkflow.AllowUpdatesProperty)));
            }
            set
            {
                base.SetValue(Crm.CrmSequentialWorkflow.AllowUpdatesProperty, value);
            }
        }
        
        public CrmSequentialWorkflow()
        {
            // Builds the activity tree and wires AreUpdatesAllowed as the dynamic-update
            // condition, so the constructor must call it.
            InitializeComponent();
        }

        private void AreUpdatesAllowed(object sender, ConditionalEventArgs e)
        {
            // Changes to a running instance are allowed only when this sets Result to true.
            e.Result = AllowUpdates;
        }              
    }
}
