using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;

namespace SimpleWorkflows.SampleActivities
{
    /// <summary>
    /// Copies NewStatus into StatusValueToSet so a fixed status string can reach whatever property
    /// StatusValueToSet is bound to, here the workflow's CurrentStatus.
    /// </summary>
    public class SetStatusActivity : Activity
    {
        #region Constructors

        public SetStatusActivity()
            => InitializeComponent();

        #endregion

        #region Properties

        public static readonly DependencyProperty NewStatusProperty =
            DependencyProperty.Register(
                nameof(NewStatus),
                typeof(string),
                typeof(SetStatusActivity));

        public string NewStatus
        {
            get => (string) GetValue(NewStatusProperty);
            set => SetValue(NewStatusProperty, value);
        }

        public static readonly DependencyProperty StatusValueToSetProperty = 
            DependencyProperty.Register(
                nameof(StatusValueToSet),
                typeof(string),
                typeof(SetStatusActivity));

        /// <summary>
        /// Usually bound through ActivityBind rather than set directly; writing it updates the
        /// bound target.
        /// </summary>
        public string StatusValueToSet
        {
            get => (string) base.GetValue(StatusValueToSetProperty);
            set => base.SetValue(StatusValueToSetProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Completes synchronously in one step; a null NewStatus is copied through as null.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            StatusValueToSet = NewStatus;
            return ActivityExecutionStatus.Closed;
        }

        #endregion

        #region Windows generated code

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            Name = "SetStatusActivity";
        }

        #endregion
    }
}
