using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ObteVan.QuadaZo_funcs;
using ObteVan.Rail;
using Xunit;

namespace ObteVan.Tests
{
    /// <summary>
    /// A rail of the test's own (on 127.0.0.9): records each frame
    /// it gets, in hex, and sends back what reply gives (nothing for null).
    /// </summary>
    sealed class FakeRail : IDisposable
    {
        readonly UdpClient u = new UdpClient();
        readonly List<string> got = new List<string>();

        public FakeRail(string ip, int port, Func<byte[], byte[]> reply)
        {
            u.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            u.Client.Bind(new IPEndPoint(IPAddress.Parse(ip), port));
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var src = new IPEndPoint(IPAddress.Any, 0);
                        var b = u.Receive(ref src);
                        lock (got) got.Add(RailTests.Hex(b));
                        var r = reply(b);
                        if (r != null) u.Send(r, r.Length, src);
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>The frames received so far, once n have arrived or after a second.</summary>
        public List<string> Frames(int n)
        {
            for (int i = 0; i < 100 && got.Count < n; i++) Thread.Sleep(10);
            lock (got) return got.ToList();
        }

        public void Dispose() { u.Close(); }
    }

    public class RailTests : IDisposable
    {
        const string R2 = "127.0.0.2 02:00:00:00:00:02 1 1500", R3 = "127.0.0.3 02:00:00:00:00:03 2 1500",
                     R9 = "127.0.0.9 02:00:00:00:00:09 9 1500", Status = "FF01EFFE02304E0000";

        public static string Hex(byte[] b) { return BitConverter.ToString(b).Replace("-", ""); }
        static byte[] Bytes(string h) { return rail.StringToByteArrayFastest(h); }

        /// <summary>
        /// A status block: version 0x2345, speeds 101 81 40 60 75 70 434, distance 12340, position
        /// 1000, firmware "207", battery 1000, then the status word; cut to len bytes.
        /// </summary>
        static byte[] Block(int status, int len)
        {
            return Bytes("55AA45236500510028003C004B004600B201000034300000E803323037E803"
                         + (status & 255).ToString("X2") + (status >> 8).ToString("X2")).Take(len).ToArray();
        }

        /// <summary>Starts the program with these rails ("ip mac cam port") in rails_param.xml, none default.</summary>
        static void Run(string[] rails, Action<frm_Main, DataGridView> steps)
        {
            Appli.Reset();
            Appli.Rails(rails.Select(r => r.Split(' ')).Select(w => new[] { w[0], w[1], "0", w[2], w[3], "", "", "", "" }).ToArray());
            Appli.Run(f => steps(f, Appli.Get<DataGridView>(f, "dtg_ListeRails")));
        }

        // A later start asks the last rail for its status: not a fake rail that is gone. No
        // settings of these tests stay for the next ones.
        public void Dispose() { rail.sender = null; Appli.Reset(); }

        /// <summary>Clicks a button cell of the rails grid (10 state, 11 up, 12 down, 13 edit, 5 dome).</summary>
        static void Cell(DataGridView g, int col, int row) { Appli.Raise(g, "OnCellContentClick", new DataGridViewCellEventArgs(col, row)); }

        static void DoubleClick(DataGridView g, int row)
        {
            g.CurrentCell = g.Rows[row].Cells[1];
            Appli.Raise(g, "OnDoubleClick", EventArgs.Empty);
        }

        static string[] Row(DataGridView g, int row) { return g.Rows[row].Cells.Cast<DataGridViewCell>().Take(10).Select(c => "" + c.Value).ToArray(); }

        static void Click(Form f, string button) { Appli.Get<Button>(f, button).PerformClick(); }

        static void Text(Form f, string box, string text) { Appli.Get<TextBox>(f, box).Text = text; }

        static TrackBar Trb(Form f, string name) { return Appli.Get<TrackBar>(f, name); }

        /// <summary>Runs act once on the dialog T when it shows (the dialog is modal: call before the click that opens it).</summary>
        static void When<T>(Action<T> act) where T : Form
        {
            var t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                var d = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (d == null) return;
                t.Stop();
                act(d);
            };
            t.Start();
        }

        /// <summary>Gives this window the focus as a window manager does (_NET_ACTIVE_WINDOW on the root).</summary>
        static void Focus(IntPtr window)
        {
            var x = Appli.XOpenDisplay(null);
            Appli.XChangeProperty(x, Appli.XDefaultRootWindow(x), Appli.XInternAtom(x, "_NET_ACTIVE_WINDOW", false), (IntPtr)33, 32, 0, new[] { window }, 1);
            Appli.XCloseDisplay(x);
        }

        static void Select9()
        {
            rail.rail_selectionne_ip = "127.0.0.9";
            rail.rail_selectionne_mac = "02:00:00:00:00:09";
            rail.InitComRail();
        }

        // Both stand-in rails answer each of the twenty broadcasts (ten per port); each is
        // listed once, with the port that answered first.
        [Fact]
        public void Search_ListsEachRailOnceWithItsPort()
        {
            Run(new[] { R9 }, (f, g) =>
            {
                Click(f, "btn_RechercherRail");
                Assert.Equal(2, g.RowCount);
                Assert.Equal(new[] { "1", "127.0.0.2", "02:00:00:00:00:02", "1", "1500" }, Row(g, 0).Take(5));
                Assert.Equal(new[] { "2", "127.0.0.3", "02:00:00:00:00:03", "2", "1500" }, Row(g, 1).Take(5));
            });
        }

        // Enregistrer writes the grid only after Yes; Charger Config. puts the file back in the grid.
        [Fact]
        public void SaveAfterYes_LoadReadsItBack()
        {
            Func<string[]> cams = () => XDocument.Load(Path.Combine(Appli.Dir, "rails_param.xml")).Descendants("NoCam").Select(e => e.Value).ToArray();
            Run(new[] { R2, R3 }, (f, g) =>
            {
                g.Rows[1].Cells[3].Value = "5";
                Appli.Answer(DialogResult.No);
                Click(f, "btn_Enreg_Liste_Rails");
                Assert.Equal(new[] { "1", "2" }, cams());
                Appli.Answer(DialogResult.Yes);
                Click(f, "btn_Enreg_Liste_Rails");
                Assert.Equal(new[] { "1", "5" }, cams());
                g.Rows[1].Cells[3].Value = "6";
                Click(f, "btn_Charger_Configs_Rails");
                Assert.Equal(2, g.RowCount);
                Assert.Equal(new[] { "2", "127.0.0.3", "02:00:00:00:00:03", "5", "1500" }, Row(g, 1).Take(5));
            });
        }

        // Down then up swap two rows; a camera number typed in its cell selects that row's rail,
        // one that is not a number none.
        [Fact]
        public void UpDownSwapRows_EditedCameraNumberSelects()
        {
            Run(new[] { R2, R3 }, (f, g) =>
            {
                Cell(g, 12, 0);
                Assert.Equal("127.0.0.3", Row(g, 0)[1]);
                Assert.Equal("127.0.0.2", Row(g, 1)[1]);
                Cell(g, 11, 1);
                Assert.Equal("127.0.0.2", Row(g, 0)[1]);
                g.CurrentCell = g.Rows[1].Cells[3];
                Assert.True(g.BeginEdit(true));
                g.EditingControl.Text = "7";
                g.EndEdit();
                Appli.Answer(DialogResult.OK);
                Cell(g, 10, 1);
                Assert.Equal("127.0.0.3", rail.rail_selectionne_ip);
                Assert.Equal(Const_String.const_str.str_StatusBar_Cell6 + "7.", f.StatusBar.BarItems[5].BarItemText);
                // A camera number that is not a number selects nothing, and other rows still select.
                g.Rows[0].Cells[3].Value = "x";
                Cell(g, 10, 0);
                Assert.Equal("127.0.0.3", rail.rail_selectionne_ip);
                Appli.Answer(DialogResult.OK);
                Cell(g, 10, 1);
                Assert.Equal(new[] { "0", "1" }, new[] { Row(g, 0)[9], Row(g, 1)[9] });
            });
        }

        // The state button selects the rail by its camera number and shows what the rail
        // reads (stand-in 127.0.0.3 keeps its default settings; it may have been moved); a double
        // click selects another row.
        [Fact]
        public void StateButtonAndDoubleClick_SelectRail_ShowValues()
        {
            Run(new[] { R2, R3 }, (f, g) =>
            {
                Appli.Answer(DialogResult.OK);
                Cell(g, 10, 1);
                Assert.Equal(new[] { "1.203", "1.12", "12.61 V.", "1.5 Km.", "127.0.0.3" },
                    new[] { "lbl_Valeur_Version", "lbl_Valeur_Firmware", "txt_Valeur_Batterie", "txt_ValeurDistance", "txt_IP_Rail" }
                        .Select(n => Appli.Get<Control>(f, n).Text));
                Assert.Matches(@"^[0-9.]+ m\.$", Appli.Get<TextBox>(f, "txt_Valeur_Position").Text);
                Assert.Equal(new[] { 3, 1, 50, 30, 50, 20 },
                    new[] { "trb_VitesseInit", "trb_Petite_Vitesse", "trb_Grande_Vitesse", "trb_Freinage_Ralentisseur", "trb_Freinage", "trb_Pas_Acceleration" }
                        .Select(n => Trb(f, n).Value));
                Assert.Equal(Const_String.const_str.str_StatusBar_Cell6 + "2.", f.StatusBar.BarItems[5].BarItemText);
                Assert.EndsWith("127.0.0.3 : Codeur inversé.", Appli.Get<TextBox>(f, "txt_Transactions_Rail").Text.Trim());
                DoubleClick(g, 0);
                Assert.Equal("127.0.0.2", Appli.Get<TextBox>(f, "txt_IP_Rail").Text);
                Assert.Equal(Const_String.const_str.str_StatusBar_Cell6 + "1.", f.StatusBar.BarItems[5].BarItemText);
            });
        }

        // The edit button, a new IP and Yes send the IP frame then the restart frame to the
        // rail's address and discovery port, the grid shows the new IP and the waiting window is
        // gone; Annuler sends nothing.
        [Fact]
        public void EditButton_ChangesRailIp_CancelChangesNothing()
        {
            using (var fake = new FakeRail("127.0.0.9", 1500, b => null))
                Run(new[] { R2, R9 }, (f, g) =>
                {
                    Action<frm_Adresse_IP, string> type = (d, ip) => { var p = ip.Split('.'); for (int i = 0; i < 4; i++) Text(d, "txt_New_IP_" + (i + 1), p[i]); };
                    When<frm_Adresse_IP>(d => { Focus(d.Handle); type(d, "127.0.0.4"); Appli.Answer(DialogResult.Yes); Click(d, "btn_Valider"); Focus(IntPtr.Zero); });
                    Cell(g, 13, 1);
                    Assert.Equal(new[] {
                        "FF560502000000000961646D696E0061646D696E009563038000005000000400007F0101A8C000FFFFFF5553522D4B3200000000000000000000"
                        + "61646D696E0061646D696E000000008C02000000000900000000000000007A",
                        "FF130202000000000961646D696E0061646D696E0032" }, fake.Frames(2));
                    Assert.Equal("127.0.0.4", Row(g, 1)[1]);
                    Assert.Empty(Application.OpenForms.OfType<Dialogues.frm_Messages>());
                    When<frm_Adresse_IP>(d => { type(d, "127.0.0.5"); Click(d, "btn_Annuler"); });
                    Cell(g, 13, 1);
                    Assert.Equal("127.0.0.4", Row(g, 1)[1]);
                    Assert.Equal(2, fake.Frames(0).Count);
                });
        }

        // Modif_IP_Rail: a rail found on 1901 is restarted with FF1304 (1500 takes FF1302, above).
        [Fact]
        public void ModifIp_RestartFrameFollowsDiscoveryPort()
        {
            using (var fake = new FakeRail("127.0.0.9", 1901, b => null))
                Appli.Run(f =>
                {
                    frm_Adresse_IP.adip_IP_Actuelle = "127.0.0.9";
                    frm_Adresse_IP.adip_MAC_Actuelle = "02:00:00:00:00:09";
                    frm_Adresse_IP.adip_Port_Decouverte = "1901";
                    frm_Adresse_IP.adip_Nouvelle_IP = "127.0.0.4";
                    rail.Modif_IP_Rail();
                    Assert.Equal("FF130402000000000961646D696E0061646D696E0034", fake.Frames(2)[1]);
                });
        }

        // The dome button opens frm_Dome; a port out of 1..65535 or a user or password under
        // two characters keeps Valider disabled; Yes stores the dome in the row, saved with the list;
        // No then Annuler keeps it.
        [Fact]
        public void DomeButton_ChecksEntries_StoresDome_SavedWithList()
        {
            var enabled = new List<bool>();
            Run(new[] { R2, R3 }, (f, g) =>
            {
                When<frm_Dome>(d =>
                {
                    foreach (var p in new[] { "1:127", "2:0", "3:0", "4:20" })
                        Text(d, "txt_New_IP_" + p[0], p.Substring(2));
                    foreach (var c in new[] { "0 admin 12345", "70000 admin 12345", "8000 a 12345", "8000 admin 1", "8000 admin 12345" })
                    {
                        var w = c.Split(' ');
                        Text(d, "txt_PortDome", w[0]);
                        Text(d, "txt_UserDome", w[1]);
                        Text(d, "txt_PwdDome", w[2]);
                        enabled.Add(Appli.Get<Button>(d, "btn_Valider").Enabled);
                    }
                    Appli.Answer(DialogResult.Yes);
                    Click(d, "btn_Valider");
                });
                Cell(g, 5, 1);
                Assert.Equal(new[] { false, false, false, false, true }, enabled);
                Assert.Equal(new[] { "127.0.0.20", "8000", "admin", "12345" }, Row(g, 1).Skip(5).Take(4));
                // Valider, No, then Annuler keeps the dome stored.
                When<frm_Dome>(d => { Appli.Answer(DialogResult.No); Click(d, "btn_Valider"); Click(d, "btn_Annuler"); });
                Cell(g, 5, 1);
                Assert.Equal(new[] { "127.0.0.20", "8000", "admin", "12345" }, Enumerable.Range(5, 4).Select(c => funcs_QuadaZo.liste_Rails[1, c]));
                Appli.Answer(DialogResult.Yes);
                Click(f, "btn_Enreg_Liste_Rails");
                var saved = XDocument.Load(Path.Combine(Appli.Dir, "rails_param.xml")).Root.Elements("Rail").Last();
                Assert.Equal(new[] { "127.0.0.3", "127.0.0.20", "8000", "admin", "12345" },
                    new[] { "IP", "Dome_IP", "Dome_Port", "Dome_User", "Dome_Pwd" }.Select(n => saved.Element(n).Value));
            });
        }

        // Réinitialisation reaches the rail only after Yes (its settings go back to the
        // defaults), and Relire shows what the rail then holds.
        [Fact]
        public void ReInitAfterYes_RelireShowsIt()
        {
            Run(new[] { R2 }, (f, g) =>
            {
                DoubleClick(g, 0);
                Trb(f, "trb_VitesseInit").Value = 7;
                Click(f, "btn_Transfert_Rail");
                Appli.Answer(DialogResult.No);
                Click(f, "btn_Re_Init");
                Trb(f, "trb_VitesseInit").Value = 0;
                Click(f, "btn_Relire");
                Assert.Equal(7, Trb(f, "trb_VitesseInit").Value);
                Appli.Answer(DialogResult.Yes);
                Click(f, "btn_Re_Init");
                Click(f, "btn_Relire");
                Assert.Equal(3, Trb(f, "trb_VitesseInit").Value);
            });
        }

        // Holding Rail avant / Rail arrière sends the direction at rising speeds, one step per
        // timer tick; release and Envoyer stop send stop.
        [Fact]
        public void HoldButtons_SendRisingSpeeds_ReleaseAndStopSendStop()
        {
            using (var fake = new FakeRail("127.0.0.9", 1470, b => Hex(b) == Status ? Block(0x10, 33) : null))
                Run(new[] { R9 }, (f, g) =>
                {
                    DoubleClick(g, 0);
                    foreach (var b in new[] { "btn_Rail_Avant:1400", "btn_Rail_Arriere:900" })
                    {
                        var btn = Appli.Get<Button>(f, b.Split(':')[0]);
                        Appli.Raise(btn, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                        Appli.Pump(int.Parse(b.Split(':')[1]));
                        Appli.Raise(btn, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                    }
                    Click(f, "btn_Stop_Rail");
                    var frames = fake.Frames(12).Skip(1).ToList();
                    Assert.All(frames, x => Assert.StartsWith("FF010000303061", x));
                    Assert.Matches("^8080 8686 8D8D( 9797)? 0000 4040 4646( 4D4D)? 0000 0000$", string.Join(" ", frames.Select(x => x.Substring(14))));
                });
        }

        // The trackbars' labels follow; Transférer vers rail sends the settings, and Relire
        // shows back what the rail took (the high speed comes back through its own rounding).
        [Fact]
        public void Trackbars_TransferToRail_RelireShowsThemBack()
        {
            var names = new[] { "trb_VitesseInit", "trb_Petite_Vitesse", "trb_Grande_Vitesse", "trb_Freinage_Ralentisseur", "trb_Freinage", "trb_Pas_Acceleration" };
            Run(new[] { R2 }, (f, g) =>
            {
                DoubleClick(g, 0);
                var set = new[] { 7, 2, 55, 40, 60, 40 };
                for (int i = 0; i < 6; i++) Trb(f, names[i]).Value = set[i];
                Assert.Equal(new[] { "100 %", "55 %", "40 %", "60 %", "40 ms" },
                    new[] { "lbl_Valeur_Vitesse_Init", "lbl_Valeur_Grande_Vitesse", "lbl_Valeur_Ralentisseur", "lbl_Valeur_Freinage", "lbl_Valeur_Pas_Acceleration" }
                        .Select(n => Appli.Get<Label>(f, n).Text));
                Click(f, "btn_Transfert_Rail");
                foreach (var n in names) Trb(f, n).Value = Trb(f, n).Minimum;
                Click(f, "btn_Relire");
                Assert.Equal(new[] { 7, 2, 53, 40, 60, 40 }, names.Select(n => Trb(f, n).Value));
            });
        }

        // Relire_Infos_Rail: the block's fields, and one message per status bit; the normal
        // message only for the init bit alone (high byte included); none without a status word.
        [Theory]
        [InlineData(0x10, 33, "n")]
        [InlineData(0x00, 33, "i")]
        [InlineData(0x1F, 33, "cvmt")]
        [InlineData(0x110, 33, "")]
        [InlineData(0x10, 31, "")]
        public void Relire_DecodesBlockAndStatusWord(int status, int len, string msgs)
        {
            using (new FakeRail("127.0.0.9", 1470, b => Block(status, len)))
                Appli.Run(f =>
                {
                    var text = new Dictionary<char, string> { { 'n', lang.toutes_fonct_norm }, { 'i', lang.rail_non_init }, { 'c', "Erreur Codeur.." },
                        { 'v', "Codeur inversé." }, { 'm', "Erreur mesure vitesse Codeur." }, { 't', "Timeout init (voir p fin de course)." } };
                    var box = Appli.Get<TextBox>(f, "txt_Transactions_Rail");
                    Select9();
                    box.Clear();
                    rail.Relire_Infos_Rail();
                    Assert.Equal(new object[] { "2.345", 101, 81, 40, 60, 75, 70, 434, 12.34, 5.44, 12.74, "2.07" },
                        new object[] { rail.ver_hex, rail.speed_init, rail.speed_low, rail.speed_stop, rail.speed_ral, rail.speed_ultralow,
                                       rail.cst_accel, rail.max_speed, rail.dist_Rail, rail.posi_rail, rail.batt_rail, rail.ver_Firmware });
                    Assert.Equal(msgs.Select(c => "127.0.0.9 : " + text[c]), box.Lines.Where(l => l != "").Select(l => l.Substring(l.IndexOf("] - ") + 4)));
                });
        }

        // Transferer_Parametres_Rail: the settings block (eight little-endian words, then their
        // 16-bit sum) goes only after the rail answers AA.
        [Theory]
        [InlineData(0xAA, "55AA03127F0057003C0028004B00280074012415")]
        [InlineData(0x55, null)]
        public void Transfer_SendsBlockWithChecksumAfterAA(int answer, string block)
        {
            using (var fake = new FakeRail("127.0.0.9", 1470, b => b.Length == 9 ? new[] { (byte)answer } : null))
            {
                Select9();
                rail.ver_dec = 0x1203; rail.speed_init = 127; rail.speed_low = 87; rail.speed_stop = 60;
                rail.speed_ral = 40; rail.speed_ultralow = 75; rail.cst_accel = 40; rail.max_speed = 372;
                rail.Transferer_Parametres_Rail();
                Assert.Equal(new[] { "FF01EFFE01304E0000", block }.Where(x => x != null), fake.Frames(2));
            }
        }

        // calculs_trb: low speed positions and their set points, both ways.
        [Theory]
        [InlineData(0, 75)] [InlineData(1, 81)] [InlineData(2, 87)] [InlineData(3, 94)]
        [InlineData(4, 101)] [InlineData(5, 108)] [InlineData(6, 114)] [InlineData(7, 127)]
        public void LowSpeed_BothWays(int pos, int value)
        {
            Assert.Equal(value, calculs_trb.Affecte_Cons_Low_Speed(pos));
            Assert.Equal(pos, calculs_trb.Calc_Pos_Lo_Speed(value));
        }

        // calculs_trb: high speed percent to set point, and set point back to a 1..30 position.
        [Theory]
        [InlineData(0, 127, 1)] [InlineData(50, 357, 15)] [InlineData(55, 372, 16)] [InlineData(100, 587, 30)]
        public void HighSpeed_BothWays(int percent, int value, int pos)
        {
            Assert.Equal(value, calculs_trb.Affecte_Cons_High_Speed(percent));
            Assert.Equal(pos, calculs_trb.Calc_Pos_High_Speed(value));
        }

        // calculs_trb: what the rail may hold beyond the trackbars' ranges is clamped.
        [Fact]
        public void Conversions_ClampOutOfRange()
        {
            Assert.Equal(new[] { 0, 7, 1, 30, 1, 50, 255 }, new[] { calculs_trb.Calc_Pos_Lo_Speed(0), calculs_trb.Calc_Pos_Lo_Speed(300),
                calculs_trb.Calc_Pos_High_Speed(100), calculs_trb.Calc_Pos_High_Speed(2000), calculs_trb.Calc_Pos_Acc(0),
                calculs_trb.Calc_Pos_Acc(70), calculs_trb.Affecte_Accel(300) });
        }

        // Rails XML: without a file a placeholder rail is written (not default, so not selected);
        // a list with a dome row and a default row is written and read back, the default selected.
        [Fact]
        public void RailsXml_WriteAndReadBack()
        {
            Appli.Reset();
            funcs_QuadaZo.xml_Ecriture_Params_Rails();
            funcs_QuadaZo.xml_Lecture_Params_Rails();
            Assert.Equal(new[] { "192.168.1.100", "xx:xx:xx:xx:xx:xx", "0", "1", "", "Non Définie", "", "", "" }, funcs_QuadaZo.liste_Rails.Cast<string>());
            Assert.Equal("", rail.rail_selectionne_ip);
            var rows = new[,] { { "127.0.0.2", "02:00:00:00:00:02", "0", "1", "1500", "127.0.0.20", "8000", "admin", "12345" },
                                { "127.0.0.3", "02:00:00:00:00:03", "1", "2", "1901", "", "", "", "" } };
            funcs_QuadaZo.liste_Rails = (string[,])rows.Clone();
            funcs_QuadaZo.xml_Ecriture_Params_Rails();
            funcs_QuadaZo.liste_Rails = null;
            funcs_QuadaZo.xml_Lecture_Params_Rails();
            Assert.Equal(rows.Cast<string>(), funcs_QuadaZo.liste_Rails.Cast<string>());
            Assert.Equal("127.0.0.3", rail.rail_selectionne_ip);
        }
    }
}
