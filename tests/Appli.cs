using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObteVan.Tests
{
    /// <summary>
    /// Starts the program as its users do (Program.Main) on a thread of its own, runs a test's
    /// steps on the main window once it is shown, then closes it.
    /// </summary>
    public static class Appli
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        // The X11 calls with which tests set a window's property as a window manager does (the
        // test display has none).
        [DllImport("libX11.so.6")] public static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] public static extern IntPtr XDefaultRootWindow(IntPtr d);
        [DllImport("libX11.so.6")] public static extern IntPtr XInternAtom(IntPtr d, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] public static extern int XChangeProperty(IntPtr d, IntPtr w, IntPtr prop, IntPtr type, int format, int mode, IntPtr[] data, int n);
        [DllImport("libX11.so.6")] public static extern int XCloseDisplay(IntPtr d);

        /// <summary>Removes the settings the program writes, so it starts from its defaults.</summary>
        public static void Reset()
        {
            foreach (var f in new[] { "quadazo_param.xml", "rails_param.xml", "clavier_param.xml", "interfaces_reseau.xml", "profil_capture_tcp.xml" })
                File.Delete(Path.Combine(Dir, f));
        }

        public static void Run(Action<frm_Main> steps)
        {
            Exception err = null;
            var t = new Thread(() =>
            {
                EventHandler idle = null;
                idle = (s, e) =>
                {
                    var f = Application.OpenForms["frm_Main"] as frm_Main;
                    if (f == null || !f.Visible) return;
                    Application.Idle -= idle;
                    try { steps(f); }
                    catch (Exception ex) { err = ex; }
                    f.Close();
                };
                Application.Idle += idle;
                try { typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null); }
                catch (Exception ex) { err = err ?? ex; }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(120000), "main window did not close");
            if (err != null) throw new Exception("in the main window", err);
        }

        /// <summary>
        /// Writes rails_param.xml with these rails, each IP, MAC, Defaut, NoCam, Port, Dome_IP,
        /// Dome_Port, Dome_User, Dome_Pwd.
        /// </summary>
        public static void Rails(params string[][] rows)
        {
            new XDocument(new XElement("Raildome", rows.Select(v => new XElement("Rail",
                new[] { "IP", "MAC", "Defaut", "NoCam", "Port", "Dome_IP", "Dome_Port", "Dome_User", "Dome_Pwd" }
                .Select((n, i) => new XElement(n, v[i])))))).Save(Path.Combine(Dir, "rails_param.xml"));
        }

        /// <summary>Shows a tab as the user does (buttons of hidden tabs ignore PerformClick).</summary>
        public static void Tab(frm_Main f, string page)
        {
            var tabs = Get<TabControl>(f, "tab_FreeMtion");
            tabs.SelectedTab = tabs.TabPages[page];
            Pump(100);
        }

        /// <summary>A control or field of the form, by its name in the code.</summary>
        public static T Get<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        /// <summary>Raises a protected On* event method of a control (OnMouseDown, OnKeyUp...).</summary>
        public static void Raise(Control c, string method, EventArgs e)
        {
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
        }

        /// <summary>Lets the form's pending messages and timers run for a while.</summary>
        public static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>Texts of the message boxes answered by Answer, in order.</summary>
        public static readonly List<string> Messages = new List<string>();
        static readonly Queue<DialogResult> answers = new Queue<DialogResult>();
        [ThreadStatic] static System.Windows.Forms.Timer answerer; // one per window thread: a timer ticks only on its own

        /// <summary>
        /// Answers the next message boxes (or other modal dialogs) with these results, in order,
        /// recording their texts in Messages. Call on the window's thread before the click.
        /// </summary>
        public static void Answer(params DialogResult[] results)
        {
            foreach (var r in results) answers.Enqueue(r);
            if (answerer != null) return;
            answerer = new System.Windows.Forms.Timer { Interval = 100 };
            answerer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (box == null || answers.Count == 0) return;
                var text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Messages.Add(text != null ? (string)text.GetValue(box) : box.Text);
                box.DialogResult = answers.Dequeue();
            };
            answerer.Start();
        }
    }
}
