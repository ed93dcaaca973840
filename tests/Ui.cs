using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Runs form code on its own STA thread and answers the modal dialogs it opens, as a user would: each message box is
    /// recorded and answered (No where it offers to open a folder, else Yes/OK), each folder dialog picks <see cref="Folder"/>.
    /// </summary>
    public static class Ui
    {
        public static readonly List<string> Messages = new List<string>();
        public static string Folder;
        public static Func<string, DialogResult> Answer = text => text.IndexOf("open", StringComparison.OrdinalIgnoreCase) >= 0 ? DialogResult.No : DialogResult.Yes;

        public static void Run(Action body)
        {
            Exception error = null;
            Messages.Clear();
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => AnswerDialogs();
                timer.Start();
                try { body(); }
                catch (Exception ex) { error = ex; }
                finally
                {
                    timer.Dispose();
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(TimeSpan.FromMinutes(3))) throw new TimeoutException("the form did not finish");
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>Pumps the form's messages until the condition holds (worker threads post back to the form).</summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("waited " + seconds + " s");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Calls a form's own (private) event handler, as its control would.</summary>
        public static void Click(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        static void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                Type type = form.GetType();
                if (type.FullName == "System.Windows.Forms.MessageBox+MessageBoxForm")
                {
                    string text = form.Text + ": " + type.GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    Messages.Add(text);
                    form.DialogResult = Answer(text);
                }
                else if (type.FullName == "System.Windows.Forms.CommonDialog+DialogForm")
                {
                    var dialog = type.GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).GetValue(form) as FolderBrowserDialog;
                    if (dialog != null && Folder != null) dialog.SelectedPath = Folder;
                    form.DialogResult = dialog != null && Folder != null ? DialogResult.OK : DialogResult.Cancel;
                }
            }
        }
    }
}
