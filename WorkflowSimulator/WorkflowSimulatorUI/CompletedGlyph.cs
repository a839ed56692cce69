/*
 * Draws a "complete" image as a designer glyph over an activity's top-right corner and, when
 * enabled, the number of executing tracking records for that activity in its top-left corner.
 * OnPaint takes the image position from GetBounds, so both follow the current theme's glyph size.
 */
#region

using System;
using System.Drawing;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime.Tracking;
using SWR=System.Workflow.Runtime;
using WorkflowSimulator.Properties;

#endregion

namespace WorkflowSimulator
{
    internal class CompletedGlyph : DesignerGlyph
    {
        /// <summary>
        /// Tracking history for the decorated activity; it is only read when _showAecInfo is true.
        /// </summary>
        private ActivityStatus _activityStatus = null;
        private bool _showAecInfo = false;

        internal CompletedGlyph(ActivityStatus activityStatus, bool showAecInfo)
        {
            _activityStatus = activityStatus;
            _showAecInfo = showAecInfo;
        }

        public override Rectangle GetBounds(ActivityDesigner designer, bool activated)
        {
            var rect = Rectangle.Empty;
            var image = Resources.complete;
            if (image != null)
            {
                //based off sample from http://msdn.microsoft.com/en-us/library/aa964513.aspx
                Size size = WorkflowTheme.CurrentTheme.AmbientTheme.GlyphSize;
                // Centres the glyph on the designer's top-right corner: with a 16x16 glyph,
                // Right=200 and Top=50, the rectangle starts at (192, 42).
                rect.Location = new Point(designer.Bounds.Right - (size.Width / 2), designer.Bounds.Top - (size.Height / 2));
                rect.Size = size;
                // The bitmap is loaded only to confirm that the resource exists; if it is missing,
                // the glyph gets an empty rectangle.
                image.Dispose();
            }
            return rect;
        }

        protected override void OnPaint(Graphics graphics, bool activated, AmbientTheme ambientTheme, ActivityDesigner designer)
        {
            var image = Resources.complete;
            image.MakeTransparent(Color.FromArgb(0x00, 0xff, 0xff));
            if (image != null)
                graphics.DrawImage(image, GetBounds(designer, activated), new Rectangle(Point.Empty, image.Size), GraphicsUnit.Pixel);
            image.Dispose();

            if (_showAecInfo)
            {
                // Counts only records whose status is Executing, so an activity entered three
                // times shows "3 AEC's", drawn 3 pixels inside the top-left corner.
                graphics.DrawString(string.Format("{0} AEC's", _activityStatus.ActivityTrackingRecords.Where(rec => rec.ExecutionStatus == ActivityExecutionStatus.Executing).Count()), ambientTheme.Font, ambientTheme.ForegroundBrush, designer.Bounds.Left + 3, designer.Bounds.Top + 3);
            }
        }
    }
}
