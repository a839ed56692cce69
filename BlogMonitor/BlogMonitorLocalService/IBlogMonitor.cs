/*
 * Workflow data-exchange contract: workflows call SendNotification to reach the host and wait for
 * Unsubscribe.
 */
using System;
using System.Workflow.Activities;
using System.Collections.Generic;

namespace BlogMonitor
{
    [ExternalDataExchange]
    public interface IBlogMonitor
    {

        event EventHandler<ExternalDataEventArgs> Unsubscribe;

        void SendNotification(Dictionary<string, FeedResult> results);
    }
}
