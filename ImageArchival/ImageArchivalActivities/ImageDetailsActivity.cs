/*
 * Stores a caption, description and username for a file by calling the InsertDetails stored
 * procedure, then keeps the scalar the procedure returns in ImageDetailsId. The inputs and that
 * result are workflow dependency properties, so values are bound in before Execute runs and the id
 * can be read after the activity closes. All the work happens in one pass inside Execute.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace ImageArchival {
    public partial class ImageDetailsActivity : Activity {
        public int ImageDetailsId {
            get {
                return (int)base.GetValue(ImageDetailsIdProperty);
            }
            set {
                base.SetValue(ImageDetailsIdProperty, value);
            }
        }

        public int FileId {
            get {
                return (int)base.GetValue(FileIdProperty);
            }
            set {
                base.SetValue(FileIdProperty, value);
            }
        }

        public string Caption {
            get {
                return (string)base.GetValue(CaptionProperty);
            }
            set {
                base.SetValue(CaptionProperty, value);
            }
        }

        public string Description {
            get {
                return (string)base.GetValue(DescriptionProperty);
            }
            set {
                base.SetValue(DescriptionProperty, value);
            }
        }

        public string Username {
            get {
                return (string)base.GetValue(UsernameProperty);
            }
            set {
                base.SetValue(UsernameProperty, value);
            }
        }

        /// <summary>
        /// When true, Execute sends -1 in place of FileId and leaves the other parameters
        /// unchanged.
        /// </summary>
        public bool SimulateSqlError {
            get {
                return (bool)base.GetValue(SimulateSqlErrorProperty);
            }
            set {
                base.SetValue(SimulateSqlErrorProperty, value);
            }
        }

        /// <summary>
        /// Read again on each use. If the config has no ImageArchival entry, the indexer yields
        /// null and this throws NullReferenceException.
        /// </summary>
        private string ConnectionString {
            get {
                return ConfigurationManager.ConnectionStrings["ImageArchival"].ConnectionString;
            }
        }

        public ImageDetailsActivity() {
            this.InitializeComponent();
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) {
            // The using block closes the connection even when the procedure call throws. Such an
            // exception propagates and faults the activity.
            using (SqlConnection connection = new SqlConnection(ConnectionString)) {
                connection.Open();
                SqlCommand cmd = connection.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "InsertDetails";
                cmd.Parameters.AddRange(new SqlParameter[] {
                    new SqlParameter("FileId", SimulateSqlError ? -1 : FileId),
                    new SqlParameter("Caption", Caption),
                    new SqlParameter("Description", Description),
                    new SqlParameter("Username", Username)
                });
                // The unboxing cast needs the scalar to be a boxed decimal, as an identity read as
                // numeric is, so 17m becomes 17. A DBNull or int-typed result throws
                // InvalidCastException, a null result throws NullReferenceException, and values
                // beyond Int32 range throw OverflowException.
                ImageDetailsId = Decimal.ToInt32((decimal)cmd.ExecuteScalar());
            }
            return ActivityExecutionStatus.Closed;
        }
    }
}
