/*
 * Stores a fixed status string into a bound target. Execute copies NewStatus into
 * StatusValueToSet, and the workflow definition binds StatusValueToSet to
 * JobReqSequential.CurrentStatus, so each run overwrites the workflow's status. Four instances sit
 * on the approve or deny branches, with NewStatus set to "Denied", "HR Approved" or "Senior
 * Manager Approved".
 */
using System;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.ComponentModel.Design;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace SimpleWorkflows.SampleActivities
{
    public class SetStatusActivity : System.Workflow.ComponentModel.Activity
    {
        public static readonly DependencyProperty NewStatusProperty =
         System.Workflow.ComponentModel.DependencyProperty.Register("NewStatus", typeof(System.String), typeof(SetStatusActivity));

        public string NewStatus
        {
            get
            {
                return ((string)(base.GetValue(SetStatusActivity.NewStatusProperty)));
            }
            set
            {
                base.SetValue(SetStatusActivity.NewStatusProperty, value);
            }
        }

        /// <summary>
        /// This is a dependency property, not a field, because the binding to CurrentStatus is
        /// attached to it with SetBinding.
        /// </summary>
        public static readonly DependencyProperty StatusValueToSetProperty =
         System.Workflow.ComponentModel.DependencyProperty.Register("StatusValueToSet", typeof(System.String), typeof(SetStatusActivity));

        public string StatusValueToSet
        {
            get
            {
                return ((string)(base.GetValue(SetStatusActivity.StatusValueToSetProperty)));
            }
            set
            {
                base.SetValue(SetStatusActivity.StatusValueToSetProperty, value);
            }
        }

        public SetStatusActivity()
        {
            // Sets a default Name, which the designer then replaces per instance, for example with
            // SetStatusDenied2.
            this.InitializeComponent();
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            StatusValueToSet = NewStatus;
            // Returns Closed at once, so the enclosing branch completes right after this one
            // assignment.
            return ActivityExecutionStatus.Closed;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "SetStatusActivity";
        }
    }
}
