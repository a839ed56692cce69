/*
 * Hosts a workflow diagram in a Windows Forms control and animates it as a workflow runs.
 * DisplayWorkflow loads an activity tree onto a new design surface, adds the view and registers a
 * glyph provider that shares the LatestActivityStatus dictionary. RunWorkflow starts a fresh
 * runtime whose tracking service reports each activity record. Each record is appended to that
 * dictionary, the view is repainted and, for Executing records, the activity is selected, with the
 * UI work done on the control's thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime.Tracking;
using System.Threading;
using System.Windows.Forms;
using System.Workflow.Runtime;
using System.Workflow.ComponentModel.Serialization;
using System.ComponentModel;
        
namespace WorkflowSimulator
{
    public class WorkflowDiagram : System.Windows.Forms.UserControl
    {
        private DesignSurface _designSurface;
        private ITypeProvider _typeProvider;
        private WorkflowDefinitionLoader _workflowDefinitionLoader;
        private WorkflowView _workflowView;
        /// <summary>
        /// The activity tree shown on the design surface, kept apart from the running
        /// WorkflowInstance.
        /// </summary>
        private Activity _activeWorkflowInstance = null;
        /// <summary>
        /// Created anew from LocalServiceType on each run, so it belongs to the current runtime.
        /// </summary>
        private object _localServiceInstance = null;
        /// <summary>
        /// Null until a diagram with a root designer is displayed, and replaced on each display.
        /// </summary>
        private SimulationGlyphProvider _glyphProvider = null;

        /// <summary>
        /// Raised after the tracking and data exchange services are added but before the workflow
        /// is created, so subscribers can add their own runtime services.
        /// </summary>
        public event EventHandler<EventArgs> AfterCreateWorkflowRuntime;

        /// <summary>
        /// Keyed by activity qualified name, it holds every record received for that activity in
        /// arrival order. The glyph provider holds this same instance, so it is cleared rather than
        /// replaced.
        /// </summary>
        public Dictionary<string, ActivityStatus> LatestActivityStatus
        {
            get;
            set;
        }

        public Type LocalServiceType
        {
            get;
            set;
        }

        public WorkflowRuntime WorkflowRuntime
        {
            get;
            set;
        }

        public Type WorkflowType
        {
            get;
            set;
        }

        public object LocalServiceInstance
        {
            get
            {
                return _localServiceInstance;
            }
        }

        public WorkflowInstance WorkflowInstance
        {
            get;
            set;
        }

        /// <summary>
        /// Milliseconds to pause after each tracking record, 0 by default. Thread.Sleep treats -1
        /// as infinite and throws for other negative values.
        /// </summary>
        public int ActivityRefreshDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Reads false and ignores writes until a diagram is displayed, since the value lives on
        /// the glyph provider.
        /// </summary>
        public bool ShowAECCounter
        {
            get
            {
                if (_glyphProvider != null)
                    return _glyphProvider.ShowAecInfo;
                else
                    return false;
            }
            set
            {
                if (_glyphProvider != null)
                    _glyphProvider.ShowAecInfo = value;
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The loader resolves types through a provider backed by an empty service container.
        /// </summary>
        public WorkflowDiagram()
        {
            InitializeComponent();

            _typeProvider = new TypeProvider(new ServiceContainer());
            _workflowDefinitionLoader = new WorkflowDefinitionLoader();
            _workflowDefinitionLoader.TypeProvider = _typeProvider;
            LatestActivityStatus = new Dictionary<string, ActivityStatus>();
        }

        /// <summary>
        /// Builds a new runtime for every run; RunWorkflow stops the previous one first.
        /// </summary>
        private void InitializeWorkflowRuntime()
        {
            this.WorkflowRuntime = new WorkflowRuntime();
            WorkflowRuntime.WorkflowStarted += new EventHandler<WorkflowEventArgs>(WorkflowRuntime_WorkflowStarted);
            WorkflowRuntime.WorkflowCompleted += new EventHandler<WorkflowCompletedEventArgs>(WorkflowRuntime_WorkflowCompleted);
            WorkflowRuntime.WorkflowAborted += new EventHandler<WorkflowEventArgs>(WorkflowRuntime_WorkflowAborted);
            WorkflowRuntime.WorkflowTerminated += new EventHandler<WorkflowTerminatedEventArgs>(WorkflowRuntime_WorkflowTerminated);
            WorkflowRuntime.WorkflowIdled += new EventHandler<WorkflowEventArgs>(WorkflowRuntime_WorkflowIdled);

            SimulationTrackingService simulationTrackingService = new SimulationTrackingService();
            simulationTrackingService.ActivityStatusUpdate += new EventHandler<ActivityTrackingEventArgs>(simulationTrackingService_ActivityStatusUpdate);
            this.WorkflowRuntime.AddService(simulationTrackingService);

            if (LocalServiceType != null)
            {
                ExternalDataExchangeService externalService = new ExternalDataExchangeService();
                this.WorkflowRuntime.AddService(externalService);
                // LocalServiceType needs a public parameterless constructor. Otherwise
                // GetConstructor returns null and the Invoke call throws NullReferenceException.
                _localServiceInstance = LocalServiceType.GetConstructor(Type.EmptyTypes).Invoke(null);
                externalService.AddService(this.LocalServiceInstance);
            }

            if (this.AfterCreateWorkflowRuntime != null)
                this.AfterCreateWorkflowRuntime(this,new EventArgs());
        }

        /// <summary>
        /// The lifecycle handlers only write to debug output and leave the display untouched.
        /// </summary>
        void WorkflowRuntime_WorkflowIdled(object sender, WorkflowEventArgs e)
        {
            Debug.WriteLine(String.Format("Workflow '{0}' went idle.", e.WorkflowInstance.InstanceId));
        }

        void WorkflowRuntime_WorkflowAborted(object sender, WorkflowEventArgs e)
        {
            Debug.WriteLine(String.Format("Workflow '{0}' was aborted.", e.WorkflowInstance.InstanceId));
        }

        void WorkflowRuntime_WorkflowCompleted(object sender, WorkflowCompletedEventArgs e)
        {
            Debug.WriteLine(String.Format("Workflow '{0}' was completed.", e.WorkflowInstance.InstanceId));
        }

        void WorkflowRuntime_WorkflowStarted(object sender, WorkflowEventArgs e)
        {
            Debug.WriteLine(String.Format("Workflow '{0}' was started.", e.WorkflowInstance.InstanceId));
        }

        void WorkflowRuntime_WorkflowTerminated(object sender, WorkflowTerminatedEventArgs e)
        {
            Debug.WriteLine(String.Format("Workflow '{0}' was terminated. Exception:\r\n{1} ", e.WorkflowInstance.InstanceId, e.Exception));
        }

        void simulationTrackingService_ActivityStatusUpdate(object sender, ActivityTrackingEventArgs e)
        {
            // Records can arrive from more than one workflow thread, and the lock makes each
            // update, selection and pause finish before the next record is handled. Because the
            // pause sits inside the lock, later records wait behind it.
            lock (this)
            {
                this.UpdateGlyphs(e.ActivityTrackingRecord);

                if (e.ActivityTrackingRecord.ExecutionStatus ==
                    System.Workflow.ComponentModel.ActivityExecutionStatus.Executing)
                {
                    // Only Executing records move the selection, so it follows the activity that
                    // most recently started. A Closed record leaves the selection where it was.
                    SelectActivity(e.ActivityTrackingRecord.QualifiedName);
                }

                Thread.Sleep(this.ActivityRefreshDelay);
            }
        }

        /// <summary>
        /// Appends the record to its activity's list, creating the list the first time that name is
        /// seen. For example, records Executing then Closed for one activity leave a two-item list
        /// whose last item is Closed, so the provider switches that activity to the completed
        /// glyph.
        /// </summary>
        private void UpdateGlyphs(System.Workflow.Runtime.Tracking.ActivityTrackingRecord activityTrackingRecord)
        {
            string qualifiedName = activityTrackingRecord.QualifiedName;
            if (LatestActivityStatus.ContainsKey(qualifiedName))
            {
                LatestActivityStatus[qualifiedName].ActivityTrackingRecords.Add(activityTrackingRecord);
            }
            else
            {
                LatestActivityStatus.Add(qualifiedName, new ActivityStatus()
                {
                    ActivityTrackingRecords = new List<System.Workflow.Runtime.Tracking.ActivityTrackingRecord>()
                        {
                            activityTrackingRecord
                        }
                });
            }

            // The repaint makes the glyph provider read the newly added last record. It is made on
            // the control's thread, and only while a diagram is displayed.
            this.Invoke(new MethodInvoker(delegate
            {
                if (_workflowView != null)
                    _workflowView.Invalidate();
            }));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Shows the structure of WorkflowType by building an instance through its parameterless
        /// constructor. With no type set, nothing changes.
        /// </summary>
        public void DisplayWorkflow()
        {
            if (WorkflowType == null)
                return;

            //create an instance of the user specified workflow type
            Activity workflow = (Activity)this.WorkflowType.GetConstructor(System.Type.EmptyTypes).Invoke(null);
            this.DisplayWorkflow(workflow);
        }

        public void DisplayWorkflow(Activity loadedDefinition)
        {
            // A null definition leaves the current display as it is.
            if (loadedDefinition == null)
                return;

            this.ResetDisplay();

            _activeWorkflowInstance = loadedDefinition;
            _designSurface = new DesignSurface();

            _workflowDefinitionLoader.WorkflowDefinition = _activeWorkflowInstance;
            // The host's root component is checked right after BeginLoad, so loading must be done
            // by then. Otherwise an ApplicationException is thrown.
            _designSurface.BeginLoad(_workflowDefinitionLoader);
            
            IDesignerHost designerHost = _designSurface.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (designerHost == null || designerHost.RootComponent == null)
                throw (new ApplicationException("Failed to load workflow. Either designer host or root component was null."));

            IRootDesigner rootDesigner = designerHost.GetDesigner(designerHost.RootComponent) as IRootDesigner;
            if (rootDesigner != null)
            {
                // The view is set up first because the selection hookup and the fit-to-screen
                // command both use _workflowView.
                this.SuspendLayout();
                this.ConfigureWorkflowView();
                this.RegisterSelectionService();
                this.RegisterGlyphProvider();
                this.ConfigureMenuCommandService(designerHost);
                this.ResumeLayout();
            }
        }

       
        /// <summary>
        /// Throws NullReferenceException when no diagram is displayed, since the surface is null
        /// before the first display and after ResetDisplay.
        /// </summary>
        public IDesignerHost GetDesignerHost()
        {
            return _designSurface.GetService(typeof(IDesignerHost)) as IDesignerHost;
        }

        private void RegisterSelectionService()
        {
            ISelectionService selectionService = ((IServiceProvider)_workflowView).GetService(typeof(ISelectionService)) as ISelectionService;
            if (selectionService != null)
            {
                selectionService.SelectionChanged += new EventHandler(selectionService_SelectionChanged);
            }
        }

        /// <summary>
        /// Clearing the dictionary before handing it over keeps records from an earlier run off the
        /// new diagram. The provider reads the dictionary by reference, so later records appear
        /// without registering again.
        /// </summary>
        private void RegisterGlyphProvider()
        {
            IDesignerGlyphProviderService designerGlyphProviderService = _designSurface.GetService(typeof(IDesignerGlyphProviderService)) as IDesignerGlyphProviderService;
            _glyphProvider = new SimulationGlyphProvider();

            this.LatestActivityStatus.Clear();

            _glyphProvider.LatestActivityStatus = this.LatestActivityStatus;
            designerGlyphProviderService.AddGlyphProvider(_glyphProvider);
        }

        private void ConfigureMenuCommandService(
            System.ComponentModel.Design.IDesignerHost designerHost)
        {
            IMenuCommandService menuCommandService = (IMenuCommandService)designerHost.GetService(typeof(IMenuCommandService));

            MenuCommand workflowMenuCommand = new MenuCommand(delegate(object sender, EventArgs e)
            {
                _workflowView.FitToScreenSize();
            }, StandardCommands.SizeToFit);

            menuCommandService.AddCommand(workflowMenuCommand);
        }

        public event EventHandler<ComponentEventArgs> ActivitySelected;

        /// <summary>
        /// Reports the primary selection as the event's component; with nothing selected, that
        /// component is null.
        /// </summary>
        private void selectionService_SelectionChanged(object sender, EventArgs e)
        {
            ISelectionService selectionService = ((IServiceProvider)_workflowView).GetService(typeof(ISelectionService)) as ISelectionService;
            if (selectionService != null)
            {
                if (ActivitySelected != null)
                {
                    ComponentEventArgs args = new ComponentEventArgs((IComponent)selectionService.PrimarySelection);
                    ActivitySelected(this, args);
                }
            }
        }

        private void ConfigureWorkflowView()
        {
            _workflowView = _designSurface.View as WorkflowView;
            this.Controls.Add(_workflowView);
            _workflowView.Dock = System.Windows.Forms.DockStyle.Fill;
            _workflowView.Focus();
            _workflowView.FitToWorkflowSize();
        }

        /// <summary>
        /// Tears down in order: it removes the root activity from the host, disposes the surface,
        /// then unhooks the selection event and removes the view. With nothing displayed, it does
        /// nothing.
        /// </summary>
        public void ResetDisplay()
        {
            if (_designSurface != null)
            {
                //remove the preview instance from the designer host
                IDesignerHost designerHost = _designSurface.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (designerHost != null)
                {
                    if (designerHost.Container.Components.Count > 0)
                    {
                        _workflowDefinitionLoader.RemoveFromDesigner(designerHost, designerHost.RootComponent as Activity);
                    }
                }
            }

            if (_designSurface != null)
            {
                _designSurface.Dispose();
                _designSurface = null;
            }

            if (_workflowView != null)
            {
                ISelectionService selectionService = ((IServiceProvider)_workflowView).GetService(typeof(ISelectionService)) as ISelectionService;
                if (selectionService != null)
                {
                    // A new delegate still unsubscribes, because delegates compare equal when
                    // their target and method match.
                    selectionService.SelectionChanged -= new EventHandler(selectionService_SelectionChanged);
                }

                this.Controls.Remove(_workflowView);
                _workflowView.Dispose();
                _workflowView = null;
            }
        }

        public void RunWorkflow()
        {
            this.RunWorkflow(null);
        }

        public void RunWorkflow(Dictionary<string, object> initParameters)
        {
            if (WorkflowType == null)
                return;


            // The previous run's runtime is stopped and its statuses are cleared before the new
            // runtime starts, so old highlights vanish.
            if (this.WorkflowRuntime != null)
                this.WorkflowRuntime.StopRuntime();
            this.LatestActivityStatus.Clear();
            InitializeWorkflowRuntime();

            // Named values are assigned by name to the workflow's public properties when the
            // instance is created.
            if (initParameters == null)
            {
                WorkflowInstance = WorkflowRuntime.CreateWorkflow(WorkflowType);
            }
            else
            {
                WorkflowInstance = WorkflowRuntime.CreateWorkflow(WorkflowType, initParameters);
            }

            // Once the instance starts, its tracking records reach the status handler through the
            // tracking service.
            WorkflowInstance.Start();
        }

        /// <summary>
        /// Invoke runs the search on the control's thread and blocks the caller until it finishes.
        /// Components are matched by site name, and the first match is selected and scrolled into
        /// view. If nothing matches, the selection stays unchanged.
        /// </summary>
        public void SelectActivity(string qualifiedName)
        {
            this.Invoke(new MethodInvoker(delegate
            {
                // With no diagram displayed there is nothing to select.
                ISelectionService selectionService = _designSurface?.GetService(typeof(ISelectionService)) as ISelectionService;
                if (selectionService != null)
                {
                    foreach (System.ComponentModel.IComponent component in _designSurface.ComponentContainer.Components)
                    {
                        if (component.Site.Name == qualifiedName)
                        {
                            System.ComponentModel.IComponent[] components = { component };
                            selectionService.SetSelectedComponents(components, System.ComponentModel.Design.SelectionTypes.Click);
                            _workflowView.EnsureVisible(selectionService.PrimarySelection);
                            break;
                        }
                    }
                }
            }
            ));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Disposing the control also stops the runtime from the last run.
            if (disposing && (this.WorkflowRuntime != null))
            {
                this.WorkflowRuntime.StopRuntime();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

    }
}
