/*
 * Lets the user build an appointment request by moving attendees between an available list and a
 * selected list, then runs the workflow with that request as its only input. When the workflow
 * completes, its FreeBusyResults output decides what the panel shows: a confirmation, a fault
 * message, or a list of alternative appointments. The request is the panel's data context, and
 * both attendee collections are bound directly to the list boxes, so adding or removing items
 * updates the UI.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WorkflowSimulator;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using System.Collections.ObjectModel;
using System.Workflow.Runtime;

namespace SchedulingAssistant
{
    /// <summary>
    /// Interaction logic for this sample workflow panel.
    /// </summary>
    public partial class SchedulingAssistantPanel : UserControl, IWorkflowUI
    {
        /// <summary>
        /// Assigned from outside the panel; btnSubmit_Click dereferences it, so it must be set
        /// before the submit button is used.
        /// </summary>
        private WorkflowDiagram _workflowDiagram;
        public WorkflowDiagram WorkflowDiagram
        {
            get { return _workflowDiagram; }
            set { _workflowDiagram = value; }
        }

        private AppointmentRequest _appointmentRequest;
        public AppointmentRequest AppointmentRequest
        {
            get { return _appointmentRequest; }
            set { _appointmentRequest = value; }
        }

        /// <summary>
        /// Written by the completion handler from the workflow's output, and null when the workflow
        /// returned no FreeBusyResults.
        /// </summary>
        private FreeBusyResults _freeBusyResults;
        public FreeBusyResults FreeBusyResults
        {
            get { return _freeBusyResults; }
            set { _freeBusyResults = value; }
        }

        private ObservableCollection<Attendee> _availableAttendees;
        public ObservableCollection<Attendee> AvailableAttendees
        {
            get { return _availableAttendees; }
            set { _availableAttendees = value; }
        }
      
        public SchedulingAssistantPanel()
        {
            InitializeComponent();
            AvailableAttendees = new ObservableCollection<Attendee>()
            {
                new Attendee(){Name="Chris Smith", Required=true},
                new Attendee(){Name="Never There", Required=true},
                new Attendee(){Name="NotAllowed Exception", Required=true},
                new Attendee(){Name="ProcessFreeBusy CommunicationException", Required=true},
                new Attendee(){Name="SuggestSchedules CommunicationException", Required=true},
            }; 
            // Start and End are one and two hours after construction time, giving a one-hour
            // default slot.
            this.AppointmentRequest = new AppointmentRequest()
            {
                Subject = "Code review communication framework",
                Location = "Conference room",
                Start = DateTime.Now.AddHours(1),
                End = DateTime.Now.AddHours(2),
                Attendees = new ObservableCollection<Attendee>(){new Attendee(){Name="George Brown", Required=true}}
            };
            // Request fields bind through the data context, while each attendee list gets its
            // ItemsSource set explicitly below.
            this.DataContext = AppointmentRequest;

            lstAvailableAttendees.ItemsSource=this.AvailableAttendees;
            lstSelectedAttendees.ItemsSource = this.AppointmentRequest.Attendees;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, object> inputs = new Dictionary<string, object>()
            {
                {"AppointmentRequest", this.AppointmentRequest}
            };
            WorkflowDiagram.RunWorkflow(inputs);
            // Reads the output by name, so the workflow must expose an output called
            // FreeBusyResults; the "as" cast yields null for any other type.
            WorkflowDiagram.WorkflowRuntime.WorkflowCompleted += 
                (obj, args) =>
                {
                    FreeBusyResults = (args.OutputParameters["FreeBusyResults"] as FreeBusyResults);
                    // UI changes go through the list's Dispatcher so they run on the thread that
                    // owns the controls.
                    lstSuggestions.Dispatcher.Invoke(new MethodInvoker(() =>
                        {
                            // A null output is reported as all attendees being available, and a
                            // fault is shown instead of any suggestions.
                            if(FreeBusyResults==null)
                            {
                                lstSuggestions.Visibility = Visibility.Hidden;
                                txtMessage.Text="All attendees were available. Appointment requests sent.";
                                return;
                            }
                            if(FreeBusyResults.Fault!=null)
                            {
                                lstSuggestions.Visibility = Visibility.Hidden;
                                txtMessage.Text=FreeBusyResults.Fault.Message;
                                return;
                            }
                                lstSuggestions.Visibility = Visibility.Visible;
                                lstSuggestions.ItemsSource=FreeBusyResults.AlternativeAppointments;
                            
                                txtMessage.Text="Here are some suggested alternative schedules.";
                        }));
                };
            
        }

        private void btnAddAttendee_Click(object sender, RoutedEventArgs e)
        {
            // Moving the same object between the two collections keeps each attendee in one list
            // only; with nothing selected, nothing changes.
            Attendee attendee = lstAvailableAttendees.SelectedItem as Attendee;
            if (attendee == null) return;
            this.AppointmentRequest.Attendees.Add(attendee);
            this.AvailableAttendees.Remove(attendee);
        }

        private void btnRemoveAttendee_Click(object sender, RoutedEventArgs e)
        {
            Attendee attendee = lstSelectedAttendees.SelectedItem as Attendee;
            if (attendee == null) return;
            // Mirrors the add handler by returning the attendee to the available list.
            AvailableAttendees.Add(attendee);
            this.AppointmentRequest.Attendees.Remove(attendee);
        }
    }
}
