/*
 * Tests the image-archival workflows against a SQL server object that one class fixture starts for
 * every test in the class. Each test instance gets its own temp directory holding a five-byte
 * source file, and Dispose deletes that directory. Launch starts the workflow with inputs read
 * from the source file, plus flags that request a SQL error or a thrown error. The tests then
 * check where the file ended up, whether the metadata and details rows exist, and which
 * compensation or restore activities ran.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Workflow.Runtime.Hosting;
using ImageArchival;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public sealed class ImageArchivalTests : IClassFixture<ImageArchivalTests.Server>, IDisposable
    {
        /// <summary>The SQL Server stand-in on the port of the test config's "ImageArchival" connection string.</summary>
        public sealed class Server : IDisposable
        {
            public readonly SqlServerStandIn.SqlServer Sql = new SqlServerStandIn.SqlServer(14333);
            public Server() { Sql.Start(); }
            public void Dispose() { Sql.Dispose(); }
        }

        private readonly SqlServerStandIn.SqlServer sql;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a directory named with a
        /// fresh Guid.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "archival-" + Guid.NewGuid())).FullName;
        private readonly string source, archive;

        public ImageArchivalTests(Server server)
        {
            sql = server.Sql;
            source = Path.Combine(dir, "photo.jpg");
            archive = Path.Combine(dir, "archived.jpg");
            // The content "image" is five bytes, which is the 5L FileSize the success check
            // expects.
            File.WriteAllText(source, "image");
        }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>As the panel's Launch button: a persistence service joins the new runtime, the inputs come from the source file.</summary>
        private void Launch(Simulation sim, bool sqlError, bool compError)
        {
            sim.Ui(d =>
            {
                // The persistence service is added as the runtime is created, so it is present
                // before the instance starts.
                d.AfterCreateWorkflowRuntime += (o, e) => d.WorkflowRuntime.AddService(
                    new SqlWorkflowPersistenceService(ConfigurationManager.ConnectionStrings["SqlPersistenceStore"].ConnectionString));
                var sourceFile = new FileInfo(source);
                d.RunWorkflow(new Dictionary<string, object>
                {
                    { "SourcePath", sourceFile.FullName }, { "ArchivePath", archive }, { "FileName", sourceFile.Name },
                    { "FileDate", sourceFile.LastWriteTime }, { "FileSize", sourceFile.Length }, { "Caption", dir },
                    { "Description", "a photo" }, { "Username", "ann" },
                    { "SimulateSqlError", sqlError }, { "SimulateCompensatableError", compError }
                });
            });
        }

        [Theory]
        [InlineData(typeof(ImageArchivalSequentialWorkflow), false, false)]
        [InlineData(typeof(ImageArchivalSequentialWorkflow), true, false)]
        [InlineData(typeof(ImageArchivalSequentialWorkflow), false, true)]
        [InlineData(typeof(ImageArchivalStateMachineWorkflow), false, false)]
        [InlineData(typeof(ImageArchivalStateMachineWorkflow), true, false)]
        [InlineData(typeof(ImageArchivalStateMachineWorkflow), false, true)]
        public void Archives_the_image_and_its_rows_or_undoes_both(Type workflow, bool sqlError, bool compError)
        {
            using (var sim = new Simulation(workflow))
            {
                Launch(sim, sqlError, compError);
                bool ok = !sqlError && !compError;
                string outcome = sim.WaitForEnd();
                // The failure message includes the termination exception, if there was one.
                Assert.True(outcome == (ok ? "completed" : "terminated"), outcome + ": " + sim.Terminated?.Exception);
                Assert.Equal(ok, File.Exists(archive));
                // On failure the file must still be at, or be moved back to, its source path.
                Assert.Equal(!ok, File.Exists(source));
                // Rows are filtered by this test's archive path because the server and its tables
                // are shared by all tests in the class.
                var rows = sql.ImageMetadata.Where(r => r.StoragePath == archive).ToList();
                var details = sql.ImageDetails.Where(r => r.Caption == dir).ToList();
                if (ok)
                {
                    int fileId = (int)sim.Completed.OutputParameters["FileId"];
                    var row = Assert.Single(rows);
                    Assert.Equal(new object[] { fileId, "photo.jpg", 5L }, new object[] { row.FileId, row.FileName, row.FileSize });
                    // The stored date is compared within 5 ms of the archived file's write time.
                    Assert.Equal(new FileInfo(archive).LastWriteTime, row.FileDate, TimeSpan.FromMilliseconds(5));
                    var detail = Assert.Single(details);
                    Assert.Equal(new object[] { fileId, "a photo", "ann" }, new object[] { detail.FileId, detail.Description, detail.Username });
                    Assert.Equal(detail.ImageDetailsId, (int)sim.Completed.OutputParameters["ImageDetailsId"]);
                }
                else
                {
                    Assert.Empty(rows);
                    Assert.Empty(details);
                    // The SQL error is the details insert's foreign key conflict, rolled back before any
                    // commit, so the scope's compensation (removeImage) must not run; the thrown error
                    // comes after the commit and is undone by removeImage.
                    Assert.IsType(sqlError ? typeof(SqlException) : typeof(Exception), sim.Terminated.Exception);
                    // removeImage is tracked only when the thrown-error run compensates the
                    // committed insert.
                    Assert.Equal(compError, sim.Diagram.LatestActivityStatus.ContainsKey("removeImage"));
                }
            }
        }

        [Fact]
        public void A_taken_archive_path_stops_the_run_before_any_row_and_moves_nothing_back()
        {
            // A file already at the archive path makes the move fail before any database work.
            File.WriteAllText(archive, "older");
            using (var sim = new Simulation(typeof(ImageArchivalSequentialWorkflow)))
            {
                Launch(sim, false, false);
                Assert.Equal("terminated", sim.WaitForEnd());
                Assert.IsType<IOException>(sim.Terminated.Exception);
                // Both files keep their original contents: "image" at the source and "older" at
                // the archive path.
                Assert.Equal(new[] { "image", "older" }, new[] { File.ReadAllText(source), File.ReadAllText(archive) });
                Assert.DoesNotContain(sql.ImageMetadata, r => r.StoragePath == archive);
                // RestoreImage never ran, because nothing had been moved that would need to go
                // back.
                Assert.False(sim.Diagram.LatestActivityStatus.ContainsKey("RestoreImage"));
            }
        }
    }
}
