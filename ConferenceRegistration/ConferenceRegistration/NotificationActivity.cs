/*
 * Stores the registration that a notification step works on, in a workflow dependency property
 * rather than a field. It overrides no execution method, so it adds no behavior of its own.
 */
using System.Workflow.ComponentModel;

namespace ConferenceRegistration
{
    /// <summary>
    /// Workflow activity that carries the registration to notify about.
    /// </summary>
    public class NotificationActivity : Activity
    {
        #region Public Properties
        #region public RegistrationInfo Registration

        /// <summary>
        /// Owned by this class under the name "Registration"; the property below reads and writes
        /// only through it, so workflow bindings on that name reach the same value.
        /// </summary>
        public static readonly DependencyProperty RegistrationProperty = DependencyProperty.Register("Registration", typeof(RegistrationInfo), typeof(NotificationActivity));

        public RegistrationInfo Registration
        {
            get
            {
                return ((RegistrationInfo)(base.GetValue(NotificationActivity.RegistrationProperty)));
            }
            set
            {
                base.SetValue(NotificationActivity.RegistrationProperty, value);
            }
        }
        #endregion
        #endregion 

        /// <summary>
        /// Initializes a new instance of the NotificationActivity class.
        /// </summary>
        public NotificationActivity()
        {
            // Gives every new instance the Name "NotificationActivity".
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "NotificationActivity";
        }

    }
}
