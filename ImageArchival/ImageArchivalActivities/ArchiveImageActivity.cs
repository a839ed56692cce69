/*
 * Moves one image file from SourcePath to ArchivePath as a single workflow step. Both paths are
 * workflow dependency properties, so they can be bound or set before the activity runs.
 */
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace ImageArchival {
    public partial class ArchiveImageActivity : Activity {
        

        public string SourcePath {
            get {
                return (string)base.GetValue(SourcePathProperty);
            }
            set {
                base.SetValue(SourcePathProperty, value);
            }
        }

        public string ArchivePath {
            get {
                return (string)base.GetValue(ArchivePathProperty);
            }
            set {
                base.SetValue(ArchivePathProperty, value);
            }
        }

        public ArchiveImageActivity() {
            this.InitializeComponent();
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) {
            // File.Move throws if the source file is missing or a file already exists at
            // ArchivePath, so in those cases the activity faults instead of overwriting anything.
            File.Move(SourcePath, ArchivePath);
            return ActivityExecutionStatus.Closed;
        }
    }
}
