/*
 * Shared helpers for the UI tests. Sandbox keeps and restores settings.xml and the files written
 * beside the program. Dialogs answers modal windows from a timer, and Ui reaches private controls
 * and handlers by reflection. A test makes a Sandbox, opens the window with Ui.ShowMainWindow, and
 * queues its Dialogs steps before the click that opens a dialog. Tests share these files and
 * static state, so the assembly attribute turns off parallel runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VirtualScannerLink.Tests
{
    /// <summary>
    /// Keeps settings.xml and the files a test writes beside the program, and on Dispose closes
    /// the open windows and puts the files back as they were.
    /// </summary>
    internal sealed class Sandbox : IDisposable
    {
        /// <summary>
        /// The folder of the tested program's assembly, where LocalPackage.ini and model.ini are
        /// written.
        /// </summary>
        public static readonly string ProgramFolder = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
        /// <summary>
        /// Taken from MySettingXml itself, so the tests use the same file the program reads.
        /// </summary>
        public static readonly string ConfigFile = MySettingXml.GetConfigFile();
        /// <summary>
        /// The first-seen bytes of each path touched, or null when the path did not exist. Later
        /// writes in the same test never replace that snapshot.
        /// </summary>
        private readonly Dictionary<string, byte[]> m_Kept = new Dictionary<string, byte[]>();

        public Sandbox()
        {
            Keep(ConfigFile);
            // Deleted after keeping, so every test starts with no settings file.
            File.Delete(ConfigFile);
        }

        private void Keep(string path)
        {
            if (!m_Kept.ContainsKey(path))
            {
                m_Kept.Add(path, File.Exists(path) ? File.ReadAllBytes(path) : null);
            }
        }

        public void WriteBesideProgram(string name, string text)
        {
            string path = Path.Combine(ProgramFolder, name);
            // Kept before writing, so Dispose can restore the file or delete it.
            Keep(path);
            File.WriteAllText(path, text);
        }

        public delegate void Change(ref MySettingStruct setting);

        /// <summary>
        /// The defaults, changed by the test and saved as settings.xml.
        /// </summary>
        public static MySettingStruct SaveSettings(Change change)
        {
            // Deleted first, so ReadSettings gives plain defaults and earlier saves do not carry
            // over.
            File.Delete(ConfigFile);
            MySettingStruct setting = ReadSettings();
            change(ref setting);
            string errMsg;
            Assert.True(MySettingXml.Write(setting, out errMsg), errMsg);
            return setting;
        }

        public static MySettingStruct ReadSettings()
        {
            MySettingStruct setting = new MySettingStruct();
            string errMsg;
            // Read's result is ignored; a missing file still gives the defaults, as the settings
            // tests show.
            MySettingXml.Read(ref setting, out errMsg);
            return setting;
        }

        public void Dispose()
        {
            // Closing a form inside this loop is fine because OpenForms returns a copy.
            foreach (Form form in Ui.OpenForms())
            {
                form.Close();
            }
            foreach (KeyValuePair<string, byte[]> kept in m_Kept)
            {
                // A null snapshot means the file did not exist, so it is deleted rather than
                // written back.
                if (kept.Value == null)
                {
                    File.Delete(kept.Key);
                }
                else
                {
                    File.WriteAllBytes(kept.Key, kept.Value);
                }
            }
        }
    }

    /// <summary>
    /// Answers the windows that a test's own call opens, from a WinForms timer on the test's
    /// thread: each step acts, in turn, on an open form of its type that no step is acting on;
    /// message boxes are answered OK and their texts kept. After 60 s every window is closed, so
    /// that a stuck test ends. A step's failure is thrown from Dispose.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// The texts of the answered message boxes, in the order they appeared.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// A WinForms timer ticks on the thread that made it, also inside a modal dialog's loop, so
        /// steps run while the test is blocked on a click.
        /// </summary>
        private readonly System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Each step is paired with the form type it waits for. Only the head of the queue can run,
        /// so steps run strictly in the order they were queued.
        /// </summary>
        private readonly Queue<KeyValuePair<Type, Action<Form>>> m_Steps = new Queue<KeyValuePair<Type, Action<Form>>>();
        /// <summary>
        /// The forms a step is running on, so a tick during a step does not start the next step on
        /// the same form.
        /// </summary>
        private readonly HashSet<Form> m_Busy = new HashSet<Form>();
        /// <summary>
        /// Fixed when the object is made: 60 s from then.
        /// </summary>
        private readonly DateTime m_Deadline = DateTime.Now.AddSeconds(60);
        /// <summary>
        /// Only the first failure is kept.
        /// </summary>
        private Exception m_Failure;

        public Dialogs()
        {
            m_Timer.Interval = 50;
            m_Timer.Tick += Answer;
            m_Timer.Start();
        }

        public Dialogs Then<T>(Action<T> step) where T : Form
        {
            // The wrapper casts back to T, and Answer compares types with ==, so a step only gets
            // a form of exactly type T.
            m_Steps.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), delegate(Form form) { step((T)form); }));
            return this;
        }

        private void Answer(object sender, EventArgs e)
        {
            foreach (Form form in Ui.OpenForms())
            {
                // Past the deadline every open window is closed, the main one too.
                if (DateTime.Now > m_Deadline)
                {
                    form.Close();
                }
                else if (form.GetType().Name == "MessageBoxForm" && form.Visible && form.DialogResult == DialogResult.None)
                {
                    // A message box is known by its type name and answered once. Setting
                    // DialogResult closes it, and the None check skips a box already answered.
                    Messages.Add(Ui.Get<string>(form, "msgbox_text"));
                    form.DialogResult = DialogResult.OK;
                }
                else if (m_Steps.Count > 0 && m_Steps.Peek().Key == form.GetType() && form.Visible && !m_Busy.Contains(form))
                {
                    // Only the head step runs, and only on a visible form of its exact type that
                    // no step is busy with.
                    Action<Form> step = m_Steps.Dequeue().Value;
                    m_Busy.Add(form);
                    // BeginInvoke lets the tick return before the step runs, because the step may
                    // open a modal window of its own and block.
                    form.BeginInvoke(new MethodInvoker(delegate
                    {
                        try
                        {
                            step(form);
                        }
                        catch (Exception ex)
                        {
                            // A failing step closes its form so the blocked click returns and the
                            // test can end.
                            m_Failure = m_Failure ?? ex;
                            form.Close();
                        }
                        // The form is freed whether the step passed or failed.
                        m_Busy.Remove(form);
                    }));
                }
            }
        }

        public void Dispose()
        {
            // Stopped before reporting, so no step runs after the using block.
            m_Timer.Dispose();
            if (m_Failure != null)
            {
                throw new Exception("A dialog step failed", m_Failure);
            }
            // Every queued step must have run, so a dialog that never opened fails the test here.
            Assert.Empty(m_Steps);
        }
    }

    internal static class Ui
    {
        /// <summary>
        /// Private and public instance members, so designer fields and event handlers can be
        /// reached.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static Form[] OpenForms()
        {
            // Copied into an array because closing a form changes Application.OpenForms while it
            // is being walked.
            Form[] forms = new Form[Application.OpenForms.Count];
            ((ICollection)Application.OpenForms).CopyTo(forms, 0);
            return forms;
        }

        public static T Get<T>(object target, string field)
        {
            // A missing field throws here, because GetField then returns null.
            return (T)target.GetType().GetField(field, Members).GetValue(target);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Members).Invoke(target, args);
        }

        public static void Click(Form form, string button)
        {
            // Runs the button's Click handler as a user click would.
            Get<Button>(form, button).PerformClick();
        }

        public static void Type(Form form, string textBox, string text)
        {
            // Setting Text raises TextChanged as typing would, but no key events.
            Get<TextBox>(form, textBox).Text = text;
        }

        public static void Press(Form form, Keys keys)
        {
            // Shortcuts go to the handler named after the form's type plus _KeyDown, with the form
            // as the sender.
            Call(form, form.GetType().Name + "_KeyDown", form, new KeyEventArgs(keys));
        }

        public static Form1 ShowMainWindow(string localeId = "")
        {
            Form1 form = new Form1(localeId);
            form.Show();
            // DoEvents lets the window finish loading and showing before the test reads it.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Handles window messages until done, or for at most the given seconds.
        /// </summary>
        public static bool WaitFor(Func<bool> done, int seconds)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Checked once more after the loop, so a condition met right at the deadline still
            // counts.
            return done();
        }
    }
}
