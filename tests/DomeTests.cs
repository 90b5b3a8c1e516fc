using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ObteVan.Port_Serie;
using ObteVan.QuadaZo_funcs;
using Xunit;

namespace ObteVan.Tests
{
    /// <summary>Dome (PTZ tab), full screen, tray lock, language and quit.</summary>
    public class DomeTests : IDisposable
    {
        // What the dome SDK stand-in prints, and how far the checks have read it and the rail log.
        readonly StringWriter sdk = new StringWriter();
        readonly TextWriter console = Console.Out;
        int sdkPos, railPos = RailLog().Length;

        public DomeTests() { Console.SetOut(TextWriter.Synchronized(sdk)); }

        public void Dispose() { Console.SetOut(console); }

        /// <summary>Checks that these SDK calls were printed, in this order, after the last ones checked.</summary>
        void Sdk(params string[] calls)
        {
            foreach (var c in calls)
            {
                int i = sdk.ToString().IndexOf(c, sdkPos);
                Assert.True(i >= 0, "dome SDK call not seen: " + c + "\n" + sdk.ToString().Substring(sdkPos));
                sdkPos = i + c.Length;
            }
        }

        /// <summary>The same for the frames the rail stand-in printed (tests/bin/rail.log, written by test.sh).</summary>
        void Rail(params string[] frames)
        {
            Appli.Pump(300);
            foreach (var fr in frames)
            {
                int i = RailLog().IndexOf(fr, railPos);
                Assert.True(i >= 0, "rail frame not seen: " + fr);
                railPos = i + fr.Length;
            }
        }

        static string RailLog()
        {
            using (var s = new FileStream(Path.Combine(Appli.Dir, "..", "..", "rail.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(s).ReadToEnd();
        }

        /// <summary>Rail 127.0.0.2 (camera 1, the default) with a dome, rail 127.0.0.3 (camera 2) without one.</summary>
        static void Rails()
        {
            Appli.Reset();
            Appli.Rails(new[] { "127.0.0.2", "02:00:00:00:00:02", "1", "1", "1500", "127.0.0.64", "8000", "admin", "12345" },
                        new[] { "127.0.0.3", "02:00:00:00:00:03", "0", "2", "1500", "", "", "", "" });
        }

        /// <summary>
        /// Runs each step on the dialog of that name (or title) the next times it is shown (a
        /// showing beyond the steps is closed). Call on the window's thread before the action that
        /// shows it; stop the timer it returns afterwards.
        /// </summary>
        static Timer OnDialog(string name, params Action<Form>[] steps)
        {
            int n = 0;
            bool busy = false, closed = true;
            var t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                var d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => (x.Name == name || x.Text == name) && x.Visible);
                if (d == null) closed = true;
                if (d == null || busy || !closed) return;
                busy = true; closed = false;
                if (n < steps.Length) steps[n++](d); else d.Close();
                busy = false; closed = !d.Visible;
            };
            t.Start();
            return t;
        }

        static void Press(Control c, int ms = 0)
        {
            Appli.Raise(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Appli.Pump(ms);
            Appli.Raise(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        static void Key(Control c, Keys k)
        {
            Appli.Raise(c, "OnKeyDown", new KeyEventArgs(k));
            Appli.Raise(c, "OnKeyUp", new KeyEventArgs(k));
        }

        static string Window(Control c) { return "window=0x" + c.Handle.ToInt64().ToString("X"); }

        // Déconnexion stops the live view; Connexion logs in to the selected row's dome and
        // starts the live view in the preview box.
        [Fact]
        public void Connexion_LogsInToTheRowsDomeAndStartsTheLiveView()
        {
            Rails();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PTZ");
                Sdk("NET_DVR_Login_V30 127.0.0.64:8000 user=admin", "NET_DVR_RealPlay_V40");
                Appli.Get<Button>(f, "btn_PTZ_Deconnexion").PerformClick();
                Sdk("NET_DVR_StopRealPlay");
                Assert.Equal(-1, Appli.Get<int>(f, "m_lRealHandle"));
                Appli.Get<Button>(f, "btn_PTZ_Connexion").PerformClick();
                Sdk("NET_DVR_Init", "NET_DVR_Login_V30 127.0.0.64:8000 user=admin",
                    "NET_DVR_RealPlay_V40 user=" + Appli.Get<int>(f, "m_lUserID") + " channel=1 " + Window(f.RealPlayWnd));
                Assert.True(Appli.Get<int>(f, "m_lRealHandle") >= 0);
                Assert.True(Appli.Get<ComboBox>(f, "combo_PTZ_Preset").Enabled);
            });
        }

        // Connect_Dome: logout refused while the live view runs, logout, login on a port above 32767,
        // failed login; no dome in the row.
        [Fact]
        public void ConnectDome_LogoutAndLoginBranches()
        {
            Rails();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PTZ");
                var connexion = Appli.Get<Button>(f, "btn_PTZ_Connexion");
                int user = Appli.Get<int>(f, "m_lUserID");
                Appli.Answer(DialogResult.OK, DialogResult.OK, DialogResult.OK);
                connexion.PerformClick();
                Assert.Equal("Please stop live view firstly", Appli.Messages.Last());
                Assert.Equal(user, Appli.Get<int>(f, "m_lUserID"));

                Action logout = () =>
                {
                    typeof(frm_Main).GetField("m_lRealHandle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, -1);
                    connexion.PerformClick();
                    Sdk("NET_DVR_Logout user=" + user);
                    Assert.Equal(-1, Appli.Get<int>(f, "m_lUserID"));
                };
                logout();

                // A port above 32767 reaches the login call as given.
                funcs_QuadaZo.liste_Rails[0, 6] = "40000";
                connexion.PerformClick();
                Sdk("NET_DVR_Login_V30 127.0.0.64:40000 user=admin");
                user = Appli.Get<int>(f, "m_lUserID");
                logout();

                funcs_QuadaZo.liste_Rails[0, 6] = "0";
                connexion.PerformClick();
                Assert.Equal("NET_DVR_Login_V30 failed, error code= 7", Appli.Messages.Last());
                Assert.False(Appli.Get<Button>(f, "btn_PTZ_Set_Preset").Enabled);

                Appli.Raise(Appli.Get<DataGridView>(f, "dtg_ListeRails"), "OnCellContentClick", new DataGridViewCellEventArgs(10, 1));
                Assert.Equal("Aucun Dome n'a été configuré pour le Rail:02:00:00:00:00:03 !", Appli.Messages.Last());
            });
        }

        // Each arrow, diagonal and zoom picture sends its command on press and its stop on
        // release; auto pan starts on one press and stops on the next; the focus pictures hold the
        // rail forward and back.
        [Fact]
        public void PtzPictures_SendStartAndStop_FocusPicturesMoveTheRail()
        {
            Rails();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PTZ");
                string user = "user=" + Appli.Get<int>(f, "m_lUserID") + " channel=1 command=";
                foreach (var p in new[] { "UP_LEFT 25", "UP 21", "UP_RIGHT 26", "LEFT 23", "RIGHT 24", "DOWN_LEFT 27", "DOWN 22", "DOWN_RIGHT 28", "ZOOM_PLUS 11", "ZOOM_MOINS 12" })
                {
                    var pc = p.Split(' ');
                    Press(Appli.Get<PictureBox>(f, "pic_PTZ_" + pc[0]));
                    Sdk(user + pc[1] + " stop=0 speed=4", user + pc[1] + " stop=1 speed=4");
                }
                Press(Appli.Get<PictureBox>(f, "pic_PTZ_AUTO"));
                Press(Appli.Get<PictureBox>(f, "pic_PTZ_AUTO"));
                Sdk(user + "29 stop=0", user + "29 stop=1");

                Press(Appli.Get<PictureBox>(f, "pic_PTZ_FOCUS_MOINS"), 700);
                Rail("127.0.0.2 <- ", "forward speed 6", "stop at");
                Press(Appli.Get<PictureBox>(f, "pic_PTZ_FOCUS_PLUS"), 700);
                Rail("127.0.0.2 <- ", "backward speed 6", "stop at");
            });
        }

        // Save (after Yes), name, call and delete (after Yes) preset 3; the rail gets its own
        // store and call frames (its presets count from 0).
        [Fact]
        public void Presets_SaveNameCallAndDelete()
        {
            Rails();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PTZ");
                var name = Appli.Get<TextBox>(f, "PreSetName");
                Appli.Get<ComboBox>(f, "combo_PTZ_Preset").Text = "3";
                Appli.Answer(DialogResult.Yes, DialogResult.OK, DialogResult.OK);
                Appli.Get<Button>(f, "btn_PTZ_Set_Preset").PerformClick();
                Sdk("command=8 preset=3");
                Rail("127.0.0.2 <- ", "store preset 2");
                Assert.Equal("Sauvegarde réussie.", Appli.Messages.Last());

                name.Text = "Entree";
                Appli.Get<Button>(f, "PreSetSet").PerformClick();
                Sdk("NET_DVR_SetDVRConfig", "preset 3 name \"Entree\"");
                Assert.Equal("Configuration réussie", Appli.Messages.Last());

                name.Text = "";
                Appli.Get<Button>(f, "btn_PTZ_Call_Preset").PerformClick();
                Sdk("command=39 preset=3");
                Rail("127.0.0.2 <- ", "call preset 2");
                Assert.Equal("Entree", name.Text.TrimEnd('\0'));

                Appli.Answer(DialogResult.Yes, DialogResult.OK);
                Appli.Get<Button>(f, "btn_PTZ_Delete_Preset").PerformClick();
                Sdk("command=9 preset=3");
                Assert.Equal("Suppression réussie", Appli.Messages.Last());
            });
        }

        // The preset sent for a combo entry: item i of the list ("1".."16") is preset i+1 on the
        // dome and preset i (hex) in the rail's frame.
        [Theory]
        [InlineData("1", 1, "store preset 0")]
        [InlineData("16", 16, "store preset 15")]
        public void PresetNumber_IsTheComboEntry(string entry, int preset, string rail)
        {
            Rails();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PTZ");
                Appli.Get<ComboBox>(f, "combo_PTZ_Preset").Text = entry;
                Appli.Answer(DialogResult.Yes, DialogResult.OK);
                Appli.Get<Button>(f, "btn_PTZ_Set_Preset").PerformClick();
                Sdk("command=8 preset=" + preset + "\n");
                Rail("127.0.0.2 <- ", rail + ",");
                Assert.Equal("Sauvegarde réussie.", Appli.Messages.Last());
            });
        }

        // The full-screen picture opens the full-screen view on a new login; arrows, + and -
        // drive the dome, A and R the rail; Escape comes back and the main view reconnects. A
        // double click on the preview opens it too, and the icon comes back.
        [Fact]
        public void FullScreen_KeysDriveDomeAndRail_EscapeAndIconComeBack()
        {
            Rails();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PTZ");
                string full = null, user = null;
                var t = OnDialog("frm_PleinEcran", p =>
                {
                    full = Window(((frm_PleinEcran)p).RealPlayWnd);
                    user = "user=" + ((frm_PleinEcran)p).m_lUserID + " channel=1 command=";
                    foreach (var k in new[] { Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.Add, Keys.Subtract })
                        Key(p, k);
                    Appli.Raise(p, "OnKeyDown", new KeyEventArgs(Keys.A));
                    Appli.Pump(700);
                    Appli.Raise(p, "OnKeyUp", new KeyEventArgs(Keys.A));
                    Key(p, Keys.R);
                    Appli.Raise(p, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                }, p =>
                {
                    full = Window(((frm_PleinEcran)p).RealPlayWnd);
                    Appli.Raise(Appli.Get<PictureBox>(p, "pic_Quit_Fullscreen"), "OnClick", EventArgs.Empty);
                });
                Appli.Raise(Appli.Get<PictureBox>(f, "pic_Fullscreen"), "OnClick", EventArgs.Empty);
                Sdk("NET_DVR_StopRealPlay", "NET_DVR_Login_V30 127.0.0.64:8000", full);
                foreach (var c in new[] { 21, 22, 23, 24, 11, 12 })
                    Sdk(user + c + " stop=0 speed=4", user + c + " stop=1 speed=4");
                Rail("127.0.0.2 <- ", "forward speed 6", "stop at", "backward", "stop at");
                Sdk("NET_DVR_StopRealPlay", "NET_DVR_Login_V30 127.0.0.64:8000", Window(f.RealPlayWnd));
                Assert.False(frm_Main.mode_PleinEcran);

                Appli.Raise(f.RealPlayWnd, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0));
                t.Stop();
                Sdk("NET_DVR_Login_V30 127.0.0.64:8000", full, "NET_DVR_StopRealPlay", "NET_DVR_Login_V30 127.0.0.64:8000", Window(f.RealPlayWnd));
                Assert.False(frm_Main.mode_PleinEcran);
            });
        }

        // Recupere_Infos_PTZ and infos_PTZ_Actuelles read the zoom as hex digits: 0x0010 is 1.0,
        // 0x0230 is 23.0 (the dome stand-in's range and position).
        [Fact]
        public void Zoom_IsReadAsHexDigits()
        {
            Rails();
            Appli.Run(f =>
            {
                foreach (var m in new[] { "Recupere_Infos_PTZ", "infos_PTZ_Actuelles" })
                    typeof(frm_Main).GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(f, null);
                Assert.Equal(1.0f, Appli.Get<float>(f, "ptz_ZoomPosMin"), 3);
                Assert.Equal(23.0f, Appli.Get<float>(f, "ptz_ZoomPosMax"), 3);
                Assert.Equal(1.0f, Appli.Get<float>(f, "ptz_ZoomPos"), 3);
            });
        }

        // frm_Dome (the dome button of a row): an IP block above 255 becomes 255; Valider needs a
        // port from 1 to 65535 and a user and password of 2 characters or more.
        [Theory]
        [InlineData("127", "8000", "admin", "12345", "127", true)]
        [InlineData("300", "8000", "admin", "12345", "255", true)]
        [InlineData("127", "0", "admin", "12345", "127", false)]
        [InlineData("127", "65536", "admin", "12345", "127", false)]
        [InlineData("127", "8000", "a", "12345", "127", false)]
        [InlineData("127", "8000", "admin", "1", "127", false)]
        public void DomeDialog_ChecksItsFields(string block, string port, string user, string pwd, string shown, bool valider)
        {
            Rails();
            Appli.Run(f =>
            {
                string text = null;
                bool? enabled = null;
                var t = OnDialog("frm_Dome", d =>
                {
                    var ip = new[] { block, "0", "0", "64" };
                    for (int i = 0; i < 4; i++) Appli.Get<TextBox>(d, "txt_New_IP_" + (i + 1)).Text = ip[i];
                    Appli.Get<TextBox>(d, "txt_PortDome").Text = port;
                    Appli.Get<TextBox>(d, "txt_UserDome").Text = user;
                    Appli.Get<TextBox>(d, "txt_PwdDome").Text = pwd;
                    text = Appli.Get<TextBox>(d, "txt_New_IP_1").Text;
                    enabled = Appli.Get<Button>(d, "btn_Valider").Enabled;
                    Appli.Get<Button>(d, "btn_Annuler").PerformClick();
                });
                Appli.Raise(Appli.Get<DataGridView>(f, "dtg_ListeRails"), "OnCellContentClick", new DataGridViewCellEventArgs(5, 1));
                t.Stop();
                Assert.Equal(shown, text);
                Assert.Equal(valider, enabled);
            });
        }

        /// <summary>
        /// Does what a window manager does when the window is minimised (the test display has
        /// none): marks it hidden in _NET_WM_STATE; once the window has taken the state, clears
        /// the mark again, as no window manager is there to clear it when the window is shown.
        /// </summary>
        static void Minimise(Form f)
        {
            var hwnd = Type.GetType("System.Windows.Forms.Hwnd, System.Windows.Forms").GetMethod("ObjectFromHandle").Invoke(null, new object[] { f.Handle });
            var w = (IntPtr)hwnd.GetType().GetField("whole_window", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(hwnd);
            foreach (var state in new[] { "_NET_WM_STATE_HIDDEN", null })
            {
                var d = Appli.XOpenDisplay(null);
                var atoms = state == null ? new IntPtr[0] : new[] { Appli.XInternAtom(d, state, false) };
                Appli.XChangeProperty(d, w, Appli.XInternAtom(d, "_NET_WM_STATE", false), (IntPtr)4, 32, 0, atoms, atoms.Length);
                Appli.XCloseDisplay(d);
                Appli.Pump(300);
            }
        }

        // Minimised, the window hides to the tray; a tray click asks the password; a wrong
        // one says so and the window stays hidden; the code's own password shows it again.
        [Fact]
        public void TrayClick_AsksThePassword()
        {
            Appli.Reset();
            Appli.Run(f =>
            {
                var tray = Appli.Get<NotifyIcon>(f, "notifyIcon1");
                Action click = () => typeof(NotifyIcon).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(tray, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                Action<Form, string> type = (d, pwd) =>
                {
                    Appli.Get<TextBox>(d, "txt_MDP").Text = pwd;
                    Appli.Get<Button>(d, "btn_Valider").PerformClick();
                };
                Minimise(f);
                Assert.Equal(FormWindowState.Minimized, f.WindowState);
                Assert.False(f.Visible);
                Assert.True(tray.Visible);

                string error = null;
                var t = OnDialog("frm_MotPasse", d =>
                {
                    var box = OnDialog(lang.erreur_saisie + "...", b => { error = Appli.Get<string>(b, "msgbox_text"); b.DialogResult = DialogResult.OK; });
                    type(d, "faux");
                    box.Stop();
                    Appli.Raise(Appli.Get<Button>(d, "btn_Annuler"), "OnClick", EventArgs.Empty);
                });
                click();
                t.Stop();
                Assert.Equal(lang.mdp_incorrect + "\n\n" + lang.reessayer, error);
                Assert.False(f.Visible);

                t = OnDialog("frm_MotPasse", d => type(d, frm_MotPasse.Mdp_Brirezo));
                click();
                t.Stop();
                Assert.True(f.Visible);
                Assert.Equal(FormWindowState.Normal, f.WindowState);
            });
        }

        // Each language of the list rewrites lang.xml and says it applies at the next start;
        // the next start reads that section into every text (xml_Lecture_Lang) and shows it.
        [Theory]
        [InlineData(0, "fr")]
        [InlineData(1, "en")]
        [InlineData(2, "es")]
        [InlineData(3, "pt")]
        public void Language_IsWrittenAndShownAtTheNextStart(int index, string code)
        {
            var file = Path.Combine(Appli.Dir, "lang.xml");
            var saved = File.ReadAllBytes(file);
            try
            {
                Appli.Reset();
                Appli.Run(f =>
                {
                    Appli.Answer(DialogResult.OK);
                    Appli.Get<ComboBox>(f, "langueSelect").SelectedIndex = index;
                    Assert.Equal(lang.message_change_lang, Appli.Messages.Last());
                });
                Assert.Equal(code, XDocument.Load(file).Root.Element("Lang_s").Value);

                string tab = null, quit = null;
                Appli.Run(f => { tab = Appli.Get<TabPage>(f, "tab_Rail").Text; quit = Appli.Get<Button>(f, "btn_quitter").Text; });
                var section = XDocument.Load(file).Root.Element(code);
                foreach (var field in typeof(lang).GetFields(BindingFlags.Public | BindingFlags.Static))
                    Assert.Equal(section.Element(field.Name).Value, (string)field.GetValue(null));
                Assert.Equal(section.Element("rail_quadazo").Value, tab);
                Assert.Equal(section.Element("quitter").Value, quit);
            }
            finally
            {
                File.WriteAllBytes(file, saved);
                lang.xml_Lecture_Lang();
            }
        }

        // Quitter stops listening to the COM port, the hub and the dome (live view, logout,
        // SDK cleanup), then the program exits; so does a user close (the close message), even
        // after the serial tab was shown with no port chosen.
        [Fact]
        public void Quitter_StopsListeningHubAndDomeThenExits()
        {
            Rails();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PortsSerie");
                Appli.Get<SerialPortManager>(f, "_spManager").CurrentSerialSettings.PortName = Environment.GetEnvironmentVariable("OBTEVAN_DESK");
                Appli.Get<Button>(f, "bnt_comport").PerformClick();
                Assert.Equal(" Ecoute...", SerialPortManager.Etat_Ecoute_COM);
                funcs_QuadaZo.Etat_Hub4com = "";
                int user = Appli.Get<int>(f, "m_lUserID");
                Appli.Get<Button>(f, "btn_quitter").PerformClick();
                Sdk("NET_DVR_StopRealPlay", "NET_DVR_Logout user=" + user, "NET_DVR_Cleanup");
            });
            Assert.Equal(" Stop...", SerialPortManager.Etat_Ecoute_COM);
            Assert.Equal("Arrêté.", funcs_QuadaZo.Etat_Hub4com);

            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PortsSerie");
                Assert.Null(Appli.Get<ComboBox>(f, "portNameComboBox").SelectedItem);
                funcs_QuadaZo.Etat_Hub4com = "";
                typeof(Form).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(f, new object[] { Message.Create(f.Handle, 0x10, IntPtr.Zero, IntPtr.Zero) });
                bool closed = f.IsDisposed;
                f.Dispose(); // ends this run even when the close was refused
                Assert.True(closed, "the window stays open");
                Assert.Equal("Arrêté.", funcs_QuadaZo.Etat_Hub4com);
            });
        }
    }
}
