/*
 * Sends the same text to several writers at once: every write, line write, flush and close
 * received by a CustomTextWriter is passed, in array order, to each TextWriter it was built with.
 * The entry point uses it to send one log to both the console and a log file. The updater writes
 * its progress and totals through it without knowing how many targets exist. Because each call
 * loops over the writers in turn, an exception from one writer ends that call before the writers
 * after it are reached.
 */
using System;
using System.IO;
using System.Text;

namespace Alnedex.Database.Community.Migration.Categories.VORCATMappingUpdater
{
    /// <summary>
    /// Derives from TextWriter. Each Write, WriteLine, Flush and Close override has the same shape:
    /// a loop that hands its arguments unchanged to each inner writer.
    /// </summary>
    public class CustomTextWriter : TextWriter
    {
        /// <summary>
        /// Stores the caller's array itself, not a copy, so later changes to that array's elements
        /// change where output goes. The setter is private, so only the constructor assigns it.
        /// </summary>
        public TextWriter[] Writers { get; private set; }

        /// <summary>
        /// Requires at least one writer, because Encoding reads element 0, and rejects an empty
        /// array with a general Exception. The elements are not checked, so a null entry fails only
        /// when a call reaches it.
        /// </summary>
        public CustomTextWriter(TextWriter[] writers)
        {
            if (writers.Length < 1)
            {
                throw new Exception("Invalid TextWriter Array: Length must be greater or equal than 1");
            }

            Writers = writers;
        }

        /// <summary>
        /// Reports only the first writer's encoding, even when the other writers use different
        /// ones. In the entry point this is the console's encoding, not the log file's.
        /// </summary>
        public override Encoding Encoding
        {
            get { return Writers[0].Encoding; }
        }

        /// <summary>
        /// Closes every inner writer. When Console.Out is among them, as in the entry point, it is
        /// closed as well.
        /// </summary>
        public override void Close()
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Close();
            }
        }

        /// <summary>
        /// A StreamWriter buffers by default, so text bound for the log file reaches disk only
        /// through this or Close.
        /// </summary>
        public override void Flush()
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Flush();
            }
        }

        public override void Write(char[] buffer)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(buffer);
            }
        }

        /// <summary>
        /// The index and count go to each writer unchanged and are checked by each writer. An
        /// out-of-range value makes the first writer throw, so the later writers never receive the
        /// call.
        /// </summary>
        public override void Write(char[] buffer, int index, int count)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(buffer, index, count);
            }
        }

        public override void Write(ulong value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(bool value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(char value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(uint value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(decimal value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(string value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(double value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(float value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(int value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(long value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        public override void Write(object value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(value);
            }
        }

        /// <summary>
        /// The format string and arguments are handed to each writer rather than formatted once.
        /// Each writer therefore formats with its own FormatProvider, and a bad format string
        /// throws at the first writer.
        /// </summary>
        public override void Write(string format, params object[] arg)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(format, arg);
            }
        }

        public override void Write(string format, object arg0)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(format, arg0);
            }
        }

        public override void Write(string format, object arg0, object arg1)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(format, arg0, arg1);
            }
        }

        public override void Write(string format, object arg0, object arg1, object arg2)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.Write(format, arg0, arg1, arg2);
            }
        }

        public override void WriteLine(char[] buffer)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(buffer);
            }
        }

        public override void WriteLine(char[] buffer, int index, int count)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(buffer, index, count);
            }
        }

        public override void WriteLine(ulong value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(bool value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(char value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(uint value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(decimal value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(string value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        /// <summary>
        /// Each writer appends its own NewLine string, so line endings differ between targets whose
        /// NewLine settings differ.
        /// </summary>
        public override void WriteLine()
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine();
            }
        }

        public override void WriteLine(double value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(float value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(int value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(long value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        public override void WriteLine(object value)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(value);
            }
        }

        /// <summary>
        /// The params array is passed through as one array, so each writer sees the same arguments
        /// as the caller supplied.
        /// </summary>
        public override void WriteLine(string format, params object[] arg)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(format, arg);
            }
        }

        public override void WriteLine(string format, object arg0)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(format, arg0);
            }
        }

        public override void WriteLine(string format, object arg0, object arg1)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(format, arg0, arg1);
            }
        }

        public override void WriteLine(string format, object arg0, object arg1, object arg2)
        {
            foreach (TextWriter writer in Writers)
            {
                writer.WriteLine(format, arg0, arg1, arg2);
            }
        }
    }
}
