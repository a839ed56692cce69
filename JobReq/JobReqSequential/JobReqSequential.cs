/*
 * Declares the job requisition workflow and the request data it carries. The designer-built tree
 * first assigns the request to "Senior Manager". It then loops, waiting for a review and branching
 * on who reviewed it. The custom activities write AssignedTo and CurrentStatus through
 * ActivityBind paths that name these properties. The attribute names the local service and UI
 * types that a workflow simulator loads.
 */
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using SimpleWorkflows.SampleActivities;
using WorkflowSimulator;
using JobReqLocalService;

namespace SimpleWorkflows
{
    [WorkflowSimulationUI(
     LocalServiceType = "JobReqLocalService.SubmitJobReqReviewService, JobReqLocalService",
     UserInterfaceType = "JobReqUI.JobReqReviewPanel, JobReqUI")]
    public sealed partial class JobReqSequential : SequentialWorkflowActivity
    {
        public JobReqSequential()
        {
            // whileIncomplete repeats WaitForReview and then WhoSubmitted for as long as the
            // AreReviewsComplete rule condition evaluates true.
            InitializeComponent();
        }

        private string _jobCode;
        public string JobCode
        {
            get { return _jobCode; }
            set { _jobCode =value; }
        }

        private string _jobDescription;
        public string JobDescription
        {
            get { return _jobDescription ; }
            set { _jobDescription = value; }
        }

        private string _payGrade;
        public string PayGrade
        {
            get { return _payGrade; }
            set { _payGrade = value; }
        }

        private string _requestedBy;
        public string RequestedBy
        {
            get { return _requestedBy; }
            set { _requestedBy = value; }
        }

        private string _currentStatus;
        /// <summary>
        /// This is written by name through the binding path "CurrentStatus", so renaming it breaks
        /// all four status activities.
        /// </summary>
        public string CurrentStatus
        {
            get { return _currentStatus; }
            set { _currentStatus = value; }
        }

        private string _assignedTo;
        public string AssignedTo
        {
            get { return _assignedTo; }
            set { _assignedTo = value; }
        }
    }
}
