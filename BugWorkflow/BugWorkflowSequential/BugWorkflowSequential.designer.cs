namespace BugWorkflow
{
    using System;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;

    partial class BugWorkflowSequential
    {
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
            ActivityBind activitybind13 = new ActivityBind();
            ActivityBind activitybind14 = new ActivityBind();
            CodeCondition codecondition1 = new CodeCondition();
            this.close3 = new Close();
            this.submit2 = new Submit();
            this.close2 = new Close();
            this.submit1 = new Submit();
            this.sequenceActivity8 = new EventDrivenActivity();
            this.sequenceActivity7 = new EventDrivenActivity();
            this.sequenceActivity5 = new EventDrivenActivity();
            this.sequenceActivity4 = new EventDrivenActivity();
            this.close1 = new Close();
            this.qaParallelActivity3 = new ListenActivity();
            this.assignToQA1 = new AssignToActivity();
            this.return1 = new Return();
            this.qaParallelActivity2 = new ListenActivity();
            this.assignToQA2 = new AssignToActivity();
            this.return2 = new Return();
            this.assignToDeveloper1 = new AssignToActivity();
            this.approve1 = new Approve();
            this.cancellationHandlerActivity1 = new CancellationHandlerActivity();
            this.closedSequence = new EventDrivenActivity();
            this.rejectedSequence = new EventDrivenActivity();
            this.correctiveSequence = new EventDrivenActivity();
            this.waitForDevManager = new ListenActivity();
            this.assignToDevManager1 = new AssignToActivity();
            this.bugReviewSequence = new SequenceActivity();
            this.whileBugActive = new WhileActivity();
            // 
            // close3
            // 
            activitybind1.Name = "BugWorkflowSequential";
            activitybind1.Path = "BugReport";
            this.close3.Description = "Bug is closed and workflow is completed.";
            this.close3.Name = "close3";
            this.close3.SetBinding(Close.BugReportProperty, activitybind1);
            // 
            // submit2
            // 
            activitybind2.Name = "BugWorkflowSequential";
            activitybind2.Path = "BugReport";
            this.submit2.Description = "QA Resubmits to development manager for review.";
            this.submit2.Name = "submit2";
            this.submit2.SetBinding(Submit.BugReportProperty, activitybind2);
            // 
            // close2
            // 
            activitybind3.Name = "BugWorkflowSequential";
            activitybind3.Path = "BugReport";
            this.close2.Description = "Bug is closed and workflow is completed.";
            this.close2.Name = "close2";
            this.close2.SetBinding(Close.BugReportProperty, activitybind3);
            // 
            // submit1
            // 
            activitybind4.Name = "BugWorkflowSequential";
            activitybind4.Path = "BugReport";
            this.submit1.Description = "QA Resubmits to development manager for review.";
            this.submit1.Name = "submit1";
            this.submit1.SetBinding(Submit.BugReportProperty, activitybind4);
            // 
            // sequenceActivity8
            // 
            this.sequenceActivity8.Activities.Add(this.close3);
            this.sequenceActivity8.Name = "sequenceActivity8";
            // 
            // sequenceActivity7
            // 
            this.sequenceActivity7.Activities.Add(this.submit2);
            this.sequenceActivity7.Name = "sequenceActivity7";
            // 
            // sequenceActivity5
            // 
            this.sequenceActivity5.Activities.Add(this.close2);
            this.sequenceActivity5.Name = "sequenceActivity5";
            // 
            // sequenceActivity4
            // 
            this.sequenceActivity4.Activities.Add(this.submit1);
            this.sequenceActivity4.Name = "sequenceActivity4";
            // 
            // close1
            // 
            activitybind5.Name = "BugWorkflowSequential";
            activitybind5.Path = "BugReport";
            this.close1.Description = "Development manager identified bug as duplicate, obselete or as designed. Bug is closed and workflow is completed.";
            this.close1.Name = "close1";
            this.close1.SetBinding(Close.BugReportProperty, activitybind5);
            // 
            // qaParallelActivity3
            // 
            this.qaParallelActivity3.Activities.Add(this.sequenceActivity7);
            this.qaParallelActivity3.Activities.Add(this.sequenceActivity8);
            this.qaParallelActivity3.Name = "qaParallelActivity3";
            // 
            // assignToQA1
            // 
            activitybind6.Name = "BugWorkflowSequential";
            activitybind6.Path = "BugReport";
            this.assignToQA1.Description = "Return the bug to QA who reported it.";
            this.assignToQA1.Name = "assignToQA1";
            this.assignToQA1.RoleToAssign = "QA";
            activitybind7.Name = "BugWorkflowSequential";
            activitybind7.Path = "BugReport.Submitter";
            this.assignToQA1.SetBinding(AssignToActivity.BugReportProperty, activitybind6);
            this.assignToQA1.SetBinding(AssignToActivity.UserToAssignProperty, activitybind7);
            // 
            // return1
            // 
            activitybind8.Name = "BugWorkflowSequential";
            activitybind8.Path = "BugReport";
            this.return1.Description = "Development manager was unable to reproduce the reported issue, will require additional data from QA.";
            this.return1.Name = "return1";
            this.return1.SetBinding(Return.BugReportProperty, activitybind8);
            // 
            // qaParallelActivity2
            // 
            this.qaParallelActivity2.Activities.Add(this.sequenceActivity4);
            this.qaParallelActivity2.Activities.Add(this.sequenceActivity5);
            this.qaParallelActivity2.Name = "qaParallelActivity2";
            // 
            // assignToQA2
            // 
            activitybind9.Name = "BugWorkflowSequential";
            activitybind9.Path = "BugReport";
            this.assignToQA2.Description = "Return the bug to QA who reported it.";
            this.assignToQA2.Name = "assignToQA2";
            this.assignToQA2.RoleToAssign = "QA";
            activitybind10.Name = "BugWorkflowSequential";
            activitybind10.Path = "BugReport.Submitter";
            this.assignToQA2.SetBinding(AssignToActivity.BugReportProperty, activitybind9);
            this.assignToQA2.SetBinding(AssignToActivity.UserToAssignProperty, activitybind10);
            // 
            // return2
            // 
            activitybind11.Name = "BugWorkflowSequential";
            activitybind11.Path = "BugReport";
            this.return2.Description = "Bug returned to QA for verification.";
            this.return2.Name = "return2";
            this.return2.SetBinding(Return.BugReportProperty, activitybind11);
            // 
            // assignToDeveloper1
            // 
            activitybind12.Name = "BugWorkflowSequential";
            activitybind12.Path = "BugReport";
            this.assignToDeveloper1.Description = "Assign bug to developer for taking corrective action.";
            this.assignToDeveloper1.Name = "assignToDeveloper1";
            this.assignToDeveloper1.RoleToAssign = "Developer";
            this.assignToDeveloper1.UserToAssign = "Alex Morgan";
            this.assignToDeveloper1.SetBinding(AssignToActivity.BugReportProperty, activitybind12);
            // 
            // approve1
            // 
            activitybind13.Name = "BugWorkflowSequential";
            activitybind13.Path = "BugReport";
            this.approve1.Description = "Dev manager triaged and approved the bug report for assignment to a developer for correction.";
            this.approve1.Name = "approve1";
            this.approve1.SetBinding(Approve.BugReportProperty, activitybind13);
            // 
            // cancellationHandlerActivity1
            // 
            this.cancellationHandlerActivity1.Name = "cancellationHandlerActivity1";
            // 
            // closedSequence
            // 
            this.closedSequence.Activities.Add(this.close1);
            this.closedSequence.Name = "closedSequence";
            // 
            // rejectedSequence
            // 
            this.rejectedSequence.Activities.Add(this.return1);
            this.rejectedSequence.Activities.Add(this.assignToQA1);
            this.rejectedSequence.Activities.Add(this.qaParallelActivity3);
            this.rejectedSequence.Name = "rejectedSequence";
            // 
            // correctiveSequence
            // 
            this.correctiveSequence.Activities.Add(this.approve1);
            this.correctiveSequence.Activities.Add(this.assignToDeveloper1);
            this.correctiveSequence.Activities.Add(this.return2);
            this.correctiveSequence.Activities.Add(this.assignToQA2);
            this.correctiveSequence.Activities.Add(this.qaParallelActivity2);
            this.correctiveSequence.Name = "correctiveSequence";
            // 
            // waitForDevManager
            // 
            this.waitForDevManager.Activities.Add(this.correctiveSequence);
            this.waitForDevManager.Activities.Add(this.rejectedSequence);
            this.waitForDevManager.Activities.Add(this.closedSequence);
            this.waitForDevManager.Activities.Add(this.cancellationHandlerActivity1);
            this.waitForDevManager.Name = "waitForDevManager";
            // 
            // assignToDevManager1
            // 
            activitybind14.Name = "BugWorkflowSequential";
            activitybind14.Path = "BugReport";
            this.assignToDevManager1.Description = "Assign to development manager for triage and review.";
            this.assignToDevManager1.Name = "assignToDevManager1";
            this.assignToDevManager1.RoleToAssign = "Development Manager";
            this.assignToDevManager1.UserToAssign = "Sam Rivera";
            this.assignToDevManager1.SetBinding(AssignToActivity.BugReportProperty, activitybind14);
            // 
            // bugReviewSequence
            // 
            this.bugReviewSequence.Activities.Add(this.assignToDevManager1);
            this.bugReviewSequence.Activities.Add(this.waitForDevManager);
            this.bugReviewSequence.Name = "bugReviewSequence";
            // 
            // whileBugActive
            // 
            this.whileBugActive.Activities.Add(this.bugReviewSequence);
            codecondition1.Condition += new EventHandler<ConditionalEventArgs>(this.IsBugActive);
            this.whileBugActive.Condition = codecondition1;
            this.whileBugActive.Name = "whileBugActive";
            // 
            // BugWorkflowSequential
            // 
            this.Activities.Add(this.whileBugActive);
            this.Name = "BugWorkflowSequential";
            this.CanModifyActivities = false;
        }

        private CancellationHandlerActivity cancellationHandlerActivity1;
        private Close close1;
        private Return return1;
        private Approve approve1;
        private AssignToActivity assignToQA1;
        private AssignToActivity assignToDeveloper1;
        private EventDrivenActivity closedSequence;
        private EventDrivenActivity rejectedSequence;
        private EventDrivenActivity correctiveSequence;
        private ListenActivity waitForDevManager;
        private EventDrivenActivity sequenceActivity5;
        private EventDrivenActivity sequenceActivity4;
        private ListenActivity qaParallelActivity2;
        private Return return2;
        private Close close2;
        private Submit submit1;
        private SequenceActivity bugReviewSequence;
        private WhileActivity whileBugActive;
        private Close close3;
        private Submit submit2;
        private EventDrivenActivity sequenceActivity8;
        private EventDrivenActivity sequenceActivity7;
        private ListenActivity qaParallelActivity3;
        private AssignToActivity assignToQA2;
        private AssignToActivity assignToDevManager1;
    }
}
