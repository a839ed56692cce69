/*
 * Draws the highlight for an activity whose latest tracking record is Executing. It puts a thick
 * yellow frame on the activity's designer and, when asked, writes a count of that activity's
 * Executing records in the top-left corner.
 */
using System;
using System.Linq;
using System.Workflow.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WorkflowSimulator
{
    internal class ExecutingGlyph : DesignerGlyph
    {
        ActivityStatus _activityStatus = null;
        bool _showAecInfo = false;

        internal ExecutingGlyph(ActivityStatus activityStatus, bool showAecInfo)
        {
            this._activityStatus = activityStatus;
            this._showAecInfo = showAecInfo;
        }

        public override Rectangle GetBounds(ActivityDesigner designer, bool activated)
        {
            Rectangle tempRect = designer.Bounds;
            // Grows the bounds by three quarters of the theme's glyph size on each side, leaving
            // room for the 5-pixel frame drawn on the designer's edge. A 16 by 16 glyph size adds
            // 12 pixels per side.
            tempRect.Inflate(
                (Int32)(WorkflowTheme.CurrentTheme.AmbientTheme.GlyphSize.Width * .75),
                (Int32)(WorkflowTheme.CurrentTheme.AmbientTheme.GlyphSize.Height * .75));
            return tempRect;
        }

        protected override void OnPaint(
            Graphics graphics, bool activated,
            AmbientTheme ambientTheme, ActivityDesigner designer)
        {
            using (Pen pen = new Pen(Color.Yellow, 5f))
                graphics.DrawRectangle(pen, designer.Bounds);
            
            if (this._showAecInfo)
            {
                // Counts every Executing record in the list, not just the latest, so records
                // Executing, Closed, Executing give "2 AEC's".
                graphics.DrawString(string.Format("{0} AEC's", _activityStatus.ActivityTrackingRecords.Where(rec => rec.ExecutionStatus == System.Workflow.ComponentModel.ActivityExecutionStatus.Executing).Count())
                    , ambientTheme.Font, ambientTheme.ForegroundBrush, designer.Bounds.Left + 3, designer.Bounds.Top + 3);
            }
        }
    }
}
