/*
 * Main window that loads a workflow assembly the user picks, shows one of its sequential or
 * state-machine workflows in the diagram control, and hosts a control panel for running it.
 * Opening a file goes through LoadWorkflow, which picks the workflow type, reads its
 * WorkflowSimulationUIAttribute for a local service type and a panel type, and configures the
 * diagram. LoadUserInterface then swaps in a panel wired to that same diagram. The speed combo box
 * and counter check box push their settings into the diagram, and closing the window stops the
 * diagram's runtime if it has one.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using System.Workflow.Activities;

namespace WorkflowSimulator
{
    public partial class WorkflowSimulationHost : Window
    {
        public WorkflowSimulationHost()
        {
            InitializeComponent();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // WorkflowRuntime can be null here, so the runtime is stopped only when the diagram
            // has one.
            if (workflowDiagram.WorkflowRuntime != null)
            {
                this.workflowDiagram.WorkflowRuntime.StopRuntime();
            }
        }

        private void WorkflowDiagram_ActivitySelected(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            if (e.Component != null)
            {
                // Shows the site name of the selected activity; a null component clears the bar to
                // a single empty entry.
                workflowStatusBar.ItemsSource = new string[] {String.Format("Current activity: {0}", e.Component.Site.Name)};
            }
            else
            {
                workflowStatusBar.ItemsSource = new string [] { "" };
            }
        }

        private void fileMenuOpenWorkflow_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();

            dlg.Filter = "Workflow Assemblies (*.dll)|*.dll|All Files (*.*)|*.*";
            // Starts in the simulator's own directory, which LoadWorkflow requires the file to be
            // in.
            dlg.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;

            if (dlg.ShowDialog() == true)
            {
                try
                {
                    // Any failure while loading, including the exceptions LoadWorkflow throws
                    // itself, is shown in a message box and the window stays open.
                    this.LoadWorkflow(dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void LoadWorkflow(String workflowFileName)
        {
            Type userInterfaceType = null;
            Type localServiceType = null;
            Type workflowType = null;

            // BaseDirectory ends with a separator, so for a base of C:\Sim\ both sides become
            // C:\Sim when the file is C:\Sim\Flow.dll; a file in any other folder throws.
            if (Path.GetDirectoryName(workflowFileName) != Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory))
            {
                // Load will fail if any of the workflow's dependent assemblies are not in this directory
                throw new Exception("Workflow assemblies and dependencies must be copied into the same directory as the Workflow Simulator and opened from there.");
            }

            // Load the chosen assembly
            Assembly assembly = Assembly.LoadFrom(workflowFileName);

            // Get all the types in the selected assembly
            Type[] workflowAssemblyTypes = assembly.GetTypes();

            // Find all sequential and state machine workflow types
            var workflowDefinitionTypes = from type in workflowAssemblyTypes
                                          where (typeof(SequentialWorkflowActivity).IsAssignableFrom(type) || typeof(StateMachineWorkflowActivity).IsAssignableFrom(type))
                                          select type;

            // Get the workflow definition we want to display
            if (workflowDefinitionTypes.Count() > 1)
            {
                // With several workflow types, whichever one GetTypes lists first is shown and the
                // rest are ignored.
                workflowType = workflowDefinitionTypes.First();
            }
            else if (workflowDefinitionTypes.Count() == 1)
            {
                workflowType = workflowDefinitionTypes.Single();
            }
            else
            {
                throw new Exception("The selected assembly does not contain any workflow definitions.");
            }

            // Get the associated user interface type
            var workflowUiAttributes = workflowType.GetCustomAttributes(typeof(WorkflowSimulationUIAttribute), true) as WorkflowSimulationUIAttribute[];

            // With no attribute, or more than one, both types stay null, so the default
            // RunWorkflowUI panel is used and no local service type is set.
            if (workflowUiAttributes.Length == 1)
            {
                // Passing false makes Type.GetType return null instead of throwing for a name it
                // can't resolve; a name without an assembly qualifier is looked up only in the
                // calling assembly and mscorlib.
                localServiceType = Type.GetType(workflowUiAttributes[0].LocalServiceType, false);
                userInterfaceType = Type.GetType(workflowUiAttributes[0].UserInterfaceType, false);
            }

            // The diagram gets its types before DisplayWorkflow is called; the current check box
            // and speed settings are then reapplied to it.
            workflowDiagram.LocalServiceType = localServiceType;
            workflowDiagram.WorkflowType = workflowType;
            workflowDiagram.DisplayWorkflow();
            workflowDiagram.ShowAECCounter = chkShowAecCounters.IsChecked.Value;
            SetSimulationSpeed();

            LoadUserInterface(userInterfaceType);
        }

        private void LoadUserInterface(Type uiType)
        {
            // Clears the previous workflow's panel so only one panel is hosted at a time.
            this.stackPanelUIHost.Children.Clear();

            IWorkflowUI ui;

            if (uiType == null)
            {
                ui = new RunWorkflowUI();
            }
            else
            {
                // A custom panel type needs a public parameterless constructor and must derive
                // from UIElement, or adding it to the panel throws.
                ui = (IWorkflowUI)uiType.GetConstructor(Type.EmptyTypes).Invoke(null);
            }

            // The panel gets the diagram before it is added, since its controls call into it.
            ui.WorkflowDiagram = this.workflowDiagram;
            this.stackPanelUIHost.Children.Add(ui as UIElement);
        }

        private void fileMenuExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void cboSpeed_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetSimulationSpeed();
        }

        private void SetSimulationSpeed()
        {
            // Events from the combo box can arrive while InitializeComponent is still building the
            // window and workflowDiagram is null.
            if (this.workflowDiagram != null)
            {
                // Maps the selected text to a delay: Full Speed gives 0, Fast 750 and Slow 1000;
                // any other value leaves the current delay unchanged.
                if (this.cboSpeed.SelectedValue.ToString() == "Full Speed")
                {
                    this.workflowDiagram.ActivityRefreshDelay = 0;
                }
                else if (this.cboSpeed.SelectedValue.ToString() == "Fast")
                {
                    this.workflowDiagram.ActivityRefreshDelay = 750;
                }
                else if (this.cboSpeed.SelectedValue.ToString() == "Slow")
                {
                    this.workflowDiagram.ActivityRefreshDelay = 1000;
                }
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Same null guard as SetSimulationSpeed, since the check box can raise this during
            // initialisation.
            if (workflowDiagram != null) workflowDiagram.ShowAECCounter = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (workflowDiagram != null) workflowDiagram.ShowAECCounter = false;
        }
    }
}
