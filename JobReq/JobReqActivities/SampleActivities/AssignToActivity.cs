/*
 * Copies one string into a bound target when the workflow reaches it. Execute reads UserToAssignTo
 * and writes it to UserValueToSet. The JobReqSequential definition binds UserValueToSet to its own
 * AssignedTo property, so that write lands on the workflow. AssignToSeniorManager and AssignToHR
 * are the two instances there, with "Senior Manager" and "HR" as their fixed input.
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
   public class AssignToActivity : Activity
    {
        public static readonly DependencyProperty UserToAssignToProperty =
         System.Workflow.ComponentModel.DependencyProperty.Register("UserToAssignTo", typeof(System.String), typeof(AssignToActivity));

        /// <summary>
        /// This is a dependency property rather than a field so that SetBinding can attach the
        /// ActivityBind pointing at AssignedTo.
        /// </summary>
        public static readonly DependencyProperty UserValueToSetProperty =
         System.Workflow.ComponentModel.DependencyProperty.Register("UserValueToSet", typeof(System.String), typeof(AssignToActivity));

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "AssignToActivity";
        }

        public AssignToActivity()
        {
            InitializeComponent();
        }

        public string UserToAssignTo
        {
            get
            {
                return ((string)(base.GetValue(AssignToActivity.UserToAssignToProperty)));
            }
            set
            {
                base.SetValue(AssignToActivity.UserToAssignToProperty, value);
            }
        }

        public string UserValueToSet
        {
            get
            {
                return ((string)(base.GetValue(AssignToActivity.UserValueToSetProperty)));
            }
            set
            {
                base.SetValue(AssignToActivity.UserValueToSetProperty, value);
            }
        }
        
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            UserValueToSet = UserToAssignTo;
            // Returning Closed ends the activity in this single step. A null UserToAssignTo is
            // copied through unchanged, since nothing checks it.
            return ActivityExecutionStatus.Closed;
        }
    }
}
