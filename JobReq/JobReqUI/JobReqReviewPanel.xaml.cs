/*
 * A WPF panel that collects a job requisition, starts a workflow with its fields and then lets a
 * reviewer approve or deny each stage. Submit locks the inputs, runs the workflow through
 * WorkflowDiagram and subscribes to the runtime's idle and completed events. Idle shows the review
 * buttons and completed hides them, and both write _currentStatus into the title. WorkflowDiagram
 * must be set before any button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Workflow.Runtime;
using WorkflowSimulator;
using JobReqLocalService;


namespace JobReqUI
{
    /// <summary>
    /// Interaction logic for JobReqReviewPanel.xaml
    /// </summary>
    public partial class JobReqReviewPanel : UserControl,IWorkflowUI
    {
        /// <summary>
        /// Status text for the title; the click handlers advance it locally rather than reading it
        /// from the workflow.
        /// </summary>
        private String _currentStatus;
                
        private WorkflowDiagram _workflowDiagram;
        public WorkflowDiagram WorkflowDiagram
        {
            get {return _workflowDiagram;}
            set {_workflowDiagram = value;}
        }

        public JobReqReviewPanel()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Moves the local status one stage: Senior Manager review becomes HR review, and HR review
        /// becomes Approved; any other status stays as it is.
        /// </summary>
        private void btnApprove_Click(object sender, RoutedEventArgs e)
        {
            // external event
            SubmitJobReqReviewService service = WorkflowDiagram.LocalServiceInstance as SubmitJobReqReviewService;
            // If the local service is not a SubmitJobReqReviewService, the click does nothing and
            // the status and buttons stay unchanged.
            if ( null != service)
            {
                // set variables for the eventargs we are sending back to the bookmark on the workflow
                if (_currentStatus == "Awaiting Senior Manager Review")
                {
                     _currentStatus = "Awaiting HR Review";
                }
                else if (_currentStatus == "Awaiting HR Review")
                {
                    _currentStatus = "Approved";
                }
                // The buttons are hidden before the review is raised, so further clicks can't send
                // another review until the idle handler shows them again.
                btnApprove.Visibility = Visibility.Hidden;
                btnDeny.Visibility = Visibility.Hidden;

                service.OnSubmitJobReqReview(new ReviewData("Approved", WorkflowDiagram.WorkflowInstance.InstanceId));
            }
        }

        /// <summary>
        /// Sets the status to Denied whatever stage the review has reached.
        /// </summary>
        private void btnDeny_Click(object sender, RoutedEventArgs e)
        {
            // external event
            SubmitJobReqReviewService service = WorkflowDiagram.LocalServiceInstance as SubmitJobReqReviewService;
            if (null != service)
            {
                // set variables for the eventargs we are sending back to the bookmark on the workflow

                _currentStatus ="Denied";
                btnApprove.Visibility = Visibility.Hidden;
                btnDeny.Visibility = Visibility.Hidden;

                service.OnSubmitJobReqReview(new ReviewData("Denied", WorkflowDiagram.WorkflowInstance.InstanceId));

               

            }
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            btnSubmit.Visibility = Visibility.Hidden;
            // The inputs are disabled so the values passed to the workflow stay the ones on
            // screen.
            txtJobCode.IsEnabled = false;
            
            txtJobDescription.IsEnabled = false;
            txtPayGrade.IsEnabled = false;
            txtRequestedBy.IsEnabled = false;
            // This starting status is the exact string the approve handler looks for to begin the
            // stage chain.
            _currentStatus = "Awaiting Senior Manager Review";
            
            Dictionary<string, object> workflowParameters = new Dictionary<string, object>()
                {
                    { "JobCode", txtJobCode.Text},
                    { "JobDescription",txtJobDescription.Text},
                    {"PayGrade",txtPayGrade.Text},
                    {"RequestedBy",txtRequestedBy.Text},
                    {"CurrentStatus",_currentStatus}
                };

            // submit the job req and potentially hydrate the events
            this.WorkflowDiagram.RunWorkflow(workflowParameters);

            // The handlers are attached after RunWorkflow returns, and they receive these runtime
            // events for every instance on the runtime, not only this one.
            WorkflowDiagram.WorkflowRuntime.WorkflowIdled +=new EventHandler<WorkflowEventArgs>(WorkflowRuntime_WorkflowIdled);
            WorkflowDiagram.WorkflowRuntime.WorkflowCompleted += new EventHandler<WorkflowCompletedEventArgs>(WorkflowRuntime_WorkflowCompleted);

        }

        /// <summary>
        /// On completion the title shows the final status, for example "Job Requisition -
        /// Approved", and the review buttons are removed.
        /// </summary>
        private void WorkflowRuntime_WorkflowCompleted(object sender, WorkflowCompletedEventArgs e)
        {
            btnSubmit.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate
            {
                txtTitle.Text = "Job Requisition - " + _currentStatus;
                btnApprove.Visibility = Visibility.Hidden;
                btnDeny.Visibility = Visibility.Hidden;

            })); 

        }

        /// <summary>
        /// Runtime events arrive off the UI thread, so the updates are marshalled through the
        /// button's dispatcher.
        /// </summary>
        private void WorkflowRuntime_WorkflowIdled(object sender, WorkflowEventArgs e)
        {
            
            // get status
            //RESTRICTION- must have same thread to update UI
            btnSubmit.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate
            {
                txtTitle.Text = "Job Requisition - " + _currentStatus;
                btnApprove.Visibility = Visibility.Visible;
                btnDeny.Visibility = Visibility.Visible;
            }));

        }

        
    }


}
