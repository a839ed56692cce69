using System;

namespace SchedulingAssistant
{
    // Class that represents an excpetion thrown when the system is unable to
    // communicate with the user's calendar server.
    public class CalendarServerCommunicationException : Exception
    {
        /// <summary>
        /// The reason becomes the base Message unchanged.
        /// </summary>
        public CalendarServerCommunicationException(string reason)
            : base(reason)
        {
        }
    }
}
