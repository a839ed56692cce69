using System;
using System.Workflow.Activities;

namespace BugWorkflow
{
    /// <summary>
    /// Holds a bug's data as it passes between host and workflow. It is serializable because the
    /// workflow runtime may serialize event arguments, and the objects they reference, when it
    /// queues events or persists instances.
    /// </summary>
    [Serializable]
    public class BugReport
    {
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        private string _Title;

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private string _Description;

        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        private string _Status;

        public string AssignedToUser
        {
            get { return _AssignedToUser; }
            set { _AssignedToUser = value; }
        }
        private string _AssignedToUser;

        public string AssignedToRole
        {
            get { return _AssignedToRole; }
            set { _AssignedToRole = value; }
        }
        private string _AssignedToRole;

        public string Submitter
        {
            get { return _Submitter; }
            set { _Submitter = value; }
        }
        private string _Submitter;
    }

    [Serializable]
    public class BugReportEventArgs : ExternalDataEventArgs
    {
        public BugReport BugReport
        {
            get { return _BugReport; }
            set { _BugReport = value; }
        }
        private BugReport _BugReport;

        /// <summary>
        /// The instance id given to the base class picks which workflow instance receives the
        /// raised event.
        /// </summary>
        public BugReportEventArgs(BugReport bugReport, Guid instanceId)
            : base(instanceId)
        {
            this.BugReport = bugReport;
        }
    }

    /// <summary>
    /// The ExternalDataExchange attribute lets the workflow runtime bind event-handling activities
    /// to these four events and call-method activities to AssignBugReport.
    /// </summary>
    [ExternalDataExchange]
    public interface IBugWorkflow
    {
        event EventHandler<BugReportEventArgs> Submit;
        event EventHandler<BugReportEventArgs> Approve;
        event EventHandler<BugReportEventArgs> Return;
        event EventHandler<BugReportEventArgs> Close;

        void AssignBugReport(BugReportEventArgs report);
    }

    /// <summary>
    /// The host calls the On methods to push a report into a workflow. The workflow calls
    /// AssignBugReport to push one back out to the host.
    /// </summary>
    public class BugWorkflowService : IBugWorkflow
    {
        public event EventHandler<BugReportEventArgs> Submit;

        public void OnSubmit(BugReportEventArgs report)
        {
            // Raising an event with no subscribers would throw a NullReferenceException, so each
            // raiser checks first. The same pattern repeats in the methods below.
            if (Submit != null)
            {
                Submit(null, report);
            }
        }

        public event EventHandler<BugReportEventArgs> Approve;

        public void OnApprove(BugReportEventArgs report)
        {
            if (Approve != null)
            {
                Approve(null, report);
            }
        }

        public event EventHandler<BugReportEventArgs> Return;

        public void OnReturn(BugReportEventArgs report)
        {
            if (Return != null)
            {
                Return(null, report);
            }
        }

        public event EventHandler<BugReportEventArgs> Close;

        public void OnClose(BugReportEventArgs report)
        {
            if (Close != null)
            {
                Close(null, report);
            }
        }

        /// <summary>
        /// Not part of IBugWorkflow. The host subscribes here to learn when the workflow assigns a
        /// report.
        /// </summary>
        public event EventHandler<BugReportEventArgs> BugReportAssigned;

        /// <summary>
        /// Called by the workflow, it hands the report to the host by raising BugReportAssigned. It
        /// does nothing when no handler is attached.
        /// </summary>
        public void AssignBugReport(BugReportEventArgs report)
        {
            if (BugReportAssigned != null)
            {
                BugReportAssigned(null, report);
            }
        }
    }
}
