/*
 * Declares the three outcome events that workflows can receive from the host through external data
 * exchange.
 */
using System;
using System.Workflow.Activities;

namespace Crm
{
    [ExternalDataExchange]
    public interface ICrmService
    {
        event EventHandler<ExternalDataEventArgs> Deal;
        event EventHandler<ExternalDataEventArgs> NoDeal;
        event EventHandler<ExternalDataEventArgs> NoResponse;
    }
}
