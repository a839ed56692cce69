// Part of the WF3 stand-in (stubs/): the designer of one activity (its box in the workflow view) and its paint helpers.
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Workflow.ComponentModel.Design
{
    /// <summary>
    /// The box of one activity. The workflow view asks OnLayoutSize for its size, places it
    /// (Location), then calls OnPaint. A composite's box also holds its children's boxes; its own
    /// OnLayoutSize gives the header strip at the top.
    /// </summary>
    public class ActivityDesigner : IDesigner
    {
        private static Image defaultImage;
        private IServiceProvider serviceProvider;
        private IComponentChangeService changeService;
        private string text;

        public Activity Activity { get; private set; }
        public Point Location { get; internal set; }
        public Size Size { get; internal set; }
        public Rectangle Bounds { get { return new Rectangle(Location, Size); } }

        /// <summary>The size OnLayoutSize returned: the whole box of a leaf, the header of a composite.</summary>
        internal Size HeaderSize { get; set; }

        public virtual string Text
        {
            get { return text ?? (Activity != null ? Activity.Name : null) ?? string.Empty; }
            protected set { text = value; }
        }

        /// <summary>A 16 by 16 picture drawn at the left of the header.</summary>
        public Image Image
        {
            get
            {
                if (defaultImage == null)
                {
                    var bitmap = new Bitmap(16, 16);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.FillEllipse(Brushes.SteelBlue, 1, 1, 14, 14);
                        g.FillRectangle(Brushes.White, 5, 7, 6, 2);
                    }
                    defaultImage = bitmap;
                }
                return defaultImage;
            }
        }

        /// <summary>
        /// Every designer gets the one shared theme in this stub, whereas WF3 looks up a theme for
        /// each designer type through WorkflowTheme.GetDesignerTheme.
        /// </summary>
        public ActivityDesignerTheme DesignerTheme
        {
            get { return WorkflowTheme.CurrentTheme.DesignerTheme; }
        }

        private Rectangle HeaderRectangle
        {
            get { return new Rectangle(Location, new Size(Size.Width, HeaderSize.Height)); }
        }

        protected virtual Rectangle ImageRectangle
        {
            get
            {
                Rectangle header = HeaderRectangle;
                return new Rectangle(header.X + 8, header.Y + (header.Height - Image.Height) / 2, Image.Width, Image.Height);
            }
        }

        protected virtual Rectangle TextRectangle
        {
            get
            {
                Rectangle header = HeaderRectangle;
                int left = ImageRectangle.Right + 4;
                return new Rectangle(left, header.Y, Math.Max(0, header.Right - 8 - left), header.Height);
            }
        }

        protected virtual void Initialize(Activity activity)
        {
        }

        /// <summary>By default the text beside the image, at least 110 by 36.</summary>
        protected virtual Size OnLayoutSize(ActivityDesignerLayoutEventArgs e)
        {
            SizeF textSize = e.Graphics.MeasureString(Text, Activity is CompositeActivity ? e.DesignerTheme.BoldFont : e.DesignerTheme.Font);
            int width = 8 + Image.Width + 4 + (int)Math.Ceiling(textSize.Width) + 8;
            int height = (int)Math.Ceiling(textSize.Height) + 16;
            return new Size(Math.Max(110, width), Math.Max(36, height));
        }

        /// <summary>By default a rounded box with the image and the text in its header.</summary>
        protected virtual void OnPaint(ActivityDesignerPaintEventArgs e)
        {
            bool composite = Activity is CompositeActivity;
            Rectangle bounds = Bounds;
            using (GraphicsPath path = ActivityDesignerPaint.GetRoundedRectanglePath(bounds, 4))
                e.Graphics.FillPath(composite ? e.DesignerTheme.CompositeBackgroundBrush : e.DesignerTheme.BackgroundBrush, path);
            ActivityDesignerPaint.DrawRoundedRectangle(e.Graphics, e.DesignerTheme.BorderPen, bounds, 4);
            ActivityDesignerPaint.DrawImage(e.Graphics, Image, ImageRectangle, DesignerContentAlignment.CenterLeft);
            using (var format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                e.Graphics.DrawString(Text, composite ? e.DesignerTheme.BoldFont : e.DesignerTheme.Font,
                    e.DesignerTheme.ForegroundBrush, TextRectangle, format);
            }
        }

        /// <summary>Raised when the component change service reports a member of the activity changed.</summary>
        protected virtual void OnActivityChanged(ActivityChangedEventArgs e)
        {
            WorkflowView view = GetService(typeof(WorkflowView)) as WorkflowView;
            if (view != null) view.Invalidate();
        }

        /// <summary>Has the view lay every designer out again before it next paints.</summary>
        public void PerformLayout()
        {
            WorkflowView view = GetService(typeof(WorkflowView)) as WorkflowView;
            if (view != null) view.InvalidateLayout();
        }

        internal object GetService(Type serviceType)
        {
            return serviceProvider != null ? serviceProvider.GetService(serviceType) : null;
        }

        internal Size CallLayoutSize(ActivityDesignerLayoutEventArgs e) { return OnLayoutSize(e); }

        internal void CallPaint(ActivityDesignerPaintEventArgs e) { OnPaint(e); }

        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Component == Activity && e.Member != null)
                OnActivityChanged(new ActivityChangedEventArgs(e.Member));
        }

        /// <summary>Called when the host removes the activity (and its designer).</summary>
        internal virtual void Detach()
        {
            if (changeService != null)
                changeService.ComponentChanged -= OnComponentChanged;
            changeService = null;
        }

        #region IDesigner

        IComponent IDesigner.Component { get { return Activity; } }

        DesignerVerbCollection IDesigner.Verbs { get { return new DesignerVerbCollection(); } }

        void IDesigner.DoDefaultAction() { }

        void IDesigner.Initialize(IComponent component)
        {
            Activity = (Activity)component;
            serviceProvider = component.Site;
            changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
                changeService.ComponentChanged += OnComponentChanged;
            Initialize(Activity);
        }

        void IDisposable.Dispose()
        {
            Detach();
        }

        #endregion
    }

    public class ActivityDesignerLayoutEventArgs : EventArgs
    {
        internal ActivityDesignerLayoutEventArgs(Graphics graphics, ActivityDesignerTheme designerTheme)
        {
            Graphics = graphics;
            DesignerTheme = designerTheme;
        }

        public Graphics Graphics { get; private set; }
        public ActivityDesignerTheme DesignerTheme { get; private set; }
    }

    /// <summary>
    /// This stub's paint arguments carry only the graphics and the designer theme and have an
    /// internal constructor, whereas WF3's also give the clip rectangle and the ambient theme.
    /// </summary>
    public class ActivityDesignerPaintEventArgs : EventArgs
    {
        internal ActivityDesignerPaintEventArgs(Graphics graphics, ActivityDesignerTheme designerTheme)
        {
            Graphics = graphics;
            DesignerTheme = designerTheme;
        }

        public Graphics Graphics { get; private set; }
        public ActivityDesignerTheme DesignerTheme { get; private set; }
    }

    /// <summary>
    /// Only the changed member is kept in this stub, whereas WF3's ActivityChangedEventArgs also
    /// gives the activity and the old and new values.
    /// </summary>
    public class ActivityChangedEventArgs : EventArgs
    {
        internal ActivityChangedEventArgs(MemberDescriptor member)
        {
            Member = member;
        }

        /// <summary>The property or event of the activity that changed.</summary>
        public MemberDescriptor Member { get; private set; }
    }

    /// <summary>
    /// This stub defines only CenterLeft among the combined values, whereas WF3's enum also names
    /// the other corner and edge combinations, such as TopLeft and BottomRight.
    /// </summary>
    [Flags]
    public enum DesignerContentAlignment
    {
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        Center = 16,
        CenterLeft = Center | Left
    }

    public static class ActivityDesignerPaint
    {
        public static GraphicsPath GetRoundedRectanglePath(Rectangle rectangle, int radius)
        {
            var path = new GraphicsPath();
            int diameter = Math.Min(2 * radius, Math.Min(rectangle.Width, rectangle.Height));
            if (diameter <= 0)
            {
                path.AddRectangle(rectangle);
                return path;
            }
            path.AddArc(rectangle.Left, rectangle.Top, diameter, diameter, 180, 90);
            path.AddArc(rectangle.Right - diameter, rectangle.Top, diameter, diameter, 270, 90);
            path.AddArc(rectangle.Right - diameter, rectangle.Bottom - diameter, diameter, diameter, 0, 90);
            path.AddArc(rectangle.Left, rectangle.Bottom - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }

        public static void DrawRoundedRectangle(Graphics graphics, Pen drawingPen, Rectangle rectangle, int radius)
        {
            using (GraphicsPath path = GetRoundedRectanglePath(rectangle, radius))
                graphics.DrawPath(drawingPen, path);
        }

        /// <summary>Draws the image at its own size (smaller if it does not fit), placed in the rectangle as aligned.</summary>
        public static void DrawImage(Graphics graphics, Image image, Rectangle destination, DesignerContentAlignment alignment)
        {
            if (image == null || destination.Width <= 0 || destination.Height <= 0) return;
            float scale = Math.Min(1f, Math.Min((float)destination.Width / image.Width, (float)destination.Height / image.Height));
            int width = (int)(image.Width * scale), height = (int)(image.Height * scale);

            int x = destination.X + (destination.Width - width) / 2;
            if ((alignment & DesignerContentAlignment.Left) != 0) x = destination.X;
            else if ((alignment & DesignerContentAlignment.Right) != 0) x = destination.Right - width;

            int y = destination.Y + (destination.Height - height) / 2;
            if ((alignment & DesignerContentAlignment.Top) != 0) y = destination.Y;
            else if ((alignment & DesignerContentAlignment.Bottom) != 0) y = destination.Bottom - height;

            graphics.DrawImage(image, new Rectangle(x, y, width, height));
        }
    }
}
