namespace SimpleWorkflows
{
    partial class JobReqSequential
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
            System.Workflow.ComponentModel.ActivityBind activitybind5 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference1 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference2 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference3 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference4 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind activitybind6 = new System.Workflow.ComponentModel.ActivityBind();
            this.SetStatusDenied2 = new SimpleWorkflows.SampleActivities.SetStatusActivity();
            this.SetStatusHRApproved = new SimpleWorkflows.SampleActivities.SetStatusActivity();
            this.SetStatusDenied = new SimpleWorkflows.SampleActivities.SetStatusActivity();
            this.SetStatusMgrApproved = new SimpleWorkflows.SampleActivities.SetStatusActivity();
            this.AssignToHR = new SimpleWorkflows.SampleActivities.AssignToActivity();
            this.HRDenied = new System.Workflow.Activities.IfElseBranchActivity();
            this.HRApproved = new System.Workflow.Activities.IfElseBranchActivity();
            this.SeniorMgrDenied = new System.Workflow.Activities.IfElseBranchActivity();
            this.SeniorMgrApproved = new System.Workflow.Activities.IfElseBranchActivity();
            this.HRDecision = new System.Workflow.Activities.IfElseActivity();
            this.SeniorMgrDecision = new System.Workflow.Activities.IfElseActivity();
            this.HR = new System.Workflow.Activities.IfElseBranchActivity();
            this.SeniorManager = new System.Workflow.Activities.IfElseBranchActivity();
            this.WhoSubmitted = new System.Workflow.Activities.IfElseActivity();
            this.WaitForReview = new global::JobReqSequential.SubmitJobReqReview();
            this.ReviewSequence = new System.Workflow.Activities.SequenceActivity();
            this.whileIncomplete = new System.Workflow.Activities.WhileActivity();
            this.AssignToSeniorManager = new SimpleWorkflows.SampleActivities.AssignToActivity();
            // 
            // SetStatusDenied2
            // 
            this.SetStatusDenied2.Name = "SetStatusDenied2";
            this.SetStatusDenied2.NewStatus = "Denied";
            activitybind1.Name = "JobReqSequential";
            activitybind1.Path = "CurrentStatus";
            this.SetStatusDenied2.SetBinding(SimpleWorkflows.SampleActivities.SetStatusActivity.StatusValueToSetProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            // 
            // SetStatusHRApproved
            // 
            this.SetStatusHRApproved.Name = "SetStatusHRApproved";
            this.SetStatusHRApproved.NewStatus = "HR Approved";
            activitybind2.Name = "JobReqSequential";
            activitybind2.Path = "CurrentStatus";
            this.SetStatusHRApproved.SetBinding(SimpleWorkflows.SampleActivities.SetStatusActivity.StatusValueToSetProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind2)));
            // 
            // SetStatusDenied
            // 
            this.SetStatusDenied.Name = "SetStatusDenied";
            this.SetStatusDenied.NewStatus = "Denied";
            activitybind3.Name = "JobReqSequential";
            activitybind3.Path = "CurrentStatus";
            this.SetStatusDenied.SetBinding(SimpleWorkflows.SampleActivities.SetStatusActivity.StatusValueToSetProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind3)));
            // 
            // SetStatusMgrApproved
            // 
            this.SetStatusMgrApproved.Name = "SetStatusMgrApproved";
            this.SetStatusMgrApproved.NewStatus = "Senior Manager Approved";
            activitybind4.Name = "JobReqSequential";
            activitybind4.Path = "CurrentStatus";
            this.SetStatusMgrApproved.SetBinding(SimpleWorkflows.SampleActivities.SetStatusActivity.StatusValueToSetProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind4)));
            // 
            // AssignToHR
            // 
            this.AssignToHR.Name = "AssignToHR";
            this.AssignToHR.UserToAssignTo = "HR";
            activitybind5.Name = "JobReqSequential";
            activitybind5.Path = "AssignedTo";
            this.AssignToHR.SetBinding(SimpleWorkflows.SampleActivities.AssignToActivity.UserValueToSetProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind5)));
            // 
            // HRDenied
            // 
            this.HRDenied.Activities.Add(this.SetStatusDenied2);
            this.HRDenied.Name = "HRDenied";
            // 
            // HRApproved
            // 
            this.HRApproved.Activities.Add(this.SetStatusHRApproved);
            ruleconditionreference1.ConditionName = "WasApproved";
            this.HRApproved.Condition = ruleconditionreference1;
            this.HRApproved.Name = "HRApproved";
            // 
            // SeniorMgrDenied
            // 
            this.SeniorMgrDenied.Activities.Add(this.SetStatusDenied);
            this.SeniorMgrDenied.Name = "SeniorMgrDenied";
            // 
            // SeniorMgrApproved
            // 
            this.SeniorMgrApproved.Activities.Add(this.AssignToHR);
            this.SeniorMgrApproved.Activities.Add(this.SetStatusMgrApproved);
            ruleconditionreference2.ConditionName = "WasApproved";
            this.SeniorMgrApproved.Condition = ruleconditionreference2;
            this.SeniorMgrApproved.Name = "SeniorMgrApproved";
            // 
            // HRDecision
            // 
            this.HRDecision.Activities.Add(this.HRApproved);
            this.HRDecision.Activities.Add(this.HRDenied);
            this.HRDecision.Name = "HRDecision";
            // 
            // SeniorMgrDecision
            // 
            this.SeniorMgrDecision.Activities.Add(this.SeniorMgrApproved);
            this.SeniorMgrDecision.Activities.Add(this.SeniorMgrDenied);
            this.SeniorMgrDecision.Name = "SeniorMgrDecision";
            // 
            // HR
            // 
            this.HR.Activities.Add(this.HRDecision);
            this.HR.Name = "HR";
            // 
            // SeniorManager
            // 
            this.SeniorManager.Activities.Add(this.SeniorMgrDecision);
            ruleconditionreference3.ConditionName = "IsAssignedToSeniorManager";
            this.SeniorManager.Condition = ruleconditionreference3;
            this.SeniorManager.Name = "SeniorManager";
            // 
            // WhoSubmitted
            // 
            this.WhoSubmitted.Activities.Add(this.SeniorManager);
            this.WhoSubmitted.Activities.Add(this.HR);
            this.WhoSubmitted.Name = "WhoSubmitted";
            // 
            // WaitForReview
            // 
            this.WaitForReview.Name = "WaitForReview";
            this.WaitForReview.Status = null;
            // 
            // ReviewSequence
            // 
            this.ReviewSequence.Activities.Add(this.WaitForReview);
            this.ReviewSequence.Activities.Add(this.WhoSubmitted);
            this.ReviewSequence.Name = "ReviewSequence";
            // 
            // whileIncomplete
            // 
            this.whileIncomplete.Activities.Add(this.ReviewSequence);
            ruleconditionreference4.ConditionName = "AreReviewsComplete";
            this.whileIncomplete.Condition = ruleconditionreference4;
            this.whileIncomplete.Name = "whileIncomplete";
            // 
            // AssignToSeniorManager
            // 
            this.AssignToSeniorManager.Name = "AssignToSeniorManager";
            this.AssignToSeniorManager.UserToAssignTo = "Senior Manager";
            activitybind6.Name = "JobReqSequential";
            activitybind6.Path = "AssignedTo";
            this.AssignToSeniorManager.SetBinding(SimpleWorkflows.SampleActivities.AssignToActivity.UserValueToSetProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind6)));
            // 
            // JobReqSequential
            // 
            this.Activities.Add(this.AssignToSeniorManager);
            this.Activities.Add(this.whileIncomplete);
            this.Name = "JobReqSequential";
            this.CanModifyActivities = false;

        }

        #endregion

        private System.Workflow.Activities.IfElseBranchActivity HR;
        private System.Workflow.Activities.IfElseBranchActivity SeniorManager;
        private System.Workflow.Activities.IfElseActivity WhoSubmitted;
        private System.Workflow.Activities.WhileActivity whileIncomplete;
        private SampleActivities.AssignToActivity AssignToHR;
        private System.Workflow.Activities.IfElseBranchActivity HRDenied;
        private System.Workflow.Activities.IfElseBranchActivity HRApproved;
        private System.Workflow.Activities.IfElseBranchActivity SeniorMgrDenied;
        private System.Workflow.Activities.IfElseBranchActivity SeniorMgrApproved;
        private System.Workflow.Activities.IfElseActivity HRDecision;
        private System.Workflow.Activities.IfElseActivity SeniorMgrDecision;
        private SampleActivities.SetStatusActivity SetStatusHRApproved;
        private SampleActivities.SetStatusActivity SetStatusDenied;
        private SampleActivities.SetStatusActivity SetStatusMgrApproved;
        private SampleActivities.SetStatusActivity SetStatusDenied2;
        private System.Workflow.Activities.SequenceActivity ReviewSequence;
        private global::JobReqSequential.SubmitJobReqReview WaitForReview;
        private SampleActivities.AssignToActivity AssignToSeniorManager;
    }
}
