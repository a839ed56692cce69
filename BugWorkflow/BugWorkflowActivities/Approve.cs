namespace BugWorkflow
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Linq;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;


    /// <summary>
    /// Defines a custom activity that implements IEventActivity and inherits from HandleExternalEventActivity.
    /// </summary>
    // Specify an IDesigner for this activity using the DesignerAttribute.
    // Add the ToolboxItemAttribute. The WF Activity Designer should be registered in the Visual Studio IDE.
    [ToolboxItem(typeof(ActivityToolboxItem))]
    [Designer(typeof(BugActivityDesigner), typeof(IDesigner))]    
    public class Approve : HandleExternalEventActivity
    {
       
        /// <summary>
        /// The interface and event are set here through base, because the overrides below throw on
        /// any set.
        /// </summary>
        public Approve() : base()
        {           
            //Set the InterfaceType and EventName properties in the constructor.
            base.InterfaceType = typeof(IBugWorkflow);
            // The event name must match an event on IBugWorkflow, or the activity cannot subscribe
            // to it.
            base.EventName = "Approve";
        }

        /// <summary>
        /// Hiding the InterfaceType and EventName properties of the HandleExternalEventActivity.
        ///   prevents Visual Studio IDE from displaying them in the properties window.
        /// </summary>
        /// 
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Type InterfaceType
        {
            get
            {
                return base.InterfaceType;
            }
            // Throws on every set, so a designer or deserializer that tries to write this property
            // fails. The Hidden attribute keeps it out of serialized markup.
            set
            {
                //Override HandleExternalEventActivity:InterfaceType so
                //  this type has a fixed interface type.
                throw new InvalidOperationException("Cannot set InterfaceType on a derived" +
                    " HandleExternalEventActivity.");
            }
        }

        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string EventName
        {
            get
            {
                return base.EventName;
            }
            set
            {
                //Override HandleExternalEventActivity:EventName so
                //  this type has a fixed event name.
                throw new InvalidOperationException("Cannot set EventName on a derived" +
                    " HandleExternalEventActivity.");
            }
        }

        //Define the dependency property BugReport so that VS2005 IDE shows a "light bulb"
        //  on this property a bind it to data sources.
        public static DependencyProperty BugReportProperty = DependencyProperty.Register("BugReport", typeof(BugReport), typeof(Approve));

        //Associated a validation option to this property by using the
        //  ValidationOptionAttribute (Required).
        [ValidationOption(ValidationOption.Required)]
        public BugReport BugReport
        {
            get
            {
                return (BugReport)base.GetValue(Approve.BugReportProperty);
            }
            set
            {
                base.SetValue(Approve.BugReportProperty, value);
            }
        }


        /// <summary>
        /// Assumes the host raises this event with BugReportEventArgs; any other EventArgs type
        /// makes the cast throw. The received report replaces the bound one.
        /// </summary>
        protected override void OnInvoked(EventArgs e)
        {
            BugReportEventArgs bugReportEventArgs = (BugReportEventArgs)e;
            this.BugReport = bugReportEventArgs.BugReport;
        }
    }
    
    
}
