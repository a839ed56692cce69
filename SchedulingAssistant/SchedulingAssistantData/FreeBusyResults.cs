using System;
using System.Collections.ObjectModel;

namespace SchedulingAssistant
{
    [Serializable]
    //Class that represents the collection of appointment aternatives.
    public class FreeBusyResults
    {
        // This class has two variables. One contains alternative
        // appointments and the other is Exception that holds information
        // about an error that might have occurred during the process
        // of searching for availability.
        private Exception mFault;
        /// <summary>
        /// The Fault is kept next to the alternatives so a search failure can be returned as data
        /// instead of being thrown to the caller.
        /// </summary>
        private ObservableCollection<AppointmentAlternative>
            mAlternativeAppointments;

        // Getters and setters for the FreeBusyResults class.
        public Exception Fault
        {
            get
            {
                return mFault;
            }
            // Serializing this object also serializes the Fault, so a stored exception type must
            // itself be serializable.
            set
            {
                mFault = value;
            }
        }

        public ObservableCollection<AppointmentAlternative>
            AlternativeAppointments
        {
            get
            {
                return mAlternativeAppointments;
            }
            set
            {
                mAlternativeAppointments = value;
            }
        }
    }
}
