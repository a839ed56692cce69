/*
 * Routes a job requisition through a two-state workflow. InitialState first assigns a new
 * submission to the senior manager, then waits for a review event and branches on who the item is
 * assigned to. A senior-manager approval assigns the item to HR, sets its status and re-enters
 * InitialState. HR approval or any denial sets the status and moves to FinalState, which completes
 * the workflow. The status and assignment activities write into CurrentStatus and AssignedTo
 * through activity bindings.
 */
using System.ComponentModel;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using JobReqSequential;
using SimpleWorkflows.SampleActivities;
using WorkflowSimulator;

namespace JobReqStateMachine
{
    [WorkflowSimulationUI(
        LocalServiceType = "JobReqLocalService.SubmitJobReqReviewService, JobReqLocalService",
        UserInterfaceType = "JobReqUI.JobReqReviewPanel, JobReqUI")]
    public sealed class JobReqStateMachine : StateMachineWorkflowActivity
    {
        #region Designer generated code

        /// <summary>
        /// Builds the activity tree bottom-up: children are configured before being added to
        /// parents, and CanModifyActivities is true only during construction. Branch order matters,
        /// because an IfElse runs the first branch whose condition holds and a branch without a
        /// condition acts as the else. That makes HR, HRDenied, SeniorMgrDenied and
        /// ReentrantSubmission the fallbacks. ReentrantSubmission is empty, so re-entering
        /// InitialState after a senior-manager approval leaves the HR assignment in place.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind9 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind10 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind11 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference5 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference6 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference7 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind activitybind12 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind13 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind14 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference9 = new System.Workflow.Activities.Rules.RuleConditionReference();
            this.setStateActivity3 = new System.Workflow.Activities.SetStateActivity();
            this.SetStatusDenied2 = new SimpleWorkflows.SampleActivities.SetStatusActivity();
            this.setStateActivity2 = new System.Workflow.Activities.SetStateActivity();
            this.SetStatusHRApproved = new SimpleWorkflows.SampleActivities.SetStatusActivity();
            this.setStateActivity1 = new System.Workflow.Activities.SetStateActivity();
            this.SetStatusDenied = new SimpleWorkflows.SampleActivities.SetStatusActivity();
            this.setStateActivity4 = new System.Workflow.Activities.SetStateActivity();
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
            this.AssignToSeniorManager = new SimpleWorkflows.SampleActivities.AssignToActivity();
            this.WhoSubmitted = new System.Workflow.Activities.IfElseActivity();
            this.ReentrantSubmission = new System.Workflow.Activities.IfElseBranchActivity();
            this.NewSubmission = new System.Workflow.Activities.IfElseBranchActivity();
            this.ReviewSequence = new System.Workflow.Activities.SequenceActivity();
            this.WaitForReview = new JobReqSequential.SubmitJobReqReview();
            this.IsNewSubmission = new System.Workflow.Activities.IfElseActivity();
            this.ProcessReview = new System.Workflow.Activities.EventDrivenActivity();
            this.InitialAssignment = new System.Workflow.Activities.StateInitializationActivity();
            this.FinalState = new System.Workflow.Activities.StateActivity();
            this.InitialState = new System.Workflow.Activities.StateActivity();
            // 
            // setStateActivity3
            // 
            this.setStateActivity3.Name = "setStateActivity3";
            this.setStateActivity3.TargetStateName = "FinalState";
            // 
            // SetStatusDenied2
            // 
            this.SetStatusDenied2.Name = "SetStatusDenied2";
            this.SetStatusDenied2.NewStatus = "Denied";
            activitybind9.Name = "JobReqStateMachine";
            activitybind9.Path = "CurrentStatus";
            this.SetStatusDenied2.SetBinding(SimpleWorkflows.SampleActivities.SetStatusActivity.StatusValueToSetProperty, activitybind9);
            // 
            // setStateActivity2
            // 
            this.setStateActivity2.Name = "setStateActivity2";
            this.setStateActivity2.TargetStateName = "FinalState";
            // 
            // SetStatusHRApproved
            // 
            this.SetStatusHRApproved.Name = "SetStatusHRApproved";
            this.SetStatusHRApproved.NewStatus = "HR Approved";
            activitybind10.Name = "JobReqStateMachine";
            activitybind10.Path = "CurrentStatus";
            this.SetStatusHRApproved.SetBinding(SimpleWorkflows.SampleActivities.SetStatusActivity.StatusValueToSetProperty, activitybind10);
            // 
            // setStateActivity1
            // 
            this.setStateActivity1.Name = "setStateActivity1";
            this.setStateActivity1.TargetStateName = "FinalState";
            // 
            // SetStatusDenied
            // 
            this.SetStatusDenied.Name = "SetStatusDenied";
            this.SetStatusDenied.NewStatus = "Denied";
            activitybind11.Name = "JobReqStateMachine";
            activitybind11.Path = "CurrentStatus";
            this.SetStatusDenied.SetBinding(SimpleWorkflows.SampleActivities.SetStatusActivity.StatusValueToSetProperty, activitybind11);
            // 
            // setStateActivity4
            // 
            this.setStateActivity4.Name = "setStateActivity4";
            this.setStateActivity4.TargetStateName = "InitialState";
            // 
            // SetStatusMgrApproved
            // 
            this.SetStatusMgrApproved.Name = "SetStatusMgrApproved";
            this.SetStatusMgrApproved.NewStatus = "Senior Manager Approved";
            activitybind12.Name = "JobReqStateMachine";
            activitybind12.Path = "CurrentStatus";
            this.SetStatusMgrApproved.SetBinding(SimpleWorkflows.SampleActivities.SetStatusActivity.StatusValueToSetProperty, activitybind12);
            // 
            // AssignToHR
            // 
            this.AssignToHR.Name = "AssignToHR";
            this.AssignToHR.UserToAssignTo = "HR";
            activitybind13.Name = "JobReqStateMachine";
            activitybind13.Path = "AssignedTo";
            this.AssignToHR.SetBinding(SimpleWorkflows.SampleActivities.AssignToActivity.UserValueToSetProperty, activitybind13);
            // 
            // HRDenied
            // 
            this.HRDenied.Activities.Add(this.SetStatusDenied2);
            this.HRDenied.Activities.Add(this.setStateActivity3);
            this.HRDenied.Name = "HRDenied";
            // 
            // HRApproved
            // 
            this.HRApproved.Activities.Add(this.SetStatusHRApproved);
            this.HRApproved.Activities.Add(this.setStateActivity2);
            ruleconditionreference5.ConditionName = "WasApproved";
            this.HRApproved.Condition = ruleconditionreference5;
            this.HRApproved.Name = "HRApproved";
            // 
            // SeniorMgrDenied
            // 
            this.SeniorMgrDenied.Activities.Add(this.SetStatusDenied);
            this.SeniorMgrDenied.Activities.Add(this.setStateActivity1);
            this.SeniorMgrDenied.Name = "SeniorMgrDenied";
            // 
            // SeniorMgrApproved
            // 
            this.SeniorMgrApproved.Activities.Add(this.AssignToHR);
            this.SeniorMgrApproved.Activities.Add(this.SetStatusMgrApproved);
            this.SeniorMgrApproved.Activities.Add(this.setStateActivity4);
            ruleconditionreference6.ConditionName = "WasApproved";
            this.SeniorMgrApproved.Condition = ruleconditionreference6;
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
            ruleconditionreference7.ConditionName = "IsAssignedToSeniorManager";
            this.SeniorManager.Condition = ruleconditionreference7;
            this.SeniorManager.Name = "SeniorManager";
            // 
            // AssignToSeniorManager
            // 
            this.AssignToSeniorManager.Name = "AssignToSeniorManager";
            this.AssignToSeniorManager.UserToAssignTo = "Senior Manager";
            activitybind14.Name = "JobReqStateMachine";
            activitybind14.Path = "AssignedTo";
            this.AssignToSeniorManager.SetBinding(SimpleWorkflows.SampleActivities.AssignToActivity.UserValueToSetProperty, activitybind14);
            // 
            // WhoSubmitted
            // 
            this.WhoSubmitted.Activities.Add(this.SeniorManager);
            this.WhoSubmitted.Activities.Add(this.HR);
            this.WhoSubmitted.Name = "WhoSubmitted";
            // 
            // ReentrantSubmission
            // 
            this.ReentrantSubmission.Name = "ReentrantSubmission";
            // 
            // NewSubmission
            // 
            this.NewSubmission.Activities.Add(this.AssignToSeniorManager);
            ruleconditionreference9.ConditionName = "IsNewSubmit";
            this.NewSubmission.Condition = ruleconditionreference9;
            this.NewSubmission.Name = "NewSubmission";
            // 
            // ReviewSequence
            // 
            this.ReviewSequence.Activities.Add(this.WhoSubmitted);
            this.ReviewSequence.Name = "ReviewSequence";
            // 
            // WaitForReview
            // 
            this.WaitForReview.Name = "WaitForReview";
            this.WaitForReview.Status = null;
            // 
            // IsNewSubmission
            // 
            this.IsNewSubmission.Activities.Add(this.NewSubmission);
            this.IsNewSubmission.Activities.Add(this.ReentrantSubmission);
            this.IsNewSubmission.Name = "IsNewSubmission";
            // 
            // ProcessReview
            // 
            this.ProcessReview.Activities.Add(this.WaitForReview);
            this.ProcessReview.Activities.Add(this.ReviewSequence);
            this.ProcessReview.Name = "ProcessReview";
            // 
            // InitialAssignment
            // 
            this.InitialAssignment.Activities.Add(this.IsNewSubmission);
            this.InitialAssignment.Name = "InitialAssignment";
            // 
            // FinalState
            // 
            this.FinalState.Name = "FinalState";
            // 
            // InitialState
            // 
            this.InitialState.Activities.Add(this.InitialAssignment);
            this.InitialState.Activities.Add(this.ProcessReview);
            this.InitialState.Name = "InitialState";
            // 
            // JobReqStateMachine
            // 
            this.Activities.Add(this.InitialState);
            this.Activities.Add(this.FinalState);
            this.CompletedStateName = "FinalState";
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "InitialState";
            this.Name = "JobReqStateMachine";
            this.CanModifyActivities = false;

        }

        #endregion

        private StateInitializationActivity InitialAssignment;

        private AssignToActivity AssignToSeniorManager;

        private SetStatusActivity SetStatusDenied2;

        private SetStatusActivity SetStatusHRApproved;

        private SetStatusActivity SetStatusDenied;

        private SetStatusActivity SetStatusMgrApproved;

        private AssignToActivity AssignToHR;

        private IfElseBranchActivity HRDenied;

        private IfElseBranchActivity HRApproved;

        private IfElseBranchActivity SeniorMgrDenied;

        private IfElseBranchActivity SeniorMgrApproved;

        private IfElseActivity HRDecision;

        private IfElseActivity SeniorMgrDecision;

        private IfElseBranchActivity HR;

        private IfElseBranchActivity SeniorManager;

        private IfElseActivity WhoSubmitted;

        private SequenceActivity ReviewSequence;

        private SubmitJobReqReview WaitForReview;

        private EventDrivenActivity ProcessReview;

        private StateActivity FinalState;

        private SetStateActivity setStateActivity3;

        private SetStateActivity setStateActivity2;

        private SetStateActivity setStateActivity1;

        private SetStateActivity setStateActivity4;

        private IfElseBranchActivity ReentrantSubmission;

        private IfElseBranchActivity NewSubmission;

        private IfElseActivity IsNewSubmission;

        private StateActivity InitialState;

        public JobReqStateMachine()
            => InitializeComponent();

        #region Properties

        private string _jobCode;
        private string _jobDescription;
        private string _payGrade;
        private string _requestedBy;
        /// <summary>
        /// The SetStatusActivity instances write this through bindings on the CurrentStatus path,
        /// so renaming the property breaks those bindings.
        /// </summary>
        private string _currentStatus;
        private string _assignedTo;

        public string JobCode
        {
            get { return _jobCode; }
            set { _jobCode = value; }
        }

        public string JobDescription
        {
            get { return _jobDescription; }
            set { _jobDescription = value; }
        }

        public string PayGrade
        {
            get { return _payGrade; }
            set { _payGrade = value; }
        }

        public string RequestedBy
        {
            get { return _requestedBy; }
            set { _requestedBy = value; }
        }

        public string CurrentStatus
        {
            get { return _currentStatus; }
            set { _currentStatus = value; }
        }

        public string AssignedTo
        {
            get { return _assignedTo; }
            set { _assignedTo = value; }
        }

        #endregion
    }
}
