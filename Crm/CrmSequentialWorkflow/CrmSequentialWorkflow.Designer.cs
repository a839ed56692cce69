namespace Crm
{
    using System.Workflow.Activities;

    partial class CrmSequentialWorkflow
    {
        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind4 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.CodeCondition codecondition1 = new System.Workflow.Activities.CodeCondition();
            this.TrackNoResponse = new Crm.TrackData();
            this.OnNoResponse = new Crm.NoResponse();
            this.TrackNoDeal = new Crm.TrackData();
            this.OnNoDeal = new Crm.NoDeal();
            this.TrackDeal = new Crm.TrackData();
            this.OnDeal = new Crm.Deal();
            this.eventDrivenActivity3 = new System.Workflow.Activities.EventDrivenActivity();
            this.eventDrivenActivity2 = new System.Workflow.Activities.EventDrivenActivity();
            this.eventDrivenActivity1 = new System.Workflow.Activities.EventDrivenActivity();
            this.listenActivity1 = new System.Workflow.Activities.ListenActivity();
            this.LeadAssigned = new Crm.TrackData();
            // 
            // TrackNoResponse
            // 
            this.TrackNoResponse.Name = "TrackNoResponse";
            activitybind1.Name = "CrmSequentialWorkflow";
            activitybind1.Path = "SalesLead.SalesPerson";
            this.TrackNoResponse.UserDataKey = "Closed-NoResponse";
            this.TrackNoResponse.SetBinding(Crm.TrackData.UserDataValueProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            // 
            // OnNoResponse
            // 
            this.OnNoResponse.Name = "OnNoResponse";
            // 
            // TrackNoDeal
            // 
            this.TrackNoDeal.Name = "TrackNoDeal";
            activitybind2.Name = "CrmSequentialWorkflow";
            activitybind2.Path = "SalesLead.SalesPerson";
            this.TrackNoDeal.UserDataKey = "Closed-NoDeal";
            this.TrackNoDeal.SetBinding(Crm.TrackData.UserDataValueProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind2)));
            // 
            // OnNoDeal
            // 
            this.OnNoDeal.Name = "OnNoDeal";
            // 
            // TrackDeal
            // 
            this.TrackDeal.Name = "TrackDeal";
            activitybind3.Name = "CrmSequentialWorkflow";
            activitybind3.Path = "SalesLead.SalesPerson";
            this.TrackDeal.UserDataKey = "Closed-Deal";
            this.TrackDeal.SetBinding(Crm.TrackData.UserDataValueProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind3)));
            // 
            // OnDeal
            // 
            this.OnDeal.Name = "OnDeal";
            // 
            // eventDrivenActivity3
            // 
            this.eventDrivenActivity3.Activities.Add(this.OnNoResponse);
            this.eventDrivenActivity3.Activities.Add(this.TrackNoResponse);
            this.eventDrivenActivity3.Name = "eventDrivenActivity3";
            // 
            // eventDrivenActivity2
            // 
            this.eventDrivenActivity2.Activities.Add(this.OnNoDeal);
            this.eventDrivenActivity2.Activities.Add(this.TrackNoDeal);
            this.eventDrivenActivity2.Name = "eventDrivenActivity2";
            // 
            // eventDrivenActivity1
            // 
            this.eventDrivenActivity1.Activities.Add(this.OnDeal);
            this.eventDrivenActivity1.Activities.Add(this.TrackDeal);
            this.eventDrivenActivity1.Name = "eventDrivenActivity1";
            // 
            // listenActivity1
            // 
            this.listenActivity1.Activities.Add(this.eventDrivenActivity1);
            this.listenActivity1.Activities.Add(this.eventDrivenActivity2);
            this.listenActivity1.Activities.Add(this.eventDrivenActivity3);
            this.listenActivity1.Name = "listenActivity1";
            // 
            // LeadAssigned
            // 
            this.LeadAssigned.Name = "LeadAssigned";
            activitybind4.Name = "CrmSequentialWorkflow";
            activitybind4.Path = "SalesLead.SalesPerson";
            this.LeadAssigned.UserDataKey = "LeadAssigned";
            this.LeadAssigned.SetBinding(Crm.TrackData.UserDataValueProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind4)));
            // 
            // CrmSequentialWorkflow
            // 
            this.Activities.Add(this.LeadAssigned);
            this.Activities.Add(this.listenActivity1);
            codecondition1.Condition += new System.EventHandler<System.Workflow.Activities.ConditionalEventArgs>(this.AreUpdatesAllowed);
            this.DynamicUpdateCondition = codecondition1;
            this.Name = "CrmSequentialWorkflow";
            this.SetValue(System.Workflow.ComponentModel.WorkflowChanges.ConditionProperty, codecondition1);
            this.CanModifyActivities = false;

        }

        #endregion

        private TrackData TrackDeal;
        private TrackData TrackNoResponse;
        private TrackData TrackNoDeal;
        private NoResponse OnNoResponse;
        private NoDeal OnNoDeal;
        private Deal OnDeal;
        private EventDrivenActivity eventDrivenActivity2;
        private EventDrivenActivity eventDrivenActivity1;
        private ListenActivity listenActivity1;
        private TrackData LeadAssigned;
        private EventDrivenActivity eventDrivenActivity3;
    }
}
