/*
 * Runs a purchase as a state machine over three states. On entry, InitialPurchaseState tests the
 * "TotalThreshold" rule condition and moves either to CommitPurchases or to PurchasingState.
 * PurchasingState waits for whichever comes first: an OnItemPurchased event or a 30-second delay.
 * After each event it tests the threshold again, so it either commits or re-enters
 * PurchasingState, which starts a new 30-second wait. When the delay elapses, it goes straight to
 * CommitPurchases. Because CommitPurchases is the CompletedStateName, reaching it ends the
 * workflow.
 */
namespace MerchantService
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using WorkflowSimulator;

    [WorkflowSimulationUI(UserInterfaceType = "MerchantService.MerchantServicePanel, MerchantServiceUI", LocalServiceType="Default")]
    public sealed class MerchantServiceStateMachineWorkflow : StateMachineWorkflowActivity
    {
        public MerchantServiceStateMachineWorkflow()
        {
            InitializeComponent();
        }

        #region Designer generated code
        
        /// <summary>
        /// Children are configured before they are added to their parents, and CanModifyActivities
        /// is true only while the tree is built. Within each IfElseActivity, the branches are
        /// evaluated in the order they were added. A branch with no condition, such as "otherwise",
        /// is taken only when "TotalThreshold" is false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference1 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference2 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            this.setStateActivity3 = new System.Workflow.Activities.SetStateActivity();
            this.setStateActivity2 = new System.Workflow.Activities.SetStateActivity();
            this.setStateActivity5 = new System.Workflow.Activities.SetStateActivity();
            this.setStateActivity4 = new System.Workflow.Activities.SetStateActivity();
            this.otherwise = new System.Workflow.Activities.IfElseBranchActivity();
            this.ifTotalExceedsThreshold = new System.Workflow.Activities.IfElseBranchActivity();
            this.otherwise1 = new System.Workflow.Activities.IfElseBranchActivity();
            this.ifTotalExceedsThreshold1 = new System.Workflow.Activities.IfElseBranchActivity();
            this.setStateActivity1 = new System.Workflow.Activities.SetStateActivity();
            this.WaitInterval = new System.Workflow.Activities.DelayActivity();
            this.ExamineTotal = new System.Workflow.Activities.IfElseActivity();
            this.onItemPurchased1 = new MerchantService.OnItemPurchased();
            this.ExamineTotal1 = new System.Workflow.Activities.IfElseActivity();
            this.WaitForExpiration = new System.Workflow.Activities.EventDrivenActivity();
            this.ItemPurchased = new System.Workflow.Activities.EventDrivenActivity();
            this.BeginPurchase = new System.Workflow.Activities.StateInitializationActivity();
            this.CommitPurchases = new System.Workflow.Activities.StateActivity();
            this.PurchasingState = new System.Workflow.Activities.StateActivity();
            this.InitialPurchaseState = new System.Workflow.Activities.StateActivity();
            // 
            // setStateActivity3
            // 
            this.setStateActivity3.Name = "setStateActivity3";
            this.setStateActivity3.TargetStateName = "PurchasingState";
            // 
            // setStateActivity2
            // 
            this.setStateActivity2.Name = "setStateActivity2";
            this.setStateActivity2.TargetStateName = "CommitPurchases";
            // 
            // setStateActivity5
            // 
            this.setStateActivity5.Name = "setStateActivity5";
            this.setStateActivity5.TargetStateName = "PurchasingState";
            // 
            // setStateActivity4
            // 
            this.setStateActivity4.Name = "setStateActivity4";
            this.setStateActivity4.TargetStateName = "CommitPurchases";
            // 
            // otherwise
            // 
            this.otherwise.Activities.Add(this.setStateActivity3);
            this.otherwise.Name = "otherwise";
            // 
            // ifTotalExceedsThreshold
            // 
            this.ifTotalExceedsThreshold.Activities.Add(this.setStateActivity2);
            ruleconditionreference1.ConditionName = "TotalThreshold";
            this.ifTotalExceedsThreshold.Condition = ruleconditionreference1;
            this.ifTotalExceedsThreshold.Name = "ifTotalExceedsThreshold";
            // 
            // otherwise1
            // 
            this.otherwise1.Activities.Add(this.setStateActivity5);
            this.otherwise1.Name = "otherwise1";
            // 
            // ifTotalExceedsThreshold1
            // 
            this.ifTotalExceedsThreshold1.Activities.Add(this.setStateActivity4);
            ruleconditionreference2.ConditionName = "TotalThreshold";
            this.ifTotalExceedsThreshold1.Condition = ruleconditionreference2;
            this.ifTotalExceedsThreshold1.Name = "ifTotalExceedsThreshold1";
            // 
            // setStateActivity1
            // 
            this.setStateActivity1.Name = "setStateActivity1";
            this.setStateActivity1.TargetStateName = "CommitPurchases";
            // 
            // WaitInterval
            // 
            this.WaitInterval.Name = "WaitInterval";
            this.WaitInterval.TimeoutDuration = System.TimeSpan.Parse("00:00:30");
            // 
            // ExamineTotal
            // 
            this.ExamineTotal.Activities.Add(this.ifTotalExceedsThreshold);
            this.ExamineTotal.Activities.Add(this.otherwise);
            this.ExamineTotal.Name = "ExamineTotal";
            // 
            // onItemPurchased1
            // 
            this.onItemPurchased1.Item = null;
            this.onItemPurchased1.Name = "onItemPurchased1";
            activitybind1.Name = "MerchantServiceStateMachineWorkflow";
            activitybind1.Path = "OrderId";
            activitybind2.Name = "MerchantServiceStateMachineWorkflow";
            activitybind2.Path = "PurchasedItems";
            activitybind3.Name = "MerchantServiceStateMachineWorkflow";
            activitybind3.Path = "Total";
            this.onItemPurchased1.SetBinding(MerchantService.OnItemPurchased.OrderIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            this.onItemPurchased1.SetBinding(MerchantService.OnItemPurchased.PurchasedItemsProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind2)));
            this.onItemPurchased1.SetBinding(MerchantService.OnItemPurchased.TotalProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind3)));
            // 
            // ExamineTotal1
            // 
            this.ExamineTotal1.Activities.Add(this.ifTotalExceedsThreshold1);
            this.ExamineTotal1.Activities.Add(this.otherwise1);
            this.ExamineTotal1.Name = "ExamineTotal1";
            // 
            // WaitForExpiration
            // 
            this.WaitForExpiration.Activities.Add(this.WaitInterval);
            this.WaitForExpiration.Activities.Add(this.setStateActivity1);
            this.WaitForExpiration.Name = "WaitForExpiration";
            // 
            // ItemPurchased
            // 
            this.ItemPurchased.Activities.Add(this.onItemPurchased1);
            this.ItemPurchased.Activities.Add(this.ExamineTotal);
            this.ItemPurchased.Name = "ItemPurchased";
            // 
            // BeginPurchase
            // 
            this.BeginPurchase.Activities.Add(this.ExamineTotal1);
            this.BeginPurchase.Name = "BeginPurchase";
            // 
            // CommitPurchases
            // 
            this.CommitPurchases.Name = "CommitPurchases";
            // 
            // PurchasingState
            // 
            this.PurchasingState.Activities.Add(this.ItemPurchased);
            this.PurchasingState.Activities.Add(this.WaitForExpiration);
            this.PurchasingState.Name = "PurchasingState";
            // 
            // InitialPurchaseState
            // 
            this.InitialPurchaseState.Activities.Add(this.BeginPurchase);
            this.InitialPurchaseState.Name = "InitialPurchaseState";
            // 
            // MerchantServiceStateMachineWorkflow
            // 
            this.Activities.Add(this.InitialPurchaseState);
            this.Activities.Add(this.PurchasingState);
            this.Activities.Add(this.CommitPurchases);
            this.CompletedStateName = "CommitPurchases";
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "InitialPurchaseState";
            this.Name = "MerchantServiceStateMachineWorkflow";
            this.CanModifyActivities = false;

        }

        #endregion

        /// <summary>
        /// Each field holds one node of the activity tree built in InitializeComponent. A node's
        /// name string must match every TargetStateName or state name that points to it.
        /// </summary>
        private DelayActivity WaitInterval;
        private SetStateActivity setStateActivity1;
        private SetStateActivity setStateActivity3;
        private SetStateActivity setStateActivity5;
        private SetStateActivity setStateActivity4;
        private IfElseBranchActivity otherwise1;
        private IfElseBranchActivity ifTotalExceedsThreshold1;
        private IfElseActivity ExamineTotal1;
        private EventDrivenActivity WaitForExpiration;
        private SetStateActivity setStateActivity2;
        private IfElseBranchActivity otherwise;
        private IfElseBranchActivity ifTotalExceedsThreshold;
        private IfElseActivity ExamineTotal;
        private EventDrivenActivity ItemPurchased;
        private StateInitializationActivity BeginPurchase;
        private StateActivity CommitPurchases;
        private StateActivity PurchasingState;
        private OnItemPurchased onItemPurchased1;
        private StateActivity InitialPurchaseState;

        #region < Properties >
        /// <summary>
        /// The ActivityBind paths "Total", "PurchasedItems" and "OrderId" name these properties, so
        /// each OnItemPurchased event writes its values into them. Renaming a property without
        /// changing the matching Path string breaks that binding.
        /// </summary>
        public static readonly DependencyProperty TotalProperty =
            DependencyProperty.Register("Total", typeof(Decimal),
            typeof(MerchantService.MerchantServiceStateMachineWorkflow));

        public Decimal Total
        {
            get
            {
                return (Decimal)GetValue(MerchantService.MerchantServiceStateMachineWorkflow.TotalProperty);
            }
            set
            {
                SetValue(MerchantService.MerchantServiceStateMachineWorkflow.TotalProperty, value);
            }
        }

        public static readonly DependencyProperty PurchasedItemsProperty =
            DependencyProperty.Register("PurchasedItems", typeof(System.Collections.Generic.List<Item>),
            typeof(MerchantService.MerchantServiceStateMachineWorkflow));

        public System.Collections.Generic.List<Item> PurchasedItems
        {
            get
            {
                return (System.Collections.Generic.List<Item>)GetValue(MerchantService.MerchantServiceStateMachineWorkflow.PurchasedItemsProperty);
            }
            set
            {
                SetValue(MerchantService.MerchantServiceStateMachineWorkflow.PurchasedItemsProperty, value);
            }
        }

        public static readonly DependencyProperty OrderIdProperty =
            DependencyProperty.Register("OrderId", typeof(string),
            typeof(MerchantService.MerchantServiceStateMachineWorkflow));

        public string OrderId
        {
            get
            {
                return (string)GetValue(MerchantService.MerchantServiceStateMachineWorkflow.OrderIdProperty);
            }
            set
            {
                SetValue(MerchantService.MerchantServiceStateMachineWorkflow.OrderIdProperty, value);
            }
        }
        #endregion
    }
}
