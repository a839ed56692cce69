/*
 * Waits in a workflow for the SubmitJobReqReview event of the ISubmitJobReqReview local service
 * and copies the reviewer's status into a bindable property. The constructor fixes the interface
 * and event on the base activity, and the overrides make both read-only. When the event arrives,
 * OnInvoked casts the event arguments to ReviewData so later activities can read Status.
 */
namespace JobReqSequential
{
    using System;
    using System.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using JobReqLocalService;
    [ToolboxItem(typeof(ActivityToolboxItem))]
    public class SubmitJobReqReview : System.Workflow.Activities.HandleExternalEventActivity {
        /// <summary>
        /// Sets the base properties directly because the overridden setters below throw; assigning
        /// this.InterfaceType or this.EventName here would fail.
        /// </summary>
        public SubmitJobReqReview() {
            base.InterfaceType = typeof(ISubmitJobReqReview);
            base.EventName = "SubmitJobReqReview";
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override System.Type InterfaceType {
            get {
                return base.InterfaceType;
            }
            set {
                throw new System.InvalidOperationException("Cannot set InterfaceType on a derived HandleExternalEventActivity.");
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string EventName {
            get {
                return base.EventName;
            }
            set {
                throw new System.InvalidOperationException("Cannot set EventName on a derived HandleExternalEventActivity.");
            }
        }
        /// <summary>
        /// Required validation means a workflow using this activity must set or bind Status for it
        /// to pass validation.
        /// </summary>
        [System.Workflow.ComponentModel.Compiler.ValidationOptionAttribute(System.Workflow.ComponentModel.Compiler.ValidationOption.Required)]
        public string Status {
            get {
                return ((string)(this.GetValue(SubmitJobReqReview.StatusProperty)));
            }
            set {
                this.SetValue(SubmitJobReqReview.StatusProperty, value);
            }
        }
        public static DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(string), typeof(JobReqSequential.SubmitJobReqReview));
        protected override void OnInvoked(System.EventArgs e) {
            // The cast throws InvalidCastException if the service raises the event with arguments
            // that are not ReviewData.
            ReviewData reviewData = ((ReviewData)(e));
            this.Status = reviewData.Status;
        }
    }
}
