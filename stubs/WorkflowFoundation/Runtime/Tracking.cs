// Part of the WF3 stand-in (stubs/): tracking services, profiles and records; SQL stores kept in memory.
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime.Tracking
{
    public abstract class TrackingService
    {
        protected internal abstract TrackingProfile GetProfile(Guid workflowInstanceId);
        protected internal abstract TrackingProfile GetProfile(Type workflowType, Version profileVersionId);
        protected internal abstract TrackingChannel GetTrackingChannel(TrackingParameters parameters);
        protected internal abstract bool TryGetProfile(Type workflowType, out TrackingProfile profile);
        protected internal abstract bool TryReloadProfile(Type workflowType, Guid workflowInstanceId, out TrackingProfile profile);
    }

    public abstract class TrackingChannel
    {
        protected internal abstract void Send(TrackingRecord record);
        protected internal abstract void InstanceCompletedOrTerminated();
    }

    public class TrackingParameters
    {
        internal TrackingParameters(Guid instanceId) { InstanceId = instanceId; }

        public Guid InstanceId { get; private set; }
    }

    public class TrackingProfile
    {
        public Version Version { get; set; }
        public List<ActivityTrackPoint> ActivityTrackPoints { get; } = new List<ActivityTrackPoint>();
        public List<WorkflowTrackPoint> WorkflowTrackPoints { get; } = new List<WorkflowTrackPoint>();
        public List<UserTrackPoint> UserTrackPoints { get; } = new List<UserTrackPoint>();
    }

    public class ActivityTrackPoint
    {
        public List<ActivityTrackingLocation> MatchingLocations { get; } = new List<ActivityTrackingLocation>();
    }

    public class ActivityTrackingLocation
    {
        public ActivityTrackingLocation(Type activityType) { ActivityType = activityType; }

        public Type ActivityType { get; set; }
        public bool MatchDerivedTypes { get; set; }
        public List<ActivityExecutionStatus> ExecutionStatusEvents { get; } = new List<ActivityExecutionStatus>();
    }

    public enum TrackingWorkflowEvent { Created, Completed, Idle, Suspended, Resumed, Persisted, Unloaded, Loaded, Exception, Terminated, Aborted, Changed, Started }

    public class WorkflowTrackPoint
    {
        public WorkflowTrackingLocation MatchingLocation { get; set; }
    }

    public class WorkflowTrackingLocation
    {
        public List<TrackingWorkflowEvent> Events { get; } = new List<TrackingWorkflowEvent>();
    }

    public class UserTrackPoint
    {
        public List<UserTrackingLocation> MatchingLocations { get; } = new List<UserTrackingLocation>();
    }

    public class UserTrackingLocation
    {
        public Type ActivityType { get; set; }
        public bool MatchDerivedActivityTypes { get; set; }
        public Type ArgumentType { get; set; }
        public bool MatchDerivedArgumentTypes { get; set; }
    }

    public abstract class TrackingRecord
    {
        public DateTime EventDateTime { get; internal set; }
        public int EventOrder { get; internal set; }
    }

    public class ActivityTrackingRecord : TrackingRecord
    {
        internal ActivityTrackingRecord(Type activityType, string qualifiedName, ActivityExecutionStatus status, DateTime time, int order)
        {
            ActivityType = activityType;
            QualifiedName = qualifiedName;
            ExecutionStatus = status;
            EventDateTime = time;
            EventOrder = order;
        }

        public Type ActivityType { get; private set; }
        public string QualifiedName { get; private set; }
        public ActivityExecutionStatus ExecutionStatus { get; private set; }
    }

    public class UserTrackingRecord : TrackingRecord
    {
        internal UserTrackingRecord(Type activityType, string qualifiedName, string key, object data, DateTime time, int order)
        {
            ActivityType = activityType;
            QualifiedName = qualifiedName;
            UserDataKey = key;
            UserData = data;
            EventDateTime = time;
            EventOrder = order;
        }

        public Type ActivityType { get; private set; }
        public string QualifiedName { get; private set; }
        public string UserDataKey { get; private set; }
        public object UserData { get; private set; }
    }

    /// <summary>
    /// This is empty here, while the real record carries the TrackingWorkflowEvent it reports.
    /// </summary>
    public class WorkflowTrackingRecord : TrackingRecord
    {
    }

    /// <summary>The SQL tracking store, kept in memory: it records every record it receives, per instance.</summary>
    public sealed class SqlTrackingService : TrackingService
    {
        private readonly Dictionary<Guid, List<TrackingRecord>> records = new Dictionary<Guid, List<TrackingRecord>>();

        /// <summary>
        /// The connection string is ignored and no database is opened, whereas the real service
        /// keeps profiles and records in SQL Server.
        /// </summary>
        public SqlTrackingService(string connectionString) { }

        /// <summary>
        /// Any instance or type gets a new empty profile here, where the real service reads the
        /// profile from its database.
        /// </summary>
        protected internal override TrackingProfile GetProfile(Guid workflowInstanceId) { return new TrackingProfile(); }

        protected internal override TrackingProfile GetProfile(Type workflowType, Version profileVersionId) { return new TrackingProfile(); }

        protected internal override bool TryGetProfile(Type workflowType, out TrackingProfile profile)
        {
            profile = new TrackingProfile();
            return true;
        }

        protected internal override bool TryReloadProfile(Type workflowType, Guid workflowInstanceId, out TrackingProfile profile)
        {
            profile = null;
            return false;
        }

        /// <summary>
        /// Records go to an in-memory list per instance instead of database tables, and a second
        /// channel for the same instance id replaces the earlier list.
        /// </summary>
        protected internal override TrackingChannel GetTrackingChannel(TrackingParameters parameters)
        {
            var list = new List<TrackingRecord>();
            lock (records) records[parameters.InstanceId] = list;
            return new StoreChannel(list);
        }

        private sealed class StoreChannel : TrackingChannel
        {
            private readonly List<TrackingRecord> list;
            public StoreChannel(List<TrackingRecord> list) { this.list = list; }
            protected internal override void Send(TrackingRecord record) { lock (list) list.Add(record); }
            protected internal override void InstanceCompletedOrTerminated() { }
        }
    }
}

namespace System.Workflow.Runtime.Hosting
{
    /// <summary>
    /// The SQL persistence store, kept in memory: with unloadOnIdle an idle instance is saved and
    /// unloaded (Persisted, Unloaded) and loaded again (Loaded) when work for it arrives.
    /// </summary>
    public class SqlWorkflowPersistenceService
    {
        public SqlWorkflowPersistenceService(string connectionString)
            : this(connectionString, false, TimeSpan.MaxValue, TimeSpan.Zero) { }

        /// <summary>
        /// Only unloadOnIdle is kept, and the other arguments are ignored; unlike the real class,
        /// this one does not derive from WorkflowPersistenceService.
        /// </summary>
        public SqlWorkflowPersistenceService(string connectionString, bool unloadOnIdle, TimeSpan instanceOwnershipDuration, TimeSpan loadingInterval)
        {
            UnloadOnIdle = unloadOnIdle;
        }

        internal bool UnloadOnIdle { get; private set; }
    }
}
