/*
 * A WPF user control that collects attendee, address and card fields into one registration object
 * and starts a workflow with it through the attached WorkflowDiagram. The register click first
 * subscribes a handler that adds a SQL persistence service when the diagram creates its workflow
 * runtime. It then builds the object graph and runs the workflow. Afterwards it attaches message
 * boxes to the runtime's persisted, unloaded and loaded events.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using WorkflowSimulator;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;

using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace ConferenceRegistration
{
    /// <summary>
    /// A WorkflowSimulator class for UI-based custom activities, in this case attendee registration.
    /// </summary>
    public partial class ConferenceRegistrationPanel : UserControl, IWorkflowUI
    {
        /// <summary>
        /// Must be set by the host before the register button is clicked, since the click handler
        /// uses it and its WorkflowRuntime directly.
        /// </summary>
        public WorkflowDiagram WorkflowDiagram
        {
            get;
            set;
        }


        /// <summary>
        /// Read from the application configuration entry "SqlPersistenceStore" on every access.
        /// </summary>
        public string SqlPersistenceConnString
        {
            get
            {
                return ConfigurationManager.ConnectionStrings["SqlPersistenceStore"].ConnectionString;
            }
        }

        public ConferenceRegistrationPanel()
        {
            InitializeComponent();
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            /*
             * Attaching event handler for AfterCreateWorkflowRuntime constructs the persistence service
             * This ensures all persistence service is loaded before anything is attempted. 
             */
            WorkflowDiagram.AfterCreateWorkflowRuntime += (o, args) =>
            {
                // The arguments are the connection string, unload-on-idle set to true, a 10-minute
                // instance ownership duration and a 1-second polling interval for loading expired
                // timers.
                var OptionalPersistenceService = new SqlWorkflowPersistenceService(SqlPersistenceConnString, true, TimeSpan.FromMinutes(10), TimeSpan.FromSeconds(1));
                WorkflowDiagram.WorkflowRuntime.AddService(OptionalPersistenceService);
            };

            // Address is nested in Billing, and Billing and Customer are nested in
            // RegistrationInfo, so one object carries all form input.
            Address addr = new Address
            {
                Street1 = txtStreet.Text,
                City = txtCity.Text,
                State = txtState.Text,
                Zip = txtZip.Text,
                Phone = txtPhone.Text
            };

            Billing billing = new Billing
            {
                NameOnCard = txtNameOnCard.Text,
                BillingAddress = addr,
                CreditCardNumber = txtCcNum.Text,
                CreditCardSecurityCode = txtCiv.Text,
                ExpirationDate = txtExpiration.Text
            };

            var cust = new Customer
            {
                FirstName = txtFirstName.Text,
                LastName = txtLastName.Text,
                Email = txtEmail.Text
            };

            var reg = new RegistrationInfo
            {
                BillingInfo = billing,
                CustomerInfo = cust,
            };

            Dictionary<string, object> workflowArguments = new Dictionary<string, object>();
            // The key names the workflow argument that receives the registration object.
            workflowArguments.Add("AttendeeRegistration", reg);
            
            // The AfterCreateWorkflowRuntime handler is subscribed before this call, so the
            // persistence service can be added when the runtime is created.
            WorkflowDiagram.RunWorkflow(workflowArguments);

            // These subscriptions come after RunWorkflow, once WorkflowDiagram.WorkflowRuntime is
            // accessed. Each event shows a modal message box.
            WorkflowDiagram.WorkflowRuntime.WorkflowPersisted += (o, w) => {
                MessageBox.Show("Workflow Persisted.");
            };

            WorkflowDiagram.WorkflowRuntime.WorkflowUnloaded += (o, w) => {
                MessageBox.Show("Workflow Unloaded.");
            };

            WorkflowDiagram.WorkflowRuntime.WorkflowLoaded += (o, w) => {
                MessageBox.Show("Workflow Loaded.");
            };
        }

    }
}
