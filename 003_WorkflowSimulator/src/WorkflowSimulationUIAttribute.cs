using System;
namespace WorkflowSimulator
{

	/// <summary>
	/// Applies only to classes; AllowMultiple defaults to false, so a class can carry at most one
	/// instance.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class WorkflowSimulationUIAttribute : Attribute 
	{
	
		/// <summary>
		/// Holds a type name as a string, not a Type, and is never checked here.
		/// </summary>
		public string UserInterfaceType 
		{
			get { return _userInterfaceType; }
			set { _userInterfaceType = value; } 
		}
		string _userInterfaceType;
	
		public string LocalServiceType 
		{
			get { return _localServiceType; }
			set { _localServiceType = value; } 
		}
		string _localServiceType;
	}
}
