/*
 * Deletes the stored data for one file by calling the RemoveImage stored procedure with FileId. It
 * runs as a single synchronous workflow step, and its input is a bindable dependency property.
 */
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace ImageArchival {
    public partial class RemoveImageDataActivity : Activity {
        public int FileId {
            get {
                return (int)base.GetValue(FileIdProperty);
            }
            set {
                base.SetValue(FileIdProperty, value);
            }
        }

        /// <summary>
        /// Same lookup as the other activities: a missing ImageArchival entry throws
        /// NullReferenceException here.
        /// </summary>
        private string ConnectionString {
            get {
                return ConfigurationManager.ConnectionStrings["ImageArchival"].ConnectionString;
            }
        }

        public RemoveImageDataActivity() {
            this.InitializeComponent();
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) {
            using (SqlConnection connection = new SqlConnection(ConnectionString)) {
                connection.Open();
                SqlCommand cmd = connection.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "RemoveImage";
                cmd.Parameters.AddRange(new SqlParameter[] {
                    new SqlParameter("FileId", FileId)
                });
                // The affected-row count is discarded, so an id that matches nothing still closes
                // the activity normally. Only an exception from the call faults it.
                cmd.ExecuteNonQuery();
            }
            return ActivityExecutionStatus.Closed;
        }
    }
}
