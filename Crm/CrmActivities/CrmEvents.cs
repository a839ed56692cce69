/*
 * Workflow activities that each block until ICrmService raises one named event. The abstract base
 * fixes its interface and event name in its constructor and throws on any later attempt to set
 * either. Deal, NoDeal and NoResponse each name the event they wait for, and unlike the bug
 * activities, nothing here keeps data from the event.
 */
namespace Crm
{
    using System;
    using System.ComponentModel;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel.Design;

    /// <summary>
    /// Waits for one of ICrmService's events for this instance; the event is fixed by the class.
    /// </summary>
    [ToolboxItem(typeof(ActivityToolboxItem))]
    public abstract class CrmEventActivity : HandleExternalEventActivity
    {
        protected CrmEventActivity(string eventName) : base()
        {
            base.InterfaceType = typeof(ICrmService);
            base.EventName = eventName;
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

    public class Deal : CrmEventActivity
    {
        /// <summary>
        /// The string must match an event declared on ICrmService, because
        /// HandleExternalEventActivity looks the event up by this name.
        /// </summary>
        public Deal() : base("Deal") { }
    }

    public class NoDeal : CrmEventActivity
    {
        public NoDeal() : base("NoDeal") { }
    }

    public class NoResponse : CrmEventActivity
    {
        public NoResponse() : base("NoResponse") { }
    }
}
