using System;
using System.Workflow.ComponentModel;

namespace ImageArchival {
    
    
    public partial class ImageDetailsActivity {
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitializeComponent() {
            this.Name = "ImageDetailsActivity";
        }

        public static readonly DependencyProperty ImageDetailsIdProperty = DependencyProperty.Register("ImageDetailsId", typeof(System.Int32), typeof(ImageArchival.ImageDetailsActivity));

        public static readonly DependencyProperty FileIdProperty = DependencyProperty.Register("FileId", typeof(System.Int32), typeof(ImageArchival.ImageDetailsActivity));

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(System.String), typeof(ImageArchival.ImageDetailsActivity));

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(System.String), typeof(ImageArchival.ImageDetailsActivity));

        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register("Username", typeof(System.String), typeof(ImageArchival.ImageDetailsActivity));

        public static readonly DependencyProperty SimulateSqlErrorProperty = DependencyProperty.Register("SimulateSqlError", typeof(System.Boolean), typeof(ImageArchival.ImageDetailsActivity));
    }
}
