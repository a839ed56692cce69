/*
 * Workflow activities that each block until IBugWorkflow raises one named event. The abstract base
 * fixes its interface and event name in its constructor and refuses any later change to either.
 * When the event arrives, it copies the event's report into a bound dependency property. Submit
 * and Close are the concrete activities, and each one names its event.
 */
namespace BugWorkflow
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Design;

    /// <summary>
    /// Waits for one of IBugWorkflow's events, fixed by the class, and takes the report it carries
    /// into BugReport.
    /// </summary>
    [ToolboxItem(typeof(ActivityToolboxItem))]
    [Designer(typeof(BugActivityDesigner), typeof(IDesigner))]
    public abstract class BugEventActivity : HandleExternalEventActivity
    {
        protected BugEventActivity(string eventName) : base()
        {
            // These are assigned through base because this class's own setters throw, so each
            // instance gets its pair once, here.
            base.InterfaceType = typeof(IBugWorkflow);
            base.EventName = eventName;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Type InterfaceType
        {
            get { return base.InterfaceType; }
            // The property is hidden from the property grid and from serialization, so the
            // designer neither shows nor writes a value this setter would reject.
            set { throw new InvalidOperationException("Cannot set InterfaceType on a derived HandleExternalEventActivity."); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string EventName
        {
            get { return base.EventName; }
            set { throw new InvalidOperationException("Cannot set EventName on a derived HandleExternalEventActivity."); }
        }

        public static DependencyProperty BugReportProperty = DependencyProperty.Register("BugReport", typeof(BugReport), typeof(BugEventActivity));

        [ValidationOption(ValidationOption.Required)]
        public BugReport BugReport
        {
            get { return (BugReport)base.GetValue(BugEventActivity.BugReportProperty); }
            set { base.SetValue(BugEventActivity.BugReportProperty, value); }
        }

        protected override void OnInvoked(EventArgs e)
        {
            // The event arguments must be BugReportEventArgs, because any other type throws
            // InvalidCastException on this cast.
            this.BugReport = ((BugReportEventArgs)e).BugReport;
        }
    }

    public class Submit : BugEventActivity
    {
        public Submit() : base("Submit") { }
    }

    public class Close : BugEventActivity
    {
        public Close() : base("Close") { }
    }
}
