/*
 * Contract for a UI component that exposes a read-write workflow diagram.
 */
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using WorkflowSimulator.Properties;

namespace WorkflowSimulator
{
    public interface IWorkflowUI
    {
        WorkflowDiagram WorkflowDiagram
        {
            get;
            set;
        }
    }
}
