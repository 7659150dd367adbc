/*
 * Test helpers that drive the updater forms. Devices points STUB_STATE_DIR at a fresh temp folder
 * that holds one small file per device key. Package writes .resources packages and chunked images
 * in the key layout UpdateInfo.WriteImage reassembles. Ui reads form fields by reflection, clicks
 * buttons and runs the message loop while waiting. MessageBoxAnswer closes modal message boxes
 * with set results. Tests run one at a time, because the environment variable and the forms'
 * static Common state are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh state folder for the stand-ins (STUB_STATE_DIR), one folder per device.
    /// </summary>
    public class Devices
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so each instance gets its own folder;
        /// nothing here deletes it.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "stubstate-" + Guid.NewGuid().ToString("N"));

        public Devices()
        {
            Directory.CreateDirectory(Dir);
            // The variable is process-wide, so the Devices created last decides which folder is
            // read.
            Environment.SetEnvironmentVariable("STUB_STATE_DIR", Dir);
        }

        public void Set(string vidPid, string key, string value)
        {
            Directory.CreateDirectory(Path.Combine(Dir, vidPid));
            // Each key is a file at Dir/vidPid/key. Set(v, "plugged", "1") writes "1\n", and Get
            // trims it back to "1".
            File.WriteAllText(Path.Combine(Dir, vidPid, key), value + "\n");
        }

        public string Get(string vidPid, string key)
        {
            // A key never set throws FileNotFoundException.
            return File.ReadAllText(Path.Combine(Dir, vidPid, key)).Trim();
        }

        public void Plug(string vidPid, bool plugged)
        {
            Set(vidPid, "plugged", plugged ? "1" : "0");
        }
    }

    public static class Package
    {
        /// <summary>
        /// A firmware package in the classic .resources format, as resgen makes from the sample.
        /// </summary>
        public static string Write(IDictionary<string, object> entries)
        {
            string path = Path.Combine(Path.GetTempPath(), "package-" + Guid.NewGuid().ToString("N") + ".resources");
            // The file is generated when the writer is disposed, so the path is only complete
            // after this block.
            using (ResourceWriter writer = new ResourceWriter(path))
            {
                foreach (KeyValuePair<string, object> entry in entries)
                {
                    writer.AddResource(entry.Key, entry.Value);
                }
            }
            return path;
        }

        /// <summary>
        /// An image whose version is the text at its start, as the stand-ins read it.
        /// </summary>
        public static byte[] Image(string version, int size)
        {
            byte[] image = new byte[size];
            for (int i = 0; i < size; i++)
            {
                // Filler wraps at 256: i = 0 gives 3 and i = 37 gives 262, stored as 6. The
                // version header then overwrites the start.
                image[i] = (byte)(i * 7 + 3);
            }
            // The version is followed by a NUL terminator. If the header is longer than size,
            // Array.Copy throws ArgumentException.
            byte[] head = Encoding.ASCII.GetBytes(version + "\0");
            Array.Copy(head, image, head.Length);
            return image;
        }

        /// <summary>
        /// Adds the image as name + " Size" and 32-byte chunks name + " Sector0", " Sector1", ...
        /// </summary>
        public static void AddImage(IDictionary<string, object> entries, string name, byte[] image, string sizeKey = " Size", string sectorKey = " Sector")
        {
            // The size is stored as text, which Convert.ToInt64 parses in UpdateInfo. Other key
            // suffixes can be passed to build packages with different key names.
            entries[name + sizeKey] = image.Length.ToString();
            // A 70-byte image gives Sector0 to Sector2 of 32, 32 and 6 bytes, and a 64-byte image
            // gives exactly two chunks.
            for (int i = 0; i * 32 < image.Length; i++)
            {
                entries[name + sectorKey + i] = image.Skip(i * 32).Take(32).ToArray();
            }
        }
    }

    public static class Ui
    {
        public static T Field<T>(object owner, string name)
        {
            // Type.GetField doesn't return private fields declared on a base class, and an unknown
            // name gives null, which throws NullReferenceException here.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static string Text(Form form, string control)
        {
            return Field<Control>(form, control).Text;
        }

        public static void Click(Form form, string button)
        {
            // PerformClick does nothing when the button can't be selected, for example when it is
            // disabled or hidden.
            Field<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Runs the UI thread's messages until the condition holds; fails after the timeout.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                // The condition is checked before any messages run, so one that already holds
                // returns at once.
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Answers the next message boxes with the given results in turn, from inside their modal
        /// loops, and keeps the text the last one showed.
        /// </summary>
        public static MessageBoxAnswer Answer(params DialogResult[] results)
        {
            return new MessageBoxAnswer(results);
        }
    }

    public class MessageBoxAnswer : IDisposable
    {
        public string Shown;
        public int Count;
        /// <summary>
        /// A WinForms timer ticks on the UI thread, and it keeps ticking inside a message box's
        /// modal loop, which is what lets it answer the box.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

        public MessageBoxAnswer(DialogResult[] results)
        {
            timer.Tick += (sender, e) =>
            {
                // The list is copied first because setting DialogResult closes the form and
                // changes OpenForms.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Only the app's own MessageBoxForm is matched, by type name; None marks a box
                    // not yet answered.
                    if (form.GetType().Name == "MessageBoxForm" && form.DialogResult == DialogResult.None)
                    {
                        Shown = Ui.Field<string>(form, "msgbox_text");
                        // Results are used in order: with Answer(Yes, No), the first box gets Yes
                        // and the second gets No. Boxes after the last result stay open.
                        form.DialogResult = results[Count++];
                        if (Count == results.Length)
                        {
                            // Dispose only stops the timer; return ends this tick's loop.
                            Dispose();
                            return;
                        }
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Stop();
        }
    }
}
