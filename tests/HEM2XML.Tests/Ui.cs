using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HEM2XML.Tests
{
    /// <summary>
    /// Runs a start that shows a modal window and answers the windows it opens, in order, as a
    /// user would: each step gets the newest open window and returns true once it has dealt with it.
    /// </summary>
    static class Ui
    {
        public static void Run(Action start, params Func<Form, bool>[] steps)
        {
            Exception error = null;
            int next = 0;
            Thread thread = new Thread(() =>
            {
                bool busy = false;
                Stopwatch clock = Stopwatch.StartNew();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += delegate
                {
                    // A window that a modal box has disabled is not yet back in the user's hands.
                    Form top = Application.OpenForms.Count == 0 ? null : Application.OpenForms[Application.OpenForms.Count - 1];
                    if (busy || top == null || !top.Enabled)
                        return;
                    busy = true;
                    try
                    {
                        if (clock.Elapsed.TotalSeconds > 60)
                            throw new TimeoutException("Step " + next + " never matched; open window: " + top.Text);
                        if (next < steps.Length && steps[next](top))
                            next++;
                    }
                    catch (Exception e)
                    {
                        error = error ?? e;
                        foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray())
                            f.Close();
                    }
                    busy = false;
                };
                timer.Start();
                try
                {
                    start();
                }
                catch (Exception e)
                {
                    error = error ?? e;
                }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception("UI run failed", error);
            Assert.Equal(steps.Length, next);
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks a button after the current step returns, as a modal window may follow.</summary>
        public static void Click(Form form, string button)
        {
            form.BeginInvoke((Action)(() => Find<Button>(form, button).PerformClick()));
        }

        /// <summary>A step on the export dialog.</summary>
        public static Func<Form, bool> Dialog(Action<Form> act)
        {
            return form =>
            {
                if (!(form is Form_Export))
                    return false;
                act(form);
                return true;
            };
        }

        public static string Status(Form form)
        {
            return Find<StatusStrip>(form, "statusStripExport").Items["statusLabel"].Text;
        }

        /// <summary>A step that types the path into the save dialog and clicks Save.</summary>
        public static Func<Form, bool> SaveAs(string path)
        {
            return form =>
            {
                Control[] controls = All(form).ToArray();
                Button save = controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
                if (save == null)
                    return false;
                controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                form.BeginInvoke((Action)save.PerformClick);
                return true;
            };
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        /// <summary>A step that closes a message box with this caption and hands its text on.</summary>
        public static Func<Form, bool> MessageBox(string caption, Action<string> check = null)
        {
            return form =>
            {
                if (form.GetType().Name != "MessageBoxForm" || form.Text != caption)
                    return false;
                string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.Close();
                if (check != null)
                    check(text);
                return true;
            };
        }
    }
}
