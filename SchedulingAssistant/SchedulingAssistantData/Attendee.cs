using System;

namespace SchedulingAssistant
{
    /// <summary>
    /// Must stay serializable because AppointmentRequest and AppointmentAlternative serialize their
    /// attendee collections.
    /// </summary>
    [Serializable]
    //An attendee represents a resource that will attend an appointment.
    public class Attendee
    {
        // Name of the attendee.
        private string mName;
        // Email address of this attendee.
        private string mEmail;
        // If the attendee is a required attendee for the meeting.
        private bool mRequired;

        // Getters and setters for the Attendee properties.
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public string Email
        {
            get
            {
                return mEmail;
            }
            set
            {
                mEmail = value;
            }
        }

        /// <summary>
        /// Defaults to false, so an attendee counts as optional unless a caller sets this.
        /// </summary>
        public bool Required
        {
            get
            {
                return mRequired;
            }
            set
            {
                mRequired = value;
            }
        }
    }
}
