using System;
namespace WorkflowSimulator
{
    /// <summary>
    /// Type names are held as strings, not Type objects, so whoever reads the attribute must
    /// resolve them.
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
