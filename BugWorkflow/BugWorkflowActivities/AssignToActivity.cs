/*
 * Assigns a bug report to a role and user at workflow run time, and supplies the designer that
 * draws these bug activities on the workflow canvas. AssignToActivity writes its RoleToAssign and
 * UserToAssign values into the bound BugReport, then passes the report and instance id to the
 * IBugWorkflow service from the execution context. BugActivityDesigner sizes each activity box
 * from its text and draws a rounded box. The box has a header strip holding the image and bold
 * name, with the Description, or the Name when Description is empty, centred below.
 */
namespace BugWorkflow
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Drawing;
    using System.Workflow.Runtime;


    [Designer(typeof(BugActivityDesigner), typeof(IDesigner))]    
    public class AssignToActivity : Activity
    {
        #region Designer generated code
        [DebuggerNonUserCode()]
        private void InitializeComponent()
        {  
            this.Name = "AssignToActivity";
        }
        #endregion

        /// <summary>
        /// The report is changed in place by Execute, so it must be bound or set before the
        /// activity runs; a null value fails on the first assignment there.
        /// </summary>
        public static readonly DependencyProperty BugReportProperty = DependencyProperty.Register("BugReport", typeof(BugReport), typeof(AssignToActivity));
        public BugReport BugReport
        {
            get
            {
                return (BugReport)base.GetValue(AssignToActivity.BugReportProperty);
            }
            set
            {
                base.SetValue(AssignToActivity.BugReportProperty, value);
            }
        }

        /// <summary>
        /// Copied into the report's AssignedToUser when the activity executes.
        /// </summary>
        public static readonly DependencyProperty UserToAssignProperty = DependencyProperty.Register("UserToAssign", typeof(System.String), typeof(AssignToActivity));
        public string UserToAssign
        {
            get
            {
                return (string)base.GetValue(AssignToActivity.UserToAssignProperty);
            }
            set
            {
                base.SetValue(AssignToActivity.UserToAssignProperty, value);
            }
        }

        /// <summary>
        /// Copied into the report's AssignedToRole when the activity executes.
        /// </summary>
        public static readonly DependencyProperty RoleToAssignProperty = DependencyProperty.Register("RoleToAssign", typeof(System.String), typeof(AssignToActivity));
        public string RoleToAssign
        {
            get
            {
                return (string)base.GetValue(AssignToActivity.RoleToAssignProperty);
            }
            set
            {
                base.SetValue(AssignToActivity.RoleToAssignProperty, value);
            }
        }
      
        public AssignToActivity() : base()
           {          
               InitializeComponent();
           }

        /// <summary>
        /// Finishes in one step with no waiting: it updates the report, notifies the service and
        /// returns Closed, so the activity never stays in Executing.
        /// </summary>
        protected override ActivityExecutionStatus Execute(
            ActivityExecutionContext executionContext)
        {
            //Assign the report to the role and user.

            this.BugReport.AssignedToRole = this.RoleToAssign;
            this.BugReport.AssignedToUser = this.UserToAssign;

            // The host must supply an IBugWorkflow implementation as a runtime service, because
            // the result is used without a null check.
            IBugWorkflow bugWorkflow = executionContext.GetService<IBugWorkflow>();
           
            bugWorkflow.AssignBugReport(new BugReportEventArgs(this.BugReport, 
                this.WorkflowInstanceId));            
                      
            return ActivityExecutionStatus.Closed;
        }
        
    }

    
    /// <summary>
    /// Fills the box gold for activities derived from HandleExternalEventActivity and white for all
    /// others.
    /// </summary>
    internal class BugActivityDesigner : ActivityDesigner
    {
         private Rectangle _imageRectangle;
        private Rectangle _textRectangle;

        protected override void Initialize(Activity activity)
        {
            base.Initialize(activity);
        }

        /// <summary>
        /// Text is measured within a 200 by 200 box and the width is raised to at least 200. The 26
        /// added to the height is the header strip. Example: text measuring 150 by 40 gives a 200
        /// by 40 area and a returned size of 200 by 66.
        /// </summary>
        protected override Size OnLayoutSize(ActivityDesignerLayoutEventArgs e)
        {
            Font font = e.DesignerTheme.Font;
           
            SizeF textSize;
            using (StringFormat format = this.StringFormat)
                textSize = e.Graphics.MeasureString(Text, font, new SizeF(200.0F, 200.0F), format);
            //Make sure the rect is at least 200 wide.
            if (textSize.Width < 200.0F)
            {
                textSize.Width = 200.0F;
            }
            this.LayoutContentRects(textSize);
            Size sz = new Size((int)textSize.Width, (int)textSize.Height);
            sz.Height += 26;
            return sz;
        }

        /// <summary>
        /// Inflate(-2, -2) trims 2 pixels from each side. For a 200 by 40 text area, the text
        /// rectangle becomes 196 by 36 and the header image rectangle 196 by 22.
        /// </summary>
        private void LayoutContentRects(SizeF textAreaSize)
        {
            this.UpdateContentRectsLocation();
            this._textRectangle.Size = textAreaSize.ToSize();
            this._textRectangle.Inflate(-2, -2);
            Size imageSize = new Size((int)textAreaSize.Width, 26);
            this._imageRectangle.Size = imageSize;
            this._imageRectangle.Inflate(-2, -2);
        }


        /// <summary>
        /// The image is placed right of the left edge by half its width plus 2. The text starts 24
        /// down, just under the header strip.
        /// </summary>
        private void UpdateContentRectsLocation()
        {
            Point imageLocation = new Point(base.Location.X, base.Location.Y);
            imageLocation.Offset((this.Image.Width / 2) + 2, 2);
            this._imageRectangle.Location = imageLocation;
            Point textLocation = new Point(base.Location.X, base.Location.Y);
            textLocation.Offset(2, 24);
            this._textRectangle.Location = textLocation;
        }

        /// <summary>
        /// Each get builds a new StringFormat, so every caller owns its instance and must dispose
        /// it, as the using blocks and explicit Dispose below do.
        /// </summary>
        protected StringFormat StringFormat
        {
            get
            {
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.LineAlignment = StringAlignment.Center;
                return format;
            }
        }

        /// <summary>
        /// Text depends on Description and Name, so a change to either needs a new layout to resize
        /// the box.
        /// </summary>
        protected override void OnActivityChanged(ActivityChangedEventArgs e)
        {
            base.OnActivityChanged(e);
            if (((e.Member.Name == "Description") || (e.Member.Name == "Name")))
            {
                this.PerformLayout();
            }
        }

        protected override Rectangle ImageRectangle
        {
            get
            {
                return this._imageRectangle;
            }
        }

        public override string Text
        {
            get
            {
                if (string.IsNullOrEmpty(base.Activity.Description))
                {
                    return base.Activity.Name;
                }
                return base.Activity.Description;
            }
            protected set
            {
                base.Text = value;
            }
        }

        protected override Rectangle TextRectangle
        {
            get
            {
                return this._textRectangle;
            }
        }

        /// <summary>
        /// Locations are recomputed before drawing because the designer's Location may have moved
        /// since the last layout.
        /// </summary>
        protected override void OnPaint(ActivityDesignerPaintEventArgs e)
        {
            Rectangle bounds = this.Bounds;
            bounds.Inflate(-2, -2);
            this.UpdateContentRectsLocation();
            System.Drawing.Drawing2D.GraphicsPath roundedRectanglePath = ActivityDesignerPaint.GetRoundedRectanglePath(bounds, 4);
            if (this.Activity is HandleExternalEventActivity)
            {
                e.Graphics.FillPath(Brushes.Gold, roundedRectanglePath);
            }
            else
            {
                e.Graphics.FillPath(Brushes.White, roundedRectanglePath);
            }
            roundedRectanglePath.Dispose();
            ActivityDesignerPaint.DrawRoundedRectangle(e.Graphics, e.DesignerTheme.BorderPen, bounds, 4);
            ActivityDesignerPaint.DrawImage(e.Graphics, this.Image, this.ImageRectangle, DesignerContentAlignment.CenterLeft);
            Activity activity = this.Activity;
            if (activity != null)
            {
                string text = activity.Name;
                StringFormat stringFormat = this.StringFormat;
                stringFormat.Alignment = StringAlignment.Far;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                Rectangle imageRectangle = this.ImageRectangle;
                // Narrows the header rectangle by the image width on each side and shifts it right
                // by half the image width less 4. With a 16-pixel image, a 196-wide rectangle
                // becomes 164 wide and moves 4 right, so the right-aligned name stays clear of the
                // image.
                imageRectangle.Inflate(-this.Image.Width, -2);
                imageRectangle.Offset((this.Image.Width / 2) - 4, 0);
                e.Graphics.DrawString(text, DesignerTheme.BoldFont, Brushes.Black, imageRectangle, stringFormat);
                stringFormat.Dispose();
                using (StringFormat textFormat = this.StringFormat)
                    e.Graphics.DrawString(Text, DesignerTheme.Font, Brushes.Black, this.TextRectangle, textFormat);
            }
        }
    }   
 
}
