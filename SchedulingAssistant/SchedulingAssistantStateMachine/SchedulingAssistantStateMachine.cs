/*
 * Drives a scheduling request through a state machine: InitialLookupState runs one ProcessFreeBusy
 * per attendee in sequence, then moves to SendAppointmentsState if every required attendee is
 * free, or to SuggestAlternativesState otherwise, and both end in Complete. The replicator
 * callbacks below give each child its attendee and fold its answer into
 * AllRequiredAttendeesAreFree, which the if/else and the replicator's until condition then read.
 */
namespace SchedulingAssistant
{
    using System.ComponentModel.Design;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using WorkflowSimulator;

    [WorkflowSimulationUI(LocalServiceType = "Default", UserInterfaceType = "SchedulingAssistant.SchedulingAssistantPanel, SchedulingAssistantUI")]
    public sealed partial class SchedulingAssistantStateMachine : StateMachineWorkflowActivity
    {
        /// <summary>
        /// Registered as dependency properties so the designer's ActivityBind paths, such as
        /// "AppointmentRequest.Attendees", can bind child activities to these values.
        /// </summary>
        public static readonly DependencyProperty AppointmentRequestProperty = DependencyProperty.Register("AppointmentRequest", typeof(AppointmentRequest), typeof(SchedulingAssistant.SchedulingAssistantStateMachine));
        public static readonly DependencyProperty AllRequiredAttendeesAreFreeProperty = DependencyProperty.Register("AllRequiredAttendeesAreFree", typeof(bool), typeof(SchedulingAssistant.SchedulingAssistantStateMachine));
        public static readonly DependencyProperty FreeBusyResultsProperty = DependencyProperty.Register("FreeBusyResults", typeof(FreeBusyResults), typeof(SchedulingAssistant.SchedulingAssistantStateMachine));

        public AppointmentRequest AppointmentRequest
        {
            get { return ((AppointmentRequest)(base.GetValue(AppointmentRequestProperty))); }
            set { base.SetValue(AppointmentRequestProperty, value); }
        }

        public bool AllRequiredAttendeesAreFree
        {
            get { return ((bool)(base.GetValue(AllRequiredAttendeesAreFreeProperty))); }
            set { base.SetValue(AllRequiredAttendeesAreFreeProperty, value); }
        }

        public FreeBusyResults FreeBusyResults
        {
            get { return ((FreeBusyResults)(base.GetValue(FreeBusyResultsProperty))); }
            set { base.SetValue(FreeBusyResultsProperty, value); }
        }

        public SchedulingAssistantStateMachine()
        {
            InitializeComponent();
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            // Starts true so the flag acts as an AND over required attendees; any busy required
            // attendee turns it false.
            this.AllRequiredAttendeesAreFree = true;
        }

        /// <summary>
        /// Hands each replicated ProcessFreeBusy child its own attendee from
        /// AppointmentRequest.Attendees, and the request itself.
        /// </summary>
        private void InitProcessFreeBusyActivity(object sender, ReplicatorChildEventArgs e)
        {
            // InstanceData is one element of AppointmentRequest.Attendees, which the replicator
            // receives as its InitialChildData.
            ProcessFreeBusy process = e.Activity as ProcessFreeBusy;
            process.Attendee = e.InstanceData as Attendee;
            process.AppointmentRequest = this.AppointmentRequest;
        }

        private void FinishProcessFreeBusyActivity(object sender, ReplicatorChildEventArgs e)
        {
            ProcessFreeBusy process = e.Activity as ProcessFreeBusy;

            // A busy optional attendee does not block sending: required free plus optional busy
            // keeps the flag true and leads to SendAppointmentsState.
            if (!process.IsFree && process.Attendee.Required)
            {
                this.AllRequiredAttendeesAreFree = false;
            }
        }

        private void AreAllRequiredAttendeesFree(object sender, ConditionalEventArgs e)
        {
            // True sends the state machine to SendAppointmentsState; false takes the Else branch
            // to SuggestAlternativesState.
            e.Result = this.AllRequiredAttendeesAreFree;
        }

        private void ProcessAllSchedulesComplete(object sender, ConditionalEventArgs e)
        {
            // Stops replicating as soon as one required attendee is busy, since later lookups
            // cannot turn the flag back to true.
            e.Result = (!this.AllRequiredAttendeesAreFree) ||
                ((ReplicatorActivity)sender).AllChildrenComplete;
        }
    }
}
