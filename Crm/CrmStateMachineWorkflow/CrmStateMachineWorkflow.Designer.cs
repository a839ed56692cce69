using System;
using System.Workflow.ComponentModel;
using System.Workflow.Activities;

namespace Crm
{
    partial class CrmStateMachineWorkflow
    {
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind4 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.CodeCondition codecondition1 = new System.Workflow.Activities.CodeCondition();
            this.setStateActivity3 = new System.Workflow.Activities.SetStateActivity();
            this.TrackNoResponse = new Crm.TrackData();
            this.noResponse1 = new Crm.NoResponse();
            this.setStateActivity2 = new System.Workflow.Activities.SetStateActivity();
            this.TrackNoDeal = new Crm.TrackData();
            this.noDeal1 = new Crm.NoDeal();
            this.setStateActivity1 = new System.Workflow.Activities.SetStateActivity();
            this.TrackDeal = new Crm.TrackData();
            this.deal1 = new Crm.Deal();
            this.TrackLeadAssigned = new Crm.TrackData();
            this.OnNoResponse = new System.Workflow.Activities.EventDrivenActivity();
            this.OnNoDeal = new System.Workflow.Activities.EventDrivenActivity();
            this.OnDeal = new System.Workflow.Activities.EventDrivenActivity();
            this.TrackInit = new System.Workflow.Activities.StateInitializationActivity();
            this.Complete = new System.Workflow.Activities.StateActivity();
            this.InitialState = new System.Workflow.Activities.StateActivity();
            // 
            // setStateActivity3
            // 
            this.setStateActivity3.Name = "setStateActivity3";
            this.setStateActivity3.TargetStateName = "Complete";
            // 
            // TrackNoResponse
            // 
            this.TrackNoResponse.Name = "TrackNoResponse";
            this.TrackNoResponse.UserDataKey = "Closed-NoResponse";
            activitybind1.Name = "CrmStateMachineWorkflow";
            activitybind1.Path = "SalesLead.SalesPerson";
            this.TrackNoResponse.SetBinding(Crm.TrackData.UserDataValueProperty, activitybind1);
            // 
            // noResponse1
            // 
            this.noResponse1.Name = "noResponse1";
            // 
            // setStateActivity2
            // 
            this.setStateActivity2.Name = "setStateActivity2";
            this.setStateActivity2.TargetStateName = "Complete";
            // 
            // TrackNoDeal
            // 
            this.TrackNoDeal.Name = "TrackNoDeal";
            this.TrackNoDeal.UserDataKey = "Closed-NoDeal";
            activitybind2.Name = "CrmStateMachineWorkflow";
            activitybind2.Path = "SalesLead.SalesPerson";
            this.TrackNoDeal.SetBinding(Crm.TrackData.UserDataValueProperty, activitybind2);
            // 
            // noDeal1
            // 
            this.noDeal1.Name = "noDeal1";
            // 
            // setStateActivity1
            // 
            this.setStateActivity1.Name = "setStateActivity1";
            this.setStateActivity1.TargetStateName = "Complete";
            // 
            // TrackDeal
            // 
            this.TrackDeal.Name = "TrackDeal";
            this.TrackDeal.UserDataKey = "Closed-Deal";
            activitybind3.Name = "CrmStateMachineWorkflow";
            activitybind3.Path = "SalesLead.SalesPerson";
            this.TrackDeal.SetBinding(Crm.TrackData.UserDataValueProperty, activitybind3);
            // 
            // deal1
            // 
            this.deal1.Name = "deal1";
            // 
            // TrackLeadAssigned
            // 
            this.TrackLeadAssigned.Name = "TrackLeadAssigned";
            this.TrackLeadAssigned.UserDataKey = "LeadAssigned";
            activitybind4.Name = "CrmStateMachineWorkflow";
            activitybind4.Path = "SalesLead.SalesPerson";
            this.TrackLeadAssigned.SetBinding(Crm.TrackData.UserDataValueProperty, activitybind4);
            // 
            // OnNoResponse
            // 
            this.OnNoResponse.Activities.Add(this.noResponse1);
            this.OnNoResponse.Activities.Add(this.TrackNoResponse);
            this.OnNoResponse.Activities.Add(this.setStateActivity3);
            this.OnNoResponse.Name = "OnNoResponse";
            // 
            // OnNoDeal
            // 
            this.OnNoDeal.Activities.Add(this.noDeal1);
            this.OnNoDeal.Activities.Add(this.TrackNoDeal);
            this.OnNoDeal.Activities.Add(this.setStateActivity2);
            this.OnNoDeal.Name = "OnNoDeal";
            // 
            // OnDeal
            // 
            this.OnDeal.Activities.Add(this.deal1);
            this.OnDeal.Activities.Add(this.TrackDeal);
            this.OnDeal.Activities.Add(this.setStateActivity1);
            this.OnDeal.Name = "OnDeal";
            // 
            // TrackInit
            // 
            this.TrackInit.Activities.Add(this.TrackLeadAssigned);
            this.TrackInit.Name = "TrackInit";
            // 
            // Complete
            // 
            this.Complete.Name = "Complete";
            // 
            // InitialState
            // 
            this.InitialState.Activities.Add(this.TrackInit);
            this.InitialState.Activities.Add(this.OnDeal);
            this.InitialState.Activities.Add(this.OnNoDeal);
            this.InitialState.Activities.Add(this.OnNoResponse);
            this.InitialState.Name = "InitialState";
            // 
            // CrmStateMachineWorkflow
            // 
            this.Activities.Add(this.InitialState);
            this.Activities.Add(this.Complete);
            this.CompletedStateName = "Complete";
            codecondition1.Condition += new System.EventHandler<System.Workflow.Activities.ConditionalEventArgs>(this.AreUpdatesAllowed);
            this.DynamicUpdateCondition = codecondition1;
            this.InitialStateName = "InitialState";
            this.Name = "CrmStateMachineWorkflow";
            this.SetValue(System.Workflow.ComponentModel.WorkflowChanges.ConditionProperty, codecondition1);
            this.CanModifyActivities = false;
        }

        private Crm.Deal Deal;
        private Crm.NoDeal NoDeal;
        private Crm.NoResponse NoResponse;
        private Crm.NoResponse noResponse1;
        private Crm.NoDeal noDeal1;
        private Crm.Deal deal1;
        private Crm.TrackData TrackLeadAssigned;
        private System.Workflow.Activities.EventDrivenActivity OnNoResponse;
        private System.Workflow.Activities.EventDrivenActivity OnNoDeal;
        private System.Workflow.Activities.EventDrivenActivity OnDeal;
        private System.Workflow.Activities.StateInitializationActivity TrackInit;
        private Crm.TrackData TrackDeal;
        private Crm.TrackData TrackNoDeal;
        private Crm.TrackData TrackNoResponse;
        private System.Workflow.Activities.SetStateActivity setStateActivity3;
        private System.Workflow.Activities.SetStateActivity setStateActivity2;
        private System.Workflow.Activities.SetStateActivity setStateActivity1;
        private System.Workflow.Activities.StateActivity Complete;
        private System.Workflow.Activities.StateActivity InitialState;
    }
}
