/*
 * Holds one suggested time slot as a serializable data object: a start and end time plus the
 * attendees it affects, and a computed Reason string built from their names. Start, End and
 * UpdatedAttendees are plain get/set properties with no validation.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SchedulingAssistant
{
    [Serializable]
    //Class that represents available appointment alternatives.
    public class AppointmentAlternative
    {
        private DateTime mStart;
        private DateTime mEnd;
        private ObservableCollection<Attendee> mUpdatedAttendees;

        // Getters and setters for the AppointmentAlternative properties.
        public DateTime Start
        {
            get
            {
                return mStart;
            }
            set
            {
                mStart = value;
            }
        }

        public DateTime End
        {
            get
            {
                return mEnd;
            }
            set
            {
                mEnd = value;
            }
        }

        public ObservableCollection<Attendee> UpdatedAttendees
        {
            get
            {
                return mUpdatedAttendees;
            }
            set
            {
                mUpdatedAttendees = value;
            }
        }

        // Read-only property that represents the reason for suggesting
        // this alternative appointment.
        public string Reason
        {
            get
            {
                // A null attendee collection yields an empty Reason instead of throwing.
                if (UpdatedAttendees == null)
                    return "";
                StringBuilder names = new StringBuilder();
                foreach (Attendee attendee in UpdatedAttendees)
                {
                    names.Append(attendee.Name + ", ");
                }
                // Each name is followed by ", ", so the last separator is trimmed. For attendees A
                // and B the builder holds "A, B, " and becomes "A, B". For an empty collection the
                // length is 0, so the trim is skipped and "" is returned.
                if (names.Length >= 2)
                    names.Remove(names.Length - 2, 2);
                return names.ToString();
            }
        }

    }
}
