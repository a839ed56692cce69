/*
 * A WPF user control for a sales lead: it shows the lead, starts a workflow for it through a
 * WorkflowDiagram, and passes the outcome buttons to that workflow as events. The constructor
 * builds a sample lead and binds the layout to it. Submitting switches the panel to follow-up
 * mode, adds SQL tracking when the runtime is created and runs the workflow with the lead. The
 * outcome buttons raise events on the CrmService local service for the running instance. The
 * expiry button edits a copy of the running definition, checks it and applies it. WorkflowDiagram
 * must be set before any button is used.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;
using System.Workflow.Runtime.Tracking;
using WorkflowSimulator;


namespace Crm
{
    /// <summary>
    /// Interaction logic for CrmPanel.xaml
    /// </summary>
    public partial class CrmPanel : UserControl, IWorkflowUI
    {
        /// <summary>
        /// Stores SalesLead in the WPF property system so bindings and the CLR wrapper below share
        /// one value.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SalesLeadProperty =
            System.Windows.DependencyProperty.Register("SalesLead", typeof(Crm.SalesLead), typeof(CrmPanel));

        public WorkflowDiagram WorkflowDiagram { get; set; }

        public string SqlTrackingConnString
        {
            get
            {               
                // ConnectionStrings returns null for a name that is not configured, so a missing
                // "SqlTrackingStore" entry throws here when the runtime is created.
                return ConfigurationManager.ConnectionStrings["SqlTrackingStore"].ConnectionString;
            }
        }

        public Crm.SalesLead SalesLead
        {
            get { return (Crm.SalesLead)GetValue(SalesLeadProperty); }
            set { SetValue(SalesLeadProperty, value); }
        }

        public CrmPanel()
        {
            InitializeComponent();
            this.SalesLead = new Crm.SalesLead
            {
                SalesPerson = "Sam Seller",
                CustomerEmail = "customer@mail.example",
                CustomerName = "Pat Customer",
                CustomerPhone = "555-0100",
                Notes = "Seemed really interested in widgets."
            };

            // Bindings in the layout edit this same SalesLead object, so values typed before
            // submitting are the ones the workflow receives.
            rootLayout.DataContext = this.SalesLead;
        }

        private void btnSubmitLead_Click(object sender, RoutedEventArgs e)
        {            
            btnSubmitLead.Visibility = Visibility.Collapsed;
            btnDeal.Visibility = Visibility.Visible;
            btnNoDeal.Visibility = Visibility.Visible;
            btnNoResponse.Visibility = Visibility.Visible;
            grdDynamicUpdate.Visibility = Visibility.Visible;
            // Locking the checkbox keeps the shown value equal to the AllowUpdates value already
            // handed to the workflow.
            chkAllowDynamicUpdate.IsEnabled = false;
            txtPanelTitle.Text = "Sales Followup";

            // The handler is attached before RunWorkflow so the tracking service is added to the
            // new runtime before the instance starts.
            this.WorkflowDiagram.AfterCreateWorkflowRuntime += delegate
            {
                this.WorkflowDiagram.WorkflowRuntime.AddService(new SqlTrackingService(SqlTrackingConnString));
            };

            // The keys are workflow parameter names. IsChecked is a bool?, so that nullable value
            // is what gets passed.
            var parameters = new Dictionary<string, object> { { "SalesLead", this.SalesLead }, { "AllowUpdates", chkAllowDynamicUpdate.IsChecked } };
            this.WorkflowDiagram.RunWorkflow(parameters);
        }

        private void btnDeal_Click(object sender, RoutedEventArgs e)
        {
            var crmService = WorkflowDiagram.LocalServiceInstance as Crm.CrmService;            
            // Events are routed by instance id, so only the instance this panel started receives
            // the deal outcome.
            crmService.OnDeal(this.WorkflowDiagram.WorkflowInstance.InstanceId);
        }

        private void btnNoDeal_Click(object sender, RoutedEventArgs e)
        {
            var crmService = this.WorkflowDiagram.LocalServiceInstance as Crm.CrmService;            
            crmService.OnNoDeal(this.WorkflowDiagram.WorkflowInstance.InstanceId);
        }

        private void btnNoResponse_Click(object sender, RoutedEventArgs e)
        {
            var crmService = this.WorkflowDiagram.LocalServiceInstance as Crm.CrmService;
            crmService.OnNoResponse(this.WorkflowDiagram.WorkflowInstance.InstanceId);
        }

        private void btnAddExpiration_Click(object sender, RoutedEventArgs e)
        {
            // A delay that TimeSpan cannot read, such as "30s", is reported and nothing changes.
            if (!TimeSpan.TryParse(this.txtDelay.Text, out _))
            {
                MessageBox.Show("The delay must be given as hh:mm:ss, such as 00:00:30.", "Failed to Apply Workflow Changes", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // WorkflowChanges edits a transient copy of the running definition. Nothing changes in
            // the instance until ApplyWorkflowChanges succeeds.
            var workflowChanges = new WorkflowChanges(this.WorkflowDiagram.WorkflowInstance.GetWorkflowDefinition());
            // A sequential root is matched first, and any other root type is handled as the state
            // machine version.
            if (workflowChanges.TransientWorkflow is SequentialWorkflowActivity)
            {
                UpdateSequentialVersion(workflowChanges);
            }
            else
            {
                UpdateStateMachineVersion(workflowChanges);
            }
            ValidationErrorCollection validationErrors = workflowChanges.Validate();
            if (!validationErrors.HasErrors)
            {
                try
                {
                    // apply the dynamic change.
                    this.WorkflowDiagram.WorkflowInstance.ApplyWorkflowChanges(workflowChanges);
                }                
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Failed to Apply Workflow Changes", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                // Warnings are left out, so only errors that blocked the change are listed.
                var errors = validationErrors.Where(err => !err.IsWarning);
                StringBuilder errorInfo = new StringBuilder();
                errorInfo.AppendLine("The following errors were encountered:\n");
                foreach (var err in errors)
                {
                    errorInfo.AppendLine(err.ErrorText);
                }

                MessageBox.Show(errorInfo.ToString(), "Validation Errors Occured", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void UpdateSequentialVersion(WorkflowChanges workflowChanges)
        {
            // The branch is added beside the waiting branches of "listenActivity1". Whichever
            // branch's event fires first wins, so the delay ends the wait unless an outcome event
            // arrives before it.
            var listenActivity = workflowChanges.TransientWorkflow.GetActivityByName("listenActivity1") as ListenActivity;
            var eventDriven = listenActivity.GetActivityByName("expiryEventDriven") as EventDrivenActivity;
            if (eventDriven != null)
            {
                // An earlier expiry branch is removed first, so a second click replaces the timer
                // instead of adding a second activity with the same name, which would fail
                // validation.
                listenActivity.Activities.Remove(workflowChanges.TransientWorkflow.GetActivityByName("expiryEventDriven"));
            }

            #region Event Driven Expiry

            //------------------------------------------------ Define expiry event driven activity ------------------------------------------------
            eventDriven = new EventDrivenActivity("expiryEventDriven");
            var wait = new DelayActivity("WaitForExpiry");
            // The click handler has checked that the text parses. "00:00:30" gives 30 seconds.
            wait.TimeoutDuration = TimeSpan.Parse(this.txtDelay.Text);

            var trackData = new TrackData
            {
                Name = "TrackExpired",
                UserDataKey = "Closed-LeadExpired",
                UserDataValue = "System"
            };

            // The delay has to be the first child because it is the event that starts the branch.
            // TrackData runs only after the timeout.
            eventDriven.Activities.Add(wait);
            eventDriven.Activities.Add(trackData);
            listenActivity.Activities.Add(eventDriven);

            #endregion
        }

        /// <summary>
        /// Gives the state named "InitialState" the same expiry branch, plus a state change. An
        /// earlier branch is removed first, so repeated clicks replace it.
        /// </summary>
        private void UpdateStateMachineVersion(WorkflowChanges workflowChanges)
        {
            // Get the initial state.
            var initialState = workflowChanges.TransientWorkflow.GetActivityByName("InitialState") as StateActivity;
            var eventDriven = initialState.GetActivityByName("expiryEventDriven") as EventDrivenActivity;
            if (eventDriven != null)
            {
                initialState.Activities.Remove(workflowChanges.TransientWorkflow.GetActivityByName("expiryEventDriven"));
            }

            #region Event Driven Expiry

            //------------------------------------------------ Define event driven expiry activity ------------------------------------------------
            eventDriven = new EventDrivenActivity("expiryEventDriven");
            var wait = new DelayActivity("WaitForExpiry");
            // Same parse rule as the sequential version: "00:00:30" is 30 seconds.
            wait.TimeoutDuration = TimeSpan.Parse(this.txtDelay.Text);

            var trackData = new TrackData
            {
                Name = "TrackExpired",
                UserDataKey = "Closed-LeadExpired",
                UserDataValue = "System"
            };

            var setState = new SetStateActivity("SetExpiryComplete");
            // The name has to match a state in the definition. Moving to it ends the wait in the
            // initial state once the lead has expired.
            setState.TargetStateName = "Complete";

            // Order matters: the delay triggers the branch, then the expiry is tracked, and only
            // then does the state change.
            eventDriven.Activities.Add(wait);
            eventDriven.Activities.Add(trackData);
            eventDriven.Activities.Add(setState);
            initialState.Activities.Add(eventDriven);

            #endregion
        }
    }
}
