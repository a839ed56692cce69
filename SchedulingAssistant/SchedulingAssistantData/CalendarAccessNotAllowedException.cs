using System;

namespace SchedulingAssistant
{
    //Class that represents an excpetion that occurs when the user is
    //trying to access the free/busy information for another
    // user who does not allow that access.
    public class CalendarAccessNotAllowedException : Exception
    {
        /// <summary>
        /// The class is not marked serializable, so it cannot be carried in a serialized
        /// FreeBusyResults Fault.
        /// </summary>
        private string mUser;
        public string User
        {
            get { return mUser; }
            protected set { mUser = value; }
        }
        public override string Message
        {
            get
            {
                // The message is built from User on each read, so a null user shows as empty
                // quotes.
                return string.Format(
                    "Calendar access not allowed for user '{0}'.",
                    User
                    );
            }
        }
        public CalendarAccessNotAllowedException(string user)
        {
            User = user;
        }
    }
}
