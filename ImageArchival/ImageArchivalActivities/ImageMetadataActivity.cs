/*
 * Records a file's name, storage path, date and size by calling the InsertMetadata stored
 * procedure, and keeps the returned scalar as FileId. The inputs and the output are workflow
 * dependency properties, so values are bound in before Execute runs and FileId can be read once
 * the activity closes. Execute opens its own connection and finishes in one pass.
 */
using System;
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
    public partial class ImageMetadataActivity : Activity {
        public string FileName {
            get {
                return (string)base.GetValue(FileNameProperty);
            }
            set {
                base.SetValue(FileNameProperty, value);
            }
        }

        public string StoragePath {
            get {
                return (string)base.GetValue(StoragePathProperty);
            }
            set {
                base.SetValue(StoragePathProperty, value);
            }
        }

        public DateTime FileDate {
            get {
                return (DateTime)base.GetValue(FileDateProperty);
            }
            set {
                base.SetValue(FileDateProperty, value);
            }
        }

        public long FileSize {
            get {
                return (long)base.GetValue(FileSizeProperty);
            }
            set {
                base.SetValue(FileSizeProperty, value);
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

        /// <summary>
        /// Looked up on every call. A missing ImageArchival entry makes this throw
        /// NullReferenceException.
        /// </summary>
        private string ConnectionString {
            get {
                return ConfigurationManager.ConnectionStrings["ImageArchival"].ConnectionString;
            }
        }

        public ImageMetadataActivity() {
            this.InitializeComponent();
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) {
            using (SqlConnection connection = new SqlConnection(ConnectionString)) {
                connection.Open();
                SqlCommand cmd = connection.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "InsertMetadata";
                // Parameter types are inferred from the values. FileDate is sent as a SQL
                // datetime, so an unset DateTime.MinValue is out of range and throws
                // SqlTypeException, and FileSize is sent as bigint.
                cmd.Parameters.AddRange(new SqlParameter[] {
                    new SqlParameter("FileName", FileName),
                    new SqlParameter("StoragePath", StoragePath),
                    new SqlParameter("FileDate", FileDate),
                    new SqlParameter("FileSize", FileSize)
                });
                // Needs a boxed decimal result, as an identity value read as numeric gives, so 5m
                // becomes 5. A null or non-decimal result throws before FileId is set.
                FileId = Decimal.ToInt32((decimal)cmd.ExecuteScalar());
            }
            return ActivityExecutionStatus.Closed;
        }
    }
}
