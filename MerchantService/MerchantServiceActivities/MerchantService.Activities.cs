using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Linq;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using System.Collections.Generic;
using System.Diagnostics;

namespace MerchantService
{
#region CommitTransaction

/// <summary>
/// Only sets its name; it adds no execution logic of its own, so it completes as a plain Activity
/// does.
/// </summary>
public class CommitTransaction : Activity
{
    public CommitTransaction()
    {
        this.InitializeComponent();
    }

    [System.Diagnostics.DebuggerNonUserCode]
    private void InitializeComponent()
    {
        this.Name = "CommitTransaction";
    }
}

#endregion

#region OnItemPurchased

/// <summary>
/// Waits for exactly one Item on a queue named after OrderId. The item is appended to
/// PurchasedItems and its cost is added to Total. PurchasedItems must be bound to an existing list
/// before execution, because this activity never creates one.
/// </summary>
public class OnItemPurchased : Activity, IEventActivity, IActivityEventListener<QueueEventArgs>
{
    public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(Item), typeof(OnItemPurchased));
    public static readonly DependencyProperty PurchasedItemsProperty = DependencyProperty.Register("PurchasedItems", typeof(List<Item>), typeof(OnItemPurchased));
    public static readonly DependencyProperty TotalProperty = DependencyProperty.Register("Total", typeof(decimal), typeof(OnItemPurchased));
    public static readonly DependencyProperty OrderIdProperty = DependencyProperty.Register("OrderId", typeof(string), typeof(OnItemPurchased));

    private IComparable queueName;
    #region Properties

    [DebuggerNonUserCode]
    private void InitializeComponent()
    {
        this.Name = "OnItemPurchased";
    }

    /// <summary>
    /// Holds the Item that was received in the queue. Used to add that Item to the PurchasedItems list
    /// </summary>
    public Item Item
    {
        get
        {
            return (Item)this.GetValue(ItemProperty);
        }
        set
        {
            this.SetValue(ItemProperty, value);
        }
    }

    /// <summary>
    /// The passed in list to which we append the received Itemss
    /// </summary>
    public List<Item> PurchasedItems
    {
        get
        {
            return (List<Item>)this.GetValue(PurchasedItemsProperty);
        }
        set
        {
            this.SetValue(PurchasedItemsProperty, value);
        }
    }

    /// <summary>
    /// The running total of all received Items.
    /// </summary>
    public decimal Total
    {
        get
        {
            return (decimal)this.GetValue(TotalProperty);
        }
        set
        {
            this.SetValue(TotalProperty, value);
        }
    }

    /// <summary>
    /// An Id for the transaction
    /// </summary>
    public string OrderId
    {
        get
        {
            return (string)this.GetValue(OrderIdProperty);
        }
        set
        {
            this.SetValue(OrderIdProperty, value);
        }
    }

    // Queue name is dynamic; it is taken from the OrderId when the activity is initialized.
    [Browsable(false)]
    public IComparable QueueName
    {
        get { return this.queueName; }
        internal set { this.queueName = value; }
    }

    #endregion

    #region Initialization

    public OnItemPurchased()
    {
        InitializeComponent();
    }

    protected override void Initialize(IServiceProvider provider)
    {
        // set the QueueName
        this.QueueName = this.OrderId;
    }

    #endregion

    public void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
    {
        WorkflowQueue queue = CreateQueue(parentContext);
        // The parent's handler is registered, not this activity, so a parent such as a Listen
        // branch can be told when an item arrives.
        queue.RegisterForQueueItemAvailable(parentEventHandler);
    }

    public void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
    {
        WorkflowQueuingService qService = parentContext.GetService<WorkflowQueuingService>();
        // Unsubscribe may run after the queue has already been deleted, for example from Cancel
        // after an item was processed, so it checks that the queue exists first.
        if (qService.Exists(this.QueueName))
        {
            WorkflowQueue queue = qService.GetWorkflowQueue(this.QueueName);
            queue.UnregisterForQueueItemAvailable(parentEventHandler);
        }
    }

    public void OnEvent(object sender, QueueEventArgs e)
    {
        if (this.ExecutionStatus == ActivityExecutionStatus.Executing)
        {
            ActivityExecutionContext context = sender as ActivityExecutionContext;

            // The item is taken only while this activity is still executing; a notification that
            // comes after it has closed or been cancelled is ignored.
            if (this.ProcessQueueItem(context))
            {
                context.CloseActivity();
            }
        }
    }

    protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
    {
        // An item may already be waiting when execution starts, in which case the activity closes
        // at once and never subscribes.
        if (this.ProcessQueueItem(executionContext))
        {
            return ActivityExecutionStatus.Closed;
        }

        // Once an event for a given token is received, the event subscription for that token should be removed from the subscribers list.
        // To do this, simply unsubscribe from the event in your event handler.
        (this as IEventActivity).Subscribe(executionContext, this);
        // Returning Executing keeps the activity open until OnEvent processes an item and calls
        // CloseActivity.
        return ActivityExecutionStatus.Executing;
    }

    protected override ActivityExecutionStatus Cancel(ActivityExecutionContext context)
    {
        (this as IEventActivity).Unsubscribe(context, this);
        // Since the queue for our Order ID was dynamically created we need to delete it when the activity is cancelled
        DeleteQueue(context);
        return ActivityExecutionStatus.Closed;
    }

    /// <summary>
    /// Create the queue to hold item messages
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private WorkflowQueue CreateQueue(ActivityExecutionContext context)
    {
        WorkflowQueuingService qService = context.GetService<WorkflowQueuingService>();
        if (!qService.Exists(this.QueueName))
        {
            // Queues are keyed by QueueName, so two activities with the same OrderId share one
            // queue; creating it only when absent lets a second subscription reuse the first.
            qService.CreateWorkflowQueue(this.QueueName, true);
        }

        return qService.GetWorkflowQueue(this.QueueName);
    }

    /// <summary>
    /// Process any item messages in the queue
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private bool ProcessQueueItem(ActivityExecutionContext context)
    {
        // Retrieve the queue
        WorkflowQueuingService qService = context.GetService<WorkflowQueuingService>();
        // Returns false rather than failing when the queue does not exist yet or is empty, so the
        // caller goes on waiting.
        if (!qService.Exists(this.QueueName))
        {
            return false;
        }

        WorkflowQueue queue = qService.GetWorkflowQueue(this.QueueName);
        if (queue.Count == 0)
        {
            return false;
        }

        // get the message off of the queue
        Item item = queue.Dequeue() as Item;
        // set the Item property to the item we just received. Can be used inside the workflow
        this.Item = item;
        // Add item to our list
        PurchasedItems.Add(this.Item);
        // Adds the cost of the item that was just dequeued, so after items costing 5.00 and 7.50
        // the total is 12.50. Dequeue is cast with "as", so a message that is not an Item arrives
        // here as null.
        Total += item.ItemCost;
        // Since this activity is only for a single message we unsubscribe from the queue
        (this as IEventActivity).Unsubscribe(context, this);

        // Since our queue was dynamically created we need to delete it prior to closing this activity (the workflow will be closed as well, but the cleanup is on us).
        DeleteQueue(context);

        return true;
    }

    /// <summary>
    /// Delete the queue identified by our OrderId property
    /// </summary>
    /// <param name="context"></param>
    private void DeleteQueue(ActivityExecutionContext context)
    {
        WorkflowQueuingService qService = context.GetService<WorkflowQueuingService>();
        // The queue is deleted whenever an item is processed and whenever the activity is
        // cancelled, so it does not outlive the activity.
        qService.DeleteWorkflowQueue(this.QueueName);
    }
}

#endregion

#region Item

/// <summary>
/// Marked Serializable because Items are passed through workflow queues and held in workflow state
/// that may be persisted.
/// </summary>
[Serializable]
public class Item
{
    private string itemName;
    public string ItemName
    {
        get { return itemName; }
        set { itemName = value; }
    }

    private decimal itemCost;
    public decimal ItemCost
    {
        get { return itemCost; }
        set { itemCost = value; }
    }
}

#endregion

#region SetWaitExpired

/// <summary>
/// Sets WaitExpired to true when it runs and then closes at once, so a later step can tell that the
/// wait ran out.
/// </summary>
public class SetWaitExpired : Activity 
{
    public static readonly DependencyProperty WaitExpiredProperty = DependencyProperty.Register("WaitExpired", typeof(System.Boolean), typeof(SetWaitExpired));

    public bool WaitExpired
    {
        get
        {
            return ((bool)(base.GetValue(SetWaitExpired.WaitExpiredProperty)));
        }
        set
        {
            base.SetValue(SetWaitExpired.WaitExpiredProperty, value);
        }
    }

    public SetWaitExpired()
    {
        InitializeComponent();
    }

    protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
    {
        this.WaitExpired = true;
        return ActivityExecutionStatus.Closed;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    private void InitializeComponent()
    {
        this.Name = "SetWaitExpired";
    }
}

#endregion

}
