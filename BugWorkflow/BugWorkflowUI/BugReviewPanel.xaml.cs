/*
 * A WPF panel that shows one bug report and lets the user move it through a review workflow by
 * role. The constructor seeds an unsubmitted report assigned to QA, and UpdateUIState rebinds the
 * form and picks which action buttons show from the report's role and status. The first Submit
 * starts a workflow instance through WorkflowDiagram and hooks the assignment, idle and completion
 * events. Each later button click forwards the report and the instance id to the local
 * BugWorkflowService. Handlers for those events marshal their UI work through the grid's
 * Dispatcher, and WorkflowDiagram must be set before any button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel.Compiler;
using WorkflowSimulator;

namespace BugWorkflow
{
    public partial class BugReviewPanel : UserControl, IWorkflowUI
    {
        /// <summary>
        /// Registered with no metadata, so the property has no default value and nothing reacts to
        /// its changes by itself. Callers run UpdateUIState to refresh the view.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BugReportProperty =
            System.Windows.DependencyProperty.Register("BugReport", typeof(BugReport), typeof(BugReviewPanel));

        public BugReport BugReport
        {
            get { return (BugReport)this.GetValue(BugReportProperty); }
            set { this.SetValue(BugReportProperty, value); }
        }

        public WorkflowDiagram WorkflowDiagram { get; set; }

        public BugReviewPanel()
        {            
            InitializeComponent();
            this.BugReport = new BugReport()
            {
                AssignedToRole = "QA",
                AssignedToUser = "Quinn Checker"
            };

            UpdateUIState();
        }

        #region UI-related private methods

        private void UpdateUIState()
        {
            BugReport bugReport = this.BugReport;

            // Clearing the DataContext first makes WPF rebind even when the same report object is
            // assigned again. Without it, changes to the report's fields could stay unseen on the
            // form.
            gridReport.DataContext = null;
            gridReport.DataContext = this.BugReport;

            // All four buttons start hidden, so each branch below only needs to reveal the actions
            // its case allows.
            btnSubmit.Visibility = Visibility.Hidden;
            btnClose.Visibility = Visibility.Hidden;
            btnApprove.Visibility = Visibility.Hidden;
            btnReturn.Visibility = Visibility.Hidden;

            // Closed is tested before the role checks, so a closed report shows no buttons whoever
            // it is assigned to.
            if (bugReport.Status == "Closed")
            {
                txtRole.Text = "CLOSED";
            }
            else if (bugReport.AssignedToRole == "Development Manager")
            {
                btnApprove.Visibility = Visibility.Visible;
                btnReturn.Visibility = Visibility.Visible;
                btnClose.Visibility = Visibility.Visible;
            }
            else if (bugReport.AssignedToRole == "QA")
            {
                // An empty Status means the report has never been submitted, so only Submit is
                // offered. An active report held by QA can also be closed.
                if (string.IsNullOrEmpty(bugReport.Status))
                {
                    btnSubmit.Visibility = Visibility.Visible;
                }
                else
                {
                    btnSubmit.Visibility = Visibility.Visible;
                    btnClose.Visibility = Visibility.Visible;
                }
            }

            else if (bugReport.AssignedToRole == "Developer")
            {
                btnReturn.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region top-level UI event handlers

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The form stays disabled until the workflow goes idle, where the WorkflowIdled
            // handler turns it back on.
            gridReport.IsEnabled = false;

            this.BugReport.Status = "Closed";

            BugWorkflowService localService =
                this.WorkflowDiagram.LocalServiceInstance as BugWorkflowService;

            localService.OnClose(
                new BugReportEventArgs(this.BugReport, WorkflowDiagram.WorkflowInstance.InstanceId));
        }

        void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            gridReport.IsEnabled = false;

            BugWorkflowService localService =
                this.WorkflowDiagram.LocalServiceInstance as BugWorkflowService;

            localService.OnReturn(
                new BugReportEventArgs(this.BugReport, WorkflowDiagram.WorkflowInstance.InstanceId));
        }

        void btnApprove_Click(object sender, RoutedEventArgs e)
        {
            gridReport.IsEnabled = false;

            BugWorkflowService localService =
                this.WorkflowDiagram.LocalServiceInstance as BugWorkflowService;

            localService.OnApprove(
                new BugReportEventArgs(this.BugReport, WorkflowDiagram.WorkflowInstance.InstanceId));
        }

        void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            gridReport.IsEnabled = false;

            // Only the first submit takes this branch. Setting Status to "Active" sends every
            // later submit to OnSubmit in the else branch.
            if (string.IsNullOrEmpty(this.BugReport.Status))
            {
                this.BugReport.Status = "Active";
                // Whoever submits is the user the fresh report stands assigned to; QA gets it
                // back through Submitter.
                this.BugReport.Submitter = this.BugReport.AssignedToUser;

                //create new wf instance
                Dictionary<string, object> parameters = 
                    new Dictionary<string, object>() {{ "BugReport", this.BugReport }};
                // This starts the instance. Later clicks read its WorkflowInstance.InstanceId to
                // route events to it.
                WorkflowDiagram.RunWorkflow(parameters);

                BugWorkflowService localService =
                    this.WorkflowDiagram.LocalServiceInstance as BugWorkflowService;

                // These subscriptions are made once per panel, because later submits never reach
                // this branch.
                localService.BugReportAssigned +=
                    new EventHandler<BugReportEventArgs>(localService_BugReportAssigned);

                // When the workflow idles it is waiting for the next user action. The panel then
                // redraws the buttons for the current assignee and re-enables the form.
                WorkflowDiagram.WorkflowRuntime.WorkflowIdled +=
                    (obj, args) => gridReport.Dispatcher.Invoke(
                        new System.Windows.Forms.MethodInvoker (() => 
                            {
                                UpdateUIState(); 
                                gridReport.IsEnabled = true;
                            }));

                WorkflowDiagram.WorkflowRuntime.WorkflowCompleted +=
                    (obj, args) => gridReport.Dispatcher.Invoke(
                        new System.Windows.Forms.MethodInvoker(() => 
                            { 
                                // On completion the report is marked closed, so UpdateUIState
                                // shows CLOSED with no buttons. The form stays disabled after
                                // that.
                                this.BugReport.Status = "Closed";
                                UpdateUIState(); 
                            }));
            }
            else
            {
                BugWorkflowService localService =
                    this.WorkflowDiagram.LocalServiceInstance as BugWorkflowService;

                localService.OnSubmit(
                    new BugReportEventArgs(this.BugReport, WorkflowDiagram.WorkflowInstance.InstanceId));
            }
        }

        #endregion

        #region Local service event handlers

        /// <summary>
        /// The panel's report is replaced with the one the workflow sends. The buttons change on
        /// the next idle, when UpdateUIState reads the new role, for example Developer shows only
        /// Return.
        /// </summary>
        private void localService_BugReportAssigned(object sender, BugReportEventArgs e)
        {
            gridReport.Dispatcher.Invoke(
                new System.Windows.Forms.MethodInvoker(() => this.BugReport = e.BugReport));
        }

        #endregion

    }
}
