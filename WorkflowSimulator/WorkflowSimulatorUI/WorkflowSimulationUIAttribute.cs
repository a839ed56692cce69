using System;
namespace WorkflowSimulator
{
    /// <summary>
    /// Type names are held as strings, not Type objects, so whoever reads the attribute must
    /// resolve them. Applies only to classes; AllowMultiple defaults to false, so a class can carry
    /// at most one instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WorkflowSimulationUIAttribute : Attribute
    {
        public string UserInterfaceType
        {
            get;
            set;
        }

        public string LocalServiceType
        {
            get;
            set;
        }
    }
}
