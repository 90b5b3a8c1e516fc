using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SharpPcap;
using SharpPcap.LibPcap;
using ObteVan.Clavier;
using ObteVan.QuadaZo_funcs;
using ObteVan.Rail;
using ObteVan.Reseau;
using Xunit;

namespace ObteVan.Tests
{
    /// <summary>
    /// TCP keyboards. The namespace's veth0 (10.213.7.1) joins the far end 10.213.7.2
    /// (MAC 02:00:00:00:07:02), where the camera stand-in listens on 8000 and 80 (test.sh).
    /// </summary>
    public class TcpTests
    {
        /// <summary>
        /// FarMac uses hyphens, the form the masked MAC boxes take; the Linux case of
        /// MacIp_ReadsArpOfBothForms shows the lookup still matches colon-separated arp output.
        /// </summary>
        const string Far = "10.213.7.2", FarMac = "02-00-00-00-07-02";
        // Payload padding: 32 zero bytes, 32 and 6 filler bytes.
        const string P = "0000000000000000000000000000000000000000000000000000000000000000";
        /// <summary>
        /// These are hex text, not bytes: Data turns two digits into one byte, so P.Substring(0, 2
        /// * pad) yields pad zero bytes.
        /// </summary>
        const string F = "1111111111111111111111111111111111111111111111111111111111111111", F6 = "111111111111";

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one.
        /// </summary>
        public TcpTests()
        {
            // Both flags are static and would otherwise carry a half-received split preset from
            // one test into the first segment of the next.
            Clavier_TCP.Etat_trame_2part_GET = Clavier_TCP.Etat_trame_2part_SET = false;
        }

        // "Liste interfaces", then the state button of veth0's row; returns the row.
        static int ChooseVeth(frm_Main f)
        {
            Appli.Tab(f, "tab_Claviers_TCP");
            Appli.Get<Button>(f, "btn_Recherche_Interfaces_Reseau").PerformClick();
            var grid = Appli.Get<DataGridView>(f, "dtg_Interfaces_Reseau");
            // The row is found by name because the order of capture interfaces depends on the
            // machine; First throws if veth0 is absent.
            int row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == "veth0").Index;
            // The current cell is set first, as a real click would do, before the content-click
            // event for column 4 is raised.
            grid.CurrentCell = grid.Rows[row].Cells[4];
            Appli.Raise(grid, "OnCellContentClick", new DataGridViewCellEventArgs(4, row));
            // The index is returned so the restart test can check that the same row comes back
            // marked.
            return row;
        }

        // Types a MAC on one side (Clavier_TCP: source, Rail_TCP: destination) and clicks its Rechercher.
        static string Search(frm_Main f, string side, string mac)
        {
            var box = Appli.Get<MaskedTextBox>(f, "txt_Mask_MAC_" + side);
            var btn = Appli.Get<Button>(f, side == "Clavier_TCP" ? "btn_Scan_IP_Clavier_Source" : "btn_Scan_IP_Rail_Destination");
            // A partial MAC followed by KeyUp must leave Rechercher disabled; the test raises
            // KeyUp after each text change because setting Text alone raises no key event.
            box.Text = "02-00-0";
            Appli.Raise(box, "OnKeyUp", new KeyEventArgs(Keys.D0));
            Assert.False(btn.Enabled);
            // Twelve hex digits in the box enable the button once KeyUp has been raised again.
            box.Text = mac;
            Appli.Raise(box, "OnKeyUp", new KeyEventArgs(Keys.D2));
            Assert.True(btn.Enabled);
            btn.PerformClick();
            // The side's IP box holds either the address found or the error text, so unknown MACs
            // can be checked through the same return value.
            return Appli.Get<TextBox>(f, side == "Clavier_TCP" ? "txt_IP_Clavier_Source" : "txt_IP_Rail_Destination").Text;
        }

        static byte[] Data(string s)
        {
            // Only strings made entirely of uppercase hex digits count as binary; anything else,
            // lowercase hex included, becomes the body of an HTTP POST to /onvif.
            if (!Regex.IsMatch(s, "^[0-9A-F]+$"))
                return Encoding.ASCII.GetBytes("POST /onvif HTTP/1.1\r\n\r\n" + s);
            // Two digits give one byte, so "010000000E" becomes the five bytes 01 00 00 00 0E; an
            // odd trailing digit would be dropped.
            return Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(2 * i, 2), 16)).ToArray();
        }

        // What the rail stand-in printed for the keyboard's frames, each sent by the test as a keyboard.
        static List<string> Send(params string[] frames)
        {
            string log = Path.Combine(Appli.Dir, "..", "..", "rail.log");
            // The current line count is taken so that only lines written during this call are read
            // back.
            int n = File.ReadAllLines(log).Length;
            foreach (string fr in frames)
            {
                byte[] d = Data(fr);
                // Each payload gets its own connection with Nagle turned off, so it leaves in its
                // own segment on veth0, where the capture can see it as one frame.
                using (var c = new TcpClient(Far, 8000) { NoDelay = true })
                    c.GetStream().Write(d, 0, d.Length);
                // Pumping keeps the window's message loop running between frames.
                Appli.Pump(200);
            }
            // The capture hands packets on at least once a second (its read timeout).
            Appli.Pump(1500);
            // Only the action after "): " is kept: a line ending "): forward speed 63 at ..."
            // gives "forward speed 63", and any line without such an action is dropped.
            return File.ReadAllLines(log).Skip(n).Select(l => Regex.Match(l, @"\): (forward speed \d+|backward speed \d+|stop|store preset \d+|call preset \d+)"))
                       .Where(m => m.Success).Select(m => m.Groups[1].Value).ToList();
        }

        // The list shows the capture interfaces; veth0's state button makes it the listening
        // one; Enregistrer (Yes) saves it and it comes back at the next start.
        [Fact]
        public void Interfaces_ListChooseSave_ComeBackAtNextStart()
        {
            Appli.Reset();
            int row = -1;
            // Two runs of the window: the first chooses and saves, the second checks what a fresh
            // start reads back.
            Appli.Run(f =>
            {
                row = ChooseVeth(f);
                var grid = Appli.Get<DataGridView>(f, "dtg_Interfaces_Reseau");
                // The list also holds libpcap's "any" device, and its second cell is not empty.
                Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells[1].Value == "any" && ((string)r.Cells[2].Value).Length > 0);
                // After the click exactly one row, veth0's, is marked "1" in column 3.
                Assert.Equal(new[] { row }, grid.Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells[3].Value == "1").Select(r => r.Index));
                Assert.Equal("veth0", Clavier_TCP.Interface_Reseau_Ecoute);
                // Answer queues the Yes for the confirmation box that the save button raises.
                Appli.Answer(DialogResult.Yes);
                Appli.Get<Button>(f, "btn_Enregistre_Interfaces_Reseau").PerformClick();
            });
            Appli.Run(f =>
            {
                var grid = Appli.Get<DataGridView>(f, "dtg_Interfaces_Reseau");
                Assert.Equal("veth0", grid.Rows[row].Cells[1].Value);
                Assert.Equal("1", grid.Rows[row].Cells[3].Value);
                // The saved choice comes back as a row index, so idx_Interface must equal the row
                // that ChooseVeth returned.
                Assert.Equal(row, Clavier_TCP.idx_Interface);
            });
        }

        // 12 hex digits enable Rechercher, which finds the far end's IP on each side; an
        // unknown MAC gives the error text and clears the side.
        [Fact]
        public void MacSearch_BothSides_AndUnknownMac()
        {
            Appli.Reset();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_Claviers_TCP");
                // A search on the rail side switches the profile to DESTINATION and stores the IP
                // as the camera's.
                Assert.Equal(Far, Search(f, "Rail_TCP", FarMac));
                Assert.Equal("DESTINATION", Clavier_TCP.TCP_Source_Destination);
                Assert.Equal(Far, Clavier_TCP.IP_Camera_Destination);
                // A search on the keyboard side switches to SOURCE and stores the keyboard's IP.
                Assert.Equal(Far, Search(f, "Clavier_TCP", FarMac));
                Assert.Equal("SOURCE", Clavier_TCP.TCP_Source_Destination);
                Assert.Equal(Far, Clavier_TCP.IP_clavier_tcp_source);
                // The MAC ending in 09 has no arp entry, so the box shows the error text and the
                // side is emptied.
                Assert.Equal("Adresse IP introuvable", Search(f, "Rail_TCP", "02-00-00-00-07-09"));
                Assert.Equal("", Clavier_TCP.TCP_Source_Destination);
            });
        }

        // Ports take digits only; Enregistrer (Yes), Effacer, Config. enregistrée; with the
        // start-up scan on, in TCP mode, the next start finds the IP again and saves it.
        [Fact]
        public void Profile_DigitsSaveClearLoad_AndScanAtStart()
        {
            Appli.Reset();
            Appli.Run(f =>
            {
                Appli.Tab(f, "tab_Claviers_TCP");
                var port = Appli.Get<TextBox>(f, "txt_Port_Ecoute_TCP");
                var http = Appli.Get<TextBox>(f, "txt_Port_Ecoute_HTTP_TCP");
                var scan = Appli.Get<CheckBox>(f, "chk_Scan_Demarrage_Actif");
                // Each port box is fed x, 8, minus and backspace; only x and minus are marked
                // handled (blocked), so digits and backspace get through.
                foreach (var box in new[] { port, http })
                    foreach (char c in "x8-\b")
                    {
                        var k = new KeyPressEventArgs(c);
                        Appli.Raise(box, "OnKeyPress", k);
                        Assert.Equal(c == 'x' || c == '-', k.Handled);
                    }
                // The destination search fills the IP box, so the saved profile holds Far.
                Search(f, "Rail_TCP", FarMac);
                port.Text = "8000";
                http.Text = "80";
                Appli.Raise(port, "OnKeyUp", new KeyEventArgs(Keys.D0));
                scan.Checked = true;
                // This Yes is consumed by the save's confirmation; Effacer then empties the boxes
                // without touching the file, which Charger reads back.
                Appli.Answer(DialogResult.Yes);
                Appli.Get<Button>(f, "btn_Enregistrer_Config_TCP").PerformClick();
                Appli.Get<Button>(f, "btn_Effacer_Config_TCP").PerformClick();
                Assert.Equal(new[] { "", "", "" }, new[] { port.Text, http.Text, Appli.Get<TextBox>(f, "txt_IP_Rail_Destination").Text });
                Assert.False(scan.Checked);
                Appli.Get<Button>(f, "btn_Charger_Config_TCP").PerformClick();
                Assert.Equal(new[] { "8000", "80", Far }, new[] { port.Text, http.Text, Appli.Get<TextBox>(f, "txt_IP_Rail_Destination").Text });
                Assert.True(scan.Checked);
                Assert.Equal("DESTINATION", Clavier_TCP.TCP_Source_Destination);
                Appli.Tab(f, "tab_Param");
                // TCP mode is chosen last, so the next start runs in TCP mode with the start-up
                // scan ticked.
                Appli.Get<RadioButton>(f, "rad_TCP").PerformClick();
            });
            string xml = Path.Combine(Appli.Dir, "profil_capture_tcp.xml");
            // The saved IP is replaced by an unused address, so the next start must find Far again
            // from the MAC.
            File.WriteAllText(xml, File.ReadAllText(xml).Replace(Far, "10.213.7.99"));
            Appli.Run(f =>
            {
                // The start-up scan has already put the found IP back in the box.
                Assert.Equal(Far, Appli.Get<TextBox>(f, "txt_IP_Rail_Destination").Text);
                Appli.Tab(f, "tab_Param");
                // The run ends in joystick mode, so the capture is not left on.
                Appli.Get<RadioButton>(f, "rad_Joystick").PerformClick();
            });
            // The scan also saved the IP it found into the profile file.
            Assert.Contains("<IP>" + Far + "</IP>", File.ReadAllText(xml));
        }

        // In TCP mode the capture on veth0 turns the keyboard's frames to the camera into the
        // active rail's moves and presets; Arreter écoute TCP and a mode switch stop it, and
        // leaving TCP mode does not start it again.
        [Fact]
        public void Capture_DrivesTheActiveRail_UntilStopped()
        {
            Appli.Reset();
            Appli.Rails(new[] { "127.0.0.2", "02:00:00:00:00:02", "0", "1", "1500", "", "", "", "" });
            // The profile is written by hand: destination side, camera Far, ports 8000 and 80, and
            // the start-up scan off.
            File.WriteAllText(Path.Combine(Appli.Dir, "profil_capture_tcp.xml"), "<Capture_TCP><Profil><MAC>" + FarMac + "</MAC><IP>" + Far + "</IP><Port>8000</Port><Port_HTTP>80</Port_HTTP><Source_Destination>DESTINATION</Source_Destination><Recherche_Auto_Demarrage>0</Recherche_Auto_Demarrage></Profil></Capture_TCP>");
            Appli.Run(f =>
            {
                var rails = Appli.Get<DataGridView>(f, "dtg_ListeRails");
                rails.CurrentCell = rails.Rows[0].Cells[1];
                // A double-click on the first row selects that rail as the one the capture drives.
                Appli.Raise(rails, "OnDoubleClick", EventArgs.Empty);
                Assert.Equal("127.0.0.2", rail.rail_selectionne_ip);
                ChooseVeth(f);
                Appli.Tab(f, "tab_Param");
                Appli.Get<RadioButton>(f, "rad_TCP").PerformClick();
                Appli.Tab(f, "tab_Claviers_TCP");
                // Pumping lets the capture's start message reach the transactions box.
                Appli.Pump(200);
                var log = Appli.Get<TextBox>(f, "txt_Transactions_TCP");
                Assert.Contains("Capture des paquets TCP en cours", log.Text);
                // The two preset frames differ only in the marker byte, 08 for store and 27 for
                // call, and both end in preset 5.
                string set5 = P + "8CE748952B520000000000010000000800000005", call5 = P + "8CE748952B520000000000010000002700000005";
                // Ending in 0E gives forward, F1 gives stop and 0D gives backward, each at speed
                // 63.
                Assert.Equal(new[] { "forward speed 63", "stop", "backward speed 63", "store preset 5", "call preset 5" },
                             Send(P + "010000000E", P + "01FFFFFFF1", P + "010000000D", set5, call5));
                Appli.Get<Button>(f, "btn_Arreter_Ecoute_TCP").PerformClick();
                Assert.Contains("Arrêt de la capture des paquets TCP.", log.Text);
                Assert.Empty(Send(P + "010000000E"));
                Appli.Get<Button>(f, "btn_Demarrer_Ecoute_TCP").PerformClick();
                // Démarrer resumes the capture, and ending in F2 also gives stop.
                Assert.Equal(new[] { "stop" }, Send(P + "01FFFFFFF2"));
                Appli.Get<RadioButton>(f, "rad_Joystick").PerformClick();
                // Leaving TCP mode stops the capture, so nothing reaches the rail.
                Assert.Empty(Send(P + "010000000E"));
                // Stopped in TCP mode, then the joystick mode: the capture is not started again.
                Appli.Get<RadioButton>(f, "rad_TCP").PerformClick();
                Appli.Get<Button>(f, "btn_Arreter_Ecoute_TCP").PerformClick();
                Appli.Get<RadioButton>(f, "rad_Joystick").PerformClick();
                // Start stays enabled because the capture is off.
                Assert.True(Appli.Get<Button>(f, "btn_Demarrer_Ecoute_TCP").Enabled);
                Assert.Empty(Send(P + "010000000E"));
            });
        }

        // The rules of Reception_Paquets_TCP, fed captured frames directly.

        static readonly ICaptureDevice Lo = OpenLo();
        /// <summary>
        /// Stands in for the rail: a UDP socket on a loopback port picked by the system, which Feed
        /// sets as rail.ep so the rail frames sent by the handler land here.
        /// </summary>
        static readonly UdpClient RailPort = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        static ICaptureDevice OpenLo()
        {
            // Opened once for the whole class and only named as the device inside each
            // PacketCapture; nothing is captured from it, and First throws if there is no "lo".
            var d = CaptureDeviceList.New().First(x => x.Name == "lo");
            d.Open();
            return d;
        }

        // Ethernet + IPv4 + 20-byte TCP header (sequence numbers without 00 00, urgent pointer 0) + payload.
        static byte[] Frame(string src, string dst, int port, byte[] data)
        {
            // 54 bytes of headers, 14 Ethernet, 20 IPv4 and 20 TCP; the MACs and the IP checksum
            // stay zero.
            var f = new byte[54 + data.Length];
            // Type 0x0800 at 12, 0x45 (version 4, five-word header), total length 40 + payload at
            // 16–17, TTL 64 and protocol 6 for TCP.
            f[12] = 8; f[14] = 0x45; f[16] = (byte)((40 + data.Length) >> 8); f[17] = (byte)(40 + data.Length); f[22] = 64; f[23] = 6;
            IPAddress.Parse(src).GetAddressBytes().CopyTo(f, 26);
            IPAddress.Parse(dst).GetAddressBytes().CopyTo(f, 30);
            // Source port 0x9C40 = 40000, then the destination port, sequence and acknowledgement
            // 11223344, data offset 5 words, flags 0x18 (PSH+ACK), window 7210 and checksum 1234;
            // the urgent pointer is left zero.
            new byte[] { 0x9C, 0x40, (byte)(port >> 8), (byte)port, 0x11, 0x22, 0x33, 0x44, 0x11, 0x22, 0x33, 0x44, 0x50, 0x18, 0x72, 0x10, 0x12, 0x34 }.CopyTo(f, 34);
            data.CopyTo(f, 54);
            return f;
        }

        // The frames the rail receives when the keyboard sends these payloads (side SOURCE: keyboard
        // 10.213.7.2; DESTINATION: camera 10.213.7.2; ports 8000 and 80).
        static string Feed(string side, string src, string dst, int port, params byte[][] payloads)
        {
            // The side decides which of the two addresses the handler compares, so both are set to
            // Far and the frame's own addresses choose the result.
            Clavier_TCP.TCP_Source_Destination = side;
            Clavier_TCP.IP_clavier_tcp_source = Clavier_TCP.IP_Camera_Destination = Far;
            Clavier_TCP.Port_Camera_Destination = 8000;
            Clavier_TCP.Port_Camera_Destination_Http = 80;
            rail.rail_selectionne_ip = "127.0.0.1";
            rail.sender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // The rail's messages go to RailPort instead of a real rail.
            rail.ep = (IPEndPoint)RailPort.Client.LocalEndPoint;
            foreach (byte[] p in payloads)
            {
                byte[] f = Frame(src, dst, port, p);
                // The handler is called directly with no sender, and the captured and original
                // lengths both equal the frame length.
                Clavier_TCP.Reception_Paquets_TCP(null, new PacketCapture(Lo, new PcapHeader(0, 0, (uint)f.Length, (uint)f.Length), f));
            }
            // No rail left selected for the next start of the program.
            rail.rail_selectionne_ip = "";
            rail.sender = null;
            // A short wait lets the loopback datagrams arrive before Available is read.
            Thread.Sleep(100);
            var got = new List<string>();
            IPEndPoint from = null;
            // Every waiting datagram is drained and turned into uppercase hex without separators,
            // in arrival order, the same form Rail builds.
            while (RailPort.Available > 0)
                got.Add(BitConverter.ToString(RailPort.Receive(ref from)).Replace("-", ""));
            return string.Join(",", got);
        }

        /// <summary>
        /// Turns words into the rail frames expected; empty words are dropped, so "" gives "", as
        /// Feed does when nothing was sent.
        /// </summary>
        static string Rail(string words)
        {
            return string.Join(",", words.Split(',').Where(w => w != "").Select(w =>
            {
                // The number after the space, or 0 when there is none.
                int n = w.Contains(" ") ? int.Parse(w.Split(' ')[1]) : 0;
                switch (w.Split(' ')[0])
                {
                    case "forward": return "FF010000303061BFBF";
                    case "backward": return "FF0100003030617F7F";
                    case "stop": return "FF0100003030610000";
                    // The number and the number plus 3, e.g. "store 12" gives FF010003000C0F0000.
                    case "store": return "FF01000300" + n.ToString("X2") + (n + 3).ToString("X2") + "0000";
                    // "call" and any other word land here, e.g. "call 12" gives FF010007000C130000
                    // (12 + 7 = 0x13).
                    default: return "FF01000700" + n.ToString("X2") + (n + 7).ToString("X2") + "0000";
                }
            }));
        }

        // Each frame family: port 8000 (binary frames, preset in the last byte or after a marker at a
        // fixed place from the TCP header) and port 80 (the HTTP keyboard's binary preset frames,
        // HTTP, ONVIF: tokens count from 1).
        [Theory]
        [InlineData(8000, P + "010000000E", "forward")]
        [InlineData(8000, P + "01FFFFFFF1", "stop")]
        [InlineData(8000, P + "010000000D", "backward")]
        [InlineData(8000, P + "01FFFFFFF2", "stop")]
        [InlineData(8000, P + "8CE748952B52000000000001000000270000000C", "call 12")]
        [InlineData(8000, P + "8CE748952B52000000000001000000080000000C", "store 12")]
        [InlineData(80, P + "F01898EB49C0000000000001000000270000000C", "call 12")]
        [InlineData(80, P + "F01898EB49C0000000000001000000080000000C", "store 12")]
        [InlineData(8000, F + F6 + "00270000000C", "call 12")]
        [InlineData(8000, F + "0000000100680000000C0000", "store 12")]
        [InlineData(80, "<FocusData><focus>-60</focus></FocusData>", "forward")]
        [InlineData(80, "<FocusData><focus>60</focus></FocusData>", "backward")]
        [InlineData(80, "<FocusData><focus>0</focus></FocusData>", "stop")]
        // Dahua: its own block, then the Genetec one ("Focus>") answers too, the other way round.
        [InlineData(80, "<timg:Focus>\n<tt:Continuous>\n<tt:Speed>-1</tt:Speed>", "forward,backward")]
        [InlineData(80, "<timg:Focus><tt:Continuous><tt:Speed>1</tt:Speed>", "backward,forward")]
        [InlineData(80, "<timg:Stop></timg:Stop>", "stop,stop,stop")]
        [InlineData(80, "<Focus><Continuous><Speed>-1</Speed></Continuous></Focus>", "backward")]
        [InlineData(80, "<Focus><Continuous><Speed>1</Speed></Continuous></Focus>", "forward")]
        [InlineData(80, "<ContinuousFocus><Speed>-1</Speed></ContinuousFocus>", "backward,backward")]
        [InlineData(80, "<StopFocus/>", "stop")]
        [InlineData(80, "<GotoPreset><PresetToken>3</PresetToken></GotoPreset>", "call 2")]
        [InlineData(80, "<tptz:GotoPreset><tptz:PresetToken>3</tptz:PresetToken></tptz:GotoPreset>", "call 2")]
        [InlineData(80, "<tptz:SetPreset><tptz:PresetToken>3</tptz:PresetToken></tptz:SetPreset>", "store 2")]
        [InlineData(80, "PUT /ISAPI/PTZCtrl/channels/1/presets/12/goto HTTP/1.1", "call 11")]
        [InlineData(80, "PUT /ISAPI/PTZCtrl/channels/1/presets/12 HTTP/1.1", "store 11")]
        [InlineData(80, P + "010000000E", "")]
        public void Frames_EachFamily_GivesItsRailFrames(int port, string payload, string expected)
        {
            // Every case runs on the DESTINATION side, from veth0's address to Far.
            Assert.Equal(Rail(expected), Feed("DESTINATION", "10.213.7.1", Far, port, Data(payload)));
        }

        // A GotoPreset or SetPreset split in two segments: the token comes in the second one.
        [Theory]
        [InlineData("GotoPreset", "call 3")]
        [InlineData("SetPreset", "store 3")]
        public void Frames_SplitPreset_JoinedFromTwoSegments(string kind, string expected)
        {
            byte[] head = Data("<tptz:" + kind + "><tptz:ProfileToken>p1</tptz:ProfileToken>");
            byte[] tail = Data("<tptz:PresetToken>4</tptz:PresetToken></tptz:" + kind + ">");
            // The first segment has no token, so nothing reaches the rail yet.
            Assert.Equal("", Feed("DESTINATION", "10.213.7.1", Far, 80, head));
            // The token 4 arrives in the second segment and gives preset 3, since tokens count
            // from 1.
            Assert.Equal(Rail(expected), Feed("DESTINATION", "10.213.7.1", Far, 80, tail));
        }

        // SOURCE filters on the keyboard's address, any other side on the camera's; the port must be
        // one of the two; frames of 80 bytes or less are ignored.
        [Theory]
        [InlineData("SOURCE", Far, "10.213.7.1", 8000, 32, "forward")]
        [InlineData("SOURCE", "10.213.7.3", "10.213.7.1", 8000, 32, "")]
        [InlineData("DESTINATION", "10.213.7.1", Far, 8000, 32, "forward")]
        [InlineData("DESTINATION", "10.213.7.1", "10.213.7.3", 8000, 32, "")]
        [InlineData("", "10.213.7.3", Far, 8000, 32, "forward")]
        [InlineData("DESTINATION", "10.213.7.1", Far, 8001, 32, "")]
        [InlineData("DESTINATION", "10.213.7.1", Far, 8000, 22, "forward")]
        [InlineData("DESTINATION", "10.213.7.1", Far, 8000, 21, "")]
        public void Frames_AddressPortAndLengthFilter(string side, string src, string dst, int port, int pad, string expected)
        {
            // Worked length: pad 22 gives a payload of 22 + 5 = 27 bytes and a frame of 54 + 27 =
            // 81, which is kept; pad 21 gives 80, which is dropped.
            Assert.Equal(Rail(expected), Feed(side, src, dst, port, Data(P.Substring(0, 2 * pad) + "010000000E")));
        }

        // `arp -a` as Windows and Linux print it.
        [Theory]
        [InlineData("Interface : 10.213.7.1 --- 0x5\r\n  Adresse Internet      Adresse physique      Type\r\n  10.213.7.2            02-00-00-00-07-02     dynamique\r\n", "10.213.7.2")]
        [InlineData("? (10.213.7.3) at 02:00:00:00:07:03 [ether] on veth0\n? (10.213.7.2) at 02:00:00:00:07:02 [ether] on veth0\n", "10.213.7.2")]
        [InlineData("? (10.213.7.4) at <incomplete> on veth0\n? (10.213.7.3) at 02:00:00:00:07:03 [ether] on veth0\n", null)]
        public void MacIp_ReadsArpOfBothForms(string arp, string ip)
        {
            // The lookup takes the arp text as given; the third case has only an incomplete entry
            // and a different MAC, so it finds nothing.
            Assert.Equal(ip, Mac_IP.Cherche_IP_Arp(arp, FarMac));
        }

        // interfaces_reseau.xml: written with a default row when missing; the row marked 1 is the
        // listening interface at the next read, none marked gives -1.
        [Theory]
        [InlineData("0", "1", 1)]
        [InlineData("0", "0", -1)]
        public void Xml_Interfaces_WriteRead(string def0, string def1, int idx)
        {
            Appli.Reset();
            // With no file present, the read writes and returns the single default row.
            funcs_QuadaZo.xml_Lecture_Params_Interfaces_Reseau();
            Assert.Equal(new[] { "0", "N/A", "N/A", "0" }, funcs_QuadaZo.liste_Interfaces_Reseau.Cast<string>());
            // Column 3 is the mark; row index 1 is lo.
            funcs_QuadaZo.liste_Interfaces_Reseau = new[,] { { "0", "veth0", "", def0 }, { "1", "lo", "", def1 } };
            funcs_QuadaZo.xml_Ecriture_Params_Interfaces_Reseau();
            // The list is cleared so the values checked next can only come from the file.
            funcs_QuadaZo.liste_Interfaces_Reseau = null;
            funcs_QuadaZo.xml_Lecture_Params_Interfaces_Reseau();
            Assert.Equal(new[] { "0", "veth0", "", def0, "1", "lo", "", def1 }, funcs_QuadaZo.liste_Interfaces_Reseau.Cast<string>());
            // The marked row's index becomes idx_Interface; with no row marked it is -1.
            Assert.Equal(idx, Clavier_TCP.idx_Interface);
            if (idx > 0)
                Assert.Equal("lo", Clavier_TCP.Interface_Reseau_Ecoute);
        }

        // profil_capture_tcp.xml: default profile when missing; a saved profile gives back the
        // address of its side and both ports.
        [Theory]
        [InlineData("SOURCE")]
        [InlineData("DESTINATION")]
        public void Xml_Profile_WriteRead(string side)
        {
            Appli.Reset();
            funcs_QuadaZo.xml_Lecture_Params_CaptureTCP();
            // The six fields are MAC, IP, port, HTTP port, side and the start-up scan flag, in the
            // order of the profile's XML elements.
            Assert.Equal(new[] { "xx:xx:xx:xx:xx:xx", "0.0.0.0", "0", "80", "N/A", "N/A" }, funcs_QuadaZo.liste_Profil_Capture.Cast<string>());
            funcs_QuadaZo.liste_Profil_Capture = new[,] { { FarMac, "10.213.7.5", "8000", "8080", side, "1" } };
            funcs_QuadaZo.xml_Ecriture_Params_CaptureTCP();
            funcs_QuadaZo.liste_Profil_Capture = null;
            // Both addresses are emptied so the read must set exactly the one that belongs to the
            // saved side.
            Clavier_TCP.IP_clavier_tcp_source = Clavier_TCP.IP_Camera_Destination = "";
            funcs_QuadaZo.xml_Lecture_Params_CaptureTCP();
            Assert.Equal(new[] { FarMac, "10.213.7.5", "8000", "8080", side, "1" }, funcs_QuadaZo.liste_Profil_Capture.Cast<string>());
            // The profile's IP goes to the keyboard source only for SOURCE, and otherwise to the
            // camera destination.
            Assert.Equal(side == "SOURCE" ? "10.213.7.5" : "", Clavier_TCP.IP_clavier_tcp_source);
            Assert.Equal(side == "SOURCE" ? "" : "10.213.7.5", Clavier_TCP.IP_Camera_Destination);
            Assert.Equal(new[] { 8000, 8080 }, new[] { Clavier_TCP.Port_Camera_Destination, Clavier_TCP.Port_Camera_Destination_Http });
        }
    }
}
