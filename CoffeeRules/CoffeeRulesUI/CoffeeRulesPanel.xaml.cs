/*
 * Takes a coffee order from the panel's combo boxes and checkbox, runs it through the workflow
 * owned by the assigned WorkflowDiagram, and reports the result in a message box. The order goes
 * in and comes back under the same "Selection" key. The host must set WorkflowDiagram before the
 * order button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Workflow.Runtime;
using System.Windows;
using System.Windows.Controls;
using WorkflowSimulator;
using CoffeeRules;

namespace CoffeeRulesUI
{
    /// <summary>
    /// Interaction logic for CoffeeRulesPanel.xaml
    /// </summary>
    public partial class CoffeeRulesPanel : UserControl, IWorkflowUI
    {
        #region Fields

        /// <summary>
        /// Stays null until the host assigns it through the property; the click handler
        /// dereferences it.
        /// </summary>
        WorkflowDiagram _diagram = null;
    
        #endregion 


        #region Properties
        public WorkflowDiagram WorkflowDiagram
        {
            get { return _diagram; }
            set { _diagram = value; }
        }
        #endregion 


        #region Constructors

        public CoffeeRulesPanel()
        {
            InitializeComponent();
        }

        #endregion 


        #region Event Handlers

        private void btnOrder_Click(object sender, RoutedEventArgs e)
        {
            // int.Parse throws if the size text is not a whole number, so "12" gives 12.
            // IsChecked.Value throws if the checkbox is in its null state.
            CoffeeSelection csel = new CoffeeSelection()
            {
                CoffeeType = cboCoffeeType.Text,
                SizeOz = int.Parse(cboSize.Text),
                IsDecaf = chkDecaf.IsChecked.Value
            };

            var arg = new Dictionary<string, object>();
            // The completion handler reads the output back under this same key.
            arg["Selection"] = csel;

            WorkflowDiagram.RunWorkflow(arg);

            WorkflowDiagram.WorkflowRuntime.WorkflowCompleted += (delegate(object o,
                                    WorkflowCompletedEventArgs args)
                    {
                        // workflow completion event may occur on a separate thread.
                        // when it does we cannot safely call into the user interface.
                        // so let's use the dispatcher object to invoke back to the correct thread.
                        cboCoffeeType.Dispatcher.Invoke(new Action((() =>
                        {
                            // The as cast yields null if the output is not a CoffeeSelection.
                            var tran = args.OutputParameters["Selection"] as CoffeeSelection;
                            if (tran.Error != null)
                            {
                                MessageBox.Show(tran.Error, "A Problem With Your Order",
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                // This reports the workflow's SuggestedType rather than the chosen
                                // CoffeeType. For a decaf 12 oz order it reads "... decaffeinated
                                // beans in the 12 oz size."
                                MessageBox.Show(string.Format(
                                    "Order submitted for {0} {1} beans in the {2} oz size.",
                                    tran.SuggestedType,
                                    tran.IsDecaf ? "decaffeinated" : "fully caffeinated",
                                    tran.SizeOz), "Your Order Selection",
                                    MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        })));
                    });

        }
        #endregion

    }
}
