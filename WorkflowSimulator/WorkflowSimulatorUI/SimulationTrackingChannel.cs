/*
 * Turns the tracking records sent by the workflow runtime into a .NET event. Activity records are
 * raised as ActivityStatusUpdate, while workflow and user records are dropped.
 */
using System;
using System.Workflow.Runtime.Tracking;
using System.Xml.Serialization;
using System.Workflow.ComponentModel.Serialization;

namespace WorkflowSimulator
{
    public class SimulationTrackingChannel : TrackingChannel
    {
        private TrackingParameters _trackingParameters = null;

        public event EventHandler<ActivityTrackingEventArgs> ActivityStatusUpdate;

        public SimulationTrackingChannel(TrackingParameters parameters)
        {
            _trackingParameters = parameters;
        }

        protected override void InstanceCompletedOrTerminated()
        {
        }

        /// <summary>
        /// Handlers run synchronously inside Send, so Send does not return until every subscriber
        /// has returned, and a slow handler holds up its caller.
        /// </summary>
        protected override void Send(TrackingRecord record)
        {
            if (record is ActivityTrackingRecord)
            {
                this.OnActivityStatusUpdate((ActivityTrackingRecord)record);
            }
            else if (record is WorkflowTrackingRecord)
            {
            }
            else if (record is UserTrackingRecord)
            {
            }
        }

        protected void OnActivityStatusUpdate(ActivityTrackingRecord activityTrackingRecord)
        {
            // With no subscriber, the record is discarded.
            if (ActivityStatusUpdate != null)
            {
                ActivityStatusUpdate(this, new ActivityTrackingEventArgs(activityTrackingRecord));
            }
        }

    }

    /// <summary>
    /// Carries one activity record per event.
    /// </summary>
    public class ActivityTrackingEventArgs : EventArgs
    {
        public ActivityTrackingRecord ActivityTrackingRecord
        {
            get;
            set;
        }

        public ActivityTrackingEventArgs(ActivityTrackingRecord activityTrackingRecord)
        {
            ActivityTrackingRecord = activityTrackingRecord;
        }
    }
}
