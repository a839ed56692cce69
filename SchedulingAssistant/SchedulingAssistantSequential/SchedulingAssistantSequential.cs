/*
 * Schedules a meeting by checking each attendee's free/busy state in turn, then either sends the
 * calendar appointments or suggests alternative schedules. A replicator creates one free/busy
 * lookup per attendee of the appointment request and runs them one after another. Its
 * child-completed handler clears the shared AllRequiredAttendeesAreFree flag when a required
 * attendee is busy, and its until-condition stops early once that flag is false. An if/else then
 * reads the same flag to pick the branch. A denied calendar access inside the loop is handled
 * there, while a server communication fault is handled for the whole workflow by recording it in
 * FreeBusyResults.
 */
using System;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using WorkflowSimulator;

namespace SchedulingAssistant
{
    [WorkflowSimulationUIAttribute(
        UserInterfaceType = "SchedulingAssistant.SchedulingAssistantPanel, SchedulingAssistantUI", 
        LocalServiceType = "Default"
        )]
    public sealed class SchedulingAssistantSequential : SequentialWorkflowActivity
    {
        private SetAllRequiredFreeToFalse SetAllRequiredFree;
        private SetFreeBusyResultFault SetFaultResult;
        private SendCalendarAppointments SendAppointments;
        private SuggestSchedules SuggestAlternatives;
        private ProcessFreeBusy LookupFreeBusy;
        private ReplicatorActivity ProcessAllSchedules;
        private IfElseBranchActivity Else;
        private IfElseBranchActivity IfAllRequiredFree;
        private IfElseActivity AllRequiredFree;
        private FaultHandlersActivity HandleLookupFailures;
        private FaultHandlerActivity HandleNotAllowed;
        private FaultHandlerActivity HandleCommunicationFault;
        private FaultHandlersActivity HandleWorkflowFaults;

        /// <summary>
        /// Bound by path in InitializeComponent to the send, suggest and not-allowed activities;
        /// its Attendees list supplies the replicator's child data.
        /// </summary>
        public static readonly DependencyProperty AppointmentRequestProperty = DependencyProperty.Register("AppointmentRequest", typeof(AppointmentRequest), typeof(SchedulingAssistantSequential));

        public AppointmentRequest AppointmentRequest
        {
            get
            {
                return ((AppointmentRequest)(base.GetValue(SchedulingAssistantSequential.AppointmentRequestProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistantSequential.AppointmentRequestProperty, value);
            }
        }
        
        /// <summary>
        /// Cleared by FinishProcessFreeBusyActivity and bound to SetAllRequiredFree, whose fault
        /// handler runs when calendar access is not allowed.
        /// </summary>
        public static readonly DependencyProperty AllRequiredAttendeesAreFreeProperty = DependencyProperty.Register("AllRequiredAttendeesAreFree", typeof(System.Boolean), typeof(SchedulingAssistantSequential));

        public bool AllRequiredAttendeesAreFree
        {
            get
            {
                return ((bool)(base.GetValue(SchedulingAssistantSequential.AllRequiredAttendeesAreFreeProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistantSequential.AllRequiredAttendeesAreFreeProperty, value);
            }
        }
        
        /// <summary>
        /// Bound to SetFaultResult when a communication fault is handled, and passed to
        /// SuggestAlternatives.
        /// </summary>
        public static readonly DependencyProperty FreeBusyResultsProperty = DependencyProperty.Register("FreeBusyResults", typeof(FreeBusyResults), typeof(SchedulingAssistantSequential));

        public FreeBusyResults FreeBusyResults
        {
            get
            {
                return ((FreeBusyResults)(base.GetValue(SchedulingAssistantSequential.FreeBusyResultsProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistantSequential.FreeBusyResultsProperty, value);
            }
        }
        
        public SchedulingAssistantSequential()
        {
            InitializeComponent();
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();

            // Starts true so the send branch is taken unless a lookup or the not-allowed handler
            // clears it; with no attendees, nothing clears it and appointments are sent.
            AllRequiredAttendeesAreFree = true;
        }

        // handles initialization to all the child activities for Replicator
        private void InitProcessFreeBusyActivity(object sender, ReplicatorChildEventArgs e)
        {
            // Runs before each replicated child starts; e.InstanceData is this child's entry from
            // AppointmentRequest.Attendees, and the as-cast yields null for any other type.
            ProcessFreeBusy activity = e.Activity as ProcessFreeBusy;
            activity.Attendee = e.InstanceData as Attendee;
            activity.AppointmentRequest = AppointmentRequest;
        }

        // record whether a required attendee of the completed child activity is busy
        private void FinishProcessFreeBusyActivity(object sender, ReplicatorChildEventArgs e)
        {
            ProcessFreeBusy activity = e.Activity as ProcessFreeBusy;

            // True only for a required attendee who is not free: a required busy attendee clears
            // the flag, while an optional busy attendee or any free attendee leaves it unchanged.
            if (!(activity.IsFree || !activity.Attendee.Required))
            {
                AllRequiredAttendeesAreFree = false;
            }
        }

        private void AreAllRequiredAttendeesFree(object sender, ConditionalEventArgs e)
        {
            e.Result = AllRequiredAttendeesAreFree;
        }

        // stop when a required attendee is not free or when all schedules are processed
        private void ProcessAllSchedulesComplete(object sender, ConditionalEventArgs e)
        {
            ReplicatorActivity rep = (ReplicatorActivity)sender;
            // Returning true ends the replicator, so the first busy required attendee skips the
            // lookups for the remaining attendees.
            e.Result = !AllRequiredAttendeesAreFree || rep.AllChildrenComplete;
        }

        /// <summary>
        /// Builds the tree in execution order: the replicator, then the if/else, then the
        /// workflow-level fault handlers; CanModifyActivities is true only while children are being
        /// added.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind notAllowedRequestBind = new ActivityBind();
            ActivityBind notAllowedFreeFlagBind = new ActivityBind();
            ActivityBind notAllowedFaultBind = new ActivityBind();
            ActivityBind communicationFaultBind = new ActivityBind();
            ActivityBind faultResultsBind = new ActivityBind();
            ActivityBind suggestRequestBind = new ActivityBind();
            ActivityBind suggestResultsBind = new ActivityBind();
            ActivityBind sendRequestBind = new ActivityBind();
            CodeCondition allRequiredFreeCondition = new CodeCondition();
            ActivityBind attendeesBind = new ActivityBind();
            CodeCondition schedulesCompleteCondition = new CodeCondition();
            this.SetAllRequiredFree = new SetAllRequiredFreeToFalse();
            this.SetFaultResult = new SetFreeBusyResultFault();
            this.SuggestAlternatives = new SuggestSchedules();
            this.SendAppointments = new SendCalendarAppointments();
            this.HandleNotAllowed = new FaultHandlerActivity();
            this.HandleCommunicationFault = new FaultHandlerActivity();
            this.Else = new IfElseBranchActivity();
            this.IfAllRequiredFree = new IfElseBranchActivity();
            this.HandleLookupFailures = new FaultHandlersActivity();
            this.LookupFreeBusy = new ProcessFreeBusy();
            this.HandleWorkflowFaults = new FaultHandlersActivity();
            this.AllRequiredFree = new IfElseActivity();
            this.ProcessAllSchedules = new ReplicatorActivity();
            // 
            // SetAllRequiredFree
            // 
            notAllowedRequestBind.Name = "SchedulingAssistantSequential";
            notAllowedRequestBind.Path = "AppointmentRequest";
            notAllowedFreeFlagBind.Name = "SchedulingAssistantSequential";
            notAllowedFreeFlagBind.Path = "AllRequiredAttendeesAreFree";
            this.SetAllRequiredFree.Name = "SetAllRequiredFree";
            notAllowedFaultBind.Name = "HandleNotAllowed";
            notAllowedFaultBind.Path = "Fault";
            this.SetAllRequiredFree.SetBinding(SetAllRequiredFreeToFalse.AppointmentRequestProperty, notAllowedRequestBind);
            this.SetAllRequiredFree.SetBinding(SetAllRequiredFreeToFalse.AreAllRequiredFreeProperty, notAllowedFreeFlagBind);
            this.SetAllRequiredFree.SetBinding(SetAllRequiredFreeToFalse.NotAllowedExceptionProperty, notAllowedFaultBind);
            // 
            // SetFaultResult
            // 
            communicationFaultBind.Name = "HandleCommunicationFault";
            communicationFaultBind.Path = "Fault";
            faultResultsBind.Name = "SchedulingAssistantSequential";
            faultResultsBind.Path = "FreeBusyResults";
            this.SetFaultResult.Name = "SetFaultResult";
            this.SetFaultResult.SetBinding(SetFreeBusyResultFault.FreeBusyResultsProperty, faultResultsBind);
            this.SetFaultResult.SetBinding(SetFreeBusyResultFault.FaultProperty, communicationFaultBind);
            // 
            // SuggestAlternatives
            // 
            suggestRequestBind.Name = "SchedulingAssistantSequential";
            suggestRequestBind.Path = "AppointmentRequest";
            suggestResultsBind.Name = "SchedulingAssistantSequential";
            suggestResultsBind.Path = "FreeBusyResults";
            this.SuggestAlternatives.Name = "SuggestAlternatives";
            this.SuggestAlternatives.SetBinding(SuggestSchedules.AppointmentRequestProperty, suggestRequestBind);
            this.SuggestAlternatives.SetBinding(SuggestSchedules.FreeBusyResultsProperty, suggestResultsBind);
            // 
            // SendAppointments
            // 
            sendRequestBind.Name = "SchedulingAssistantSequential";
            sendRequestBind.Path = "AppointmentRequest";
            this.SendAppointments.Name = "SendAppointments";
            this.SendAppointments.SetBinding(SendCalendarAppointments.AppointmentRequestProperty, sendRequestBind);
            // 
            // HandleNotAllowed
            // 
            this.HandleNotAllowed.Activities.Add(this.SetAllRequiredFree);
            this.HandleNotAllowed.FaultType = typeof(CalendarAccessNotAllowedException);
            this.HandleNotAllowed.Name = "HandleNotAllowed";
            // 
            // HandleCommunicationFault
            // 
            this.HandleCommunicationFault.Activities.Add(this.SetFaultResult);
            this.HandleCommunicationFault.FaultType = typeof(CalendarServerCommunicationException);
            this.HandleCommunicationFault.Name = "HandleCommunicationFault";
            // 
            // Else
            // 
            this.Else.Activities.Add(this.SuggestAlternatives);
            this.Else.Name = "Else";
            // 
            // IfAllRequiredFree
            // 
            this.IfAllRequiredFree.Activities.Add(this.SendAppointments);
            allRequiredFreeCondition.Condition += new EventHandler<ConditionalEventArgs>(this.AreAllRequiredAttendeesFree);
            this.IfAllRequiredFree.Condition = allRequiredFreeCondition;
            this.IfAllRequiredFree.Name = "IfAllRequiredFree";
            // 
            // HandleLookupFailures
            // 
            this.HandleLookupFailures.Activities.Add(this.HandleNotAllowed);
            this.HandleLookupFailures.Name = "HandleLookupFailures";
            // 
            // LookupFreeBusy
            // 
            this.LookupFreeBusy.AppointmentRequest = null;
            this.LookupFreeBusy.Attendee = null;
            this.LookupFreeBusy.IsFree = false;
            this.LookupFreeBusy.Name = "LookupFreeBusy";
            // 
            // HandleWorkflowFaults
            // 
            this.HandleWorkflowFaults.Activities.Add(this.HandleCommunicationFault);
            this.HandleWorkflowFaults.Name = "HandleWorkflowFaults";
            // 
            // AllRequiredFree
            // 
            this.AllRequiredFree.Activities.Add(this.IfAllRequiredFree);
            this.AllRequiredFree.Activities.Add(this.Else);
            this.AllRequiredFree.Name = "AllRequiredFree";
            // 
            // ProcessAllSchedules
            // 
            attendeesBind.Name = "SchedulingAssistantSequential";
            attendeesBind.Path = "AppointmentRequest.Attendees";
            this.ProcessAllSchedules.Activities.Add(this.LookupFreeBusy);
            this.ProcessAllSchedules.Activities.Add(this.HandleLookupFailures);
            this.ProcessAllSchedules.ExecutionType = ExecutionType.Sequence;
            this.ProcessAllSchedules.Name = "ProcessAllSchedules";
            schedulesCompleteCondition.Condition += new EventHandler<ConditionalEventArgs>(this.ProcessAllSchedulesComplete);
            this.ProcessAllSchedules.UntilCondition = schedulesCompleteCondition;
            this.ProcessAllSchedules.ChildInitialized += new EventHandler<ReplicatorChildEventArgs>(this.InitProcessFreeBusyActivity);
            this.ProcessAllSchedules.ChildCompleted += new EventHandler<ReplicatorChildEventArgs>(this.FinishProcessFreeBusyActivity);
            this.ProcessAllSchedules.SetBinding(ReplicatorActivity.InitialChildDataProperty, attendeesBind);
            // 
            // SchedulingAssistantSequential
            // 
            this.Activities.Add(this.ProcessAllSchedules);
            this.Activities.Add(this.AllRequiredFree);
            this.Activities.Add(this.HandleWorkflowFaults);
            this.Name = "SchedulingAssistantSequential";
            this.CanModifyActivities = false;
        }
    }
}
