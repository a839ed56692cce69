namespace Crm
{
    using System;
    using System.ComponentModel;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel.Design;

    /// <summary>
    /// Waits for ICrmService's NoDeal event for this instance.
    /// </summary>
    [ToolboxItem(typeof(ActivityToolboxItem))]
    public class NoDeal : HandleExternalEventActivity
    {
        public NoDeal() : base()
        {
            base.InterfaceType = typeof(ICrmService);
            base.EventName = "NoDeal";
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Type InterfaceType
        {
            get { return base.InterfaceType; }
            set { throw new InvalidOperationException("Cannot set InterfaceType on a derived HandleExternalEventActivity."); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string EventName
        {
            get { return base.EventName; }
            set { throw new InvalidOperationException("Cannot set EventName on a derived HandleExternalEventActivity."); }
        }
    }
}
