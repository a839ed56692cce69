/*
 * Runs a conference registration as a sequential workflow: a register step, then a loop that waits
 * five seconds and attempts a hotel booking while the rule condition ShouldRetryBooking holds,
 * then an email confirmation step. All three steps read AttendeeRegistration through activity
 * bindings, and the booking step writes its outcome into HotelBookingResult.
 */
namespace ConferenceRegistration {
    using System.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities.Rules;
    using WorkflowSimulator;
    
    [WorkflowSimulationUIAttribute(UserInterfaceType = "ConferenceRegistration.ConferenceRegistrationPanel, ConferenceRegistrationUI", LocalServiceType = "Default")]
    public sealed partial class ConferenceRegistrationSequentialWorkflow : SequentialWorkflowActivity {
        public ConferenceRegistrationSequentialWorkflow() {
            // Builds the activity tree and its bindings, then locks the tree against further
            // changes.
            this.InitializeComponent();
        }
        
        protected override void InitializeProperties() {
            base.InitializeProperties();
            // Sets HotelBookingResult to Succeeded before the first booking attempt can write it
            // through the bookHotel binding.
            this.HotelBookingResult = BookingResult.Succeeded;
        }
        
        /// <summary>
        /// Registered as a dependency property so that each step's binding can find it by the name
        /// "AttendeeRegistration".
        /// </summary>
        public static readonly DependencyProperty AttendeeRegistrationProperty = DependencyProperty.Register("AttendeeRegistration", typeof(ConferenceRegistration.RegistrationInfo), typeof(ConferenceRegistration.ConferenceRegistrationSequentialWorkflow));
        
        public RegistrationInfo AttendeeRegistration {
            get {
                return ((RegistrationInfo)(base.GetValue(ConferenceRegistration.ConferenceRegistrationSequentialWorkflow.AttendeeRegistrationProperty)));
            }
            set {
                base.SetValue(ConferenceRegistration.ConferenceRegistrationSequentialWorkflow.AttendeeRegistrationProperty, value);
            }
        }
        
        public static readonly DependencyProperty HotelBookingResultProperty = DependencyProperty.Register("HotelBookingResult", typeof(ConferenceRegistration.BookingResult), typeof(ConferenceRegistration.ConferenceRegistrationSequentialWorkflow));
        
        public BookingResult HotelBookingResult {
            get {
                return ((BookingResult)(base.GetValue(ConferenceRegistration.ConferenceRegistrationSequentialWorkflow.HotelBookingResultProperty)));
            }
            set {
                base.SetValue(ConferenceRegistration.ConferenceRegistrationSequentialWorkflow.HotelBookingResultProperty, value);
            }
        }
    }
}
