// Part of the WF3 stand-in (stubs/): the workflow designer's menu and command IDs, and the toolbox item of activities.
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace System.Workflow.ComponentModel.Design
{
    /// <summary>
    /// Context menus the view asks IMenuCommandService.ShowContextMenu to show, and the commands
    /// the view adds to it. Compare by reference: each ID is one shared instance.
    /// </summary>
    public sealed class WorkflowMenuCommands
    {
        private static readonly Guid MenuGroup = new Guid("6d7e3b52-2f0a-4c1e-9a8b-3c5d0e4f7a61");
        private static readonly Guid CommandGroup = new Guid("b4a1c9e0-7d36-4f25-8e1b-52f9a0c3d874");

        private WorkflowMenuCommands() { }

        public static readonly CommandID SelectionMenu = new CommandID(MenuGroup, 1);
        public static readonly CommandID ZoomMenu = new CommandID(MenuGroup, 2);
        public static readonly CommandID PanMenu = new CommandID(MenuGroup, 3);
        public static readonly CommandID DesignerActionsMenu = new CommandID(MenuGroup, 4);

        public static readonly CommandID Zoom100Mode = new CommandID(CommandGroup, 1);
        public static readonly CommandID Zoom50Mode = new CommandID(CommandGroup, 2);
        public static readonly CommandID ZoomIn = new CommandID(CommandGroup, 3);
        public static readonly CommandID ZoomOut = new CommandID(CommandGroup, 4);
        public static readonly CommandID Pan = new CommandID(CommandGroup, 5);
    }

    /// <summary>Named by activities' ToolboxItem attributes; nothing in the stand-in uses a toolbox.</summary>
    public class ActivityToolboxItem : ToolboxItem
    {
        public ActivityToolboxItem() { }
    }
}
