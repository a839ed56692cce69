namespace SchedulingAssistant
{
    partial class SchedulingAssistantStateMachine
    {
        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind4 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind5 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind6 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind7 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.CodeCondition codecondition1 = new System.Workflow.Activities.CodeCondition();
            System.Workflow.ComponentModel.ActivityBind activitybind8 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind9 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind10 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind11 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.CodeCondition codecondition2 = new System.Workflow.Activities.CodeCondition();
            this.SetAllRequiredFree = new SchedulingAssistant.SetAllRequiredFreeToFalse();
            this.SetFaultResult2 = new SchedulingAssistant.SetFreeBusyResultFault();
            this.SetFaultResult1 = new SchedulingAssistant.SetFreeBusyResultFault();
            this.setStateActivity4 = new System.Workflow.Activities.SetStateActivity();
            this.setStateActivity3 = new System.Workflow.Activities.SetStateActivity();
            this.setStateActivity2 = new System.Workflow.Activities.SetStateActivity();
            this.setStateActivity1 = new System.Workflow.Activities.SetStateActivity();
            this.HandleNotAllowed = new System.Workflow.ComponentModel.FaultHandlerActivity();
            this.HandleCommunicationFault2 = new System.Workflow.ComponentModel.FaultHandlerActivity();
            this.HandleServerFault1 = new System.Workflow.ComponentModel.FaultHandlerActivity();
            this.Else = new System.Workflow.Activities.IfElseBranchActivity();
            this.IfAllRequiredFree = new System.Workflow.Activities.IfElseBranchActivity();
            this.HandleLookupFailures = new System.Workflow.ComponentModel.FaultHandlersActivity();
            this.LookupFreeBusy = new SchedulingAssistant.ProcessFreeBusy();
            this.InitSuggestAltHandler = new System.Workflow.ComponentModel.FaultHandlersActivity();
            this.setStateActivity6 = new System.Workflow.Activities.SetStateActivity();
            this.SuggestAlternatives = new SchedulingAssistant.SuggestSchedules();
            this.setStateActivity5 = new System.Workflow.Activities.SetStateActivity();
            this.SendAppointments = new SchedulingAssistant.SendCalendarAppointments();
            this.InitProcessAllHandler = new System.Workflow.ComponentModel.FaultHandlersActivity();
            this.AllRequiredFree = new System.Workflow.Activities.IfElseActivity();
            this.ProcessAllSchedules = new System.Workflow.Activities.ReplicatorActivity();
            this.InitSuggestAlternatives = new System.Workflow.Activities.StateInitializationActivity();
            this.InitSendAppointments = new System.Workflow.Activities.StateInitializationActivity();
            this.InitProcessAllSchedules = new System.Workflow.Activities.StateInitializationActivity();
            this.Complete = new System.Workflow.Activities.StateActivity();
            this.SuggestAlternativesState = new System.Workflow.Activities.StateActivity();
            this.SendAppointmentsState = new System.Workflow.Activities.StateActivity();
            this.InitialLookupState = new System.Workflow.Activities.StateActivity();
            // 
            // activitybind1
            // 
            activitybind1.Name = "SchedulingAssistantStateMachine";
            activitybind1.Path = "AppointmentRequest";
            // 
            // activitybind2
            // 
            activitybind2.Name = "SchedulingAssistantStateMachine";
            activitybind2.Path = "AllRequiredAttendeesAreFree";
            // 
            // SetAllRequiredFree
            // 
            this.SetAllRequiredFree.Name = "SetAllRequiredFree";
            activitybind3.Name = "HandleNotAllowed";
            activitybind3.Path = "Fault";
            this.SetAllRequiredFree.SetBinding(SchedulingAssistant.SetAllRequiredFreeToFalse.AppointmentRequestProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            this.SetAllRequiredFree.SetBinding(SchedulingAssistant.SetAllRequiredFreeToFalse.NotAllowedExceptionProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind3)));
            this.SetAllRequiredFree.SetBinding(SchedulingAssistant.SetAllRequiredFreeToFalse.AreAllRequiredFreeProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind2)));
            // 
            // activitybind4
            // 
            activitybind4.Name = "HandleCommunicationFault2";
            activitybind4.Path = "Fault";
            // 
            // activitybind5
            // 
            activitybind5.Name = "SchedulingAssistantStateMachine";
            activitybind5.Path = "FreeBusyResults";
            // 
            // SetFaultResult2
            // 
            this.SetFaultResult2.Name = "SetFaultResult2";
            this.SetFaultResult2.SetBinding(SchedulingAssistant.SetFreeBusyResultFault.FaultProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind4)));
            this.SetFaultResult2.SetBinding(SchedulingAssistant.SetFreeBusyResultFault.FreeBusyResultsProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind5)));
            // 
            // activitybind6
            // 
            activitybind6.Name = "HandleServerFault1";
            activitybind6.Path = "Fault";
            // 
            // activitybind7
            // 
            activitybind7.Name = "SchedulingAssistantStateMachine";
            activitybind7.Path = "FreeBusyResults";
            // 
            // SetFaultResult1
            // 
            this.SetFaultResult1.Name = "SetFaultResult1";
            this.SetFaultResult1.SetBinding(SchedulingAssistant.SetFreeBusyResultFault.FaultProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind6)));
            this.SetFaultResult1.SetBinding(SchedulingAssistant.SetFreeBusyResultFault.FreeBusyResultsProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind7)));
            // 
            // setStateActivity4
            // 
            this.setStateActivity4.Name = "setStateActivity4";
            this.setStateActivity4.TargetStateName = "Complete";
            // 
            // setStateActivity3
            // 
            this.setStateActivity3.Name = "setStateActivity3";
            this.setStateActivity3.TargetStateName = "Complete";
            // 
            // setStateActivity2
            // 
            this.setStateActivity2.Name = "setStateActivity2";
            this.setStateActivity2.TargetStateName = "SuggestAlternativesState";
            // 
            // setStateActivity1
            // 
            this.setStateActivity1.Name = "setStateActivity1";
            this.setStateActivity1.TargetStateName = "SendAppointmentsState";
            // 
            // HandleNotAllowed
            // 
            this.HandleNotAllowed.Activities.Add(this.SetAllRequiredFree);
            this.HandleNotAllowed.FaultType = typeof(SchedulingAssistant.CalendarAccessNotAllowedException);
            this.HandleNotAllowed.Name = "HandleNotAllowed";
            // 
            // HandleCommunicationFault2
            // 
            this.HandleCommunicationFault2.Activities.Add(this.SetFaultResult2);
            this.HandleCommunicationFault2.Activities.Add(this.setStateActivity4);
            this.HandleCommunicationFault2.FaultType = typeof(SchedulingAssistant.CalendarServerCommunicationException);
            this.HandleCommunicationFault2.Name = "HandleCommunicationFault2";
            // 
            // HandleServerFault1
            // 
            this.HandleServerFault1.Activities.Add(this.SetFaultResult1);
            this.HandleServerFault1.Activities.Add(this.setStateActivity3);
            this.HandleServerFault1.FaultType = typeof(SchedulingAssistant.CalendarServerCommunicationException);
            this.HandleServerFault1.Name = "HandleServerFault1";
            // 
            // Else
            // 
            this.Else.Activities.Add(this.setStateActivity2);
            this.Else.Name = "Else";
            // 
            // IfAllRequiredFree
            // 
            this.IfAllRequiredFree.Activities.Add(this.setStateActivity1);
            codecondition1.Condition += new System.EventHandler<System.Workflow.Activities.ConditionalEventArgs>(this.AreAllRequiredAttendeesFree);
            this.IfAllRequiredFree.Condition = codecondition1;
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
            // InitSuggestAltHandler
            // 
            this.InitSuggestAltHandler.Activities.Add(this.HandleCommunicationFault2);
            this.InitSuggestAltHandler.Name = "InitSuggestAltHandler";
            // 
            // setStateActivity6
            // 
            this.setStateActivity6.Name = "setStateActivity6";
            this.setStateActivity6.TargetStateName = "Complete";
            // 
            // activitybind8
            // 
            activitybind8.Name = "SchedulingAssistantStateMachine";
            activitybind8.Path = "AppointmentRequest";
            // 
            // activitybind9
            // 
            activitybind9.Name = "SchedulingAssistantStateMachine";
            activitybind9.Path = "FreeBusyResults";
            // 
            // SuggestAlternatives
            // 
            this.SuggestAlternatives.Name = "SuggestAlternatives";
            this.SuggestAlternatives.SetBinding(SchedulingAssistant.SuggestSchedules.AppointmentRequestProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind8)));
            this.SuggestAlternatives.SetBinding(SchedulingAssistant.SuggestSchedules.FreeBusyResultsProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind9)));
            // 
            // setStateActivity5
            // 
            this.setStateActivity5.Name = "setStateActivity5";
            this.setStateActivity5.TargetStateName = "Complete";
            // 
            // activitybind10
            // 
            activitybind10.Name = "SchedulingAssistantStateMachine";
            activitybind10.Path = "AppointmentRequest";
            // 
            // SendAppointments
            // 
            this.SendAppointments.Name = "SendAppointments";
            this.SendAppointments.SetBinding(SchedulingAssistant.SendCalendarAppointments.AppointmentRequestProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind10)));
            // 
            // InitProcessAllHandler
            // 
            this.InitProcessAllHandler.Activities.Add(this.HandleServerFault1);
            this.InitProcessAllHandler.Name = "InitProcessAllHandler";
            // 
            // AllRequiredFree
            // 
            this.AllRequiredFree.Activities.Add(this.IfAllRequiredFree);
            this.AllRequiredFree.Activities.Add(this.Else);
            this.AllRequiredFree.Name = "AllRequiredFree";
            // 
            // activitybind11
            // 
            activitybind11.Name = "SchedulingAssistantStateMachine";
            activitybind11.Path = "AppointmentRequest.Attendees";
            // 
            // ProcessAllSchedules
            // 
            this.ProcessAllSchedules.Activities.Add(this.LookupFreeBusy);
            this.ProcessAllSchedules.Activities.Add(this.HandleLookupFailures);
            this.ProcessAllSchedules.ExecutionType = System.Workflow.Activities.ExecutionType.Sequence;
            this.ProcessAllSchedules.Name = "ProcessAllSchedules";
            codecondition2.Condition += new System.EventHandler<System.Workflow.Activities.ConditionalEventArgs>(this.ProcessAllSchedulesComplete);
            this.ProcessAllSchedules.UntilCondition = codecondition2;
            this.ProcessAllSchedules.ChildInitialized += new System.EventHandler<System.Workflow.Activities.ReplicatorChildEventArgs>(this.InitProcessFreeBusyActivity);
            this.ProcessAllSchedules.ChildCompleted += new System.EventHandler<System.Workflow.Activities.ReplicatorChildEventArgs>(this.FinishProcessFreeBusyActivity);
            this.ProcessAllSchedules.SetBinding(System.Workflow.Activities.ReplicatorActivity.InitialChildDataProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind11)));
            // 
            // InitSuggestAlternatives
            // 
            this.InitSuggestAlternatives.Activities.Add(this.SuggestAlternatives);
            this.InitSuggestAlternatives.Activities.Add(this.setStateActivity6);
            this.InitSuggestAlternatives.Activities.Add(this.InitSuggestAltHandler);
            this.InitSuggestAlternatives.Name = "InitSuggestAlternatives";
            // 
            // InitSendAppointments
            // 
            this.InitSendAppointments.Activities.Add(this.SendAppointments);
            this.InitSendAppointments.Activities.Add(this.setStateActivity5);
            this.InitSendAppointments.Name = "InitSendAppointments";
            // 
            // InitProcessAllSchedules
            // 
            this.InitProcessAllSchedules.Activities.Add(this.ProcessAllSchedules);
            this.InitProcessAllSchedules.Activities.Add(this.AllRequiredFree);
            this.InitProcessAllSchedules.Activities.Add(this.InitProcessAllHandler);
            this.InitProcessAllSchedules.Name = "InitProcessAllSchedules";
            // 
            // Complete
            // 
            this.Complete.Name = "Complete";
            // 
            // SuggestAlternativesState
            // 
            this.SuggestAlternativesState.Activities.Add(this.InitSuggestAlternatives);
            this.SuggestAlternativesState.Name = "SuggestAlternativesState";
            // 
            // SendAppointmentsState
            // 
            this.SendAppointmentsState.Activities.Add(this.InitSendAppointments);
            this.SendAppointmentsState.Name = "SendAppointmentsState";
            // 
            // InitialLookupState
            // 
            this.InitialLookupState.Activities.Add(this.InitProcessAllSchedules);
            this.InitialLookupState.Name = "InitialLookupState";
            // 
            // SchedulingAssistantStateMachine
            // 
            this.Activities.Add(this.InitialLookupState);
            this.Activities.Add(this.SendAppointmentsState);
            this.Activities.Add(this.SuggestAlternativesState);
            this.Activities.Add(this.Complete);
            this.CompletedStateName = "Complete";
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "InitialLookupState";
            this.Name = "SchedulingAssistantStateMachine";
            this.CanModifyActivities = false;

        }

        #endregion

        private SetAllRequiredFreeToFalse SetAllRequiredFree;
        private System.Workflow.Activities.IfElseBranchActivity Else;
        private SetFreeBusyResultFault SetFaultResult2;
        private System.Workflow.ComponentModel.FaultHandlerActivity HandleCommunicationFault2;
        private System.Workflow.Activities.IfElseBranchActivity IfAllRequiredFree;
        private System.Workflow.Activities.ReplicatorActivity ProcessAllSchedules;
        private System.Workflow.ComponentModel.FaultHandlersActivity HandleLookupFailures;
        private System.Workflow.ComponentModel.FaultHandlerActivity HandleServerFault1;
        private SetFreeBusyResultFault SetFaultResult1;
        private System.Workflow.ComponentModel.FaultHandlerActivity HandleNotAllowed;
        private ProcessFreeBusy LookupFreeBusy;
        private System.Workflow.ComponentModel.FaultHandlersActivity InitSuggestAltHandler;
        private System.Workflow.ComponentModel.FaultHandlersActivity InitProcessAllHandler;
        private System.Workflow.Activities.IfElseActivity AllRequiredFree;
        private SendCalendarAppointments SendAppointments;
        private SuggestSchedules SuggestAlternatives;
        private System.Workflow.Activities.StateInitializationActivity InitSuggestAlternatives;
        private System.Workflow.Activities.SetStateActivity setStateActivity6;
        private System.Workflow.Activities.SetStateActivity setStateActivity5;
        private System.Workflow.Activities.StateInitializationActivity InitSendAppointments;
        private System.Workflow.Activities.StateInitializationActivity InitProcessAllSchedules;
        private System.Workflow.Activities.StateActivity Complete;
        private System.Workflow.Activities.StateActivity SuggestAlternativesState;
        private System.Workflow.Activities.StateActivity SendAppointmentsState;
        private System.Workflow.Activities.SetStateActivity setStateActivity4;
        private System.Workflow.Activities.SetStateActivity setStateActivity3;
        private System.Workflow.Activities.SetStateActivity setStateActivity2;
        private System.Workflow.Activities.SetStateActivity setStateActivity1;
        private System.Workflow.Activities.StateActivity InitialLookupState;
    }
}
