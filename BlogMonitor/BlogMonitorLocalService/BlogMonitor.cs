using System;
using System.Workflow.Activities;
using System.Collections.Generic;

namespace BlogMonitor
{
    /// <summary>
    /// Host-side implementation of the workflow data exchange service; the host raises Unsubscribe
    /// toward the workflow and receives ResultsAvailable from it.
    /// </summary>
    public class BlogMonitor : IBlogMonitor
    {
        // Link the event to the external data event argument.
        public event EventHandler<ExternalDataEventArgs> Unsubscribe;

        // Utility method to push an event to the host.
        public void OnUnsubscribe(ExternalDataEventArgs args)
        {
            // Raises the event.
            if (Unsubscribe != null)
            {
                // Sender is passed as null; the args must already carry the target workflow
                // instance id.
                Unsubscribe(null, args);
            }
        }

        // Declare the event.
        public event EventHandler<FeedResultEventArgs> ResultsAvailable;

        /// <summary>
        /// Called from the workflow; does nothing when the host has no ResultsAvailable handler
        /// attached.
        /// </summary>
        public void SendNotification(Dictionary<string, FeedResult> results)
        {
            // Send the event to the host.
            if (ResultsAvailable != null)
                ResultsAvailable(this, new FeedResultEventArgs() { Results = results });
        }
    }

    // Custom event args. Used to get the data from the external
    // service to the host.
    public class FeedResultEventArgs : EventArgs
    {
        private Dictionary<string, FeedResult> results;
        public Dictionary<string, FeedResult> Results
        {
            get { return results; }
            set { results = value; }
        }
    }
}
