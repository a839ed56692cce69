/*
 * Workflow runtime tracking service that tracks everything and passes activity status updates on
 * to UI listeners. Every profile request gets a newly built profile that matches all activity
 * execution statuses, all workflow events, and user data of any type from any activity. Each
 * tracking channel the runtime requests is a SimulationTrackingChannel. Its ActivityStatusUpdate
 * is relayed through this service's own ActivityStatusUpdate event, so subscribers hook the
 * service once instead of each channel.
 */
using System;
using System.Workflow.Runtime.Tracking;
using SWR = System.Workflow.Runtime;
using System.Diagnostics;
using System.Workflow.Runtime;
using System.Workflow.ComponentModel;

namespace WorkflowSimulator
{
    public class SimulationTrackingService : SWR.Tracking.TrackingService
    {
        protected override TrackingProfile GetProfile(Guid workflowInstanceId)
        {
            return GetUnfilteredProfile();
        }

        protected override TrackingProfile GetProfile(Type workflowType, Version profileVersionId)
        {
            return GetUnfilteredProfile();
        }

        protected override TrackingChannel GetTrackingChannel(TrackingParameters parameters)
        {
            var simulationTrackingChannel = new SimulationTrackingChannel(parameters);
            // Hooked per channel, so updates from every workflow instance reach the same service
            // event.
            simulationTrackingChannel.ActivityStatusUpdate += simulationTrackingChannel_ActivityStatusUpdate;
            return simulationTrackingChannel;
        }

        protected void simulationTrackingChannel_ActivityStatusUpdate(object sender, ActivityTrackingEventArgs e)
        {
            Debug.WriteLine("Received status update for: " + e.ActivityTrackingRecord.QualifiedName);
            // Re-raised with the service, not the channel, as the sender.
            OnActivityStatusUpdate(e);
        }

        public event EventHandler<ActivityTrackingEventArgs> ActivityStatusUpdate;

        protected void OnActivityStatusUpdate(ActivityTrackingEventArgs activityTrackingRecordEventArgs)
        {
            if(ActivityStatusUpdate != null)
            {
                ActivityStatusUpdate(this, activityTrackingRecordEventArgs);
            }
        }

        protected override bool TryGetProfile(Type workflowType, out TrackingProfile profile)
        {
            profile = GetUnfilteredProfile();
            // Always succeeds, so the runtime gets a profile for any workflow type.
            return true;
        }

        protected override bool TryReloadProfile(Type workflowType, Guid workflowInstanceId, out TrackingProfile profile)
        {
            // Returning false tells the runtime there is no newer profile, so the one already
            // handed out stays in use.
            profile = null;
            return false;
        }

        static TrackingProfile GetUnfilteredProfile()
        {
            var profile = new TrackingProfile();
            // Each call builds a new profile object carrying the same version.
            profile.Version = new Version("1.0.0");

            //Activity Track Points
            var activityTrackPoint = GetTrackPointForAllActivityEvents();
            profile.ActivityTrackPoints.Add(activityTrackPoint);

            //Workflow Track Points
            var workflowTrackPoint = GetTrackPointForAllWorkflowEvents();
            profile.WorkflowTrackPoints.Add(workflowTrackPoint);

            //User Track Points
            var userTrackPoint = GetTrackPointForAllUserEvents();
            profile.UserTrackPoints.Add(userTrackPoint);

            return profile;
        }

        static UserTrackPoint GetTrackPointForAllUserEvents()
        {
            var userTrackPoint = new UserTrackPoint();
            // Matching the base Activity type and the object argument type, with derived matching
            // on for both, covers user tracking from any activity with any data.
            userTrackPoint.MatchingLocations.Add(new UserTrackingLocation()
            {
                ActivityType = typeof(Activity),
                MatchDerivedActivityTypes = true,
                ArgumentType = typeof(object),
                MatchDerivedArgumentTypes = true,
            });
            return userTrackPoint;
        }

        static WorkflowTrackPoint GetTrackPointForAllWorkflowEvents()
        {
            var workflowTrackPoint = new WorkflowTrackPoint();
            workflowTrackPoint.MatchingLocation = new WorkflowTrackingLocation();
            // Iterating the enum adds every defined workflow event to the single matching
            // location.
            foreach (TrackingWorkflowEvent trackingWorkflowEvent in Enum.GetValues(typeof(TrackingWorkflowEvent)))
            {
                workflowTrackPoint.MatchingLocation.Events.Add(trackingWorkflowEvent);
            }
            return workflowTrackPoint;
        }

        static ActivityTrackPoint GetTrackPointForAllActivityEvents()
        {
            var activityTrackPoint = new ActivityTrackPoint();
            var activityTrackingLocation = new ActivityTrackingLocation(typeof(Activity));
            // Without derived-type matching, only activities whose exact type is Activity would be
            // tracked.
            activityTrackingLocation.MatchDerivedTypes = true;
            foreach (ActivityExecutionStatus status in Enum.GetValues(typeof(ActivityExecutionStatus)))
            {
                activityTrackingLocation.ExecutionStatusEvents.Add(status);
            }
            activityTrackPoint.MatchingLocations.Add(activityTrackingLocation);
            return activityTrackPoint;
        }
    }
}
