namespace ImageArchivalUI
{
	using System.Configuration;
	using System.Windows;
	using System.Windows.Controls;
	using System.Workflow.Activities;
	using System.Workflow.Runtime;
	using System.Workflow.Runtime.Hosting;

	using WorkflowSimulator;

	/// <summary>
	/// Interaction logic for UserControl1.xaml
	/// </summary>
	public partial class UserControl1 : UserControl, IWorkflowUI
	{
		/// <summary>
		/// Gets or sets WorkflowDiagram.
		/// </summary>
		public WorkflowDiagram WorkflowDiagram { get; set; }

		/// <summary>
		/// Gets the SQL persistence store connection string.
		/// </summary>
		public string SqlPersistenceConnString
		{
			get
			{
				// Without a "SqlPersistenceStore" entry the indexer returns null, and this throws
				// NullReferenceException.
				return ConfigurationManager.ConnectionStrings["SqlPersistenceStore"].ConnectionString;
			}
		}

		public UserControl1()
		{
			this.InitializeComponent();
		}

		private void btnLaunch_Click(object sender, RoutedEventArgs e)
		{
			// Attached before RunWorkflow so the persistence service joins the runtime as soon as
			// it is created, before any workflow runs.
			this.WorkflowDiagram.AfterCreateWorkflowRuntime += (o, args) =>
				{
					this.WorkflowDiagram.WorkflowRuntime.AddService(new SqlWorkflowPersistenceService(this.SqlPersistenceConnString));
				};
			this.WorkflowDiagram.RunWorkflow();
		}
	}
}
