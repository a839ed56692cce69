/*
 * Runs a bug report through a state machine that starts in DevManagerReview, where the bug is
 * first assigned to a development manager. Approval sends it to DeveloperReview, a return sends it
 * to QAReview assigned to the submitter, and closing ends in Complete. From QAReview the bug is
 * either resubmitted or closed. Every step binds to the one BugReport.
 */
namespace BugWorkflow
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Linq;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using WorkflowSimulator;

    /// <summary>
    /// These assembly-qualified type names are plain strings, so they must be kept in step with the
    /// real types and assemblies.
    /// </summary>
    [WorkflowSimulationUIAttribute(LocalServiceType = "BugWorkflow.BugWorkflowService, BugWorkflowLocalService", UserInterfaceType = "BugWorkflow.BugReviewPanel, BugWorkflowUI")]
    public sealed class BugWorkflowStateMachine : StateMachineWorkflowActivity
    {
        private AssignToActivity assignToDeveloper1;
        private SetStateActivity setStateDR1;
        private AssignToActivity assignToDevManager1;
        private AssignToActivity assignToQA1;
        private Return return1;
        private SetStateActivity setStateQA1;
        private Close close1;
        private SetStateActivity setStateComplete1;
        private SetStateActivity setStateQA2;
        private AssignToActivity assignToQA2;
        private Return return2;
        private EventDrivenActivity onDevReturned;
        private EventDrivenActivity onQAClose;
        private EventDrivenActivity onQASubmit;
        private Submit submit1;
        private Close close2;
        private SetStateActivity setStateCP2;
        private SetStateActivity setStateDM1;
        private StateActivity QAReview;
        private StateActivity DeveloperReview;
        private StateActivity Complete;
        private StateInitializationActivity InitDevManagerReview;
        private EventDrivenActivity onDMApproved;
        private EventDrivenActivity onDMReturned;
        private EventDrivenActivity onDMClosed;
        private Approve approve1;
        private StateActivity DevManagerReview;

        /// <summary>
        /// States are linked by name strings, so each TargetStateName must match a state's Name and
        /// each binding Path must match the BugReport property.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind activitybind1 = new ActivityBind();
            ActivityBind activitybind2 = new ActivityBind();
            ActivityBind activitybind3 = new ActivityBind();
            ActivityBind activitybind4 = new ActivityBind();
            ActivityBind activitybind5 = new ActivityBind();
            ActivityBind activitybind6 = new ActivityBind();
            ActivityBind activitybind7 = new ActivityBind();
            ActivityBind activitybind8 = new ActivityBind();
            ActivityBind activitybind9 = new ActivityBind();
            ActivityBind activitybind10 = new ActivityBind();
            ActivityBind activitybind11 = new ActivityBind();
            ActivityBind activitybind12 = new ActivityBind();
            this.setStateQA2 = new SetStateActivity();
            this.assignToQA2 = new AssignToActivity();
            this.return2 = new Return();
            this.setStateCP2 = new SetStateActivity();
            this.close2 = new Close();
            this.setStateDM1 = new SetStateActivity();
            this.submit1 = new Submit();
            this.setStateComplete1 = new SetStateActivity();
            this.close1 = new Close();
            this.setStateQA1 = new SetStateActivity();
            this.assignToQA1 = new AssignToActivity();
            this.return1 = new Return();
            this.setStateDR1 = new SetStateActivity();
            this.assignToDeveloper1 = new AssignToActivity();
            this.approve1 = new Approve();
            this.assignToDevManager1 = new AssignToActivity();
            this.onDevReturned = new EventDrivenActivity();
            this.onQAClose = new EventDrivenActivity();
            this.onQASubmit = new EventDrivenActivity();
            this.onDMClosed = new EventDrivenActivity();
            this.onDMReturned = new EventDrivenActivity();
            this.onDMApproved = new EventDrivenActivity();
            this.InitDevManagerReview = new StateInitializationActivity();
            this.Complete = new StateActivity();
            this.DeveloperReview = new StateActivity();
            this.QAReview = new StateActivity();
            this.DevManagerReview = new StateActivity();

            this.setStateQA2.Name = "setStateQA2";
            this.setStateQA2.TargetStateName = "QAReview";

            activitybind1.Name = "BugWorkflowStateMachine";
            activitybind1.Path = "BugReport";
            this.assignToQA2.Description = "Return the bug to QA who reported it.";
            this.assignToQA2.Name = "assignToQA2";
            this.assignToQA2.RoleToAssign = "QA";
            activitybind2.Name = "BugWorkflowStateMachine";
            activitybind2.Path = "BugReport.Submitter";
            this.assignToQA2.SetBinding(AssignToActivity.UserToAssignProperty, activitybind2);
            this.assignToQA2.SetBinding(AssignToActivity.BugReportProperty, activitybind1);

            activitybind3.Name = "BugWorkflowStateMachine";
            activitybind3.Path = "BugReport";
            this.return2.Description = "Bug returned to QA for verification.";
            this.return2.Name = "return2";
            this.return2.SetBinding(Return.BugReportProperty, activitybind3);

            this.setStateCP2.Name = "setStateCP2";
            this.setStateCP2.TargetStateName = "Complete";

            activitybind4.Name = "BugWorkflowStateMachine";
            activitybind4.Path = "BugReport";
            this.close2.Description = "Bug is closed and workflow is completed.";
            this.close2.Name = "close2";
            this.close2.SetBinding(Close.BugReportProperty, activitybind4);

            this.setStateDM1.Name = "setStateDM1";
            this.setStateDM1.TargetStateName = "DevManagerReview";

            activitybind5.Name = "BugWorkflowStateMachine";
            activitybind5.Path = "BugReport";
            this.submit1.Description = "QA Resubmits to development manager for review.";
            this.submit1.Name = "submit1";
            this.submit1.SetBinding(Submit.BugReportProperty, activitybind5);

            this.setStateComplete1.Name = "setStateComplete1";
            this.setStateComplete1.TargetStateName = "Complete";

            activitybind6.Name = "BugWorkflowStateMachine";
            activitybind6.Path = "BugReport";
            this.close1.Description = "Development manager identified bug as duplicate, obselete or as designed. Bug is closed and workflow is completed.";
            this.close1.Name = "close1";
            this.close1.SetBinding(Close.BugReportProperty, activitybind6);

            this.setStateQA1.Name = "setStateQA1";
            this.setStateQA1.TargetStateName = "QAReview";

            activitybind7.Name = "BugWorkflowStateMachine";
            activitybind7.Path = "BugReport";
            this.assignToQA1.Description = "Return the bug to QA who reported it.";
            this.assignToQA1.Name = "assignToQA1";
            this.assignToQA1.RoleToAssign = "QA";
            activitybind8.Name = "BugWorkflowStateMachine";
            activitybind8.Path = "BugReport.Submitter";
            this.assignToQA1.SetBinding(AssignToActivity.UserToAssignProperty, activitybind8);
            this.assignToQA1.SetBinding(AssignToActivity.BugReportProperty, activitybind7);

            activitybind9.Name = "BugWorkflowStateMachine";
            activitybind9.Path = "BugReport";
            this.return1.Description = "Development manager was unable to reproduce the reported issue, will require additional data from QA.";
            this.return1.Name = "return1";
            this.return1.SetBinding(Return.BugReportProperty, activitybind9);

            this.setStateDR1.Name = "setStateDR1";
            this.setStateDR1.TargetStateName = "DeveloperReview";

            activitybind10.Name = "BugWorkflowStateMachine";
            activitybind10.Path = "BugReport";
            this.assignToDeveloper1.Description = "Assign bug to developer for taking corrective action.";
            this.assignToDeveloper1.Name = "assignToDeveloper1";
            this.assignToDeveloper1.RoleToAssign = "Developer";
            this.assignToDeveloper1.UserToAssign = "Dana Whitfield";
            this.assignToDeveloper1.SetBinding(AssignToActivity.BugReportProperty, activitybind10);

            activitybind11.Name = "BugWorkflowStateMachine";
            activitybind11.Path = "BugReport";
            this.approve1.Description = "Development Manager approved the bug report for assignment to a developer.";
            this.approve1.Name = "approve1";
            this.approve1.SetBinding(Approve.BugReportProperty, activitybind11);

            activitybind12.Name = "BugWorkflowStateMachine";
            activitybind12.Path = "BugReport";
            this.assignToDevManager1.Description = "Assign to development manager for triage and review.";
            this.assignToDevManager1.Name = "assignToDevManager1";
            this.assignToDevManager1.RoleToAssign = "Development Manager";
            this.assignToDevManager1.UserToAssign = "Morgan Ellery";
            this.assignToDevManager1.SetBinding(AssignToActivity.BugReportProperty, activitybind12);

            this.onDevReturned.Activities.Add(this.return2);
            this.onDevReturned.Activities.Add(this.assignToQA2);
            this.onDevReturned.Activities.Add(this.setStateQA2);
            this.onDevReturned.Name = "onDevReturned";

            this.onQAClose.Activities.Add(this.close2);
            this.onQAClose.Activities.Add(this.setStateCP2);
            this.onQAClose.Name = "onQAClose";

            this.onQASubmit.Activities.Add(this.submit1);
            this.onQASubmit.Activities.Add(this.setStateDM1);
            this.onQASubmit.Name = "onQASubmit";

            this.onDMClosed.Activities.Add(this.close1);
            this.onDMClosed.Activities.Add(this.setStateComplete1);
            this.onDMClosed.Name = "onDMClosed";

            this.onDMReturned.Activities.Add(this.return1);
            this.onDMReturned.Activities.Add(this.assignToQA1);
            this.onDMReturned.Activities.Add(this.setStateQA1);
            this.onDMReturned.Name = "onDMReturned";

            this.onDMApproved.Activities.Add(this.approve1);
            this.onDMApproved.Activities.Add(this.assignToDeveloper1);
            this.onDMApproved.Activities.Add(this.setStateDR1);
            this.onDMApproved.Name = "onDMApproved";

            this.InitDevManagerReview.Activities.Add(this.assignToDevManager1);
            this.InitDevManagerReview.Name = "InitDevManagerReview";

            this.Complete.Name = "Complete";

            this.DeveloperReview.Activities.Add(this.onDevReturned);
            this.DeveloperReview.Name = "DeveloperReview";

            this.QAReview.Activities.Add(this.onQASubmit);
            this.QAReview.Activities.Add(this.onQAClose);
            this.QAReview.Name = "QAReview";

            this.DevManagerReview.Activities.Add(this.InitDevManagerReview);
            this.DevManagerReview.Activities.Add(this.onDMApproved);
            this.DevManagerReview.Activities.Add(this.onDMReturned);
            this.DevManagerReview.Activities.Add(this.onDMClosed);
            this.DevManagerReview.Name = "DevManagerReview";

            this.Activities.Add(this.DevManagerReview);
            this.Activities.Add(this.QAReview);
            this.Activities.Add(this.DeveloperReview);
            this.Activities.Add(this.Complete);
            this.CompletedStateName = "Complete";
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "DevManagerReview";
            this.Name = "BugWorkflowStateMachine";
            this.CanModifyActivities = false;
        }

        public BugReport BugReport
        {
            get { return (BugReport)base.GetValue(BugWorkflowStateMachine.BugReportProperty); }
            set { base.SetValue(BugWorkflowStateMachine.BugReportProperty, value); }
        }

        /// <summary>
        /// Registering BugReport as a dependency property lets the ActivityBind paths resolve it at
        /// run time.
        /// </summary>
        public static readonly DependencyProperty BugReportProperty = DependencyProperty.Register("BugReport", typeof(BugReport), typeof(BugWorkflowStateMachine));

        public BugWorkflowStateMachine()
        {
            InitializeComponent();
        }
    }
}
