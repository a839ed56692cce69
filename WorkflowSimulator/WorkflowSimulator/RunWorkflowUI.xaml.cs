/*
 * Default control panel for a loaded workflow: its button tells whatever diagram was assigned to
 * WorkflowDiagram to run the workflow.
 */
using System.Windows;
using System.Windows.Controls;

namespace WorkflowSimulator
{
    public partial class RunWorkflowUI : UserControl, IWorkflowUI
    {
        public WorkflowDiagram WorkflowDiagram { get; set; }

        public RunWorkflowUI()
        {
            InitializeComponent();
        }

        private void btnRunSimulation_Click(object sender, RoutedEventArgs e)
        {
            this.WorkflowDiagram.RunWorkflow();

        }
    }
}
