/*
 * Runs an image through a three-state workflow. The initial state, archiveImageState, runs
 * archiveImage inside a compensatable sequence and then moves to storeDataState. That state saves
 * metadata and details inside a serializable compensatable transaction scope. It then throws a
 * System.Exception if the SimCompError rule holds, and otherwise moves to archivalComplete, the
 * completed state. Every child activity takes its inputs from this workflow's dependency
 * properties through ActivityBind paths, so those properties are the only state the steps share.
 * Each compensation handler pairs a step with an undo: RestoreImage with the two paths swapped,
 * and removeImage keyed by FileId.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using WorkflowSimulator;
using System.Workflow.Activities.Rules;

namespace ImageArchival
{
    /// <summary>
    /// The simulator finds the panel type through this assembly-qualified name string, so renaming
    /// the panel class or its assembly breaks the link without a build error.
    /// </summary>
    [WorkflowSimulationUI(LocalServiceType = "Default", UserInterfaceType = "ImageArchival.ImageArchivalPanel, ImageArchivalUI")]
    public sealed class ImageArchivalStateMachineWorkflow : StateMachineWorkflowActivity
    {
        private FaultHandlersActivity faultHandlersActivity3;
        private StateInitializationActivity initStoreData;
        private StateInitializationActivity initArchiveImage;
        private StateActivity storeDataState;
        /// <summary>
        /// Runs only as compensation for archiveImage, with its path bindings crossed so that it
        /// works in the opposite direction.
        /// </summary>
        private ArchiveImageActivity RestoreImage;
        private FaultHandlersActivity faultHandlersActivity1;
        private CompensationHandlerActivity compensationHandlerActivity1;
        private ArchiveImageActivity archiveImage;
        /// <summary>
        /// Holds archiveImage together with its compensation handler, so RestoreImage can act only
        /// after archiveImage has completed.
        /// </summary>
        private CompensatableSequenceActivity compSeq;
        private SetStateActivity setStateActivity1;
        private ThrowActivity throwException;
        /// <summary>
        /// Receives only FileId, so it depends on the same FileId value that saveImageMetadata and
        /// saveImageDetails were bound to.
        /// </summary>
        private RemoveImageDataActivity removeImage;
        private FaultHandlersActivity faultHandlersActivity2;
        private IfElseBranchActivity elseMoveOk;
        private IfElseBranchActivity ifSimCompensatableError;
        private CompensationHandlerActivity compensationHandlerActivity2;
        private ImageDetailsActivity saveImageDetails;
        private ImageMetadataActivity saveImageMetadata;
        /// <summary>
        /// The else branch, elseMoveOk, holds no activities, so when the condition is false the
        /// state goes straight on to setStateActivity2.
        /// </summary>
        private IfElseActivity simulateErrorTest;
        /// <summary>
        /// Serializable isolation applies to both saves together. The throw in simulateErrorTest
        /// comes after this scope has finished, which leaves work for its compensation handler,
        /// removeImage, to undo.
        /// </summary>
        private CompensatableTransactionScopeActivity compTransScope;
        private SetStateActivity setStateActivity2;
        private StateActivity archivalComplete;
        private StateActivity archiveImageState;

        public ImageArchivalStateMachineWorkflow()
        {
            // The activity tree has to be built here in the constructor, because the states, their
            // bindings and the start and end states all exist only after InitializeComponent runs.
            InitializeComponent();
        }

        #region properties

        // Workflow properties for file and image information
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(ImageArchivalStateMachineWorkflow));
        public static readonly DependencyProperty SourcePathProperty = DependencyProperty.Register("SourcePath", typeof(string), typeof(ImageArchivalStateMachineWorkflow));
        public static readonly DependencyProperty ArchivePathProperty = DependencyProperty.Register("ArchivePath", typeof(string), typeof(ImageArchivalStateMachineWorkflow));
        public static readonly DependencyProperty FileDateProperty = DependencyProperty.Register("FileDate", typeof(DateTime), typeof(ImageArchivalStateMachineWorkflow));
        public static readonly DependencyProperty FileSizeProperty = DependencyProperty.Register("FileSize", typeof(long), typeof(ImageArchivalStateMachineWorkflow));
        /// <summary>
        /// FileId is bound into saveImageMetadata, saveImageDetails and removeImage, so all three
        /// act on the same value.
        /// </summary>
        public static readonly DependencyProperty FileIdProperty = DependencyProperty.Register("FileId", typeof(int), typeof(ImageArchivalStateMachineWorkflow));
        public static readonly DependencyProperty ImageDetailsIdProperty = DependencyProperty.Register("ImageDetailsId", typeof(int), typeof(ImageArchivalStateMachineWorkflow));
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(ImageArchivalStateMachineWorkflow));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ImageArchivalStateMachineWorkflow));
        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register("Username", typeof(string), typeof(ImageArchivalStateMachineWorkflow));

        // Workflow properties to simulate errors
        public static readonly DependencyProperty SimulateSqlErrorProperty = DependencyProperty.Register("SimulateSqlError", typeof(bool), typeof(ImageArchivalStateMachineWorkflow));
        /// <summary>
        /// The SimCompError branch is selected by a rule name rather than by a direct binding to
        /// this property.
        /// </summary>
        public static readonly DependencyProperty SimulateCompensatableErrorProperty = DependencyProperty.Register("SimulateCompensatableError", typeof(bool), typeof(ImageArchivalStateMachineWorkflow));

        // Standard properties

        public string FileName
        {
            // Each accessor goes through GetValue and SetValue on the registered
            // DependencyProperty. ActivityBind paths such as "FileName" match these property names
            // as strings, so renaming one breaks its bindings only at run time.
            get { return ((string)(base.GetValue(ImageArchivalStateMachineWorkflow.FileNameProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.FileNameProperty, value); }
        }

        public string SourcePath
        {
            get { return ((string)(base.GetValue(ImageArchivalStateMachineWorkflow.SourcePathProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.SourcePathProperty, value); }
        }

        public string ArchivePath
        {
            get { return ((string)(base.GetValue(ImageArchivalStateMachineWorkflow.ArchivePathProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.ArchivePathProperty, value); }
        }

        public DateTime FileDate
        {
            get { return ((DateTime)(base.GetValue(ImageArchivalStateMachineWorkflow.FileDateProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.FileDateProperty, value); }
        }

        public long FileSize
        {
            get { return ((long)(base.GetValue(ImageArchivalStateMachineWorkflow.FileSizeProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.FileSizeProperty, value); }
        }

        public int FileId
        {
            get { return ((int)(base.GetValue(ImageArchivalStateMachineWorkflow.FileIdProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.FileIdProperty, value); }
        }

        public int ImageDetailsId
        {
            get { return ((int)(base.GetValue(ImageArchivalStateMachineWorkflow.ImageDetailsIdProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.ImageDetailsIdProperty, value); }
        }

        public string Caption
        {
            get { return ((string)(base.GetValue(ImageArchivalStateMachineWorkflow.CaptionProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.CaptionProperty, value); }
        }

        public string Description
        {
            get { return ((string)(base.GetValue(ImageArchivalStateMachineWorkflow.DescriptionProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.DescriptionProperty, value); }
        }

        public string Username
        {
            get { return ((string)(base.GetValue(ImageArchivalStateMachineWorkflow.UsernameProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.UsernameProperty, value); }
        }

        public bool SimulateSqlError
        {
            get { return ((bool)(base.GetValue(ImageArchivalStateMachineWorkflow.SimulateSqlErrorProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.SimulateSqlErrorProperty, value); }
        }

        public bool SimulateCompensatableError
        {
            get { return ((bool)(base.GetValue(ImageArchivalStateMachineWorkflow.SimulateCompensatableErrorProperty))); }
            set { base.SetValue(ImageArchivalStateMachineWorkflow.SimulateCompensatableErrorProperty, value); }
        }
        #endregion

        #region Designer generated code

        /// <summary>
        /// Builds the whole activity tree while CanModifyActivities is true, since children can
        /// only be added then, and sets it back to false at the end to lock the tree. Each
        /// ActivityBind names this workflow and a Path, so a child property reads the workflow
        /// property of that name. For example, RestoreImage's SourcePath reads ArchivePath and its
        /// ArchivePath reads SourcePath. The run order comes from InitialStateName, the SetState
        /// targets storeDataState then archivalComplete, and CompletedStateName, not from the order
        /// in which the states are added.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind removeFileIdBind = new ActivityBind();
            ActivityBind restoreArchivePathBind = new ActivityBind();
            ActivityBind restoreSourcePathBind = new ActivityBind();
            RuleConditionReference simCompErrorCondition = new RuleConditionReference();
            ActivityBind detailsCaptionBind = new ActivityBind();
            ActivityBind detailsDescriptionBind = new ActivityBind();
            ActivityBind detailsFileIdBind = new ActivityBind();
            ActivityBind detailsImageDetailsIdBind = new ActivityBind();
            ActivityBind detailsSimulateSqlErrorBind = new ActivityBind();
            ActivityBind detailsUsernameBind = new ActivityBind();
            ActivityBind metadataFileDateBind = new ActivityBind();
            ActivityBind metadataFileIdBind = new ActivityBind();
            ActivityBind metadataFileNameBind = new ActivityBind();
            ActivityBind metadataFileSizeBind = new ActivityBind();
            ActivityBind metadataStoragePathBind = new ActivityBind();
            ActivityBind archiveArchivePathBind = new ActivityBind();
            ActivityBind archiveSourcePathBind = new ActivityBind();
            this.throwException = new ThrowActivity();
            this.removeImage = new RemoveImageDataActivity();
            this.RestoreImage = new ArchiveImageActivity();
            this.faultHandlersActivity2 = new FaultHandlersActivity();
            this.elseMoveOk = new IfElseBranchActivity();
            this.ifSimCompensatableError = new IfElseBranchActivity();
            this.compensationHandlerActivity2 = new CompensationHandlerActivity();
            this.saveImageDetails = new ImageDetailsActivity();
            this.saveImageMetadata = new ImageMetadataActivity();
            this.faultHandlersActivity1 = new FaultHandlersActivity();
            this.compensationHandlerActivity1 = new CompensationHandlerActivity();
            this.archiveImage = new ArchiveImageActivity();
            this.setStateActivity2 = new SetStateActivity();
            this.simulateErrorTest = new IfElseActivity();
            this.compTransScope = new CompensatableTransactionScopeActivity();
            this.faultHandlersActivity3 = new FaultHandlersActivity();
            this.setStateActivity1 = new SetStateActivity();
            this.compSeq = new CompensatableSequenceActivity();
            this.initStoreData = new StateInitializationActivity();
            this.initArchiveImage = new StateInitializationActivity();
            this.archivalComplete = new StateActivity();
            this.storeDataState = new StateActivity();
            this.archiveImageState = new StateActivity();
            // 
            // throwException
            // 
            this.throwException.FaultType = typeof(System.Exception);
            this.throwException.Name = "throwException";
            // 
            // removeImage
            // 
            removeFileIdBind.Name = "ImageArchivalStateMachineWorkflow";
            removeFileIdBind.Path = "FileId";
            this.removeImage.Name = "removeImage";
            this.removeImage.SetBinding(RemoveImageDataActivity.FileIdProperty, removeFileIdBind);
            // 
            // RestoreImage
            // 
            restoreArchivePathBind.Name = "ImageArchivalStateMachineWorkflow";
            restoreArchivePathBind.Path = "SourcePath";
            this.RestoreImage.Name = "RestoreImage";
            restoreSourcePathBind.Name = "ImageArchivalStateMachineWorkflow";
            restoreSourcePathBind.Path = "ArchivePath";
            this.RestoreImage.SetBinding(ArchiveImageActivity.SourcePathProperty, restoreSourcePathBind);
            this.RestoreImage.SetBinding(ArchiveImageActivity.ArchivePathProperty, restoreArchivePathBind);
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
            simCompErrorCondition.ConditionName = "SimCompError";
            this.ifSimCompensatableError.Condition = simCompErrorCondition;
            this.ifSimCompensatableError.Name = "ifSimCompensatableError";
            // 
            // compensationHandlerActivity2
            // 
            this.compensationHandlerActivity2.Activities.Add(this.removeImage);
            this.compensationHandlerActivity2.Name = "compensationHandlerActivity2";
            // 
            // saveImageDetails
            // 
            detailsCaptionBind.Name = "ImageArchivalStateMachineWorkflow";
            detailsCaptionBind.Path = "Caption";
            detailsDescriptionBind.Name = "ImageArchivalStateMachineWorkflow";
            detailsDescriptionBind.Path = "Description";
            detailsFileIdBind.Name = "ImageArchivalStateMachineWorkflow";
            detailsFileIdBind.Path = "FileId";
            detailsImageDetailsIdBind.Name = "ImageArchivalStateMachineWorkflow";
            detailsImageDetailsIdBind.Path = "ImageDetailsId";
            this.saveImageDetails.Name = "saveImageDetails";
            detailsSimulateSqlErrorBind.Name = "ImageArchivalStateMachineWorkflow";
            detailsSimulateSqlErrorBind.Path = "SimulateSqlError";
            detailsUsernameBind.Name = "ImageArchivalStateMachineWorkflow";
            detailsUsernameBind.Path = "Username";
            this.saveImageDetails.SetBinding(ImageDetailsActivity.UsernameProperty, detailsUsernameBind);
            this.saveImageDetails.SetBinding(ImageDetailsActivity.SimulateSqlErrorProperty, detailsSimulateSqlErrorBind);
            this.saveImageDetails.SetBinding(ImageDetailsActivity.ImageDetailsIdProperty, detailsImageDetailsIdBind);
            this.saveImageDetails.SetBinding(ImageDetailsActivity.DescriptionProperty, detailsDescriptionBind);
            this.saveImageDetails.SetBinding(ImageDetailsActivity.FileIdProperty, detailsFileIdBind);
            this.saveImageDetails.SetBinding(ImageDetailsActivity.CaptionProperty, detailsCaptionBind);
            // 
            // saveImageMetadata
            // 
            metadataFileDateBind.Name = "ImageArchivalStateMachineWorkflow";
            metadataFileDateBind.Path = "FileDate";
            metadataFileIdBind.Name = "ImageArchivalStateMachineWorkflow";
            metadataFileIdBind.Path = "FileId";
            metadataFileNameBind.Name = "ImageArchivalStateMachineWorkflow";
            metadataFileNameBind.Path = "FileName";
            metadataFileSizeBind.Name = "ImageArchivalStateMachineWorkflow";
            metadataFileSizeBind.Path = "FileSize";
            this.saveImageMetadata.Name = "saveImageMetadata";
            metadataStoragePathBind.Name = "ImageArchivalStateMachineWorkflow";
            metadataStoragePathBind.Path = "ArchivePath";
            this.saveImageMetadata.SetBinding(ImageMetadataActivity.FileSizeProperty, metadataFileSizeBind);
            this.saveImageMetadata.SetBinding(ImageMetadataActivity.StoragePathProperty, metadataStoragePathBind);
            this.saveImageMetadata.SetBinding(ImageMetadataActivity.FileDateProperty, metadataFileDateBind);
            this.saveImageMetadata.SetBinding(ImageMetadataActivity.FileNameProperty, metadataFileNameBind);
            this.saveImageMetadata.SetBinding(ImageMetadataActivity.FileIdProperty, metadataFileIdBind);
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
            archiveArchivePathBind.Name = "ImageArchivalStateMachineWorkflow";
            archiveArchivePathBind.Path = "ArchivePath";
            this.archiveImage.Name = "archiveImage";
            archiveSourcePathBind.Name = "ImageArchivalStateMachineWorkflow";
            archiveSourcePathBind.Path = "SourcePath";
            this.archiveImage.SetBinding(ArchiveImageActivity.SourcePathProperty, archiveSourcePathBind);
            this.archiveImage.SetBinding(ArchiveImageActivity.ArchivePathProperty, archiveArchivePathBind);
            // 
            // setStateActivity2
            // 
            this.setStateActivity2.Name = "setStateActivity2";
            this.setStateActivity2.TargetStateName = "archivalComplete";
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
            // faultHandlersActivity3
            // 
            this.faultHandlersActivity3.Name = "faultHandlersActivity3";
            // 
            // setStateActivity1
            // 
            this.setStateActivity1.Name = "setStateActivity1";
            this.setStateActivity1.TargetStateName = "storeDataState";
            // 
            // compSeq
            // 
            this.compSeq.Activities.Add(this.archiveImage);
            this.compSeq.Activities.Add(this.compensationHandlerActivity1);
            this.compSeq.Activities.Add(this.faultHandlersActivity1);
            this.compSeq.Name = "compSeq";
            // 
            // initStoreData
            // 
            this.initStoreData.Activities.Add(this.compTransScope);
            this.initStoreData.Activities.Add(this.simulateErrorTest);
            this.initStoreData.Activities.Add(this.setStateActivity2);
            this.initStoreData.Name = "initStoreData";
            // 
            // initArchiveImage
            // 
            this.initArchiveImage.Activities.Add(this.compSeq);
            this.initArchiveImage.Activities.Add(this.setStateActivity1);
            this.initArchiveImage.Activities.Add(this.faultHandlersActivity3);
            this.initArchiveImage.Name = "initArchiveImage";
            // 
            // archivalComplete
            // 
            this.archivalComplete.Name = "archivalComplete";
            // 
            // storeDataState
            // 
            this.storeDataState.Activities.Add(this.initStoreData);
            this.storeDataState.Name = "storeDataState";
            // 
            // archiveImageState
            // 
            this.archiveImageState.Activities.Add(this.initArchiveImage);
            this.archiveImageState.Name = "archiveImageState";
            // 
            // ImageArchivalStateMachineWorkflow
            // 
            this.Activities.Add(this.archiveImageState);
            this.Activities.Add(this.storeDataState);
            this.Activities.Add(this.archivalComplete);
            this.CompletedStateName = "archivalComplete";
            this.DynamicUpdateCondition = null;
            this.InitialStateName = "archiveImageState";
            this.Name = "ImageArchivalStateMachineWorkflow";
            this.CanModifyActivities = false;
        }

        #endregion
    }
}
