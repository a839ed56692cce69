// Part of the WF3 stand-in (stubs/): the workflow view (a Windows Forms control) and the root designer that owns it.
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace System.Workflow.ComponentModel.Design
{
    /// <summary>
    /// Shows the workflow: each activity a box sized by its designer's OnLayoutSize, a composite's
    /// children inside its box (side by side when all of two or more children are composites, as
    /// branches are; otherwise one under the other, joined by arrows). Painting: every box through
    /// its designer's OnPaint, frames around the selection, then the glyphs of every provider in
    /// IDesignerGlyphProviderService. A click selects the activity under the mouse.
    /// </summary>
    public class WorkflowView : UserControl, IServiceProvider
    {
        private const int Edge = 20, Inset = 12, Gap = 20;

        private IServiceProvider serviceProvider;
        private ISelectionService selectionService;
        private DesignerGlyphProviderService glyphService;
        private IComponentChangeService changeService;
        private bool layoutNeeded = true;
        private Size workflowSize;
        private int zoom = 100;

        /// <summary>
        /// The constructor is internal here, so only the root designer creates views, whereas WF3's
        /// WorkflowView has a public constructor that takes the service provider.
        /// </summary>
        internal WorkflowView(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = Color.WhiteSmoke;

            selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
            if (selectionService != null) selectionService.SelectionChanged += OnSelectionChanged;
            glyphService = GetService(typeof(IDesignerGlyphProviderService)) as DesignerGlyphProviderService;
            if (glyphService != null) glyphService.Changed += OnSelectionChanged;
            changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
            {
                changeService.ComponentAdded += OnComponentAddedOrRemoved;
                changeService.ComponentRemoved += OnComponentAddedOrRemoved;
            }

            var menuService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            if (menuService != null)
            {
                menuService.AddCommand(new MenuCommand(delegate { Zoom = 100; }, WorkflowMenuCommands.Zoom100Mode));
                menuService.AddCommand(new MenuCommand(delegate { Zoom = 50; }, WorkflowMenuCommands.Zoom50Mode));
                menuService.AddCommand(new MenuCommand(delegate { Zoom = zoom + 25; }, WorkflowMenuCommands.ZoomIn));
                menuService.AddCommand(new MenuCommand(delegate { Zoom = zoom - 25; }, WorkflowMenuCommands.ZoomOut));
                // The view scrolls by itself, so panning needs no mode of its own.
                menuService.AddCommand(new MenuCommand(delegate { }, WorkflowMenuCommands.Pan));
            }
        }

        /// <summary>Zoom in percent, 10 to 400.</summary>
        public int Zoom
        {
            get { return zoom; }
            // This stub clamps a value outside 10 to 400 into that range, whereas WF3's
            // WorkflowView throws NotSupportedException for it.
            set
            {
                zoom = Math.Max(10, Math.Min(400, value));
                UpdateScrollSize();
                Invalidate();
            }
        }

        /// <summary>Zooms so that the whole workflow fits the visible area.</summary>
        public void FitToScreenSize()
        {
            EnsureLayout();
            if (workflowSize.Width <= 0 || workflowSize.Height <= 0) return;
            Size client = ClientSize;
            Zoom = (int)Math.Min(100.0 * client.Width / workflowSize.Width, 100.0 * client.Height / workflowSize.Height);
            AutoScrollPosition = Point.Empty;
        }

        /// <summary>Shows the workflow at its own size (100%) from its top-left corner.</summary>
        public void FitToWorkflowSize()
        {
            Zoom = 100;
            AutoScrollPosition = Point.Empty;
        }

        /// <summary>Scrolls so that the activity's box is in view.</summary>
        public void EnsureVisible(object selectableObject)
        {
            ActivityDesigner designer = DesignerOf(selectableObject as Activity);
            if (designer == null) return;
            EnsureLayout();
            Rectangle box = ToClient(designer.Bounds);
            Rectangle client = ClientRectangle;
            if (client.Contains(box)) return;
            Point scroll = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y);
            AutoScrollPosition = new Point(Math.Max(0, scroll.X + box.X - Edge), Math.Max(0, scroll.Y + box.Y - Edge));
            Invalidate();
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(WorkflowView)) return this;
            return serviceProvider != null ? serviceProvider.GetService(serviceType) : null;
        }

        /// <summary>
        /// Callable from any thread (the simulator's tracking callback calls it on the workflow's
        /// thread): Mono's invalid-area bookkeeping is not thread-safe, so the request is posted to the UI thread.
        /// </summary>
        public new void Invalidate()
        {
            if (IsHandleCreated && InvokeRequired) BeginInvoke(new MethodInvoker(base.Invalidate));
            else base.Invalidate();
        }

        /// <summary>Lays every designer out again before the next paint.</summary>
        internal void InvalidateLayout()
        {
            layoutNeeded = true;
            Invalidate();
        }

        /// <summary>Drops the services when the root designer goes away.</summary>
        internal void Detach()
        {
            if (selectionService != null) selectionService.SelectionChanged -= OnSelectionChanged;
            if (glyphService != null) glyphService.Changed -= OnSelectionChanged;
            if (changeService != null)
            {
                changeService.ComponentAdded -= OnComponentAddedOrRemoved;
                changeService.ComponentRemoved -= OnComponentAddedOrRemoved;
            }
            selectionService = null;
            glyphService = null;
            changeService = null;
            serviceProvider = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Detach();
            base.Dispose(disposing);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void OnComponentAddedOrRemoved(object sender, ComponentEventArgs e)
        {
            InvalidateLayout();
        }

        #region Layout

        private ActivityDesigner RootDesigner
        {
            get
            {
                var host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                return host != null && host.RootComponent != null ? host.GetDesigner(host.RootComponent) as ActivityDesigner : null;
            }
        }

        private ActivityDesigner DesignerOf(Activity activity)
        {
            var host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            return host != null && activity != null ? host.GetDesigner(activity) as ActivityDesigner : null;
        }

        private List<ActivityDesigner> ChildDesigners(ActivityDesigner designer)
        {
            var children = new List<ActivityDesigner>();
            var composite = designer.Activity as CompositeActivity;
            if (composite != null)
            {
                foreach (Activity child in composite.Activities)
                {
                    ActivityDesigner childDesigner = DesignerOf(child);
                    if (childDesigner != null) children.Add(childDesigner);
                }
            }
            return children;
        }

        private static bool SideBySide(List<ActivityDesigner> children)
        {
            if (children.Count < 2) return false;
            foreach (ActivityDesigner child in children)
                if (!(child.Activity is CompositeActivity)) return false;
            return true;
        }

        private void EnsureLayout()
        {
            if (!layoutNeeded) return;
            layoutNeeded = false;
            ActivityDesigner root = RootDesigner;
            workflowSize = Size.Empty;
            if (root != null)
            {
                using (var bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    Measure(root, graphics);
                Place(root, new Point(Edge, Edge));
                workflowSize = new Size(root.Size.Width + 2 * Edge, root.Size.Height + 2 * Edge);
            }
            UpdateScrollSize();
        }

        private void Measure(ActivityDesigner designer, Graphics graphics)
        {
            Size header = designer.CallLayoutSize(new ActivityDesignerLayoutEventArgs(graphics, designer.DesignerTheme));
            designer.HeaderSize = header;
            List<ActivityDesigner> children = ChildDesigners(designer);
            if (children.Count == 0)
            {
                designer.Size = header;
                return;
            }
            Size content = ContentSize(children, graphics);
            designer.Size = new Size(Math.Max(header.Width, content.Width + 2 * Inset), header.Height + content.Height + 2 * Inset);
        }

        private Size ContentSize(List<ActivityDesigner> children, Graphics graphics)
        {
            bool across = SideBySide(children);
            int width = 0, height = 0;
            foreach (ActivityDesigner child in children)
            {
                if (graphics != null) Measure(child, graphics);
                width = across ? width + child.Size.Width : Math.Max(width, child.Size.Width);
                height = across ? Math.Max(height, child.Size.Height) : height + child.Size.Height;
            }
            if (across) width += (children.Count - 1) * Gap;
            else height += (children.Count - 1) * Gap;
            return new Size(width, height);
        }

        private void Place(ActivityDesigner designer, Point location)
        {
            designer.Location = location;
            List<ActivityDesigner> children = ChildDesigners(designer);
            if (children.Count == 0) return;
            Size content = ContentSize(children, null);
            bool across = SideBySide(children);
            int x = location.X + (designer.Size.Width - content.Width) / 2;
            int y = location.Y + designer.HeaderSize.Height + Inset;
            foreach (ActivityDesigner child in children)
            {
                if (across)
                {
                    Place(child, new Point(x, y));
                    x += child.Size.Width + Gap;
                }
                else
                {
                    Place(child, new Point(location.X + (designer.Size.Width - child.Size.Width) / 2, y));
                    y += child.Size.Height + Gap;
                }
            }
        }

        private void UpdateScrollSize()
        {
            Size size = new Size(workflowSize.Width * zoom / 100, workflowSize.Height * zoom / 100);
            if (AutoScrollMinSize != size) AutoScrollMinSize = size;
        }

        private Rectangle ToClient(Rectangle box)
        {
            return new Rectangle(box.X * zoom / 100 + AutoScrollPosition.X, box.Y * zoom / 100 + AutoScrollPosition.Y,
                box.Width * zoom / 100, box.Height * zoom / 100);
        }

        #endregion

        #region Painting and mouse

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            EnsureLayout();
            ActivityDesigner root = RootDesigner;
            if (root == null) return;

            Graphics graphics = e.Graphics;
            GraphicsState state = graphics.Save();
            graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            graphics.ScaleTransform(zoom / 100f, zoom / 100f);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            var designers = new List<ActivityDesigner>();
            PaintDesigner(root, graphics, designers);

            AmbientTheme ambient = WorkflowTheme.CurrentTheme.AmbientTheme;
            if (selectionService != null)
            {
                foreach (object selected in selectionService.GetSelectedComponents())
                {
                    ActivityDesigner designer = DesignerOf(selected as Activity);
                    if (designer == null) continue;
                    Rectangle frame = designer.Bounds;
                    frame.Inflate(3, 3);
                    graphics.DrawRectangle(ambient.SelectionPen, frame);
                }
            }

            var providerService = GetService(typeof(IDesignerGlyphProviderService)) as IDesignerGlyphProviderService;
            if (providerService != null)
            {
                foreach (IDesignerGlyphProvider provider in providerService.GlyphProviders)
                {
                    foreach (ActivityDesigner designer in designers)
                    {
                        ActivityDesignerGlyphCollection glyphs = provider.GetGlyphs(designer);
                        if (glyphs == null) continue;
                        foreach (DesignerGlyph glyph in glyphs)
                        {
                            if (!glyph.GetBounds(designer, false).IsEmpty)
                                glyph.Draw(graphics, designer);
                        }
                    }
                }
            }
            graphics.Restore(state);
        }

        private void PaintDesigner(ActivityDesigner designer, Graphics graphics, List<ActivityDesigner> designers)
        {
            designers.Add(designer);
            designer.CallPaint(new ActivityDesignerPaintEventArgs(graphics, designer.DesignerTheme));
            List<ActivityDesigner> children = ChildDesigners(designer);
            bool across = SideBySide(children);
            Pen connector = WorkflowTheme.CurrentTheme.AmbientTheme.ConnectorPen;
            for (int i = 0; i < children.Count; i++)
            {
                PaintDesigner(children[i], graphics, designers);
                if (!across && i + 1 < children.Count)
                {
                    Rectangle from = children[i].Bounds, to = children[i + 1].Bounds;
                    int x = from.X + from.Width / 2;
                    graphics.DrawLine(connector, x, from.Bottom, x, to.Top);
                    graphics.FillPolygon(Brushes.DimGray, new[] { new Point(x - 4, to.Top - 6), new Point(x + 4, to.Top - 6), new Point(x, to.Top) });
                }
            }
        }

        /// <summary>The innermost designer whose box holds the point (in workflow coordinates).</summary>
        private ActivityDesigner HitTest(ActivityDesigner designer, Point point)
        {
            if (designer == null || !designer.Bounds.Contains(point)) return null;
            foreach (ActivityDesigner child in ChildDesigners(designer))
            {
                ActivityDesigner hit = HitTest(child, point);
                if (hit != null) return hit;
            }
            return designer;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            EnsureLayout();
            Point point = new Point((e.X - AutoScrollPosition.X) * 100 / zoom, (e.Y - AutoScrollPosition.Y) * 100 / zoom);
            ActivityDesigner hit = HitTest(RootDesigner, point);
            if (selectionService != null)
                selectionService.SetSelectedComponents(hit != null ? new object[] { hit.Activity } : new object[0], SelectionTypes.Primary);
            if (e.Button == MouseButtons.Right)
            {
                var menuService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
                Point screen = PointToScreen(e.Location);
                if (menuService != null)
                    menuService.ShowContextMenu(hit != null ? WorkflowMenuCommands.SelectionMenu : WorkflowMenuCommands.ZoomMenu, screen.X, screen.Y);
            }
        }

        #endregion
    }

    /// <summary>
    /// The designer of the root activity: its box, plus the workflow view the design surface shows.
    /// The view is registered as the service WorkflowView.
    /// </summary>
    internal sealed class WorkflowRootDesigner : ActivityDesigner, IRootDesigner
    {
        private WorkflowView view;

        protected override void Initialize(Activity activity)
        {
            base.Initialize(activity);
            view = new WorkflowView(GetService(typeof(IDesignerHost)) as IServiceProvider);
            var container = GetService(typeof(IDesignerHost)) as IServiceContainer;
            if (container != null)
            {
                container.RemoveService(typeof(WorkflowView));
                container.AddService(typeof(WorkflowView), view);
            }
        }

        ViewTechnology[] IRootDesigner.SupportedTechnologies
        {
            get { return new[] { ViewTechnology.Default }; }
        }

        object IRootDesigner.GetView(ViewTechnology technology)
        {
            if (technology != ViewTechnology.Default)
                throw new ArgumentException("The workflow view supports ViewTechnology.Default only.");
            return view;
        }

        internal override void Detach()
        {
            if (view != null)
            {
                var container = GetService(typeof(IDesignerHost)) as IServiceContainer;
                if (container != null && container.GetService(typeof(WorkflowView)) == view)
                    container.RemoveService(typeof(WorkflowView));
                view.Dispose();
                view = null;
            }
            base.Detach();
        }
    }
}
