/*
 * Drives a networked camera rail over UDP. Rechercher_Periph broadcasts a search command on two
 * discovery ports and stores each distinct reply in funcs_QuadaZo.liste_Rails. InitComRail then
 * opens the shared socket sender toward the chosen address on listenPort. Motion, preset, status
 * and parameter methods build hexadecimal command strings, turn them into bytes with
 * StringToByteArrayFastest and send them through sender to ep, so InitComRail must run before any
 * of them. Keyboard strings reach TraiteReception_Data_VCOM and Change_Camera_Pupitre, which
 * update the shared speed and selection fields. Status replies are parsed into static fields that
 * Transferer_Parametres_Rail later writes back.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using ObteVan.QuadaZo_funcs;
using ObteVan.Clavier;
using ObteVan.Dialogues;

namespace ObteVan.Rail
{
    /// <summary>
    /// Every member is static, so the class holds one selected rail and one command socket for the
    /// whole application.
    /// </summary>
    public static class rail
    {
        public static IPAddress adresse_rail;
		public static IPAddress adresse_rail_ip;
        /// <summary>
        /// Command socket created by InitComRail and used with ep by the move, stop, preset, status
        /// and parameter methods; it stays null until InitComRail succeeds.
        /// </summary>
        public static Socket sender;
        /// <summary>
        /// Separate socket used only inside Modif_IP_Rail, so changing an address never closes or
        /// replaces sender.
        /// </summary>
        public static Socket sender_ip;
        /// <summary>
        /// Command endpoint: the selected rail's address on listenPort.
        /// </summary>
        public static IPEndPoint ep;
        public static IPEndPoint ep1;
        public static IPEndPoint ep_ip;
        /// <summary>
        /// listenPort is the command port; Old_Find_Port and New_Find_Port are the two broadcast
        /// ports Rechercher_Periph searches in turn.
        /// </summary>
        public static int listenPort=1470,Old_Find_Port=1500,New_Find_Port=1901;
        public static int rail_selectionne=0;
        public static string rail_selectionne_ip = "";
        public static string rail_selectionne_mac = "";
        public static string rail_no_cam = "";
        public static string Selection_Camera_Clavier = "";
        public static int change_rail=0;
        public static int bascule_rail=0;
        public static int rail_non_valide=0;
        public static int Zoom_Inverse = 0;
        public static int vitesse_avant = 0;
        public static int vitesse_arriere = 0;
        public static string ver_Firmware = "";
        public static string ver_hex = "";
        public static int ver_dec = 0;
        public static double dist_Rail = 0;
        public static double posi_rail = 0;
        public static double batt_rail = 0;
        public static int speed_init = 0;
        public static int speed_low =0;
        public static int speed_lowp=0;
        public static int speed_stop = 0;
        public static int speed_ral = 0;
        public static int speed_ultralow = 0;
        public static int cst_accel = 0;
        public static int max_speed = 0;
		/// <summary>
		/// Bit masks for the 16-bit flag word in a status reply; each is a distinct power of two,
		/// so several can be set together.
		/// </summary>
		public static int Fp_Err_Code=1,Fp_Code_Inv=2,Fp_Err_Vit=4,Fp_Tout_Init=8,Fp_Init=16;
        /// <summary>
        /// Last discovery port used; after Rechercher_Periph it holds New_Find_Port, and
        /// InitComRail builds ep1 from it.
        /// </summary>
        public static int find_port;

        public static string Rail_Avant = "10";
        public static string Rail_Arriere = "80";
        /// <summary>
        /// Added to the speed byte by dep_Rail_Avant and dep_Rail_Arriere; with speeds up to 63 the
        /// sum fits one byte, e.g. 63 + 0x80 = 0xBF and 63 + 0x40 = 0x7F.
        /// </summary>
        public static int bits_Rail_Avant = 0x80;
        public static int bits_Rail_Arriere = 0x40;
        public static int Vitesse_Rail = 0;

        /// <summary>
        /// Credentials are stored as hex text and spliced into command strings, each followed by a
        /// "00" terminator byte.
        /// </summary>
        public static string username = "61646D696E";
        public static string password = "61646D696E";
        public static string MacAddress = "D8B04CE6B66B";
        /// <summary>
        /// Motion prefix; dep_Rail_Avant and dep_Rail_Arriere append the speed byte twice, and
        /// cmd_Stop_Rail is the same prefix with two zero bytes.
        /// </summary>
        public static string cmd_Mouvement_Rail= "FF010000303061";
        public static string cmd_Stop_Rail= "FF0100003030610000";
        public static string cmd_rechercher_rails= "FF010102";
        /// <summary>
        /// Preset prefixes: Enreg_Prepo and Appel_Prepo append the preset number, a derived byte
        /// and "0000".
        /// </summary>
        public static string cmd_Enreg_Prepo="FF01000300";
        public static string cmd_Appel_Prepo="FF01000700";
        public static string baud_rate="80250000";
        public static string parity="08010101";
        public static string ipmem="3139322E3136382E302E3100000000000000000000000000000000000000";
        public static string bin_ip="C900A8C0";
        public static string cloud="0002";


        /// <summary>
        /// Static initializers run once in textual order, so these strings take MacAddress,
        /// username and password as they are at class load; later changes to those fields do not
        /// reach them, and moving these lines above the fields would splice in empty text.
        /// </summary>
        public static string restart_usrk2="FF1302"+MacAddress+username+"00"+password+"00";
        public static string read_usrk2="FF1303"+MacAddress+username+"00"+password+"00";
        public static string basic_setup=("FF5605"+MacAddress+username+"00"+password+"0000C2010008010101000000008C4E2A203139322E3136382E302E3230310000000000000000000000000000000000c900A8C00001000000000000000500000000");

		public static string focus_plus_down= "010000000D";
        public static string focus_plus_up = "01FFFFFFF2";
        public static string focus_moins_down = "010000000E";
        public static string focus_moins_up = "01FFFFFFF1";

        /// <summary>
        /// Fills liste_Rails with up to ten rails found by broadcasting on the old port, then on
        /// the new port, and keeps the first port on which each MAC answered.
        /// </summary>
        public static void Rechercher_Periph()
        {
            int num_max_recherche = 10;
            // Columns are IP text, MAC text and discovery port; at most ten rails can be recorded.
            string[,] rails_trouves = new string[num_max_recherche, 3];

            // Empty strings instead of null let the Equals checks below run on unfilled rows.
            for (int i = 0; i < num_max_recherche; i++)
            {
                rails_trouves[i, 0] = "";
                rails_trouves[i, 1] = "";
                rails_trouves[i, 2] = "";
            }

            byte[] SendBuf = StringToByteArrayFastest(cmd_rechercher_rails);

            UdpClient udpClient = new UdpClient();
            // With a 1 s receive timeout, a round with no reply throws; the empty catch counts it
            // as one used attempt.
            udpClient.Client.SendTimeout = 1000;
            udpClient.Client.ReceiveTimeout = 1000;
            IPEndPoint groupEP1 = new IPEndPoint(IPAddress.Any, 0);
            udpClient.EnableBroadcast = true;
            int nb_rails_valide = 0;
            find_port = Old_Find_Port;
            // Ten send/receive rounds per port; each round records at most one reply.
            for(int i = 0; i < num_max_recherche; i++ )
            {
                try
                {
                    udpClient.Send(SendBuf, SendBuf.Length, new IPEndPoint(IPAddress.Broadcast, find_port));
                    byte[] recv = udpClient.Receive(ref groupEP1);
                    string Ip = recv[5].ToString() + "." + recv[6].ToString() + "." + recv[7].ToString() + "." + recv[8].ToString();
                    int MacAd_1 = recv[9];
                    int MacAd_2 = recv[10];
                    int MacAd_3 = recv[11];
                    int MacAd_4 = recv[12];
                    int MacAd_5 = recv[13];
                    int MacAd_6 = recv[14];
                    // Each MAC byte becomes two uppercase hex digits joined by colons, e.g.
                    // "0A:1B:2C:3D:4E:5F"; ReInit_Infos_Rail later splits this text on ':'.
                    string MacAd = MacAd_1.ToString("X2") + ":" + MacAd_2.ToString("X2") + ":" + MacAd_3.ToString("X2") + ":" + MacAd_4.ToString("X2") + ":" + MacAd_5.ToString("X2") + ":" + MacAd_6.ToString("X2");

                    int tete_rail_deja_find = 0;
                    // A MAC is stored only when it differs from the next free row and from all
                    // earlier rows, so a rail that answers several rounds, or on both ports, takes
                    // one row.
                    if (!rails_trouves[nb_rails_valide, 1].Equals(MacAd))
                    {
                        for (int xx = 0; xx < nb_rails_valide; xx++)
                        {
                            if (rails_trouves[xx, 1].Equals(MacAd))
                            {
                                tete_rail_deja_find = 1;
                                break;
                            }
                        }

                        if (tete_rail_deja_find == 0)
                        {
                            rails_trouves[nb_rails_valide, 0] = Ip;
                            rails_trouves[nb_rails_valide, 1] = MacAd;
                            rails_trouves[nb_rails_valide, 2] = find_port.ToString();
                            nb_rails_valide += 1;
                        }
                    }
                    // The 500 ms pause follows only a received reply on the old port; a timeout
                    // skips it.
                    Thread.Sleep(500);
                }
                catch
                {
                }
            }

            udpClient.Close();

            // A fresh client is opened for the second port after the first one is closed.
            udpClient = new UdpClient();
            udpClient.Client.SendTimeout = 1000;
            udpClient.Client.ReceiveTimeout = 1000;
            groupEP1 = new IPEndPoint(IPAddress.Any, 0);
            udpClient.EnableBroadcast = true;
            find_port = New_Find_Port;
            for (int i = 0; i < num_max_recherche; i++)
            {
                try
                {
                    udpClient.Send(SendBuf, SendBuf.Length, new IPEndPoint(IPAddress.Broadcast, find_port));
                    byte[] recv = udpClient.Receive(ref groupEP1);
                    string Ip = recv[5].ToString() + "." + recv[6].ToString() + "." + recv[7].ToString() + "." + recv[8].ToString();
                    int MacAd_1 = recv[9];
                    int MacAd_2 = recv[10];
                    int MacAd_3 = recv[11];
                    int MacAd_4 = recv[12];
                    int MacAd_5 = recv[13];
                    int MacAd_6 = recv[14];
                    string MacAd = MacAd_1.ToString("X2") + ":" + MacAd_2.ToString("X2") + ":" + MacAd_3.ToString("X2") + ":" + MacAd_4.ToString("X2") + ":" + MacAd_5.ToString("X2") + ":" + MacAd_6.ToString("X2");

                    int tete_rail_deja_find = 0;
                    if (!rails_trouves[nb_rails_valide, 1].Equals(MacAd))
                    {
                        for (int xx = 0; xx < nb_rails_valide; xx++)
                        {
                            if (rails_trouves[xx, 1].Equals(MacAd))
                            {
                                tete_rail_deja_find = 1;
                                break;
                            }
                        }

                        if (tete_rail_deja_find == 0)
                        {
                            rails_trouves[nb_rails_valide, 0] = Ip;
                            rails_trouves[nb_rails_valide, 1] = MacAd;
                            rails_trouves[nb_rails_valide, 2] = find_port.ToString();
                            nb_rails_valide += 1;
                        }
                    }
                }
                catch
                {
                }
            }

            // All ten rows are copied, including empty ones; column 2 is set to "0", column 3 is
            // the 1-based row number, column 4 the port, and columns 5 to 8 start empty.
            QuadaZo_funcs.funcs_QuadaZo.liste_Rails = new string[rails_trouves.GetLength(0), 9];
            for (int i = 0; i < rails_trouves.GetLength(0); i++)
            {
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 0] = rails_trouves[i, 0];
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 1] = rails_trouves[i, 1];
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 2] = "0";
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 3] = (i + 1).ToString();
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 4] = rails_trouves[i, 2];
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 5] = "";
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 6] = "";
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 7] = "";
                QuadaZo_funcs.funcs_QuadaZo.liste_Rails[i, 8] = "";
            }

            udpClient.Close();

        }


        /// <summary>
        /// Requests the rail's status block and parses version, motion parameters, distance,
        /// position, battery and flags into the static fields; any failure is silently ignored and
        /// leaves the fields unchanged.
        /// </summary>
        public static void Relire_Infos_Rail()
        {
            byte[] recv = new byte[100];
            try
            {
                byte[] SendBuf1;
                SendBuf1 = StringToByteArrayFastest("FF01EFFE02304E0000");
                // Same request bytes as Relire_Position_Rail, sent through the socket set up by
                // InitComRail.
                sender.SendTo(SendBuf1, ep);

                IPEndPoint iep = new IPEndPoint(IPAddress.Parse(rail_selectionne_ip), find_port);
                // ReceiveFrom overwrites rem with the address the reply came from.
                EndPoint rem = ep;
                recv = new byte[100];
                int l;

                l = sender.ReceiveFrom(recv, ref rem);
                // Only replies longer than 19 bytes that start with 0x55 0xAA are parsed.
                if ((l >19) && (recv[0] == 0x55)  && (recv[1] == 0xaa))
                {

                    // 16-bit little-endian version: bytes 0x34, 0x12 give 0x1234 = 4660, text
                    // "1234", and ver_hex "1.234".
                    int ver_rail_int = recv[2] + 256 * recv[3];
                    ver_dec = ver_rail_int;
                    string ver_rail_hex = ver_rail_int.ToString("X4");
                    string ver_rail_h_1 = ver_rail_hex.Substring(0, 1);
                    string ver_rail_h_2 = ver_rail_hex.Substring(1,3);
                    ver_hex = ver_rail_h_1 + "." + ver_rail_h_2;

                    // Seven little-endian 16-bit parameters at bytes 4 to 17, in the same order
                    // Transferer_Parametres_Rail sends them back.
                    speed_init = recv[4] + (256 * recv[5]);
                    speed_low = recv[6] + (256 * recv[7]);
                    speed_stop = recv[8] + (256 * recv[9]);
                    speed_ral = recv[10] + (256 * recv[11]);
                    speed_ultralow = recv[12] + (256 * recv[13]);
                    cst_accel = recv[14] + (256 * recv[15]);
                    max_speed = recv[16] + (256 * recv[17]);

                    // 24-bit little-endian distance divided by 1000 and rounded to 2 places: bytes
                    // 0x10, 0x27, 0x00 give 10000, then 10.
                    dist_Rail = recv[20];
                    dist_Rail += (256 * recv[21]);
                    dist_Rail += (65536 * recv[22]);
                    dist_Rail = dist_Rail / 1000;
                    dist_Rail = Math.Round(dist_Rail, 2);

                    // 16-bit position scaled by 0.00543512: a raw value of 1000 gives 5.43512,
                    // shown as 5.44.
                    posi_rail = recv[24];
                    posi_rail += (256 * recv[25]);
                    posi_rail = posi_rail * 0.00543512;
                    posi_rail = Math.Round(posi_rail, 2);

                    // 16-bit battery value scaled by 0.01273846: a raw value of 1000 gives
                    // 12.73846, shown as 12.74.
                    batt_rail = recv[29];
                    batt_rail += (256 * recv[30]);
                    batt_rail = batt_rail * 0.01273846;
                    batt_rail = Math.Round(batt_rail, 2);

                    // Three character bytes form the firmware text: '1', '0', '5' give "1.05".
                    char ver_rail1 = Convert.ToChar(recv[26]);
                    char ver_rail2 = Convert.ToChar(recv[27]);
                    char ver_rail3 = Convert.ToChar(recv[28]);
                    ver_Firmware = ver_rail1.ToString() + "." + ver_rail2.ToString() + ver_rail3.ToString();

                    // The flag word sits at bytes 31 and 32, so it is read only from longer
                    // replies.
                    if (l >= 32)
                    {
                        int flags_pulse = recv[31] + (256 * recv[32]);

                        // The all-normal message appears only when Fp_Init is the sole bit set;
                        // the checks below run independently, so flags 17 (Fp_Init plus
                        // Fp_Err_Code) post just the encoder error.
                        if(flags_pulse == Fp_Init)
                        {
                            Maj_Texte_Transactions_Rail(lang.toutes_fonct_norm);
                        }

                        if ((flags_pulse & Fp_Init) == 0)
                        {
                            Maj_Texte_Transactions_Rail(lang.rail_non_init);
                        }

                        if ((flags_pulse & Fp_Err_Code) == Fp_Err_Code)
                        {
                            Maj_Texte_Transactions_Rail("Erreur Codeur..");
                        }

                        if ((flags_pulse & Fp_Code_Inv) == Fp_Code_Inv)
                        {
                            Maj_Texte_Transactions_Rail("Codeur inversé.");
                        }

                        if ((flags_pulse & Fp_Err_Vit) == Fp_Err_Vit)
                        {
                            Maj_Texte_Transactions_Rail("Erreur mesure vitesse Codeur.");
                        }

                        if ((flags_pulse & Fp_Tout_Init) == Fp_Tout_Init)
                        {
                            Maj_Texte_Transactions_Rail("Timeout init (voir p fin de course).");
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the same status request but updates only posi_rail; on an exception or an invalid
        /// reply it returns the previous posi_rail.
        /// </summary>
        public static double Relire_Position_Rail()
        {
            byte[] recv = new byte[100];
            try
            {
                byte[] SendBuf1;
                SendBuf1 = StringToByteArrayFastest("FF01EFFE02304E0000");
                sender.SendTo(SendBuf1, ep);

                IPEndPoint iep = new IPEndPoint(IPAddress.Parse(rail_selectionne_ip), find_port);
                EndPoint rem = ep;
                recv = new byte[100];
                int l;

                l = sender.ReceiveFrom(recv, ref rem);
                if ((l > 19) && (recv[0] == 0x55) && (recv[1] == 0xaa))
                {
                    posi_rail = recv[24];
                    posi_rail += (256 * recv[25]);
                    posi_rail = posi_rail * 0.00543512;
                    posi_rail = Math.Round(posi_rail, 2);
                }
            }
            catch
            {
            }
            return posi_rail;
        }

        /// <summary>
        /// Reads the current IP, MAC, new IP and discovery port from frm_Adresse_IP, sends a
        /// configuration command with the new IP and then a restart command, both to the current
        /// address on the discovery port.
        /// </summary>
        public static void Modif_IP_Rail()
        {

            byte b = 0;
            string crc = "";

            string[] st_d_Nouvelle_IP = frm_Adresse_IP.adip_Nouvelle_IP.Split(new char[] { '.' });
            string No_IP = "";

            string[] st_d_MAC_Actuelle = frm_Adresse_IP.adip_MAC_Actuelle.Split(new char[] { ':' });

            string[] st_d_IP_Actuelle = frm_Adresse_IP.adip_IP_Actuelle.Split(new char[] { '.' });

            
            // The MAC text must have six colon-separated parts; they are joined without separators
            // to match the command format.
            string No_MAC = st_d_MAC_Actuelle[0] + st_d_MAC_Actuelle[1] + st_d_MAC_Actuelle[2] + st_d_MAC_Actuelle[3] + st_d_MAC_Actuelle[4] + st_d_MAC_Actuelle[5];
            // int.Parse throws on a non-numeric port, and nothing in this method catches it.
            int port_decouverte = int.Parse(frm_Adresse_IP.adip_Port_Decouverte);

            //Message de chargement
            frm_Messages mes = new frm_Messages(1);
            // DoEvents lets the message window paint before the blocking sends and sleeps below.
            mes.Show();
            Application.DoEvents();

            sender_ip = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            adresse_rail_ip = IPAddress.Parse(frm_Adresse_IP.adip_IP_Actuelle);
            ep_ip = new IPEndPoint(adresse_rail_ip, port_decouverte);

            string No_IP_Actuelle = int.Parse(st_d_IP_Actuelle[3]).ToString("X2") + int.Parse(st_d_IP_Actuelle[2]).ToString("X2") + int.Parse(st_d_IP_Actuelle[1]).ToString("X2") + int.Parse(st_d_IP_Actuelle[0]).ToString("X2");

            No_IP = int.Parse(st_d_Nouvelle_IP[3]).ToString("X2") + int.Parse(st_d_Nouvelle_IP[2]).ToString("X2") + int.Parse(st_d_Nouvelle_IP[1]).ToString("X2") + int.Parse(st_d_Nouvelle_IP[0]).ToString("X2");

            // The command is assembled as hex text, with MAC, credentials and new IP spliced in
            // among fixed fields.
            string cmd_ip = "FF5605" + No_MAC + username + "00" + password + "00";
            cmd_ip += "956303";
            cmd_ip += "80";


            cmd_ip += "0000500000";
            cmd_ip += No_IP;
            cmd_ip += "0101A8C0";                               //GATEWAY Adress IP
            cmd_ip += "00FFFFFF";                               //SUBNET MASK
            cmd_ip += "5553522D4B3200000000000000000000";
            cmd_ip += username + "00";
            cmd_ip += password + "00";
            cmd_ip += "000000";
            cmd_ip += "8C";
            cmd_ip += No_MAC;
            cmd_ip += "0000000000000000";

            byte[] SendBuf_ip = StringToByteArrayFastest(cmd_ip);

            b = 0;

            // Checksum is the sum of every byte except the leading one, wrapped to 8 bits and
            // appended as two hex digits; bytes FF 01 02 give "03".
            for (int i = 1; i < SendBuf_ip.Length; i++)
            {
                b += SendBuf_ip[i];
            }

            crc = b.ToString("X2");

            cmd_ip += crc;

            byte[] SendBuf_ip1 = StringToByteArrayFastest(cmd_ip);

            sender_ip.SendTo(SendBuf_ip1, ep_ip);

            // The restart command is sent one second after the configuration command.
            System.Threading.Thread.Sleep(1000);

            cmd_ip = "";

            // The restart opcode depends on the discovery port; for a port matching neither
            // constant, cmd_ip stays empty and only the single checksum byte 00 is sent.
            if(port_decouverte == Old_Find_Port)
            {
                cmd_ip = "FF1302" + No_MAC + username + "00" + password + "00";
            }
            else if(port_decouverte == New_Find_Port)
            {
                cmd_ip = "FF1304" + No_MAC + username + "00" + password + "00"; 
            }

            
            byte[] SendBuf_toinit = StringToByteArrayFastest(cmd_ip);

            b = 0;
            for (int i = 1; i < SendBuf_toinit.Length; i++)
            {
                b += SendBuf_toinit[i];
            }

            crc = b.ToString("X2");

            cmd_ip += crc;

            byte[] SendBuf_ip2 = StringToByteArrayFastest(cmd_ip);

            Console.WriteLine("envoie Modif IP: {0}", SendBuf_ip2);
            sender_ip.SendTo(SendBuf_ip2, ep_ip);

            System.Threading.Thread.Sleep(1000);
            // Waits before closing so the datagram is sent, then waits again before closing the
            // message window.
            sender_ip.Close();
            System.Threading.Thread.Sleep(250);
            mes.Close();
        }

        /// <summary>
        /// Sends a reinitialisation command containing the selected rail's MAC and credentials
        /// through sender; it expects no reply.
        /// </summary>
        public static void ReInit_Infos_Rail()
        {

            byte b = 0;
            string crc = "";

            // rail_selectionne_mac must hold six colon-separated parts, as written by
            // Rechercher_Periph.
            string[] st_d = rail_selectionne_mac.Split(new char[] { ':' });
            string No_MAC = st_d[0] + st_d[1] + st_d[2] + st_d[3] + st_d[4] + st_d[5];

            byte[] manu_cmd = StringToByteArrayFastest("61EFFD");

            b = 0;

            // Sums the fixed bytes 61 EF FD: 97 + 239 + 253 = 589, which wraps to 77 = 0x4D, so
            // crc is always "4D".
            for (int i = 0; i < manu_cmd.Length; i++)
            {
                b += manu_cmd[i];
            }

            crc = b.ToString("X");



            byte[] SendBuf10 = StringToByteArrayFastest("FF01EFFD0230" + No_MAC + username + "00" + password + "00" + crc);

            sender.SendTo(SendBuf10, ep);

        }

        /// <summary>
        /// Asks the rail to accept parameters; if the reply starts with 0xAA, sends back the
        /// version and seven motion values last read by Relire_Infos_Rail, followed by a 16-bit
        /// checksum.
        /// </summary>
        public static void Transferer_Parametres_Rail()
        {
            byte[] recv = new byte[100];
            byte b = 0;
            string crc = "";

            string[] st_d = rail_selectionne_mac.Split(new char[] { ':' });
            string MACA = st_d[0] + st_d[1] + st_d[2] + st_d[3] + st_d[4] + st_d[5];

            byte[] manu_cmd = StringToByteArrayFastest("61FEEF");

            b = 0;

            // Bytes 61 FE EF sum to 590, which wraps to 78 = 0x4E, so the request is always
            // FF01EFFE01304E0000.
            for (int i = 0; i < manu_cmd.Length; i++)
            {
                b += manu_cmd[i];
            }

            crc = b.ToString("X");

            
            
            byte[] SendBuf10 = StringToByteArrayFastest("FF01EFFE0130" + crc + "0000");

            sender.SendTo(SendBuf10, ep);

            IPEndPoint iep = new IPEndPoint(IPAddress.Parse(rail_selectionne_ip), find_port);
            EndPoint rem = ep;
            // This receive is outside any try, so a socket error reaches the caller.
            sender.ReceiveFrom(recv, ref rem);

            if (recv[0] == 0xAA)
            {

                // Each value is written low byte then high byte; values read by Relire_Infos_Rail
                // fit 16 bits, so each gives exactly two bytes, e.g. 0x1234 becomes "3412".
                string maj_send = "55AA" + (ver_dec & 255).ToString("X2") + (ver_dec / 256).ToString("X2") +
                    (speed_init & 255).ToString("X2") + (speed_init / 256).ToString("X2") +
                    (speed_low & 255).ToString("X2") + (speed_low / 256).ToString("X2") + 
                    (speed_stop & 255).ToString("X2") + (speed_stop / 256).ToString("X2") +
                    (speed_ral & 255).ToString("X2") + (speed_ral / 256).ToString("X2") +
                    (speed_ultralow & 255).ToString("X2") + (speed_ultralow / 256).ToString("X2") +
                    (cst_accel & 255).ToString("X2") + (cst_accel / 256).ToString("X2") + 
                    (max_speed & 255).ToString("X2") + (max_speed / 256).ToString("X2");


                // Checksum is the sum of the eight values kept to 16 bits and sent low byte first.
                int cs = (ver_dec + speed_init + speed_low + speed_stop + speed_ral + speed_ultralow + cst_accel + max_speed) & 0xFFFF;

                byte[] SendBuf20 = StringToByteArrayFastest(maj_send + (cs & 255).ToString("X2") + (cs / 256).ToString("X2"));

                try
                {
                    sender.SendTo(SendBuf20, ep);
                }
                catch
                {
                    MessageBox.Show("Une erreur est survenue durant le transfert des données vers le rail ! ", "Erreur tranfert...");
                }
            }
        }

        /// <summary>
        /// Forwards a status line to every open frm_Main; if none is open, the text is dropped.
        /// </summary>
        public static void Maj_Texte_Transactions_Rail(string str_info)
        {
            foreach (Form open_f in Application.OpenForms)
            {
                if (open_f is frm_Main)
                {
                    (open_f as frm_Main).Maj_Transactions_Rail(str_info);
                }
            }
        }

        public static void Charger_Firmware_Rail()
        {
            
        }
        /// <summary>
        /// Opens the command socket toward rail_selectionne_ip when it answers a ping; otherwise it
        /// shows an error and leaves sender and ep as they were.
        /// </summary>
        public static void InitComRail()
        {
			if(QuadaZo_funcs.funcs_QuadaZo.PingHost(rail_selectionne_ip))
            {
                // The socket of the rail selected before is closed before it is replaced.
                if (sender != null) sender.Close();
                sender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                adresse_rail = IPAddress.Parse(rail_selectionne_ip);
                // ep uses listenPort for commands; ep1 uses the discovery port recorded during the
                // search.
                ep = new IPEndPoint(adresse_rail, listenPort);
                ep1 = new IPEndPoint(adresse_rail, find_port);
			}
			else
			{
				MessageBox.Show(lang.le_rail + " : " + rail_selectionne_ip + lang.injoignable, lang.erreur_com_rail + "...");
			}

            // Both speeds reset to 0 whether or not the rail was reachable.
            vitesse_avant = 0;
            vitesse_arriere = 0;
        }

        /// <summary>
        /// Sends the stop command; any error, including a null sender before InitComRail, is
        /// ignored.
        /// </summary>
        public static void dep_Rail_Stop()
        {
            byte[] SendBuf = StringToByteArrayFastest(cmd_Stop_Rail);
            try
            {
                sender.SendTo(SendBuf, ep);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends a forward move at vitesse_avant: speed 13 gives 13 + 0x80 = 0x8D, sent as "8D8D".
        /// It does nothing while no rail IP is selected.
        /// </summary>
        public static void dep_Rail_Avant()
        {
            if (!rail_selectionne_ip.Equals(""))
            {
                string Vitesse_Avant = (vitesse_avant + bits_Rail_Avant).ToString("X2");

                byte[] SendBuf = StringToByteArrayFastest(cmd_Mouvement_Rail + Vitesse_Avant + Vitesse_Avant);

                try
                {
                    sender.SendTo(SendBuf, ep);
                }
                catch (SocketException ex)
                {
                    Console.WriteLine(string.Format("Socket exception '{0}'", ex));
                }
                catch (NullReferenceException ex)
                {
                    Console.WriteLine(string.Format("Null reference exception '{0}'", ex));
                }
            }
        }

        /// <summary>
        /// Backward counterpart: speed 13 gives 13 + 0x40 = 0x4D, sent as "4D4D".
        /// </summary>
        public static void dep_Rail_Arriere()
        {
            if (!rail_selectionne_ip.Equals(""))
            {
                string Vitesse_Arriere = (vitesse_arriere + bits_Rail_Arriere).ToString("X2");

                byte[] SendBuf = StringToByteArrayFastest(cmd_Mouvement_Rail + Vitesse_Arriere + Vitesse_Arriere);

                try
                {
                    sender.SendTo(SendBuf, ep);
                }
                catch (SocketException ex)
                {
                    Console.WriteLine(string.Format("Socket exception '{0}'", ex));
                }
                catch (NullReferenceException ex)
                {
                    Console.WriteLine(string.Format("Null reference exception '{0}'", ex));
                }
            }
        }

        /// <summary>
        /// Stores a preset: preset 2 yields FF0100030002050000, where the derived byte is the
        /// number plus 3. From preset 253 on, the sum needs three hex digits, the length turns odd
        /// and StringToByteArrayFastest throws.
        /// </summary>
        public static void Enreg_Prepo(int no_prepo)
        {
            string no_prepo_send = (no_prepo + 3).ToString("X2");
            byte[] SendBuf = StringToByteArrayFastest(cmd_Enreg_Prepo + no_prepo.ToString("X2") + no_prepo_send + "0000");
            sender.SendTo(SendBuf, ep);
        }

        /// <summary>
        /// Recalls a preset; the derived byte is the number plus 7, so preset 2 yields
        /// FF0100070002090000.
        /// </summary>
        public static void Appel_Prepo(int no_prepo)
        {
            string no_prepo_send = (no_prepo + 7).ToString("X2");
            byte[] SendBuf = StringToByteArrayFastest(cmd_Appel_Prepo + no_prepo.ToString("X2") + no_prepo_send + "0000");
            sender.SendTo(SendBuf, ep);
        }

        /// <summary>
        /// Parses speed strings such as "[S+20]": a "+" code moves forward and a "-" code backward,
        /// unless Orientation_Clavier is 2, which swaps the two.
        /// </summary>
        public static void TraiteReception_Data_VCOM(string str)
        {
            string str_av = "[S+";
            string str_ar = "[S-";
            // The stop string stays "[S+00]" in both orientations; the !Equals checks keep it out
            // of the move branches even when "[S+" means backward.
            string str_stop = "[S+00]";

            if (Clavier_DCZ.Orientation_Clavier == 2)
            {
                str_av = "[S-";
                str_ar = "[S+";
            }

            // Codes map to speeds: 05 gives 1, 10 gives 6, 20 gives 13, and each further step of
            // 10 adds 10 up to 70 giving 63. An unlisted code keeps the previous speed and still
            // sends a move.
            if (str.Contains(str_av) && !str.Equals(str_stop))
            {
                if (str.Equals(str_av + "05]"))
                {
                    vitesse_avant = 1;
                }
                else if (str.Equals(str_av + "05]"))
                {
                    vitesse_avant = 3;
                }
                else if (str.Equals(str_av + "10]"))
                {
                    vitesse_avant = 6;
                }
                else if (str.Equals(str_av + "20]"))
                {
                    vitesse_avant = 13;
                }
                else if (str.Equals(str_av + "30]"))
                {
                    vitesse_avant = 23;
                }
                else if (str.Equals(str_av + "40]"))
                {
                    vitesse_avant = 33;
                }
                else if (str.Equals(str_av + "50]"))
                {
                    vitesse_avant = 43;
                }
                else if (str.Equals(str_av + "60]"))
                {
                    vitesse_avant = 53;
                }
                else if (str.Equals(str_av + "70]"))
                {
                    vitesse_avant = 63;
                }

                try
                {
                    dep_Rail_Avant();
                }
                catch
                {
                }
            }
            else if (str.Contains(str_ar) && !str.Equals(str_stop))
            {
                if (str.Equals(str_ar + "05]"))
                {
                    vitesse_arriere = 1;
                }
                else if (str.Equals(str_ar + "05]"))
                {
                    vitesse_arriere = 3;
                }
                else if (str.Equals(str_ar + "10]"))
                {
                    vitesse_arriere = 6;
                }
                else if (str.Equals(str_ar + "20]"))
                {
                    vitesse_arriere = 13;
                }
                else if (str.Equals(str_ar + "30]"))
                {
                    vitesse_arriere = 23;
                }
                else if (str.Equals(str_ar + "40]"))
                {
                    vitesse_arriere = 33;
                }
                else if (str.Equals(str_ar + "50]"))
                {
                    vitesse_arriere = 43;
                }
                else if (str.Equals(str_ar + "60]"))
                {
                    vitesse_arriere = 53;
                }
                else if (str.Equals(str_ar + "70]"))
                {
                    vitesse_arriere = 63;
                }

                try
                {
                    dep_Rail_Arriere();
                }
                catch
                {
                }
            }
            else if (str.Equals(str_stop))
            {
                try
                {
                    dep_Rail_Stop();
                }
                catch
                {
                }
                vitesse_avant = 0;
                vitesse_arriere = 0;
            }
        }

        /// <summary>
        /// Handles six-character key strings like "[K-12]": digit keys build a camera number, one
        /// key confirms it and higher keys request -1; the outcome is left in bascule_rail.
        /// </summary>
        public static void Change_Camera_Pupitre(string str)
        {
            string str_cam = "[K-";
            int in_Choix_Valide = 0;
            int Btn_A_Choix = 10;

            if (str.Contains(str_cam))
            {
                if (str.Length == 6)
                {
                    // "[K-12]" loses the closing bracket, then the first three characters, leaving
                    // "12" as the key code.
                    string l_Data = str.Substring(0, str.Length - 1);
                    string l_Data1 = l_Data.Substring(3, l_Data.Length - 3);

                    change_rail = 0;

                    int Utilisation_Pupitre=0;

                    // Picks the mapping column from Utilisation_Pupitre; a value other than 0 or 1
                    // keeps column 0.
                    if (QuadaZo_funcs.funcs_QuadaZo.Utilisation_Pupitre == 0 && str.Contains(str_cam))
                    {
                        Utilisation_Pupitre = 0;
                    }
                    else if (QuadaZo_funcs.funcs_QuadaZo.Utilisation_Pupitre == 1 && str.Contains(str_cam))
                    {
                        Utilisation_Pupitre = 1;
                    }

                    in_Choix_Valide = 0;
                    // Rows 0 to 9 are digit keys, row 10 is confirm, and every later row is the
                    // second confirm type.
                    for (int i = 0; i < Clavier_DCZ.tab_Mappage_Boutons.GetLength(0); i++)
                    {
                        if(Clavier_DCZ.tab_Mappage_Boutons[i, Utilisation_Pupitre].Equals(l_Data1))
                        {
                            if (i < Btn_A_Choix)
                            {
                                // Appends a digit only while the selection is shorter than three
                                // characters; further digits are ignored.
                                if(Selection_Camera_Clavier.Equals("") || Selection_Camera_Clavier.Length < 3) //Si les touches ont été appuyées plusieurs fois
                                {
                                    Selection_Camera_Clavier += i.ToString();
                                }
                                in_Choix_Valide = 1;
                                break;
                            }
                            else if (i == Btn_A_Choix)
                            {
                                change_rail = 1;
                                in_Choix_Valide = 1;
                                break;
                            }
                            else if (i > Btn_A_Choix && i <= (Clavier_DCZ.tab_Mappage_Boutons.GetLength(0) - 1))
                            {
                                change_rail = 1;
                                in_Choix_Valide = 2;
                                break;
                            }
                        }
                    }

                    if (in_Choix_Valide == 0)
                    {
                        change_rail = 0;
                    }

                    // On confirm with digits pending, keys for rows 1, 2 then 10 give bascule_rail
                    // 12, and a later row gives -1; the selection is then cleared. A confirm with
                    // nothing pending leaves change_rail at 1 and bascule_rail unchanged.
                    if (change_rail == 1)
                    {
                        if (!Selection_Camera_Clavier.Equals(""))
                        {
                            if (in_Choix_Valide == 1)
                            {
                                bascule_rail = int.Parse(Selection_Camera_Clavier);
                            }
                            else if (in_Choix_Valide == 2)
                            {
                                bascule_rail = -1;
                            }

                            change_rail = 0;
                            Selection_Camera_Clavier = "";
                        }
                    }
                    else
                    {
                        // Any digit or unmapped key resets bascule_rail to 0.
                        bascule_rail = 0;
                    }
                }
            }
        }

        public static void TraiteReception_Data_HID(string str_Sens_Deplacement, int vitesse_deplacement)
        {
        }

        /// <summary>
        /// Converts hex text to bytes two characters at a time, e.g. "8D" gives 8 &lt;&lt; 4 + 13 =
        /// 141; odd-length text throws.
        /// </summary>
        public static byte[] StringToByteArrayFastest(string hex)
        {
            if (hex.Length % 2 == 1)
                throw new Exception("La chaîne binaire ne peut contenir un nombre impair de valeurs.");

            byte[] arr = new byte[hex.Length >> 1];

            for (int i = 0; i < hex.Length >> 1; ++i)
            {
                arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
            }

            return arr;
        }

        /// <summary>
        /// Expects a digit or uppercase A-F: codes below 58 lose 48 ('7' gives 7) and the rest lose
        /// 55 ('D' gives 13).
        /// </summary>
        public static int GetHexVal(char hex)
        {
            int val = hex;
            return val - (val < 58 ? 48 : 55);
        }
		

		
		/// <summary>
		/// Uses local sender and ep that hide the static fields, so the shared command socket is
		/// untouched. It sends the search command and then read_usrk2 with its byte-sum checksum to
		/// listenPort.
		/// </summary>
		public static void Envoyer_UDP()
		{
			
            
            Socket sender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            IPAddress adresse_rail = IPAddress.Parse(rail_selectionne_ip);
            byte serialmsg = 0;
            string serialmsg_st = "";
            IPEndPoint ep = new IPEndPoint(adresse_rail, listenPort);

            byte[] SendBuf_ = StringToByteArrayFastest(cmd_rechercher_rails);
            sender.SendTo(SendBuf_, ep);


            byte[] SendBuf1 = StringToByteArrayFastest(read_usrk2);

            serialmsg = 0;       
            // Same checksum as Modif_IP_Rail: every byte after the first, summed with 8-bit
            // wraparound.
            for (int i = 1; i < SendBuf1.Length; i++)
            {
                 serialmsg += SendBuf1[i]; 
            }
            serialmsg_st = serialmsg.ToString("X2");
            
            byte[] SendBuf10 = StringToByteArrayFastest(read_usrk2 + serialmsg_st);

            sender.SendTo(SendBuf10, ep);
            sender.Close();
		}

       /// <summary>
       /// Listens on local port listenPort until a datagram whose ASCII text is exactly "end"
       /// arrives; any exception also ends the loop, and the finally block always closes the
       /// listener.
       /// </summary>
       public static void Recevoir_UDP()
		{
            bool done = false;
            UdpClient listener = new UdpClient(listenPort);
            IPEndPoint groupEP = new IPEndPoint(IPAddress.Any, listenPort);
            
            try
            {
				while (!done)
				{
					byte [] bytes = listener.Receive(ref groupEP);
					string data = Encoding.ASCII.GetString(bytes, 0, bytes.Length);

					if(data == "end")
					{
						done = true;
					}
                    
				} 
            }
            catch (Exception)
            {
            }
            finally
            {
                listener.Close();
            }
		}

    }
}
