// Part of the WF3 stand-in (stubs/): the fonts, pens and brushes the workflow view draws with.
using System.Drawing;

namespace System.Workflow.ComponentModel.Design
{
    /// <summary>One fixed theme shared by every view.</summary>
    public sealed class WorkflowTheme
    {
        private static readonly WorkflowTheme current = new WorkflowTheme();

        private WorkflowTheme()
        {
            AmbientTheme = new AmbientTheme();
            DesignerTheme = new ActivityDesignerTheme();
        }

        public static WorkflowTheme CurrentTheme { get { return current; } }

        public AmbientTheme AmbientTheme { get; private set; }

        /// <summary>The theme every activity designer paints with.</summary>
        internal ActivityDesignerTheme DesignerTheme { get; private set; }
    }

    /// <summary>Settings of the whole view: glyph size, text and selection colours.</summary>
    public sealed class AmbientTheme
    {
        internal AmbientTheme()
        {
            GlyphSize = new Size(16, 16);
            Font = new Font(FontFamily.GenericSansSerif, 8.25f);
            ForegroundBrush = new SolidBrush(Color.Black);
            BackgroundBrush = new SolidBrush(Color.WhiteSmoke);
            ConnectorPen = new Pen(Color.DimGray, 1f);
            SelectionPen = new Pen(Color.RoyalBlue, 2f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
        }

        public Size GlyphSize { get; private set; }
        public Font Font { get; private set; }
        public Brush ForegroundBrush { get; private set; }

        internal Brush BackgroundBrush { get; private set; }
        internal Pen ConnectorPen { get; private set; }
        internal Pen SelectionPen { get; private set; }
    }

    /// <summary>Fonts, pen and brushes of an activity's box.</summary>
    public sealed class ActivityDesignerTheme
    {
        internal ActivityDesignerTheme()
        {
            Font = new Font(FontFamily.GenericSansSerif, 8.25f);
            BoldFont = new Font(Font, FontStyle.Bold);
            BorderPen = new Pen(Color.SlateGray, 1f);
            ForegroundBrush = new SolidBrush(Color.Black);
            BackgroundBrush = new SolidBrush(Color.White);
            CompositeBackgroundBrush = new SolidBrush(Color.FromArgb(232, 238, 247));
        }

        public Font Font { get; private set; }
        public Font BoldFont { get; private set; }
        public Pen BorderPen { get; private set; }
        public Brush ForegroundBrush { get; private set; }

        internal Brush BackgroundBrush { get; private set; }
        internal Brush CompositeBackgroundBrush { get; private set; }
    }
}
