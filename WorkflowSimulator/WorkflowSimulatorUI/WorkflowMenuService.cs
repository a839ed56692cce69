/*
 * Builds and shows the designer's context menus, chosen by menu command ID. Each menu item stores
 * a MenuCommand or DesignerVerb in its Tag, and one click handler invokes whatever it finds there.
 * The pan menu runs its command directly and shows no menu. Screen coordinates from the caller are
 * converted to view client coordinates before a menu is shown.
 */
using System;
using System.Linq;
using System.Workflow.ComponentModel.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;

namespace WorkflowSimulator
{
    public class WorkflowMenuService : MenuCommandService
    {
        public WorkflowMenuService(IServiceProvider provider)
            : base(provider) { }

        public override void ShowContextMenu(CommandID menuID, int x, int y)
        {
            base.ShowContextMenu(menuID, x, y);

            System.Windows.Forms.ContextMenu menu;
            WorkflowView workflowView;

            if (menuID == WorkflowMenuCommands.SelectionMenu)
            {
                menu = new ContextMenu();
                // The view is found through the service provider given to the constructor; when it
                // is absent, no menu is shown.
                workflowView = GetService(typeof(WorkflowView)) as WorkflowView;
                if (workflowView != null)
                {
                    menu.Show(workflowView, workflowView.PointToClient(new Point(x, y)));
                }
            }
            else if (menuID == WorkflowMenuCommands.ZoomMenu)
            {
                menu = new ContextMenu();

                workflowView = GetService(typeof(WorkflowView)) as WorkflowView;
                if (workflowView != null)
                {
                    // This command is only stored in the item's Tag and is never added to the
                    // service, so FindCommand cannot return it.
                    MenuCommand workflowMenuCommand = new MenuCommand(delegate(object sender, EventArgs e)
                    {
                        workflowView.FitToScreenSize();
                    }, new CommandID(new Guid(), 11235));

                    MenuItem menuItem = new MenuItem("Fit To Screen", new System.EventHandler(OnMenuClicked));
                    menuItem.Tag = workflowMenuCommand;
                    menu.MenuItems.Add(menuItem);

                    menuItem = new MenuItem("100%", new System.EventHandler(OnMenuClicked));
                    // FindCommand returns null for a command that is not registered. The item
                    // still appears, but clicking it does nothing because its Tag is not a
                    // MenuCommand.
                    menuItem.Tag = FindCommand(WorkflowMenuCommands.Zoom100Mode);
                    menu.MenuItems.Add(menuItem);

                    menuItem = new MenuItem("50%", new System.EventHandler(OnMenuClicked));
                    menuItem.Tag = FindCommand(WorkflowMenuCommands.Zoom50Mode);
                    menu.MenuItems.Add(menuItem);

                    menuItem = new MenuItem("-");
                    menu.MenuItems.Add(menuItem);

                    menuItem = new MenuItem("Zoom In", new System.EventHandler(OnMenuClicked));
                    menuItem.Tag = FindCommand(WorkflowMenuCommands.ZoomIn);
                    menu.MenuItems.Add(menuItem);

                    menuItem = new MenuItem("Zoom Out", new System.EventHandler(OnMenuClicked));
                    menuItem.Tag = FindCommand(WorkflowMenuCommands.ZoomOut);
                    menu.MenuItems.Add(menuItem);

                    menuItem = new MenuItem("-");
                    menu.MenuItems.Add(menuItem);

                    menuItem = new MenuItem("Pointer", new System.EventHandler(OnMenuClicked));
                    // The Pointer item maps to the KeyCancel command.
                    menuItem.Tag = FindCommand(System.Windows.Forms.Design.MenuCommands.KeyCancel);
                    menu.MenuItems.Add(menuItem);

                    menu.Show(workflowView, workflowView.PointToClient(new Point(x, y)));
                }
            }
            else if (menuID == WorkflowMenuCommands.PanMenu)
            {
                // The Pan command must be registered: otherwise FindCommand returns null and
                // Invoke throws NullReferenceException.
                MenuCommand command = FindCommand(WorkflowMenuCommands.Pan);
                command.Invoke();
            }
            else if (menuID == WorkflowMenuCommands.DesignerActionsMenu)
            {
                menu = new ContextMenu();
                workflowView = GetService(typeof(WorkflowView)) as WorkflowView;

                // Collects the designer verbs whose command group matches the menu's Guid. The
                // menu shows only when a view exists and there is at least one verb.
                foreach (DesignerVerb verb in GetCommandList(menuID.Guid).OfType<DesignerVerb>())
                {
                    MenuItem menuItem = new MenuItem(verb.Text, new System.EventHandler(OnMenuClicked));
                    menuItem.Tag = verb;
                    menu.MenuItems.Add(menuItem);
                }

                if (workflowView != null && menu.MenuItems.Count > 0)
                {
                    menu.Show(workflowView, workflowView.PointToClient(new Point(x, y)));
                }
            }
        }
        /// <summary>
        /// Invokes the MenuCommand, or DesignerVerb, which is a MenuCommand subclass, stored in the
        /// clicked item's Tag. Other tags are ignored.
        /// </summary>
        private void OnMenuClicked(Object sender, EventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    if (menuItem.Tag is MenuCommand)
                    {
                        ((MenuCommand)menuItem.Tag).Invoke();
                    }
                }
            }
        }
    }
}
