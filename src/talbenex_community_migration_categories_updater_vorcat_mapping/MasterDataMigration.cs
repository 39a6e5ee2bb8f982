/*
 * Runs the category update once, logging the start time, the elapsed time or any exception to both
 * the console and a log file.
 */
using System;
using System.Configuration;
using System.IO;

namespace Alnedex.Database.Community.Migration.Categories.VORCATMappingUpdater
{
    class MasterDataMigration
    {
        static void Main(string[] args)
        {
            // The log file is opened here, outside the try blocks. A failure to create the logs
            // directory or file ends the program before anything is logged.
            TextWriter logger = new CustomTextWriter(new TextWriter[] { Console.Out, CreateWriterInWorkingDirectory("VORCAT Community Mapping Updater") });
            try
            {
                try
                {
                    var executionStartTime = DateTime.Now;
                    logger.WriteLine(string.Format("Started Community VORCAT Mapping Updater - {0}", executionStartTime));

                    InterestCategoryUpdater.Process(logger);

                    // Logs the elapsed duration, not the finish time.
                    logger.WriteLine(string.Format("Finished Community VORCAT Mapping Updater - {0}", DateTime.Now.Subtract(executionStartTime)));
                }
                catch (Exception ex)
                {
                    logger.WriteLine("Community VORCAT Mapping Updater Aborted!");
                    logger.WriteLine(ex.ToString());
                    // After an error, the program waits for console input before it closes.
                    Console.Read();
                }
            }
            finally
            {
                if (logger != null)
                {
                    // Closing the logger closes both Console.Out and the log file, which writes
                    // out the file's buffered text.
                    logger.Close();
                }
            }
        }

        private static TextWriter CreateWriterInWorkingDirectory(String fileName)
        {
            string filePath = ConfigurationManager.AppSettings["LogsDirectory"];
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            string fullPath = Path.Combine(filePath, string.Format("{0}.txt", fileName));

            // Both branches overwrite: the StreamWriter is opened with append set to false, and
            // CreateText creates or truncates the file. Each run therefore replaces the previous
            // log.
            return File.Exists(fullPath) ? new StreamWriter(fullPath, false) : File.CreateText(fullPath);
        }        
    }
}
