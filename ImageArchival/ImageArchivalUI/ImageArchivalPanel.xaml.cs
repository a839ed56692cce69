namespace ImageArchival
{
	using System.Collections.Generic;
	using System.Configuration;
	using System.IO;
	using System.Windows;
	using System.Windows.Controls;
	using System.Workflow.Activities;
	using System.Workflow.Runtime;
	using System.Workflow.Runtime.Hosting;

	using WorkflowSimulator;

	/// <summary>
	/// Interaction logic for ImageArchivalPanel.xaml
	/// </summary>
	public partial class ImageArchivalPanel : UserControl, IWorkflowUI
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

		public ImageArchivalPanel()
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
			Dictionary<string, object> parameters;
			try
			{
				// The file's name, date and size are read from the source file itself.
				var sourceFile = new FileInfo(this.txtSourcePath.Text);
				parameters = new Dictionary<string, object>
				{
					{ "SourcePath", sourceFile.FullName },
					{ "ArchivePath", this.txtArchivePath.Text },
					{ "FileName", sourceFile.Name },
					{ "FileDate", sourceFile.LastWriteTime },
					{ "FileSize", sourceFile.Length },
					{ "Caption", this.txtCaption.Text },
					{ "Description", this.txtDescription.Text },
					{ "Username", this.txtUsername.Text },
					{ "SimulateSqlError", this.chkSimulateSqlError.IsChecked == true },
					{ "SimulateCompensatableError", this.chkSimulateCompensatableError.IsChecked == true }
				};
			}
			catch (System.Exception ex)
			{
				// A missing, empty or malformed source path is reported as File > Open Workflow
				// reports a failed load, and nothing is run.
				MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			this.WorkflowDiagram.RunWorkflow(parameters);
		}
	}
}
