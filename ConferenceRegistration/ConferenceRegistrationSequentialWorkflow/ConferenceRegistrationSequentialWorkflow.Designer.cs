namespace ConferenceRegistration {
    using System;
    using System.ComponentModel.Design;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    
    
    public partial class ConferenceRegistrationSequentialWorkflow {
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitializeComponent() {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind5 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference1 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            this.bookHotel = new ConferenceRegistration.HotelBookingActivity();
            this.attemptDelay = new System.Workflow.Activities.DelayActivity();
            this.HotelBooking = new System.Workflow.Activities.SequenceActivity();
            this.emailConfirmation = new ConferenceRegistration.NotificationActivity();
            this.whileShouldRetry = new System.Workflow.Activities.WhileActivity();
            this.register = new ConferenceRegistration.RegisterAttendeeActivity();
            // 
            // bookHotel
            // 
            this.bookHotel.Name = "bookHotel";
            activitybind1.Name = "ConferenceRegistrationSequentialWorkflow";
            activitybind1.Path = "AttendeeRegistration";
            activitybind2.Name = "ConferenceRegistrationSequentialWorkflow";
            activitybind2.Path = "HotelBookingResult";
            this.bookHotel.SetBinding(ConferenceRegistration.HotelBookingActivity.RegistrationProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            this.bookHotel.SetBinding(ConferenceRegistration.HotelBookingActivity.ResultProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind2)));
            // 
            // attemptDelay
            // 
            this.attemptDelay.Name = "attemptDelay";
            this.attemptDelay.TimeoutDuration = System.TimeSpan.Parse("00:00:05");
            // 
            // HotelBooking
            // 
            this.HotelBooking.Activities.Add(this.attemptDelay);
            this.HotelBooking.Activities.Add(this.bookHotel);
            this.HotelBooking.Name = "HotelBooking";
            // 
            // emailConfirmation
            // 
            this.emailConfirmation.Name = "emailConfirmation";
            activitybind5.Name = "ConferenceRegistrationSequentialWorkflow";
            activitybind5.Path = "AttendeeRegistration";
            this.emailConfirmation.SetBinding(ConferenceRegistration.NotificationActivity.RegistrationProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind5)));
            // 
            // whileShouldRetry
            // 
            this.whileShouldRetry.Activities.Add(this.HotelBooking);
            ruleconditionreference1.ConditionName = "ShouldRetryBooking";
            this.whileShouldRetry.Condition = ruleconditionreference1;
            this.whileShouldRetry.Name = "whileShouldRetry";
            // 
            // register
            // 
            this.register.Name = "register";
            activitybind3.Name = "ConferenceRegistrationSequentialWorkflow";
            activitybind3.Path = "AttendeeRegistration";
            this.register.SetBinding(ConferenceRegistration.RegisterAttendeeActivity.RegistrationProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind3)));
            // 
            // ConferenceRegistrationSequentialWorkflow
            // 
            this.Activities.Add(this.register);
            this.Activities.Add(this.whileShouldRetry);
            this.Activities.Add(this.emailConfirmation);
            this.Name = "ConferenceRegistrationSequentialWorkflow";
            this.CanModifyActivities = false;

        }

        private System.Workflow.Activities.WhileActivity whileShouldRetry;
        private ConferenceRegistration.RegisterAttendeeActivity register;
        private ConferenceRegistration.HotelBookingActivity bookHotel;
        private System.Workflow.Activities.DelayActivity attemptDelay;
        private System.Workflow.Activities.SequenceActivity HotelBooking;
        private ConferenceRegistration.NotificationActivity emailConfirmation;
    }
}
