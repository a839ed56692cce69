/*
 * Raises the deal, no-deal and no-response events for a given workflow instance. Each On method
 * wraps the instance id in ExternalDataEventArgs and fires its event only when at least one
 * handler is attached, so a call with no listeners does nothing.
 */
using System;
using System.Workflow.Activities;

namespace Crm
{
    public class CrmService : ICrmService
    {
        public event EventHandler<ExternalDataEventArgs> Deal;
        public event EventHandler<ExternalDataEventArgs> NoDeal;
        public event EventHandler<ExternalDataEventArgs> NoResponse;

        public void OnDeal(Guid instanceId)
        {
            if (Deal != null)
            {
                // The sender is null; the instance id carried in the arguments is what identifies
                // which workflow instance receives the event.
                Deal(null, new ExternalDataEventArgs(instanceId));
            }
        }

        public void OnNoDeal(Guid instanceId)
        {
            if (NoDeal != null)
            {
                NoDeal(null, new ExternalDataEventArgs(instanceId));
            }
        }

        public void OnNoResponse(Guid instanceId)
        {
            if (NoResponse != null)
            {
                NoResponse(null, new ExternalDataEventArgs(instanceId));
            }
        }
    }
}
