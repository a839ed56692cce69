using System;
using System.Workflow.ComponentModel;

namespace ImageArchival {
    
    
    public partial class RemoveImageDataActivity {
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitializeComponent() {
            this.Name = "RemoveImageDataActivity";
        }

        public static readonly DependencyProperty FileIdProperty = DependencyProperty.Register("FileId", typeof(System.Int32), typeof(ImageArchival.RemoveImageDataActivity));
    }
}
