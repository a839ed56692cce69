/*
 * Holds a requested meeting as a serializable data object: subject, location, start and end times,
 * and an observable list of attendees. The properties only store and return values with no checks,
 * so End may precede Start and Attendees stays null until it is assigned.
 */
using System;
using System.Collections.ObjectModel;

namespace SchedulingAssistant
{
    [Serializable]
    public class AppointmentRequest
    {
        private string mSubject;
        private string mLocation;
        private DateTime mStart;
        private DateTime mEnd;

        // An appointment has any number of attendees.
        private ObservableCollection<Attendee> mAttendees;

        // Getters and setters for the AppointmentRequest properties.
        public string Subject
        {
            get
            {
                return mSubject;
            }
            set
            {
                mSubject = value;
            }
        }

        public string Location
        {
            get
            {
                return mLocation;
            }
            set
            {
                mLocation = value;
            }
        }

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

        /// <summary>
        /// The setter stores the given collection reference itself. Later additions to or removals
        /// from that collection are therefore seen through this request.
        /// </summary>
        public ObservableCollection<Attendee> Attendees
        {
            get
            {
                return mAttendees;
            }
            set
            {
                mAttendees = value;
            }
        }
    }
}
