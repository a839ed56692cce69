/*
 * Holds the attendee registration for a workflow step, kept in a dependency property rather than a
 * field. The constructor gives each instance a fixed name, and no execution method is overridden,
 * so the class stores data only.
 */
using System.Workflow.ComponentModel;

namespace ConferenceRegistration
{
    /// <summary>
    /// Workflow activity that carries the registration of an attendee.
    /// </summary>
    public class RegisterAttendeeActivity : Activity
    {
        #region RegisterAttendeeActivity()

        /// <summary>
        /// Initializes a new instance of the RegisterAttendeeActivity class.
        /// </summary>
        public RegisterAttendeeActivity()
        {
            // Each new instance starts named "RegisterAttendeeActivity".
            InitializeComponent();
        }

        #endregion  //RegisterAttendeeActivity()

        #region public RegistrationInfo Registration

        /// <summary>
        /// Registered under "Registration" with this class as owner, separate from the same-named
        /// properties on the other activities, though all hold a RegistrationInfo.
        /// </summary>
        public static readonly DependencyProperty RegistrationProperty = DependencyProperty.Register("Registration", typeof(RegistrationInfo), typeof(RegisterAttendeeActivity));

        public RegistrationInfo Registration
        {
            get
            {
                return ((RegistrationInfo)(base.GetValue(RegisterAttendeeActivity.RegistrationProperty)));
            }
            set
            {
                base.SetValue(RegisterAttendeeActivity.RegistrationProperty, value);
            }
        }
        #endregion

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "RegisterAttendeeActivity";
        }

    }
}
