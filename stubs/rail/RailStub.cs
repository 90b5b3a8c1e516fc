// Stand-in for the motorised camera rail: one process plays the rails named on the command line
// (ip=mac ...) and answers the UDP frames of src/Rail/Rail.cs (search on 1500/1901, status,
// settings transfer, moves, presets, re-init on <ip>:1470, IP change and restart on 1500/1901).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ObteVan.Stubs
{
    class Rail_Stub
    {
        // Version, speed_init, speed_low, speed_stop, speed_ral, speed_ultralow, cst_accel, max_speed.
        static readonly int[] defauts = { 0x1203, 94, 81, 50, 30, 75, 20, 357 };
        static List<Rail_Stub> rails = new List<Rail_Stub>();

        IPAddress ip, ip_nouvelle;
        byte[] mac;
        Socket sock;
        int[] mots = (int[])defauts.Clone();
        int distance = 1500, batterie = 990, flags = 0x12, vitesse = 0, sens = 0;
        double position = 0;
        DateTime t0 = DateTime.Now;
        Dictionary<int, double> prepos = new Dictionary<int, double>();

        static void Main(string[] args)
        {
            foreach (string a in args)
            {
                string[] p = a.Split('=');
                Rail_Stub r = new Rail_Stub();
                r.ip = IPAddress.Parse(p[0]);
                r.mac = p[1].Split(':').Select(x => Convert.ToByte(x, 16)).ToArray();
                r.sock = Lier(r.ip, 1470, false);
                rails.Add(r);
            }
            Socket[] decouverte = { Lier(IPAddress.Any, 1500, true), Lier(IPAddress.Any, 1901, true) };
            Ecrire("rails: " + string.Join(" ", args) + "; listening on 1500, 1901 and <ip>:1470");
            byte[] buf = new byte[2048];
            while (true)
            {
                List<Socket> prets = decouverte.Concat(rails.Select(x => x.sock)).ToList();
                Socket.Select(prets, null, null, -1);
                foreach (Socket s in prets)
                {
                    if (!decouverte.Contains(s) && !rails.Any(x => x.sock == s))
                        continue;
                    EndPoint src = new IPEndPoint(IPAddress.Any, 0);
                    int l = s.ReceiveFrom(buf, ref src);
                    byte[] t = buf.Take(l).ToArray();
                    int port = ((IPEndPoint)s.LocalEndPoint).Port;
                    if (port == 1470)
                        rails.First(x => x.sock == s).Traiter(t, s, src);
                    else if (Hex(t) == "FF010102")
                        foreach (Rail_Stub r in rails)
                            r.Traiter(t, s, src);
                    else
                    {
                        // Unicast frames on a discovery port name their rail by the MAC at bytes 3 to 8.
                        Rail_Stub r = rails.FirstOrDefault(x => l >= 9 && t.Skip(3).Take(6).SequenceEqual(x.mac));
                        if (r != null)
                            r.Traiter(t, s, src);
                        else
                            Ecrire("*:" + port + " <- " + Hex(t) + ": unknown (no rail with that MAC)");
                    }
                }
            }
        }

        static Socket Lier(IPAddress a, int port, bool reuse)
        {
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            if (reuse)
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            s.Bind(new IPEndPoint(a, port));
            return s;
        }

        static string Hex(byte[] t)
        {
            return BitConverter.ToString(t).Replace("-", "");
        }

        static void Ecrire(string str)
        {
            Console.WriteLine(str);
            Console.Out.Flush();
        }

        static int Somme(byte[] t, int debut, int fin)
        {
            int b = 0;
            for (int i = debut; i < fin; i++)
                b += t[i];
            return b & 255;
        }

        void Avancer()
        {
            // 5 counts (about 27 mm) per second and per speed step.
            DateTime t = DateTime.Now;
            position = Math.Max(0, Math.Min(65535, position + sens * vitesse * 5 * (t - t0).TotalSeconds));
            t0 = t;
        }

        void Traiter(byte[] t, Socket s, EndPoint src)
        {
            string h = Hex(t), quoi;
            byte[] rep = null;
            Avancer();
            if (h == "FF010102")
            {
                quoi = "search";
                rep = new byte[] { 0xFF, 0x01, 0x01, 0x02, 0x00 }.Concat(ip.GetAddressBytes()).Concat(mac).ToArray();
            }
            else if (h == "FF01EFFE02304E0000")
            {
                quoi = "status request";
                rep = new byte[33];
                rep[0] = 0x55;
                rep[1] = 0xAA;
                for (int i = 0; i < 8; i++)
                {
                    rep[2 + 2 * i] = (byte)mots[i];
                    rep[3 + 2 * i] = (byte)(mots[i] >> 8);
                }
                int cs = mots.Sum();
                rep[18] = (byte)cs;
                rep[19] = (byte)(cs >> 8);
                rep[20] = (byte)distance;
                rep[21] = (byte)(distance >> 8);
                rep[22] = (byte)(distance >> 16);
                rep[24] = (byte)position;
                rep[25] = (byte)((int)position >> 8);
                Encoding.ASCII.GetBytes("112").CopyTo(rep, 26);
                rep[29] = (byte)batterie;
                rep[30] = (byte)(batterie >> 8);
                rep[31] = (byte)flags;
                rep[32] = (byte)(flags >> 8);
                quoi += " (position " + (int)position + ", speeds " + string.Join(",", mots) + ")";
            }
            else if (h == "FF01EFFE01304E0000")
            {
                quoi = "settings transfer request";
                rep = new byte[] { 0xAA };
            }
            else if (t.Length == 20 && t[0] == 0x55 && t[1] == 0xAA)
            {
                int[] m = new int[8];
                for (int i = 0; i < 8; i++)
                    m[i] = t[2 + 2 * i] + 256 * t[3 + 2 * i];
                bool ok = (m.Sum() & 0xFFFF) == t[18] + 256 * t[19];
                if (ok)
                    mots = m;
                quoi = "settings block, checksum " + (ok ? "OK, speeds now " + string.Join(",", mots) : "wrong, ignored");
            }
            else if (t.Length == 9 && h.StartsWith("FF0100003030"))
            {
                vitesse = t[7] & 0x3F;
                sens = (t[7] & 0x80) != 0 ? 1 : (t[7] & 0x40) != 0 ? -1 : 0;
                if (sens == 0)
                    vitesse = 0;
                quoi = sens == 0 ? "stop" : (sens > 0 ? "forward" : "backward") + " speed " + vitesse;
                quoi += " at position " + (int)position;
            }
            else if (t.Length == 9 && (h.StartsWith("FF01000300") || h.StartsWith("FF01000700")))
            {
                bool appel = t[3] == 7;
                quoi = (appel ? "call" : "store") + " preset " + t[5] + (t[6] == (byte)(t[5] + t[3]) ? "" : " (check byte unexpected)");
                if (!appel)
                    prepos[t[5]] = position;
                else if (prepos.ContainsKey(t[5]))
                {
                    position = prepos[t[5]];
                    sens = vitesse = 0;
                }
                else
                    quoi += " (not stored)";
                quoi += ", position " + (int)position;
            }
            else if (t.Length == 25 && h.StartsWith("FF01EFFD0230"))
            {
                bool ok = t.Skip(6).Take(6).SequenceEqual(mac);
                if (ok)
                    mots = (int[])defauts.Clone();
                quoi = ok ? "re-init, settings back to defaults" : "re-init for another MAC, ignored";
            }
            else if (h.StartsWith("FF5605") && t.Length >= 34)
            {
                bool ok = Somme(t, 1, t.Length - 1) == t[t.Length - 1];
                if (ok)
                    ip_nouvelle = new IPAddress(new byte[] { t[33], t[32], t[31], t[30] });
                quoi = "IP settings, checksum " + (ok ? "OK, new IP " + ip_nouvelle + " at restart" : "wrong, ignored");
            }
            else if (h.StartsWith("FF1302") || h.StartsWith("FF1304") || h.StartsWith("FF1303"))
            {
                bool ok = Somme(t, 1, t.Length - 1) == t[t.Length - 1];
                quoi = (t[2] == 3 ? "read settings" : "restart") + ", checksum " + (ok ? "OK" : "wrong");
                if (ok && t[2] != 3 && ip_nouvelle != null)
                {
                    try
                    {
                        Socket n = Lier(ip_nouvelle, 1470, false);
                        sock.Close();
                        sock = n;
                        quoi += ", now at " + ip_nouvelle;
                        ip = ip_nouvelle;
                    }
                    catch (SocketException ex)
                    {
                        quoi += ", cannot bind " + ip_nouvelle + ": " + ex.Message;
                    }
                    ip_nouvelle = null;
                }
            }
            else
                quoi = "unknown";
            if (rep != null)
            {
                s.SendTo(rep, src);
                quoi += " -> sent " + rep.Length + " bytes to " + src;
            }
            Ecrire(ip + " <- " + h + " (port " + ((IPEndPoint)s.LocalEndPoint).Port + "): " + quoi);
        }
    }
}
