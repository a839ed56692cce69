using System;
using System.Workflow.ComponentModel;

namespace ImageArchival {
    
    
    public partial class ImageMetadataActivity {
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitializeComponent() {
            this.Name = "ImageMetadataActivity";
        }

        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(System.String), typeof(ImageArchival.ImageMetadataActivity));

        public static readonly DependencyProperty StoragePathProperty = DependencyProperty.Register("StoragePath", typeof(System.String), typeof(ImageArchival.ImageMetadataActivity));

        public static readonly DependencyProperty FileDateProperty = DependencyProperty.Register("FileDate", typeof(DateTime), typeof(ImageArchival.ImageMetadataActivity));

        public static readonly DependencyProperty FileSizeProperty = DependencyProperty.Register("FileSize", typeof(Int64), typeof(ImageArchival.ImageMetadataActivity));

        public static readonly DependencyProperty FileIdProperty = DependencyProperty.Register("FileId", typeof(int), typeof(ImageArchival.ImageMetadataActivity));
    }
}
