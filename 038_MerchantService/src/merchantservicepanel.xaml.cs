namespace MerchantService
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using WorkflowSimulator;

    /// <summary>
    /// Interaction logic for MerchantServicePanel.xaml
    /// </summary>
    public partial class MerchantServicePanel : UserControl, IWorkflowUI
    {
        #region Fields

        string OrderId { get; set; }

        #endregion

        #region Constructors

        #region MerchantServicePanel()

        public MerchantServicePanel()
        {
            InitializeComponent();
        }

        #endregion

        #endregion

        #region Properties

        #region WorkflowDiagram

        public WorkflowDiagram WorkflowDiagram
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region Event Handlers

        #region btnPurchase_Click(object sender, RoutedEventArgs e)

        /// <summary>
        /// Only the first click starts a workflow, and OrderId is never cleared here, so every
        /// later click on this panel adds to that same order.
        /// </summary>
        private void btnPurchase_Click(object sender, RoutedEventArgs e)
        {
            //if new request, start it
            if (string.IsNullOrEmpty(OrderId))
            {
                // OrderId is set before the parse below, so if that parse throws, the next click
                // takes the enqueue branch with no workflow started.
                OrderId = Guid.NewGuid().ToString();

                List<Item> Items = new List<Item>();
                // decimal.Parse throws on empty or non-numeric cost text and uses the current
                // culture's number format.
                Items.Add(new Item 
                {
                    ItemCost = decimal.Parse(this.ItemCost.Text),
                    ItemName = this.ItemName.Text
                });

                Dictionary<string, object> parameters = new Dictionary<string, object> 
                {
                    {"OrderId",OrderId},
                    {"PurchasedItems", Items},
                    {"Total", Items[0].ItemCost}
                };

                this.WorkflowDiagram.RunWorkflow(parameters);
            }

            //if existing raise event with data
            else
            {
                // The order number doubles as the queue name, so the running workflow must have
                // created a queue with that name before it idles.
                this.WorkflowDiagram.WorkflowInstance.EnqueueItemOnIdle(OrderId, new Item
                {
                    ItemCost = decimal.Parse(this.ItemCost.Text),
                    ItemName = this.ItemName.Text
                }, null, null);
            }
        }

        #endregion

        #endregion

    }
}
