using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace SimpleWorkflows.SampleActivities
{
    /// <summary>
    /// Copies UserToAssignTo into UserValueToSet so a fixed assignee name reaches the property it
    /// is bound to, here the workflow's AssignedTo.
    /// </summary>
    public class AssignToActivity : Activity
    {
        #region Constructors

        public AssignToActivity()
            => InitializeComponent();

        #endregion

        #region Properties

        public static readonly DependencyProperty UserToAssignToProperty =
            DependencyProperty.Register(
                nameof(UserToAssignTo),
                typeof(string),
                typeof(AssignToActivity));

        public string UserToAssignTo
        {
            get => (string) GetValue(UserToAssignToProperty);
            set => SetValue(UserToAssignToProperty, value);
        }

        public static readonly DependencyProperty UserValueToSetProperty = 
            DependencyProperty.Register(
                nameof(UserValueToSet),
                typeof(string),
                typeof(AssignToActivity));

        /// <summary>
        /// Bound through ActivityBind in the workflow; setting it writes through to the bound
        /// target rather than only this activity.
        /// </summary>
        public string UserValueToSet
        {
            get => (string) GetValue(UserValueToSetProperty);
            set => SetValue(UserValueToSetProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finishes in a single synchronous step; a null UserToAssignTo clears the bound assignee.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            UserValueToSet = UserToAssignTo;
            return ActivityExecutionStatus.Closed;
        }

        #endregion

        #region Windows generated code

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            Name = "AssignToActivity";
        }

        #endregion
    }
}
