using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ObteVan.Clavier;
using ObteVan.Const_String;
using ObteVan.Port_Serie;
using ObteVan.QuadaZo_funcs;
using ObteVan.Rail;
using Xunit;

namespace ObteVan.Tests
{
    /// <summary>Serial desk, virtual COM ports and input modes, and the rules they rest on.</summary>
    public class SerialTests : IDisposable
    {
        static readonly string Port = Environment.GetEnvironmentVariable("OBTEVAN_DESK") ?? "/dev/ttyS89";
        static readonly string Root = Path.GetFullPath(Path.Combine(Appli.Dir, "../../../.."));
        readonly string[,] mappage = Clavier_DCZ.tab_Mappage_Boutons;

        public SerialTests() { Appli.Reset(); }

        // The mode and automatic options live in static fields that outlast the window: read the
        // default settings back (the first call writes them, the second reads them).
        public void Dispose()
        {
            Appli.Reset();
            funcs_QuadaZo.xml_Lecture_Params_FreeMotion();
            funcs_QuadaZo.xml_Lecture_Params_FreeMotion();
            Appli.Reset();
            Clavier_DCZ.tab_Mappage_Boutons = mappage;
            rail.bascule_rail = 0;
        }

        // Types text at the desk (the other end of the program's serial port).
        static void Desk(string text)
        {
            var b = Encoding.ASCII.GetBytes(text);
            using (var s = new FileStream(Path.Combine(Root, "tests/bin/desk"), FileMode.Open, FileAccess.Write)) s.Write(b, 0, b.Length);
            Appli.Pump(300);
        }

        // quadazo_param.xml: virtual pair created, desk port listened to, the given mode and options.
        static void Params(int pupitre, int autoRcom, int autoCheck, int intervalle)
        {
            File.WriteAllText(Path.Combine(Appli.Dir, "quadazo_param.xml"), string.Format(
                "<Parametres_FreeMotion><Repertoires_App_Tierces><com0com/><hub4com/></Repertoires_App_Tierces><Virtual_COM>" +
                "<vcom1>COM40</vcom1><vcom2>COM50</vcom2><vcom_cree>1</vcom_cree><vcom_ecoute>{0}</vcom_ecoute><real_com/><baud_rate>9600</baud_rate>" +
                "<data_bits>8</data_bits><parity>None</parity><stop>One</stop></Virtual_COM><Parametres><Pupitre>{1}</Pupitre><Auto_VCOM>0</Auto_VCOM>" +
                "<Auto_RCOM>{2}</Auto_RCOM><Auto_Check>{3}</Auto_Check><Intervalle_Check>{4}</Intervalle_Check></Parametres></Parametres_FreeMotion>",
                Port, pupitre, autoRcom, autoCheck, intervalle));
        }

        // Arguments of the running hub whose arguments name this port, or null.
        static string Hub(string port)
        {
            return Process.GetProcessesByName("hub4com").Select(p => File.ReadAllText("/proc/" + p.Id + "/cmdline").Replace('\0', ' '))
                          .FirstOrDefault(a => a.Contains(port));
        }

        // The desk's text shows in the ASCII and hex boxes until Stop; the saved settings come
        // back at the next start and open the port (which then reads what came during the stop).
        [Fact]
        public void ListenToComPort()
        {
            var combos = new[] { "portNameComboBox", "baudRateComboBox", "parityComboBox", "stopBitsComboBox" };
            var valeurs = new object[] { Port, 19200, Parity.Even, StopBits.Two };
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PortsSerie");
                for (int i = 0; i < 4; i++)
                {
                    // Chosen as a user does: the binding takes the value when the focus moves on.
                    Appli.Get<ComboBox>(f, combos[i]).Focus();
                    Appli.Get<ComboBox>(f, combos[i]).SelectedItem = valeurs[i];
                }
                Appli.Get<Button>(f, "bnt_comport").Focus();
                Appli.Get<Button>(f, "bnt_comport").PerformClick();
                Desk("Hi");
                Appli.Get<Button>(f, "btn_stop_com").PerformClick();
                Desk("Lost");
                Assert.Equal("Hi", Appli.Get<TextBox>(f, "txt_Communications_COM").Text);
                Assert.Equal("48-69", Appli.Get<TextBox>(f, "txt_Communications_COM_RAW").Text);
                Appli.Get<Button>(f, "btn_Enregistrer_Port_Ecoute").PerformClick();
            });
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_PortsSerie");
                Assert.Equal(valeurs, combos.Select(c => Appli.Get<ComboBox>(f, c).SelectedItem));
                Appli.Get<Button>(f, "bnt_comport").PerformClick();
                Appli.Pump(300);
                Assert.Equal("Lost", Appli.Get<TextBox>(f, "txt_Communications_COM").Text);
            });
        }

        // Speed messages move and stop the active rail, orientation 2 reverses them; digit
        // keys then CAM (Stanley profile offsets) switch to the rail with camera 12.
        [Fact]
        public void DeskDrivesAndSwitchesRails()
        {
            Appli.Rails(new[] { 2, 3 }.Select(r => new[] { "127.0.0." + r, "02:00:00:00:00:0" + r, "0", r == 2 ? "1" : "12", "1901",
                "127.0.0.9", "8000", "admin", "12345" }).ToArray());
            Params(1, 0, 0, 10);
            var log = Path.Combine(Root, "tests/bin/rail.log");
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_Claviers");
                Appli.Get<Button>(f, "btn_configuration_par_defaut").PerformClick();
                Appli.Answer(DialogResult.OK);
                Appli.Get<Button>(f, "btn_enregistrer_config_clavier").PerformClick();
                Appli.Tab(f, "tab_Rail");
                Appli.Get<Button>(f, "btn_Charger_Configs_Rails").PerformClick();
                Appli.Raise(Appli.Get<DataGridView>(f, "dtg_ListeRails"), "OnCellContentClick", new DataGridViewCellEventArgs(10, 0));
                Appli.Tab(f, "tab_PortsSerie");
                Appli.Get<Button>(f, "bnt_comport").PerformClick();
                int avant = File.ReadAllLines(log).Length;
                Desk("[S+30]");
                Desk("[S+00]");
                Appli.Get<ComboBox>(f, "cmb_Orientation_Clavier").SelectedIndex = 2;
                Desk("[S+30]");
                Desk("[S+00]");
                Assert.Equal(new[] { "forward speed 23", "stop", "backward speed 23", "stop" },
                             File.ReadAllLines(log).Skip(avant).Where(l => l.StartsWith("127.0.0.2 <- FF01000030306"))
                                 .Select(l => l.Substring(l.IndexOf("): ") + 3).Split(new[] { " at " }, StringSplitOptions.None)[0]));
                Desk("[K-34]");
                Desk("[K-35]");
                Desk("[K-66]");
                Assert.Equal("127.0.0.3", rail.rail_selectionne_ip);
                Assert.Equal(const_str.str_StatusBar_Cell6 + "12.", f.StatusBar.BarItems[5].BarItemText);
            });
        }

        // Folders, virtual pair created then renamed, hub started and stopped, link deleted.
        [Fact]
        public void VirtualPairAndHub()
        {
            Appli.Run(f =>
            {
                var stubs = Path.Combine(Root, "stubs");
                var paire = Appli.Get<Label>(f, "lbl_Ports_Virtualises");
                var hub = f.StatusBar.BarItems[0];
                Appli.Tab(f, "tab_PortsSerie");
                // Under Mono an empty listen port fails validation and the window then refuses to close.
                Appli.Get<ComboBox>(f, "portNameComboBox").SelectedItem = Port;
                Appli.Get<TextBox>(f, "txt_Repertoire_com0com").Text = stubs;
                Appli.Get<TextBox>(f, "txt_Hub4com").Text = stubs + "/bin";
                Appli.Answer(DialogResult.OK, DialogResult.OK);
                Appli.Get<Button>(f, "btn_com0com").PerformClick();
                Appli.Get<Button>(f, "btn_hub4com").PerformClick();
                Assert.Equal(new[] { stubs, stubs + "/bin" }, new[] { funcs_QuadaZo.Repertoire_com0com, funcs_QuadaZo.Repertoire_hub4com });
                Appli.Get<TextBox>(f, "txt_VCom1").Text = "COM40";
                Appli.Get<TextBox>(f, "txt_VCom2").Text = "COM50";
                Appli.Get<Button>(f, "btn_Creer_VCom").PerformClick();
                Appli.Get<TextBox>(f, "txt_VCom1").Text = "COM41";
                Appli.Get<Button>(f, "btn_Creer_VCom").PerformClick();
                Assert.Equal(const_str.str_Ports + "COM41" + const_str.str_Et + "COM50" + const_str.str_Sont_Virtualises, paire.Text);
                Appli.Get<ComboBox>(f, "combo_Real_Port").SelectedItem = Port;
                Appli.Get<Button>(f, "Btn_Creer_Hub").PerformClick();
                Appli.Pump(300);
                Assert.NotNull(Hub(Port));
                Assert.Equal(const_str.str_StatusBar_Cell1 + "En cours d'éxécution...", hub.BarItemText);
                Appli.Get<Button>(f, "btn_StopHub4com").PerformClick();
                Appli.Pump(300);
                Assert.Null(Hub(Port));
                Assert.Equal(const_str.str_StatusBar_Cell1 + "Arrêté.", hub.BarItemText);
                Appli.Get<Button>(f, "btn_Gestion_com0com").PerformClick();
                Appli.Get<Button>(f, "btn_Supprimer_VCom").PerformClick();
                Assert.Equal(const_str.str_Aucune_Virtualisation, paire.Text);
            });
        }

        // Each radio button sets its mode (status bar, timers); with the desk mode, auto real
        // port and a 1 s check, a stopped listener comes back; all of it survives a restart.
        [Fact]
        public void InputModeAndAutomaticListening()
        {
            Params(0, 0, 0, 10);
            Appli.Run(f =>
            {
                var cellule = f.StatusBar.BarItems[3];
                var check = Appli.Get<Timer>(f, "timer_VCOM_PortCOM");
                var intervalle = Appli.Get<TextBox>(f, "txt_Intervalle_Check");
                Appli.Get<RadioButton>(f, "rad_TCP").Checked = true;
                Assert.Equal(const_str.str_StatusBar_TCP_Cell4, cellule.BarItemText);
                Appli.Get<RadioButton>(f, "rad_Joystick").Checked = true;
                Assert.Equal(const_str.str_StatusBar_Cell4, cellule.BarItemText);
                Appli.Get<RadioButton>(f, "rad_Pupitre").Checked = true;
                Assert.Equal(const_str.str_StatusBar_Clavier, cellule.BarItemText);
                Assert.False(Appli.Get<Timer>(f, "timer_Joystick").Enabled);
                Appli.Get<CheckBox>(f, "chk_Auto_RCOM").Checked = true;
                Appli.Get<CheckBox>(f, "chk_Auto_Check").Checked = true;
                var touche = new KeyPressEventArgs('a');
                Appli.Raise(intervalle, "OnKeyPress", touche);
                Assert.True(touche.Handled);
                intervalle.Text = "1";
                Appli.Tab(f, "tab_Param");
                Appli.Get<Button>(f, "btn_Enreg_Params_Auto_COM").PerformClick();
                Assert.True(check.Enabled && check.Interval == 1000);
                Assert.Equal(" Ecoute...", SerialPortManager.Etat_Ecoute_COM);
                Appli.Tab(f, "tab_PortsSerie");
                Appli.Get<Button>(f, "btn_stop_com").PerformClick();
                Assert.Equal(" Stop...", SerialPortManager.Etat_Ecoute_COM);
                Appli.Pump(1500);
                Desk("back");
                Assert.Equal("back", Appli.Get<TextBox>(f, "txt_Communications_COM").Text);
            });
            Appli.Run(f =>
            {
                Assert.True(Appli.Get<RadioButton>(f, "rad_Pupitre").Checked);
                Assert.True(Appli.Get<CheckBox>(f, "chk_Auto_RCOM").Checked && Appli.Get<CheckBox>(f, "chk_Auto_Check").Checked);
                Assert.Equal("1", Appli.Get<TextBox>(f, "txt_Intervalle_Check").Text);
            });
        }

        // Maj_Parametres: the check runs every Intervalle_Check seconds, every 30 s for 0; Enregistrer
        // needs at least 1 in the box.
        [Theory]
        [InlineData(0, 30000, false)]
        [InlineData(4, 4000, true)]
        public void PeriodicCheck_Interval(int secondes, int ms, bool enregistrable)
        {
            Params(1, 0, 1, secondes);
            Appli.Run(f =>
            {
                var check = Appli.Get<Timer>(f, "timer_VCOM_PortCOM");
                Assert.True(check.Enabled);
                Assert.Equal(ms, check.Interval);
                Assert.Equal(enregistrable, Appli.Get<Button>(f, "btn_Enreg_Params_Auto_COM").Enabled);
            });
        }

        // TraiteReception_Data_VCOM: the desk's speed steps, an unlisted one keeping the speed, and
        // orientation 2 swapping the directions.
        [Theory]
        [InlineData(1, "[S+05]", 1, -1)]
        [InlineData(1, "[S+10]", 6, -1)]
        [InlineData(1, "[S+70]", 63, -1)]
        [InlineData(1, "[S-30]", -1, 23)]
        [InlineData(1, "[S+15]", -1, -1)]
        [InlineData(2, "[S+30]", -1, 23)]
        [InlineData(2, "[S-50]", 43, -1)]
        [InlineData(2, "[S+00]", 0, 0)]
        public void DeskSpeeds(int orientation, string message, int avant, int arriere)
        {
            Clavier_DCZ.Orientation_Clavier = orientation;
            rail.rail_selectionne_ip = "";
            rail.vitesse_avant = rail.vitesse_arriere = -1;
            rail.TraiteReception_Data_VCOM(message);
            Assert.Equal(new[] { avant, arriere }, new[] { rail.vitesse_avant, rail.vitesse_arriere });
        }

        // Change_Camera_Pupitre: mapped digit keys (up to three) then CAM give the camera number, a
        // key past CAM gives -1, CAM alone waits, messages not six long are ignored; the desk mode
        // reads the VCom offsets, the joystick mode the HID ones.
        [Theory]
        [InlineData(1, "21 22 30", 12)]
        [InlineData(1, "21 22 23 24 30", 123)]
        [InlineData(1, "21 31", -1)]
        [InlineData(1, "30", 0)]
        [InlineData(1, "21 222 30", 1)]
        [InlineData(0, "41 42 50", 12)]
        public void DeskKeys(int mode, string touches, int bascule)
        {
            Clavier_DCZ.tab_Mappage_Boutons = new string[14, 2];
            for (int i = 0; i < 14; i++)
            {
                Clavier_DCZ.tab_Mappage_Boutons[i, 0] = (40 + i).ToString();
                Clavier_DCZ.tab_Mappage_Boutons[i, 1] = (20 + i).ToString();
            }
            funcs_QuadaZo.Utilisation_Pupitre = mode;
            rail.Selection_Camera_Clavier = "";
            rail.bascule_rail = 0;
            foreach (var t in touches.Split(' ')) rail.Change_Camera_Pupitre("[K-" + t + "]");
            Assert.Equal(bascule, rail.bascule_rail);
        }

        // Lance_Hub_Virtuel: parity and stop bits by enum name (any case) to hub4com's letters and
        // digits, left out when not set.
        [Theory]
        [InlineData("None", "One", "--data=8 --parity=n --stop=1")]
        [InlineData("odd", "Two", "--data=8 --parity=o --stop=2")]
        [InlineData("Space", "", "--data=8 --parity=s")]
        [InlineData("", "", "--baud=9600 --data=8")]
        public void Hub_ParityAndStopBits(string parite, string stop, string attendu)
        {
            funcs_QuadaZo.Repertoire_hub4com = Path.Combine(Root, "stubs/bin");
            funcs_QuadaZo.Real_COM_Baud_rate = "9600";
            funcs_QuadaZo.Real_COM_Data_Bits = "8";
            funcs_QuadaZo.Real_COM_Parity = parite;
            funcs_QuadaZo.Real_COM_Stop = stop;
            funcs_QuadaZo.Lance_Hub_Virtuel("COMTEST", "A", "B");
            Appli.Pump(200);
            var args = Hub("COMTEST");
            funcs_QuadaZo.Arrete_Hub_Virtuel();
            Assert.EndsWith(attendu, args.Substring(0, args.IndexOf('\\')).Trim());
        }

        // xml_Ecriture_Params_FreeMotion rewrites only the group it is given.
        [Theory]
        [InlineData("Repertoire", "com0com")]
        [InlineData("Virtual_COM", "vcom1")]
        [InlineData("Parametres", "Pupitre")]
        [InlineData("", null)]
        public void ParamsFile_WritesOnlyTheNamedGroup(string groupe, string champ)
        {
            funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("");
            funcs_QuadaZo.Repertoire_com0com = funcs_QuadaZo.V_COM1 = "7";
            funcs_QuadaZo.Utilisation_Pupitre = 7;
            funcs_QuadaZo.xml_Ecriture_Params_FreeMotion(groupe);
            Assert.Equal(champ, XDocument.Load(Path.Combine(Appli.Dir, "quadazo_param.xml")).Descendants()
                                         .Where(e => !e.HasElements && e.Value == "7").Select(e => e.Name.LocalName).SingleOrDefault());
        }
    }
}
