/*
 * Runs an order as a sequential workflow. A while loop, gated by the rule condition
 * TotalThreshold, listens on each pass for either an item-purchase event or a 30-second timeout,
 * and the commitTransaction activity runs once the loop ends. Child activities share OrderId,
 * PurchasedItems, Total and WaitExpired through bindings to this workflow's dependency properties,
 * which the loop condition can also read.
 */
using System;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using System.Collections.Generic;
using WorkflowSimulator;
using MerchantService;

namespace MerchantServiceSequentialWorkflow
{
    /// <summary>
    /// Names the panel type and assembly that the WorkflowSimulator uses to drive this workflow.
    /// </summary>
    [WorkflowSimulationUIAttribute(UserInterfaceType = "MerchantService.MerchantServicePanel, MerchantServiceUI",
        LocalServiceType = "Default")]
    public sealed class MerchantServiceSequentialWorkflow : System.Workflow.Activities.SequentialWorkflowActivity
    {
        SetWaitExpired setWaitExpired1;
        EventDrivenActivity addAdditionalPurchases;
        EventDrivenActivity waitForExpiry;
        ListenActivity listenActivity;
        CommitTransaction commitTransaction;
        OnItemPurchased onItemPurchased1;
        DelayActivity waitInterval;
        WhileActivity whileBelowLimits;

        /// <summary>
        /// These are registered as dependency properties so that ActivityBind can attach child
        /// activity properties to them by path.
        /// </summary>
        public static readonly DependencyProperty TotalProperty =
        DependencyProperty.Register("Total", typeof(decimal), typeof(MerchantServiceSequentialWorkflow));

        public static readonly DependencyProperty PurchasedItemsProperty =
        DependencyProperty.Register("PurchasedItems", typeof(List<Item>), typeof(MerchantServiceSequentialWorkflow));

        public static readonly DependencyProperty OrderIdProperty =
        DependencyProperty.Register("OrderId", typeof(string), typeof(MerchantServiceSequentialWorkflow));

        /// <summary>
        /// This is set through setWaitExpired1 when the delay elapses before a purchase arrives.
        /// </summary>
        public static readonly DependencyProperty WaitExpiredProperty =
       DependencyProperty.Register("WaitExpired", typeof(bool), typeof(MerchantServiceSequentialWorkflow));

        public MerchantServiceSequentialWorkflow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CanModifyActivities must be true while children are added, and it is set back to false
        /// at the end. In the ListenActivity, only the first branch whose event arrives runs, so
        /// each loop pass handles one purchase or one timeout, and the delay restarts every pass.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind activitybind1 = new ActivityBind();
            ActivityBind activitybind2 = new ActivityBind();
            ActivityBind activitybind3 = new ActivityBind();
            ActivityBind activitybind4 = new ActivityBind();
            RuleConditionReference ruleconditionreference1 = new RuleConditionReference();
            this.onItemPurchased1 = new OnItemPurchased();
            this.setWaitExpired1 = new SetWaitExpired();
            this.waitInterval = new DelayActivity();
            this.addAdditionalPurchases = new EventDrivenActivity();
            this.waitForExpiry = new EventDrivenActivity();
            this.listenActivity = new ListenActivity();
            this.commitTransaction = new CommitTransaction();
            this.whileBelowLimits = new WhileActivity();
            // 
            // onItemPurchased1
            // 
            this.onItemPurchased1.Item = null;
            this.onItemPurchased1.Name = "onItemPurchased1";
            activitybind1.Name = "MerchantServiceSequentialWorkflow";
            activitybind1.Path = "OrderId";
            activitybind2.Name = "MerchantServiceSequentialWorkflow";
            activitybind2.Path = "PurchasedItems";
            activitybind3.Name = "MerchantServiceSequentialWorkflow";
            activitybind3.Path = "Total";
            this.onItemPurchased1.SetBinding(OnItemPurchased.OrderIdProperty, activitybind1);
            this.onItemPurchased1.SetBinding(OnItemPurchased.PurchasedItemsProperty, activitybind2);
            this.onItemPurchased1.SetBinding(OnItemPurchased.TotalProperty, activitybind3);
            // 
            // setWaitExpired1
            // 
            this.setWaitExpired1.Name = "setWaitExpired1";
            activitybind4.Name = "MerchantServiceSequentialWorkflow";
            activitybind4.Path = "WaitExpired";
            this.setWaitExpired1.SetBinding(SetWaitExpired.WaitExpiredProperty, activitybind4);
            // 
            // waitInterval
            // 
            this.waitInterval.Name = "waitInterval";
            this.waitInterval.TimeoutDuration = TimeSpan.Parse("00:00:30");
            // 
            // addAdditionalPurchases
            // 
            this.addAdditionalPurchases.Activities.Add(this.onItemPurchased1);
            this.addAdditionalPurchases.Name = "addAdditionalPurchases";
            // 
            // waitForExpiry
            // 
            this.waitForExpiry.Activities.Add(this.waitInterval);
            this.waitForExpiry.Activities.Add(this.setWaitExpired1);
            this.waitForExpiry.Name = "waitForExpiry";
            // 
            // listenActivity
            // 
            this.listenActivity.Activities.Add(this.waitForExpiry);
            this.listenActivity.Activities.Add(this.addAdditionalPurchases);
            this.listenActivity.Name = "listenActivity";
            // 
            // commitTransaction
            // 
            this.commitTransaction.Name = "commitTransaction";
            // 
            // whileBelowLimits
            // 
            this.whileBelowLimits.Activities.Add(this.listenActivity);
            ruleconditionreference1.ConditionName = "TotalThreshold";
            this.whileBelowLimits.Condition = ruleconditionreference1;
            this.whileBelowLimits.Name = "whileBelowLimits";
            // 
            // MerchantServiceSequentialWorkflow
            // 
            this.Activities.Add(this.whileBelowLimits);
            this.Activities.Add(this.commitTransaction);
            this.Name = "MerchantServiceSequentialWorkflow";
            this.CanModifyActivities = false;
        }

        public decimal Total
        {
            get
            {
                return ((decimal)(base.GetValue(MerchantServiceSequentialWorkflow.TotalProperty)));
            }
            set
            {
                base.SetValue(MerchantServiceSequentialWorkflow.TotalProperty, value);
            }
        }
        public List<Item> PurchasedItems
        {
            get
            {
                return ((List<Item>)(base.GetValue(MerchantServiceSequentialWorkflow.PurchasedItemsProperty)));
            }
            set
            {
                base.SetValue(MerchantServiceSequentialWorkflow.PurchasedItemsProperty, value);
            }
        }
        public string OrderId
        {
            get
            {
                return ((string)(base.GetValue(MerchantServiceSequentialWorkflow.OrderIdProperty)));
            }
            set
            {
                base.SetValue(MerchantServiceSequentialWorkflow.OrderIdProperty, value);
            }
        }

        /// <summary>
        /// Like the other wrappers, this reads and writes the dependency property store that the
        /// bound activities use.
        /// </summary>
        public bool WaitExpired
        {
            get
            {
                return ((bool)(base.GetValue(MerchantServiceSequentialWorkflow.WaitExpiredProperty)));
            }
            set
            {
                base.SetValue(MerchantServiceSequentialWorkflow.WaitExpiredProperty, value);
            }
        }
    }
}
