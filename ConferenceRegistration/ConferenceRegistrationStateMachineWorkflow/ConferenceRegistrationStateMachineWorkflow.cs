/*
 * Defines a state machine workflow that registers a conference attendee and then books a hotel for
 * them. It starts in Registration, which runs the register activity and moves to HotelBooking.
 * Each pass through HotelBooking waits one minute and runs the hotel booking activity. A named
 * rule condition then either re-enters HotelBooking or moves to Notification, which passes
 * straight on to Complete, the completed state. The booking activity reads AttendeeRegistration
 * and writes HotelBookingResult through activity bindings, so those property names must match the
 * binding paths.
 */
namespace ConferenceRegistration
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using System.Workflow.Activities.Rules.Design;
    using System.Xml.Serialization;


    #region Workflow class

    /// <summary>
    /// ConferenceRegistrationStateMachineWorkflow, a.k.a the 'ConferenceRegistrationStateMachineWorkflow'.
    /// </summary>
    [WorkflowSimulator.WorkflowSimulationUIAttribute(UserInterfaceType = "ConferenceRegistration.ConferenceRegistrationPanel, ConferenceRegistrationUI", LocalServiceType = "Default")]
    public sealed class ConferenceRegistrationStateMachineWorkflow : StateMachineWorkflowActivity
    {
        #region Dependency properties

        /// <summary>
        /// Variable of type int representing how many times a Hotel Booker can attempt to find a hotel
        /// </summary>
        public static readonly DependencyProperty MaxHotelBookingRetriesProperty = DependencyProperty.Register("MaxHotelBookingRetries", typeof(System.Int32), typeof(ConferenceRegistrationStateMachineWorkflow));

        /// <summary>
        /// Variable of type RegistrationInfo passed into the workflow upon creation, and used while the
        /// workflow is running to determine the types of bookings and registrations that will be established
        /// </summary>
        public static readonly DependencyProperty AttendeeRegistrationProperty = DependencyProperty.Register("AttendeeRegistration", typeof(RegistrationInfo), typeof(ConferenceRegistrationStateMachineWorkflow));

        /// <summary>
        /// Variable of type BookingResult, represents the result of a hotel booking
        /// </summary>
        public static readonly DependencyProperty HotelBookingResultProperty = DependencyProperty.Register("HotelBookingResult", typeof(ConferenceRegistration.BookingResult), typeof(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow));

        /// <summary>
        /// Variable of type int representing the number of time a hotel booking transaction has been 
        /// retried.
        /// </summary>
        public static readonly DependencyProperty NumHotelBookingRetriesProperty = DependencyProperty.Register("NumHotelBookingRetries", typeof(System.Int32), typeof(ConferenceRegistrationStateMachineWorkflow));
        public int MaxHotelBookingRetries
        {
            get
            {
                return ((int)(base.GetValue(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow.MaxHotelBookingRetriesProperty)));
            }
            set
            {
                base.SetValue(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow.MaxHotelBookingRetriesProperty, value);
            }
        }
        /// <summary>
        /// The hotel booking activity reads this through the binding path "AttendeeRegistration",
        /// so renaming the property breaks that binding at run time.
        /// </summary>
        public RegistrationInfo AttendeeRegistration
        {
            get
            {
                return ((RegistrationInfo)(base.GetValue(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow.AttendeeRegistrationProperty)));
            }
            set
            {
                base.SetValue(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow.AttendeeRegistrationProperty, value);
            }
        }
        /// <summary>
        /// The hotel booking activity writes this through its Result binding on every pass through
        /// HotelBooking, so it reflects only the latest attempt.
        /// </summary>
        public ConferenceRegistration.BookingResult HotelBookingResult
        {
            get
            {
                return ((ConferenceRegistration.BookingResult)(base.GetValue(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow.HotelBookingResultProperty)));
            }
            set
            {
                base.SetValue(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow.HotelBookingResultProperty, value);
            }
        }
        public int NumHotelBookingRetries
        {
            get
            {
                return ((int)(base.GetValue(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow.NumHotelBookingRetriesProperty)));
            }
            set
            {
                base.SetValue(ConferenceRegistration.ConferenceRegistrationStateMachineWorkflow.NumHotelBookingRetriesProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run here because the states, transitions and bindings exist
        /// only after it has built them.
        /// </summary>
        public ConferenceRegistrationStateMachineWorkflow()
        {
            InitializeComponent();
        }

        #region Designer generated code

        /// <summary>
        /// Child activities can be added only while CanModifyActivities is true, so it is set first
        /// and reset to false at the end, which locks the activity tree.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.Activities.Rules.RuleConditionReference retryCondition = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind registrationBind = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind resultBind = new System.Workflow.ComponentModel.ActivityBind();
            this.setStateActivity4 = new System.Workflow.Activities.SetStateActivity();
            this.setStateActivity3 = new System.Workflow.Activities.SetStateActivity();
            this.success = new System.Workflow.Activities.IfElseBranchActivity();
            this.retry = new System.Workflow.Activities.IfElseBranchActivity();
            this.setStateActivity2 = new System.Workflow.Activities.SetStateActivity();
            this.examineBookHotelResult = new System.Workflow.Activities.IfElseActivity();
            this.bookHotel = new HotelBookingActivity();
            this.oneMinDelay = new System.Workflow.Activities.DelayActivity();
            this.setStateActivity1 = new System.Workflow.Activities.SetStateActivity();
            this.register = new RegisterAttendeeActivity();
            this.notifyAttendee = new System.Workflow.Activities.StateInitializationActivity();
            this.attemptBooking = new System.Workflow.Activities.EventDrivenActivity();
            this.registerAttendee = new System.Workflow.Activities.StateInitializationActivity();
            this.Complete = new System.Workflow.Activities.StateActivity();
            this.Notification = new System.Workflow.Activities.StateActivity();
            this.HotelBooking = new System.Workflow.Activities.StateActivity();
            this.Registration = new System.Workflow.Activities.StateActivity();
            // 
            // setStateActivity4
            // 
            this.setStateActivity4.Name = "setStateActivity4";
            this.setStateActivity4.TargetStateName = "Notification";
            // 
            // setStateActivity3
            // 
            this.setStateActivity3.Name = "setStateActivity3";
            this.setStateActivity3.TargetStateName = "HotelBooking";
            // 
            // success
            // 
            this.success.Activities.Add(this.setStateActivity4);
            this.success.Name = "success";
            // 
            // retry
            // 
            this.retry.Activities.Add(this.setStateActivity3);
            retryCondition.ConditionName = "IfResultWasRetry";
            this.retry.Condition = retryCondition;
            this.retry.Name = "retry";
            // 
            // setStateActivity2
            // 
            this.setStateActivity2.Name = "setStateActivity2";
            this.setStateActivity2.TargetStateName = "Complete";
            // 
            // examineBookHotelResult
            // 
            this.examineBookHotelResult.Activities.Add(this.retry);
            this.examineBookHotelResult.Activities.Add(this.success);
            this.examineBookHotelResult.Name = "examineBookHotelResult";
            // 
            // bookHotel
            // 
            this.bookHotel.Name = "bookHotel";
            registrationBind.Name = "ConferenceRegistrationStateMachineWorkflow";
            registrationBind.Path = "AttendeeRegistration";
            resultBind.Name = "ConferenceRegistrationStateMachineWorkflow";
            resultBind.Path = "HotelBookingResult";
            this.bookHotel.SetBinding(HotelBookingActivity.ResultProperty, resultBind);
            this.bookHotel.SetBinding(HotelBookingActivity.RegistrationProperty, registrationBind);
            // 
            // oneMinDelay
            // 
            this.oneMinDelay.Name = "oneMinDelay";
            this.oneMinDelay.TimeoutDuration = System.TimeSpan.Parse("00:01:00");
            // 
            // setStateActivity1
            // 
            this.setStateActivity1.Name = "setStateActivity1";
            this.setStateActivity1.TargetStateName = "HotelBooking";
            // 
            // register
            // 
            this.register.Name = "register";
            // 
            // notifyAttendee
            // 
            this.notifyAttendee.Activities.Add(this.setStateActivity2);
            this.notifyAttendee.Name = "notifyAttendee";
            // 
            // attemptBooking
            // 
            this.attemptBooking.Activities.Add(this.oneMinDelay);
            this.attemptBooking.Activities.Add(this.bookHotel);
            this.attemptBooking.Activities.Add(this.examineBookHotelResult);
            this.attemptBooking.Name = "attemptBooking";
            // 
            // registerAttendee
            // 
            this.registerAttendee.Activities.Add(this.register);
            this.registerAttendee.Activities.Add(this.setStateActivity1);
            this.registerAttendee.Name = "registerAttendee";
            // 
            // Complete
            // 
            this.Complete.Name = "Complete";
            // 
            // Notification
            // 
            this.Notification.Activities.Add(this.notifyAttendee);
            this.Notification.Name = "Notification";
            // 
            // HotelBooking
            // 
            this.HotelBooking.Activities.Add(this.attemptBooking);
            this.HotelBooking.Name = "HotelBooking";
            // 
            // Registration
            // 
            this.Registration.Activities.Add(this.registerAttendee);
            this.Registration.Name = "Registration";
            // 
            // ConferenceRegistrationStateMachineWorkflow
            // 
            this.Activities.Add(this.Registration);
            this.Activities.Add(this.HotelBooking);
            this.Activities.Add(this.Notification);
            this.Activities.Add(this.Complete);
            this.CompletedStateName = "Complete";
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "Registration";
            this.Name = "ConferenceRegistrationStateMachineWorkflow";
            this.CanModifyActivities = false;
        }

        #endregion

        private IfElseBranchActivity success;
        /// <summary>
        /// Added to examineBookHotelResult before success, so its IfResultWasRetry condition is
        /// tested first. Success has no condition and acts as the else branch.
        /// </summary>
        private IfElseBranchActivity retry;
        private IfElseActivity examineBookHotelResult;
        /// <summary>
        /// The delay is its first child, so this event fires when the one-minute timer elapses. A
        /// WF EventDrivenActivity must begin with an event activity such as this.
        /// </summary>
        private EventDrivenActivity attemptBooking;
        /// <summary>
        /// Runs when the initial Registration state is entered. It registers the attendee first and
        /// only then transitions to HotelBooking.
        /// </summary>
        private StateInitializationActivity registerAttendee;
        /// <summary>
        /// Its own retry branch targets this state again, so each re-entry restarts the delay and
        /// makes another attempt.
        /// </summary>
        private StateActivity HotelBooking;
        private StateInitializationActivity notifyAttendee;
        /// <summary>
        /// Set as CompletedStateName, so reaching this state ends the workflow. It holds no
        /// activities.
        /// </summary>
        private StateActivity Complete;
        /// <summary>
        /// Its initialization moves immediately to Complete, so the workflow passes through without
        /// waiting for an event.
        /// </summary>
        private StateActivity Notification;
        private SetStateActivity setStateActivity2;
        private SetStateActivity setStateActivity4;
        private SetStateActivity setStateActivity1;
        private SetStateActivity setStateActivity3;
        /// <summary>
        /// Runs before every booking attempt, including the first, so each attempt starts one
        /// minute after HotelBooking is entered.
        /// </summary>
        private DelayActivity oneMinDelay;
        private RegisterAttendeeActivity register;
        private HotelBookingActivity bookHotel;
        private StateActivity Registration;
    }
    #endregion
}
