// Part of the WF3 stand-in (stubs/): the designer loader base class and the selection service it provides.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Reflection;

namespace System.Workflow.ComponentModel.Design
{
    /// <summary>
    /// Loads a workflow into a design surface. Initialize registers the services the view and the
    /// project read (selection, glyph providers); a derived loader adds the activities in PerformLoad.
    /// </summary>
    public abstract class WorkflowDesignerLoader : BasicDesignerLoader
    {
        private IDesignerLoaderHost lastHost;

        public abstract string FileName { get; }

        public abstract TextReader GetFileReader(string filePath);

        public abstract TextWriter GetFileWriter(string filePath);

        /// <summary>
        /// One loader may load several surfaces in turn (a new surface for each display). Mono's
        /// BasicDesignerLoader keeps its first host and refuses any other, so the loader forgets
        /// the previous host (its private fields, when they exist) before loading a new one.
        /// </summary>
        public override void BeginLoad(IDesignerLoaderHost host)
        {
            if (lastHost != null && host != lastHost)
            {
                foreach (string name in new[] { "_host", "_loaded" })
                {
                    FieldInfo field = typeof(BasicDesignerLoader).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                    if (field != null)
                        field.SetValue(this, field.FieldType == typeof(bool) ? (object)false : null);
                }
            }
            lastHost = host;
            base.BeginLoad(host);
        }

        protected override void Initialize()
        {
            base.Initialize();
            IDesignerLoaderHost host = LoaderHost;
            if (host == null) return;
            // Mono's design surface has a selection service that mishandles Click (Primary)
            // selections, so the stand-in always puts its own in place.
            if (host.GetService(typeof(ISelectionService)) != null)
                host.RemoveService(typeof(ISelectionService));
            host.AddService(typeof(ISelectionService), new SelectionService(host));
            if (host.GetService(typeof(IDesignerGlyphProviderService)) == null)
                host.AddService(typeof(IDesignerGlyphProviderService), new DesignerGlyphProviderService());
        }

        protected override void PerformLoad(IDesignerSerializationManager serializationManager)
        {
        }

        /// <summary>Nothing is written back: the workflow is shown, not edited.</summary>
        protected override void PerformFlush(IDesignerSerializationManager serializationManager)
        {
        }

        /// <summary>
        /// The stand-in's view always lays the designers out itself, so no layout resource is read;
        /// the error list is always empty.
        /// </summary>
        protected void LoadDesignerLayoutFromResource(Type type, string manifestResourceName, out IList errors)
        {
            errors = new ArrayList();
        }
    }

    /// <summary>
    /// A plain selection: a list of components, the first one primary. An empty request selects
    /// the root; Click (Primary) makes an already selected component primary and otherwise
    /// selects it alone; Add, Remove and Toggle change the selection; any other type replaces it.
    /// </summary>
    internal sealed class SelectionService : ISelectionService
    {
        private readonly IServiceProvider serviceProvider;
        private List<object> selection = new List<object>();

        public SelectionService(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
            var changeService = serviceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
                changeService.ComponentRemoved += delegate(object sender, ComponentEventArgs e)
                {
                    if (selection.Contains(e.Component))
                    {
                        var rest = new List<object>(selection);
                        rest.Remove(e.Component);
                        Change(rest);
                    }
                };
        }

        public event EventHandler SelectionChanging;
        public event EventHandler SelectionChanged;

        public object PrimarySelection { get { return selection.Count > 0 ? selection[0] : null; } }

        public int SelectionCount { get { return selection.Count; } }

        public bool GetComponentSelected(object component)
        {
            return selection.Contains(component);
        }

        public ICollection GetSelectedComponents()
        {
            return selection.ToArray();
        }

        public void SetSelectedComponents(ICollection components)
        {
            SetSelectedComponents(components, SelectionTypes.Replace);
        }

        public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            var requested = new List<object>();
            if (components != null)
                foreach (object component in components)
                    if (component != null && !requested.Contains(component)) requested.Add(component);
            if (requested.Count == 0)
            {
                var host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host != null && host.RootComponent != null) requested.Add(host.RootComponent);
                selectionType = SelectionTypes.Replace;
            }

            var next = new List<object>(selection);
            if ((selectionType & SelectionTypes.Add) != 0)
            {
                foreach (object component in requested)
                    if (!next.Contains(component)) next.Add(component);
            }
            else if ((selectionType & SelectionTypes.Remove) != 0)
            {
                foreach (object component in requested) next.Remove(component);
            }
            else if ((selectionType & SelectionTypes.Toggle) != 0)
            {
                foreach (object component in requested)
                    if (!next.Remove(component)) next.Add(component);
            }
            else if ((selectionType & SelectionTypes.Primary) != 0 && requested.Count > 0 && next.Contains(requested[0]))
            {
                next.Remove(requested[0]);
                next.Insert(0, requested[0]);
            }
            else
            {
                next = requested;
            }
            Change(next);
        }

        private void Change(List<object> next)
        {
            bool same = next.Count == selection.Count;
            for (int i = 0; same && i < next.Count; i++)
                same = next[i] == selection[i];
            if (same) return;

            if (SelectionChanging != null) SelectionChanging(this, EventArgs.Empty);
            selection = next;
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }
    }
}
