// Part of the WF3 stand-in (stubs/): glyphs drawn over activity designers and the service that collects their providers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Workflow.ComponentModel.Design
{
    /// <summary>A mark painted over an activity designer, after every box is painted.</summary>
    public abstract class DesignerGlyph
    {
        /// <summary>The area the glyph covers; by default the designer's bounds.</summary>
        public virtual Rectangle GetBounds(ActivityDesigner designer, bool activated)
        {
            return designer.Bounds;
        }

        protected abstract void OnPaint(Graphics graphics, bool activated, AmbientTheme ambientTheme, ActivityDesigner designer);

        internal void Draw(Graphics graphics, ActivityDesigner designer)
        {
            OnPaint(graphics, false, WorkflowTheme.CurrentTheme.AmbientTheme, designer);
        }
    }

    public sealed class ActivityDesignerGlyphCollection : List<DesignerGlyph>
    {
    }

    public interface IDesignerGlyphProvider
    {
        ActivityDesignerGlyphCollection GetGlyphs(ActivityDesigner activityDesigner);
    }

    public interface IDesignerGlyphProviderService
    {
        void AddGlyphProvider(IDesignerGlyphProvider glyphProvider);
        ReadOnlyCollection<IDesignerGlyphProvider> GlyphProviders { get; }
    }

    /// <summary>Keeps the providers in the order they were added; the view repaints on each change.</summary>
    internal sealed class DesignerGlyphProviderService : IDesignerGlyphProviderService
    {
        private readonly List<IDesignerGlyphProvider> providers = new List<IDesignerGlyphProvider>();

        internal event EventHandler Changed;

        public void AddGlyphProvider(IDesignerGlyphProvider glyphProvider)
        {
            if (glyphProvider == null) throw new ArgumentNullException("glyphProvider");
            if (providers.Contains(glyphProvider)) return;
            providers.Add(glyphProvider);
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        public ReadOnlyCollection<IDesignerGlyphProvider> GlyphProviders
        {
            get { return new List<IDesignerGlyphProvider>(providers).AsReadOnly(); }
        }
    }
}
