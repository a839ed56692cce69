/*
 * Turns purchase clicks into workflow input: the first valid click creates an order id and starts
 * the workflow with one item, and each later click hands another item to the running instance
 * under that same id. The stored order id links the clicks, and WorkflowDiagram must be assigned
 * before any click.
 */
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

        /// <summary>
        /// Null until the first valid purchase, then kept for the panel's life; later items are
        /// enqueued with it as the first argument.
        /// </summary>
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

        /// <summary>
        /// Starts and feeds the workflow; it is dereferenced on every valid click.
        /// </summary>
        public WorkflowDiagram WorkflowDiagram
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region Event Handlers

        #region btnPurchase_Click(object sender, RoutedEventArgs e)

        private void btnPurchase_Click(object sender, RoutedEventArgs e)
        {
            // Cost text that is empty or not a number is reported, and no order is started or
            // added to. The current culture's number format applies.
            decimal cost;
            if (!decimal.TryParse(this.ItemCost.Text, out cost))
            {
                MessageBox.Show("The item cost must be a number.", "Purchase", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //if new request, start it
            if (string.IsNullOrEmpty(OrderId))
            {
                // Set before the workflow runs, so the id goes into its parameters and later
                // clicks take the else branch.
                OrderId = Guid.NewGuid().ToString();

                List<Item> Items = new List<Item>();
                Items.Add(new Item 
                {
                    ItemCost = cost,
                    ItemName = this.ItemName.Text
                });

                // With a single item Total equals its cost, so an item costing 4.50 gives a Total
                // of 4.50.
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
                // Only the new item is sent; no total is recomputed here.
                this.WorkflowDiagram.WorkflowInstance.EnqueueItemOnIdle(OrderId, new Item
                {
                    ItemCost = cost,
                    ItemName = this.ItemName.Text
                }, null, null);
            }
        }

        #endregion

        #endregion

    }
}
