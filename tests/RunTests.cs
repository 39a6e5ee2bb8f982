/*
 * Runs the built program as a separate dotnet process in a fresh temporary folder and checks that
 * its console output and its log file under logs hold the same text. This is done once for a
 * seeded database and once for a folder with no database, where the run must end with the aborted
 * message and the SQLite error.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Alnedex.Database.Community.Migration.Categories.VORCATMappingUpdater.Tests
{
    public class RunTests
    {
        // Runs the program as its users do, from a folder that holds its database, with no standard input.
        private static string Run(string folder, out string log)
        {
            // The dll is taken from the test output folder, while the working directory is the
            // temporary folder that holds the database and receives the logs folder.
            var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "talbenex_community_migration_categories_updater_vorcat_mapping.dll"));
            start.WorkingDirectory = folder;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (var process = Process.Start(start))
            {
                // Closing standard input at once means any read the program makes gets end of
                // input instead of waiting for the test.
                process.StandardInput.Close();
                // Fails the test if the program has not exited within 60 seconds.
                Assert.True(process.WaitForExit(60000));
                var output = process.StandardOutput.ReadToEnd();
                log = File.ReadAllText(Path.Combine(folder, "logs", "VORCAT Community Mapping Updater.txt"));
                return output;
            }
        }

        [Fact]
        public void RunLogHoldsWhatTheConsoleShowed()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // One interest whose manual A1 maps to V10 and V11: one row found, two written, none
            // deleted.
            MigrationTests.CreateDatabase(Path.Combine(folder, "community.db"), "INSERT INTO Interest VALUES (1);" + MigrationTests.Category(1, "A1", "OLD", true));
            string log;

            var output = Run(folder, out log);

            Assert.Equal(output, log);
            Assert.StartsWith("Started Community VORCAT Mapping Updater - ", log);
            Assert.Contains(".1 Categories Found.\n2 Categories Persisted.\n0 Categories Deleted.\nFinished Community VORCAT Mapping Updater - ", log);
        }

        [Fact]
        public void RunOnADatabaseWithoutTablesIsAborted()
        {
            // Nothing is seeded in this folder, so the first query finds no Interest table.
            var folder = Directory.CreateTempSubdirectory().FullName;
            string log;

            var output = Run(folder, out log);

            Assert.Equal(output, log);
            Assert.Contains("Community VORCAT Mapping Updater Aborted!\nMicrosoft.Data.Sqlite.SqliteException", log);
            Assert.Contains("no such table: Interest", log);
        }
    }
}
