/*
 * A workflow activity that, when run, records one string key and one string value as user tracking
 * data with the workflow runtime and then finishes immediately.
 */
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities.Rules;
using System.Xml.Serialization;
using Crm;

namespace Crm
{
    #region TrackData Class

    public class TrackData : Activity
    {
        /// <summary>
        /// Backing registration for UserDataKey. The property getter and setter read and write
        /// their value through GetValue and SetValue on the activity, not a private field.
        /// </summary>
        public static readonly DependencyProperty UserDataKeyProperty = DependencyProperty.Register("UserDataKey", typeof(string), typeof(TrackData));
        public string UserDataKey
        {
            get
            {
                return (string)GetValue(UserDataKeyProperty);
            }
            set
            {
                SetValue(UserDataKeyProperty, value);
            }
        }

        public static readonly DependencyProperty UserDataValueProperty = DependencyProperty.Register("UserDataValue", typeof(string), typeof(TrackData));
        public string UserDataValue
        {
            get
            {
                return (string)GetValue(UserDataValueProperty);
            }
            set
            {
                SetValue(UserDataValueProperty, value);
            }
        }
        public TrackData()
            : base()
        {
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            Name = "TrackData";
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // Hands the current key and value to the execution context's tracking call. Whatever
            // the properties hold at run time is passed as is, including null.
            executionContext.TrackData(UserDataKey, UserDataValue);
            // Returning Closed completes the activity within this single call, so the workflow
            // continues without waiting on any event.
            return ActivityExecutionStatus.Closed;
        }
    }

    #endregion
}
