/*
 * Runs a sequential workflow that repeats the bug review cycle while the bug report is not closed.
 * The designer half wraps that cycle in a while loop whose code condition calls IsBugActive, and
 * binds the review activities to the BugReport dependency property.
 */
namespace BugWorkflow
{
    using System.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;

    [WorkflowSimulator.WorkflowSimulationUIAttribute(LocalServiceType = "BugWorkflow.BugWorkflowService, BugWorkflowLocalService", UserInterfaceType = "BugWorkflow.BugReviewPanel, BugWorkflowUI")]
    public sealed partial class BugWorkflowSequential : SequentialWorkflowActivity
    {
        public BugReport BugReport
        {
            get { return ((BugReport)(base.GetValue(BugReportProperty))); }
            set { base.SetValue(BugReportProperty, value); }
        }

        public BugWorkflowSequential()
        {
            InitializeComponent();
        }

        private void IsBugActive(object sender, ConditionalEventArgs e)
        {
            // This is evaluated before each pass of the loop. Any status other than exactly
            // "Closed" (a case-sensitive comparison) runs the cycle again.
            e.Result = this.BugReport.Status != "Closed";
        }

        /// <summary>
        /// The designer's bind paths "BugReport" and "BugReport.Submitter" resolve through this
        /// registration, so renaming the property breaks those bindings.
        /// </summary>
        public static readonly DependencyProperty BugReportProperty = DependencyProperty.Register("BugReport", typeof(BugReport), typeof(BugWorkflowSequential));
    }
}
