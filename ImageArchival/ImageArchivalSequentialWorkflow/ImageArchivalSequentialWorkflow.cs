/*
 * Defines a Windows Workflow Foundation sequential workflow that archives an image file and
 * records its data, plus a synchronized application settings singleton. The constructor builds a
 * fixed activity tree that runs in three steps. First, a compensatable sequence runs archiveImage.
 * Next, a compensatable transaction scope with serializable isolation runs saveImageMetadata and
 * then saveImageDetails. Last, an if/else either throws System.Exception or takes an empty branch.
 * The children exchange values through ActivityBind paths to the workflow's dependency properties,
 * and an unhandled fault makes the runtime compensate completed scopes in reverse order, so
 * removeImage runs before RestoreImage.
 */
namespace ImageArchival.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once by the static initializer and wrapped by
        /// ApplicationSettingsBase.Synchronized, so reads and writes through Default are serialized
        /// across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
namespace ImageArchival {
    using System;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using WorkflowSimulator;
    using System.Windows.Forms;
    using System.Transactions;
    
    
    /// <summary>
    /// The panel type is given as an assembly-qualified string, so renaming ImageArchivalPanel or
    /// the ImageArchivalUI assembly breaks the simulator link without a compile error.
    /// </summary>
    [WorkflowSimulator.WorkflowSimulationUIAttribute(LocalServiceType="Default", UserInterfaceType="ImageArchival.ImageArchivalPanel, ImageArchivalUI")]
    public sealed class ImageArchivalSequentialWorkflow : SequentialWorkflowActivity {
        
        /// <summary>
        /// Each instance builds its own activity tree; input values reach the child activities only
        /// through the dependency properties declared below.
        /// </summary>
        public ImageArchivalSequentialWorkflow() {
            this.InitializeComponent();
        }
        
        #region Designer generated code
        
        /// <summary>
        /// Builds the tree only while CanModifyActivities is true, then sets it to false to freeze
        /// it. Children run in the order they are added, while compensation and fault handlers sit
        /// in the same collections but run only on compensation or fault. RestoreImage's bindings
        /// are crossed relative to archiveImage: its ArchivePath takes the workflow's SourcePath
        /// and its SourcePath takes ArchivePath. The branch taken in simulateErrorTest comes from
        /// the rule named SimCompError rather than from any bound property.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeComponent() {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind bind15 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind14 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind11 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference1 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind bind13 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind12 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind5 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind3 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind4 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind7 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind6 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind10 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind9 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind16 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind bind17 = new System.Workflow.ComponentModel.ActivityBind();
            throwException = new System.Workflow.ComponentModel.ThrowActivity();
            removeImage = new ImageArchival.RemoveImageDataActivity();
            RestoreImage = new ImageArchival.ArchiveImageActivity();
            faultHandlersActivity2 = new System.Workflow.ComponentModel.FaultHandlersActivity();
            elseMoveOk = new System.Workflow.Activities.IfElseBranchActivity();
            ifSimCompensatableError = new System.Workflow.Activities.IfElseBranchActivity();
            compensationHandlerActivity2 = new System.Workflow.ComponentModel.CompensationHandlerActivity();
            saveImageDetails = new ImageArchival.ImageDetailsActivity();
            saveImageMetadata = new ImageArchival.ImageMetadataActivity();
            faultHandlersActivity1 = new System.Workflow.ComponentModel.FaultHandlersActivity();
            compensationHandlerActivity1 = new System.Workflow.ComponentModel.CompensationHandlerActivity();
            archiveImage = new ImageArchival.ArchiveImageActivity();
            simulateErrorTest = new System.Workflow.Activities.IfElseActivity();
            compTransScope = new System.Workflow.ComponentModel.CompensatableTransactionScopeActivity();
            compSeq = new System.Workflow.Activities.CompensatableSequenceActivity();
            // 
            // throwException
            // 
            this.throwException.FaultType = typeof(System.Exception);
            this.throwException.Name = "throwException";
            // 
            // removeImage
            // 
            bind15.Name = "ImageArchivalSequentialWorkflow";
            bind15.Path = "FileId";
            this.removeImage.Name = "removeImage";
            this.removeImage.SetBinding(ImageArchival.RemoveImageDataActivity.FileIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind15)));
            // 
            // RestoreImage
            // 
            bind14.Name = "ImageArchivalSequentialWorkflow";
            bind14.Path = "SourcePath";
            this.RestoreImage.Name = "RestoreImage";
            bind11.Name = "ImageArchivalSequentialWorkflow";
            bind11.Path = "ArchivePath";
            this.RestoreImage.SetBinding(ImageArchival.ArchiveImageActivity.ArchivePathProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind14)));
            this.RestoreImage.SetBinding(ImageArchival.ArchiveImageActivity.SourcePathProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind11)));
            // 
            // faultHandlersActivity2
            // 
            this.faultHandlersActivity2.Name = "faultHandlersActivity2";
            // 
            // elseMoveOk
            // 
            this.elseMoveOk.Name = "elseMoveOk";
            // 
            // ifSimCompensatableError
            // 
            this.ifSimCompensatableError.Activities.Add(this.throwException);
            ruleconditionreference1.ConditionName = "SimCompError";
            this.ifSimCompensatableError.Condition = ruleconditionreference1;
            this.ifSimCompensatableError.Name = "ifSimCompensatableError";
            // 
            // compensationHandlerActivity2
            // 
            this.compensationHandlerActivity2.Activities.Add(this.removeImage);
            this.compensationHandlerActivity2.Name = "compensationHandlerActivity2";
            // 
            // saveImageDetails
            // 
            bind13.Name = "ImageArchivalSequentialWorkflow";
            bind13.Path = "Caption";
            bind12.Name = "ImageArchivalSequentialWorkflow";
            bind12.Path = "Description";
            bind2.Name = "ImageArchivalSequentialWorkflow";
            bind2.Path = "FileId";
            bind1.Name = "ImageArchivalSequentialWorkflow";
            bind1.Path = "ImageDetailsId";
            this.saveImageDetails.Name = "saveImageDetails";
            bind5.Name = "ImageArchivalSequentialWorkflow";
            bind5.Path = "SimulateSqlError";
            bind3.Name = "ImageArchivalSequentialWorkflow";
            bind3.Path = "Username";
            this.saveImageDetails.SetBinding(ImageArchival.ImageDetailsActivity.FileIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind2)));
            this.saveImageDetails.SetBinding(ImageArchival.ImageDetailsActivity.ImageDetailsIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind1)));
            this.saveImageDetails.SetBinding(ImageArchival.ImageDetailsActivity.SimulateSqlErrorProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind5)));
            this.saveImageDetails.SetBinding(ImageArchival.ImageDetailsActivity.DescriptionProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind12)));
            this.saveImageDetails.SetBinding(ImageArchival.ImageDetailsActivity.CaptionProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind13)));
            this.saveImageDetails.SetBinding(ImageArchival.ImageDetailsActivity.UsernameProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind3)));
            // 
            // saveImageMetadata
            // 
            bind4.Name = "ImageArchivalSequentialWorkflow";
            bind4.Path = "FileDate";
            bind7.Name = "ImageArchivalSequentialWorkflow";
            bind7.Path = "FileId";
            bind6.Name = "ImageArchivalSequentialWorkflow";
            bind6.Path = "FileName";
            bind10.Name = "ImageArchivalSequentialWorkflow";
            bind10.Path = "FileSize";
            this.saveImageMetadata.Name = "saveImageMetadata";
            bind9.Name = "ImageArchivalSequentialWorkflow";
            bind9.Path = "ArchivePath";
            this.saveImageMetadata.SetBinding(ImageArchival.ImageMetadataActivity.FileIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind7)));
            this.saveImageMetadata.SetBinding(ImageArchival.ImageMetadataActivity.FileDateProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind4)));
            this.saveImageMetadata.SetBinding(ImageArchival.ImageMetadataActivity.FileNameProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind6)));
            this.saveImageMetadata.SetBinding(ImageArchival.ImageMetadataActivity.FileSizeProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind10)));
            this.saveImageMetadata.SetBinding(ImageArchival.ImageMetadataActivity.StoragePathProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind9)));
            // 
            // faultHandlersActivity1
            // 
            this.faultHandlersActivity1.Name = "faultHandlersActivity1";
            // 
            // compensationHandlerActivity1
            // 
            this.compensationHandlerActivity1.Activities.Add(this.RestoreImage);
            this.compensationHandlerActivity1.Name = "compensationHandlerActivity1";
            // 
            // archiveImage
            // 
            bind16.Name = "ImageArchivalSequentialWorkflow";
            bind16.Path = "ArchivePath";
            this.archiveImage.Name = "archiveImage";
            bind17.Name = "ImageArchivalSequentialWorkflow";
            bind17.Path = "SourcePath";
            this.archiveImage.SetBinding(ImageArchival.ArchiveImageActivity.ArchivePathProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind16)));
            this.archiveImage.SetBinding(ImageArchival.ArchiveImageActivity.SourcePathProperty, ((System.Workflow.ComponentModel.ActivityBind)(bind17)));
            // 
            // simulateErrorTest
            // 
            this.simulateErrorTest.Activities.Add(this.ifSimCompensatableError);
            this.simulateErrorTest.Activities.Add(this.elseMoveOk);
            this.simulateErrorTest.Activities.Add(this.faultHandlersActivity2);
            this.simulateErrorTest.Name = "simulateErrorTest";
            // 
            // compTransScope
            // 
            this.compTransScope.Activities.Add(this.saveImageMetadata);
            this.compTransScope.Activities.Add(this.saveImageDetails);
            this.compTransScope.Activities.Add(this.compensationHandlerActivity2);
            this.compTransScope.Name = "compTransScope";
            this.compTransScope.TransactionOptions.IsolationLevel = System.Transactions.IsolationLevel.Serializable;
            // 
            // compSeq
            // 
            this.compSeq.Activities.Add(this.archiveImage);
            this.compSeq.Activities.Add(this.compensationHandlerActivity1);
            this.compSeq.Activities.Add(this.faultHandlersActivity1);
            this.compSeq.Name = "compSeq";
            // 
            // ImageArchivalSequentialWorkflow
            // 
            this.Activities.Add(this.compSeq);
            this.Activities.Add(this.compTransScope);
            this.Activities.Add(this.simulateErrorTest);
            this.Name = "ImageArchivalSequentialWorkflow";
            this.CanModifyActivities = false;
        }
        
        private void compTrans_Compensate(object sender, EventArgs e) {
            System.Windows.Forms.MessageBox.Show("Compensating SQL Transactions");
        }
        
        #endregion

        #region Activity Extended Properties

        /// <summary>
        /// Each workflow property is backed by a registered DependencyProperty so that ActivityBind
        /// paths such as "FileName" can resolve to it at run time; the Path strings in
        /// InitializeComponent must match these registered names exactly or the binding fails.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty FileNameProperty = System.Workflow.ComponentModel.DependencyProperty.Register("FileName", typeof(System.String), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public string FileName {
            get {
                return ((string)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.FileNameProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.FileNameProperty, value);
            }
        }
        
        /// <summary>
        /// SourcePath feeds archiveImage's SourcePath and, crossed, RestoreImage's ArchivePath.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty SourcePathProperty = System.Workflow.ComponentModel.DependencyProperty.Register("SourcePath", typeof(System.String), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public string SourcePath {
            get {
                return ((string)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.SourcePathProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.SourcePathProperty, value);
            }
        }
        
        /// <summary>
        /// ArchivePath is bound in three places: to archiveImage, to saveImageMetadata as its
        /// StoragePath, and, crossed, to RestoreImage's SourcePath.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty ArchivePathProperty = System.Workflow.ComponentModel.DependencyProperty.Register("ArchivePath", typeof(System.String), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public string ArchivePath {
            get {
                return ((string)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.ArchivePathProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.ArchivePathProperty, value);
            }
        }
        
        /// <summary>
        /// Registered as System.DateTime and bound only to saveImageMetadata's FileDate.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty FileDateProperty = System.Workflow.ComponentModel.DependencyProperty.Register("FileDate", typeof(System.DateTime), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public DateTime FileDate {
            get {
                return ((System.DateTime)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.FileDateProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.FileDateProperty, value);
            }
        }
        
        /// <summary>
        /// Registered as System.Int64, matching the long accessor; a mismatch here would make the
        /// unboxing cast in the getter throw.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty FileSizeProperty = System.Workflow.ComponentModel.DependencyProperty.Register("FileSize", typeof(System.Int64), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public long FileSize {
            get {
                return ((long)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.FileSizeProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.FileSizeProperty, value);
            }
        }
        
        /// <summary>
        /// FileId is the one value bound into both activities of the transaction scope and into
        /// removeImage, the compensation step of that same scope.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty FileIdProperty = System.Workflow.ComponentModel.DependencyProperty.Register("FileId", typeof(System.Int32), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public int FileId {
            get {
                return ((int)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.FileIdProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.FileIdProperty, value);
            }
        }
        
        /// <summary>
        /// Bound only to saveImageDetails.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty ImageDetailsIdProperty = System.Workflow.ComponentModel.DependencyProperty.Register("ImageDetailsId", typeof(System.Int32), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public int ImageDetailsId {
            get {
                return ((int)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.ImageDetailsIdProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.ImageDetailsIdProperty, value);
            }
        }
        
        /// <summary>
        /// Caption, Description and Username are bound only to saveImageDetails.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty CaptionProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Caption", typeof(System.String), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public string Caption {
            get {
                return ((string)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.CaptionProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.CaptionProperty, value);
            }
        }
        
        public static readonly System.Workflow.ComponentModel.DependencyProperty DescriptionProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Description", typeof(System.String), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public string Description {
            get {
                return ((string)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.DescriptionProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.DescriptionProperty, value);
            }
        }
        
        public static readonly System.Workflow.ComponentModel.DependencyProperty UsernameProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Username", typeof(System.String), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public string Username {
            get {
                return ((string)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.UsernameProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.UsernameProperty, value);
            }
        }
        
        /// <summary>
        /// Passed only to saveImageDetails, which runs inside the serializable transaction scope
        /// after saveImageMetadata.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty SimulateSqlErrorProperty = System.Workflow.ComponentModel.DependencyProperty.Register("SimulateSqlError", typeof(System.Boolean), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public bool SimulateSqlError {
            get {
                return ((bool)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.SimulateSqlErrorProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.SimulateSqlErrorProperty, value);
            }
        }
        
        /// <summary>
        /// Unlike every other property here, SimulateCompensatableError has no binding in
        /// InitializeComponent.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty SimulateCompensatableErrorProperty = System.Workflow.ComponentModel.DependencyProperty.Register("SimulateCompensatableError", typeof(System.Boolean), typeof(ImageArchival.ImageArchivalSequentialWorkflow));
        
        public bool SimulateCompensatableError {
            get {
                return ((bool)(base.GetValue(ImageArchival.ImageArchivalSequentialWorkflow.SimulateCompensatableErrorProperty)));
            }
            set {
                base.SetValue(ImageArchival.ImageArchivalSequentialWorkflow.SimulateCompensatableErrorProperty, value);
            }
        }

        #endregion

        #region Child Activities Declarations
        /// <summary>
        /// These fields are assigned only in InitializeComponent. RestoreImage and removeImage
        /// appear only inside compensation handlers, so they never run on the normal path.
        /// </summary>
        private System.Workflow.ComponentModel.ThrowActivity throwException;
        private RemoveImageDataActivity removeImage;
        private ArchiveImageActivity RestoreImage;
        private System.Workflow.ComponentModel.FaultHandlersActivity faultHandlersActivity2;
        private System.Workflow.Activities.IfElseBranchActivity elseMoveOk;
        private System.Workflow.Activities.IfElseBranchActivity ifSimCompensatableError;
        private System.Workflow.ComponentModel.CompensationHandlerActivity compensationHandlerActivity2;
        private ImageDetailsActivity saveImageDetails;
        private ImageMetadataActivity saveImageMetadata;
        private System.Workflow.ComponentModel.FaultHandlersActivity faultHandlersActivity1;
        private System.Workflow.ComponentModel.CompensationHandlerActivity compensationHandlerActivity1;
        private ArchiveImageActivity archiveImage;
        private System.Workflow.Activities.IfElseActivity simulateErrorTest;
        /// <summary>
        /// Serializable isolation keeps range locks on data read by both save activities until the
        /// scope commits.
        /// </summary>
        private System.Workflow.ComponentModel.CompensatableTransactionScopeActivity compTransScope;
        /// <summary>
        /// compSeq completes before compTransScope starts, so when compensation runs in reverse
        /// order its handler runs last.
        /// </summary>
        private System.Workflow.Activities.CompensatableSequenceActivity compSeq;
        #endregion
    }
}
