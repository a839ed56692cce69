using System;
using System.Workflow.ComponentModel;

namespace ImageArchival {
    
    
    public partial class ArchiveImageActivity {
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitializeComponent() {
            this.Name = "ArchiveImageActivity";
        }

        public static readonly DependencyProperty SourcePathProperty = DependencyProperty.Register("SourcePath", typeof(System.String), typeof(ImageArchival.ArchiveImageActivity));

        public static readonly DependencyProperty ArchivePathProperty = DependencyProperty.Register("ArchivePath", typeof(System.String), typeof(ImageArchival.ArchiveImageActivity));
    }
}
