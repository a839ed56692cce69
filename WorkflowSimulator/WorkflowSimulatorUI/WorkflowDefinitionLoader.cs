/*
 * Designer loader that shows an in-memory workflow activity tree on a workflow design surface
 * instead of reading a file. WorkflowDefinition and TypeProvider must be set before loading.
 * Initialize registers the type provider and a WorkflowMenuService with the loader host, and
 * PerformLoad then adds the root activity and every descendant to the designer container. When
 * loading ends, a layout resource named after the workflow's type is applied, or the collected
 * errors are raised as one exception. RemoveFromDesigner removes the components added for a given
 * tree.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Text;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Design;
using System.Diagnostics;

#endregion

namespace WorkflowSimulator
{
    public class WorkflowDefinitionLoader : System.Workflow.ComponentModel.Design.WorkflowDesignerLoader
    {
        Activity _workflowDefinition;
        public Activity WorkflowDefinition
        {
            get { return _workflowDefinition; }
            set { this._workflowDefinition = value; }
        }

        ITypeProvider _typeProvider;
        public ITypeProvider TypeProvider
        {
            get { return _typeProvider; }
            set { this._typeProvider = value; }
        }

        /// <summary>
        /// No file backs the designer, so the file name, the reader and the writer below are all
        /// null.
        /// </summary>
        public override string FileName
        {
            get
            {
                return null;
            }
        }

        public override TextReader GetFileReader(string filePath)
        {
            return null;
        }

        public override TextWriter GetFileWriter(string filePath)
        {
            return null;
        }
        protected override void Initialize()
        {
            base.Initialize();
            // Setup our container and needed services
            IDesignerLoaderHost host = this.LoaderHost;
            if (host != null)
            {
                //Custom menu service
                host.AddService(typeof(IMenuCommandService), new WorkflowMenuService(host));
                //Custom Type Provider
                host.AddService(typeof(ITypeProvider), _typeProvider, true);
            }
        }

        protected override void PerformLoad(IDesignerSerializationManager serializationManager)
        {
            base.PerformLoad(serializationManager);
            
            var host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

            AddWorkflowToDesigner(host, this._workflowDefinition);

            host.Activate();
        }

        static void AddWorkflowToDesigner(IDesignerHost designer, Activity workflow)
        {
            // The container names each component by its QualifiedName, so qualified names must be
            // unique within the tree.
            designer.Container.Add(workflow, workflow.QualifiedName);

            //If Activity is composite add the children
            if (workflow is CompositeActivity)
            {
                var children = new List<Activity>();
                GetChildActivities(workflow as CompositeActivity, children);
                foreach (var child in children)
                {
                    designer.Container.Add(child, child.QualifiedName);
                }
            }
        }

        /// <summary>
        /// Appends descendants depth-first in pre-order: a Sequence holding A and Parallel(B, C)
        /// yields A, Parallel, B, C.
        /// </summary>
        static void GetChildActivities(CompositeActivity composite, List<Activity> children)
        {
            foreach (Activity child in composite.Activities)
            {
                children.Add(child);

                if (child is CompositeActivity)
                {
                    GetChildActivities(child as CompositeActivity, children);
                }
            }
        }

        public void RemoveFromDesigner(IDesignerHost designer, Activity workflow)
        {
            if (workflow != null)
            {
                // The root is destroyed before its descendants; a null workflow is ignored.
                designer.DestroyComponent(workflow);

                //If Activity is composite remove the children
                if (workflow is CompositeActivity)
                {
                    var children = new List<Activity>();
                    GetChildActivities(workflow as CompositeActivity, children);
                    foreach (var child in children)
                    {
                        designer.DestroyComponent(child);
                    }
                }
            }
        }

        protected override void OnEndLoad(bool successful, ICollection errors)
        {
            base.OnEndLoad(successful, errors);
            if (successful)
            {
                IList layoutErrors;
                Type modelType = WorkflowDefinition.GetType();
                // A workflow of type OrderFlow looks for a layout resource named
                // "OrderFlow.layout", resolved against that type.
                string resourceName = string.Format("{0}.layout", modelType.Name);
                LoadDesignerLayoutFromResource(modelType, resourceName, out layoutErrors);
            }
            else
            {
                // If the load failed and no error collection was supplied, nothing is thrown.
                if (errors != null)
                {
                    var strBuilder = new StringBuilder();
                    foreach (object error in errors)
                    {
                        var exception = error as Exception;
                        // Errors that are not exceptions fall back to their string form, so every
                        // error adds one line to the message.
                        strBuilder.AppendLine(exception != null ? exception.Message : Convert.ToString(error));
                    }
                    throw new ApplicationException(string.Format("Unable to load workflow, the following error(s) occured:\n{0}", strBuilder.ToString()));
                }
            }
        }
    }
}
