/*
 * Picks the status glyph for each activity designer from a dictionary of tracking records keyed by
 * qualified activity name, which the owner fills and shares by reference. Only the last record for
 * an activity counts: Executing yields an executing glyph, Closed a completed glyph, and any other
 * status none. ActivityStatus is the per-activity list of records, kept in arrival order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime.Tracking;

namespace WorkflowSimulator
{
    public class SimulationGlyphProvider : IDesignerGlyphProvider
    {
        /// <summary>
        /// Copied into each glyph when it is built, so a change shows on the next repaint.
        /// </summary>
        public bool ShowAecInfo
        {
            get;
            set;
        }

        public Dictionary<string, ActivityStatus> LatestActivityStatus
        {
            get;
            set;
        }

        public SimulationGlyphProvider() { }

        ActivityDesignerGlyphCollection IDesignerGlyphProvider.GetGlyphs(ActivityDesigner activityDesigner)
        {
            ActivityDesignerGlyphCollection glyphs = new ActivityDesignerGlyphCollection();
            try
            {
                if (LatestActivityStatus != null && LatestActivityStatus.ContainsKey(activityDesigner.Activity.QualifiedName))
                {
                    ActivityStatus activityStatus = LatestActivityStatus[activityDesigner.Activity.QualifiedName];
                    // Last() throws on an empty list. The catch below turns that, and any other
                    // failure, into a debug message and an empty collection, so the designer
                    // simply shows no glyph.
                    if (activityStatus.ActivityTrackingRecords.Last().ExecutionStatus == System.Workflow.ComponentModel.ActivityExecutionStatus.Executing)
                    {
                        glyphs.Add(new ExecutingGlyph(activityStatus, this.ShowAecInfo));
                    }
                    else if (activityStatus.ActivityTrackingRecords.Last().ExecutionStatus == System.Workflow.ComponentModel.ActivityExecutionStatus.Closed)
                    {
                        glyphs.Add(new CompletedGlyph(activityStatus, this.ShowAecInfo));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine("Unable to set activity glyph. " + e.ToString());
            }

            return glyphs;
        }
    }

    public class ActivityStatus
    {
        public List<System.Workflow.Runtime.Tracking.ActivityTrackingRecord> ActivityTrackingRecords
        {
            get;
            set;
        }
    }
}
