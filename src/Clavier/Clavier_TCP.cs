/*
 * Lists capture interfaces through SharpPcap and turns captured TCP packets from a keyboard to a
 * camera into rail commands. Reception_Paquets_TCP filters each packet by IP address (source or
 * destination, chosen by TCP_Source_Destination), by destination port and by frame size. It then
 * renders the IP payload as an uppercase hex string and searches it for the hex patterns held in
 * the static fields, calling forward, backward, stop, call-preset or set-preset on rail.
 * ExtractPrepo and StringToByteArray turn hex-encoded ASCII digits into preset numbers. When a
 * preset token arrives in a later packet, the two packets are joined through trame_part_1 and two
 * flags kept between calls.
 */
using System;
using SharpPcap;
using PacketDotNet;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using ObteVan.Rail;
using ObteVan.QuadaZo_funcs;

namespace ObteVan.Clavier
{
	public static class Clavier_TCP
	{
		// Déclarations des variables publiques globales
		
		// Profils claviers TCP
		public static string[] profil_defaut_clavier_TCP=new string[] {"", "HIK DS1100-KI"};
		
		// Définition des adresses, des ports et des protocoles des claviers
		
		public static string btn_FocusP_Appuye = "010000000E";
		/// <summary>
		/// All patterns are matched with Contains against the hex text built from payload bytes
		/// with "X2", so they must be written in uppercase hex to ever match.
		/// </summary>
		public static string btn_FocusP_Relache = "01FFFFFFF1";
		public static string btn_FocusM_Appuye="010000000D" ;
		public static string btn_FocusM_Relache="01FFFFFFF2";
		
		/// <summary>
		/// Checked only for packets sent to Port_Camera_Destination_Http; the patterns above apply
		/// only to Port_Camera_Destination.
		/// </summary>
		public static string btn_FocusP_Appuye_http = "6375733E2D36" ;
		public static string btn_FocusP_Relache_http = "6375733E303C";
		public static string btn_FocusM_Appuye_http="6375733E3630";
		public static string btn_FocusM_Relache_http="6375733E303C";
		
		public static string btn_Focus_Dahua="3C74696D673A466F6375733E";
		public static string btn_Focus_Stop_Dahua="3C74696D673A53746F703E";
		public static int Focus_Plus_Dahua = 367;
		public static int Focus_Moins_Dahua = 366;
		public static int Focus_Stop_Dahua = 281;
		
		public static string btn_Focus_Genetec = "466F6375733E";
		public static string trame_Onvif_Speed="5370656564";
		public static string trame_Onvif_Moins="53706565643E2D";
		public static string trame_Onvif_Stop="53746F70";

		public static string btn_Focus_Geovision = "436F6E74696E756F7573466F637573";
		public static string trame_Geo_Speed = "5370656564";
		public static string trame_Geo_Moins = "3E2D";
		public static string trame_Geo_Stop = "53746F70";
		
		public static string test_onvif1 = "1B291F409B";
		
		/// <summary>
		/// Call and set prefixes differ in a single byte; the preset number is then read from the
		/// last byte of the payload.
		/// </summary>
		public static string btn_Call_Preset="8CE748952B5200000000000100000027000000";
		public static string btn_Set_Preset="8CE748952B5200000000000100000008000000";
		public static string btn_Call_Preset_http="F01898EB49C000000000000100000027000000";
		public static string btn_Set_Preset_http="F01898EB49C000000000000100000008000000";


		/// <summary>
		/// Copied into rail.vitesse_avant or rail.vitesse_arriere just before each move is started,
		/// so a change here takes effect on the next move command.
		/// </summary>
		public static int clavier_tcp_vitesse_avant = 63;
		public static int clavier_tcp_vitesse_arriere = 63;

		/// <summary>
		/// "SOURCE" filters on the packet's source IP against IP_clavier_tcp_source; any other
		/// value, including empty, filters on the destination IP against IP_Camera_Destination.
		/// </summary>
		public static string TCP_Source_Destination="";
		public static string IP_clavier_tcp_source="";
		public static string IP_Camera_Destination="";
		public static int Port_Camera_Destination;
		public static int Port_Camera_Destination_Http=80;
		public static int Port_Camera_Onvif=554;
		/// <summary>
		/// Compared with the length of the whole captured frame, headers included, not with the TCP
		/// data length.
		/// </summary>
		public static int Taille_Paquets_Mini=80;
		
		// Interface Reseau
		
		public static bool Etat_Ecoute=false;
		public static ICaptureDevice Interfaces_Reseau;
		public static string Interface_Reseau_Ecoute="";
		public static int idx_Interface=0;
		public static int Nb_Interfaces_Reseau = 0;

		/// <summary>
		/// Filled by Recherche_Interfaces_Reseau: column 0 holds the device name, column 1 its
		/// description.
		/// </summary>
		public static string[,] tab_Interfaces_Reseau;
		
		// Couleurs
		
		public static Color LignePaire;
		public static Color LigneImpaire;

		// Trames en deux parties
		public static bool Etat_trame_2part_GET=false;
		public static bool Etat_trame_2part_SET=false;
		public static string trame_part_1;

		/// <summary>
		/// Extraction de la version de l'API SharpPcap
		/// </summary>
		public static string Version_SharpPcap()
		{
			return Pcap.SharpPcapVersion.ToString();
		}

		/// <summary>
		/// Interrogation des interfaces réseaux disponibles
		/// </summary>
		public static void Recherche_Interfaces_Reseau()
		{
			// Any exception while listing devices shows a message and sets the count to 0;
			// tab_Interfaces_Reseau keeps whatever it held before the failure.
			try {
				CaptureDeviceList mon_devices = CaptureDeviceList.Instance;

				Nb_Interfaces_Reseau = mon_devices.Count;
				tab_Interfaces_Reseau=new string[Nb_Interfaces_Reseau,2];

				int i=0;

				foreach (ICaptureDevice device in mon_devices)
				{
					tab_Interfaces_Reseau[i,0]=device.Name;
					tab_Interfaces_Reseau[i,1]=device.Description ?? ""; // null for lo, veth... under libpcap on Linux
					i++;
				}
			}
			catch {
				System.Windows.Forms.MessageBox.Show ("Aucune interface réseau n'a été trouvée sur cette machine !", "Erreur Réseau...");
				Nb_Interfaces_Reseau = 0;
			}
		}


		/// <summary>
		/// Capture des paquets TCP/IP via L'API SharpPcap
		/// </summary>
		public static void Reception_Paquets_TCP(object sender, PacketCapture e)
		{
			// Length of the full captured frame, used for the Taille_Paquets_Mini filter.
			int len = e.GetPacket().Data.Length;
			string str_hexa="";
			try
			{
				var packet = Packet.ParsePacket(e.GetPacket().LinkLayerType, e.GetPacket().Data);
				string ip_src="";
				string ip_src_ref="";

				// Extract returns null for packets that carry no TCP segment, and those are
				// ignored.
				var tcpPacket = packet.Extract<TcpPacket>();
				if (tcpPacket != null)
				{
					var ip = (IPPacket)tcpPacket.ParentPacket;
					System.Net.IPAddress srcIp = ip.SourceAddress;
					System.Net.IPAddress dstIp = ip.DestinationAddress;
					int dstPort = tcpPacket.DestinationPort;

					if (TCP_Source_Destination=="SOURCE")
					{
						ip_src=srcIp.ToString();
						ip_src_ref=IP_clavier_tcp_source;
					}
					else {
						ip_src=dstIp.ToString();
						ip_src_ref=IP_Camera_Destination;
					}

					// Compared as dotted text, so IP_clavier_tcp_source and IP_Camera_Destination
					// must be written in the same form as IPAddress.ToString().
					if (ip_src.Equals(ip_src_ref))
					{
						// Trame TCP clavier -> caméra
						if ((dstPort==Port_Camera_Destination) || (dstPort==Port_Camera_Destination_Http))
						{
							// Capture exclusivement les trames > Taille_Paquets_Mini octets
							if (len>Taille_Paquets_Mini)
							{
								// Passage des packets en Héxadecimal
								for (int i = 0; i < ip.PayloadLength; i++)
								{
									// The IP payload is the TCP header plus data, so header bytes
									// also enter the hex text; each byte gives two uppercase
									// digits, for example 0x01 and 0x0E give "010E".
									str_hexa=str_hexa+ip.PayloadPacket.Bytes[i].ToString("X2");
								}

								// Si btn Focus + -> Avance

								if (((dstPort==Port_Camera_Destination) && (str_hexa.Contains(btn_FocusP_Appuye))) || ((dstPort==Port_Camera_Destination_Http) && (str_hexa.Contains(btn_FocusP_Appuye_http))))
								{
									rail.vitesse_avant = clavier_tcp_vitesse_avant;
									rail.dep_Rail_Avant();
								}
								// Si relâche Btn Focus + -> Stop
								else if (((dstPort==Port_Camera_Destination) && (str_hexa.Contains(btn_FocusP_Relache))) || ((dstPort==Port_Camera_Destination_Http) && (str_hexa.Contains(btn_FocusP_Relache_http))))
								{
									rail.dep_Rail_Stop();
								}

								// Si btn Focus - -> Arrière

								else if (((dstPort==Port_Camera_Destination) && (str_hexa.Contains(btn_FocusM_Appuye))) || ((dstPort==Port_Camera_Destination_Http) && (str_hexa.Contains(btn_FocusM_Appuye_http))))
								{
									rail.vitesse_arriere = clavier_tcp_vitesse_arriere;
									rail.dep_Rail_Arriere();
								}
								// Si relâche Btn Focus - -> Stop
								else if (((dstPort==Port_Camera_Destination) && (str_hexa.Contains(btn_FocusM_Relache))) || ((dstPort==Port_Camera_Destination_Http) && (str_hexa.Contains(btn_FocusM_Relache_http))))
								{
									rail.dep_Rail_Stop();
								}


								// Si Call Preset
								else if ((dstPort==Port_Camera_Destination) && ((str_hexa.Contains(btn_Call_Preset))) || (dstPort==Port_Camera_Destination_Http) && (str_hexa.Contains(btn_Call_Preset_http)))
								{
									// The last two hex digits are parsed as the preset number, so
									// a payload ending in "1A" calls preset 26.
									rail.Appel_Prepo(int.Parse(str_hexa.Substring(str_hexa.Length-2), System.Globalization.NumberStyles.HexNumber));
								}
								// Si Set Preset
								else if ((dstPort==Port_Camera_Destination) && ((str_hexa.Contains(btn_Set_Preset))) || (dstPort==Port_Camera_Destination_Http) && (str_hexa.Contains(btn_Set_Preset_http)))
								{
									rail.Enreg_Prepo(int.Parse(str_hexa.Substring(str_hexa.Length-2), System.Globalization.NumberStyles.HexNumber));
								}
								// Trame GotoPreset CX3942MB/VP12AU
								else if (str_hexa.LastIndexOf("002700")==116)
								{
									rail.Appel_Prepo(int.Parse(str_hexa.Substring(str_hexa.Length-2,2), System.Globalization.NumberStyles.HexNumber));
								}
								// Trame SetPreset CX3942MB/VP12AU
								else if (str_hexa.LastIndexOf("01006800")==110)
								{
									string[] sep={"000000010068000000"};
									string[] sep1={"0000"};
									// Takes the text after the first separator and cuts it at the
									// first "0000"; for example "0C0000" yields "0C", which gives
									// preset 12.
									rail.Enreg_Prepo(int.Parse(str_hexa.Split(sep,StringSplitOptions.None)[1].Split(sep1,StringSplitOptions.None)[0], System.Globalization.NumberStyles.HexNumber));
								}


								// CAMERAS HTTP

								else if (dstPort==Port_Camera_Destination_Http)
								{
									// Onvif GT45IR

									if ((str_hexa.Contains(btn_Focus_Dahua) && str_hexa.Contains("3C74696D673A466F6375733E0A3C74743A436F6E74696E756F75733E0A3C74743A53706565643E2D")))
									{
										rail.vitesse_avant = clavier_tcp_vitesse_avant;
										rail.dep_Rail_Avant();
									}

									else if ((str_hexa.Contains(btn_Focus_Dahua) && str_hexa.Contains("3C74696D673A466F6375733E0A3C74743A436F6E74696E756F75733E0A3C74743A53706565643E")))
									{
										rail.vitesse_arriere = clavier_tcp_vitesse_arriere;
										rail.dep_Rail_Arriere();
									}

									else if (str_hexa.Contains(btn_Focus_Stop_Dahua))
									{
										rail.dep_Rail_Stop();
										Console.WriteLine("STOPOK");
									}



									// Dahua variantes New

									// avant
									if ((str_hexa.Contains(btn_Focus_Dahua) && str_hexa.Contains("3C74696D673A466F6375733E3C74743A436F6E74696E756F75733E3C74743A53706565643E2D")))
									{
										rail.vitesse_avant = clavier_tcp_vitesse_avant;
										rail.dep_Rail_Avant();
									}

									else if ((str_hexa.Contains(btn_Focus_Dahua) && str_hexa.Contains("3C74696D673A466F6375733E3C74743A436F6E74696E756F75733E3C74743A53706565643E")))
									{
										rail.vitesse_arriere = clavier_tcp_vitesse_arriere;
										rail.dep_Rail_Arriere();
									}

									else if (str_hexa.Contains(btn_Focus_Stop_Dahua))
									{
										rail.dep_Rail_Stop();
										Console.WriteLine("STOPOK");
									}

									// Onvif Genetec
									if (str_hexa.Contains(btn_Focus_Genetec))
									{
										// If the speed marker is absent, IndexOf returns -1 and
										// Substring throws ArgumentOutOfRangeException, which the
										// ArgumentException handler catches, so the packet is
										// dropped.
										int pos_speed_t=str_hexa.IndexOf(trame_Onvif_Speed);
										string str_value=str_hexa.Substring(pos_speed_t);
										if (str_value.Contains(trame_Onvif_Moins))
										{
											rail.vitesse_arriere = clavier_tcp_vitesse_arriere;
											rail.dep_Rail_Arriere();
										}
										else
										{
											rail.vitesse_avant = clavier_tcp_vitesse_avant;
											rail.dep_Rail_Avant();
										}
									}

									// Onvif Geovision
									// 436F6E74696E756F7573466F637573 <ContinuousFocus> -> Avant
									// 5370656564 <Speed> -> Avant
									// 3E2D <> -2 -> arriere
									// 53746F70 = Stop

									if (str_hexa.Contains(btn_Focus_Geovision))
									{
										// The speed marker is searched only after the focus
										// marker, so an earlier occurrence elsewhere in the frame
										// is not taken.
										string data_geo=str_hexa.Substring(str_hexa.IndexOf(btn_Focus_Geovision));
										int pos_speed_t=data_geo.IndexOf(trame_Geo_Speed);
										string str_value=data_geo.Substring(pos_speed_t);
										if (str_value.Contains(trame_Geo_Moins))
										{
											rail.vitesse_arriere = clavier_tcp_vitesse_arriere;
											rail.dep_Rail_Arriere();
										}
										else
										{
											rail.vitesse_avant = clavier_tcp_vitesse_avant;
											rail.dep_Rail_Avant();
										}
									}	
									else if (str_hexa.Contains(trame_Geo_Stop))
									{
										rail.dep_Rail_Stop();
										Console.WriteLine("STOPOK");
									}

									// Trame Android ONVIF

									if (str_hexa.Contains("3C476F746F507265736574"))
									{
										string[] sep1={"3C507265736574546F6B656E3E"};
										string[] sep2={"3C2F507265736574546F6B656E3E"};

										// Preset tokens count from 1 and rail presets from 0, so a
										// token of 1 calls preset 0.
										rail.Appel_Prepo(ExtractPrepo(sep1, sep2, str_hexa)-1);
									}

									if (Etat_trame_2part_GET == true)
									{
										string[] data_sep={"0000"};
										// The continuation packet's hex is split on "0000" and its
										// second piece is appended to the saved part. If there is
										// no "0000", indexing [1] throws IndexOutOfRangeException
										// before the flag is cleared, so the following packet is
										// tried again.
										string str_donnee = trame_part_1 + str_hexa.Split(data_sep, StringSplitOptions.None)[1];

										if (str_donnee.Contains("3C7470747A3A507265736574546F6B656E3E"))
										{
											string[] sep1={"3C7470747A3A507265736574546F6B656E3E"};
											string[] sep2={"3C2F7470747A3A507265736574546F6B656E3E"};
											rail.Appel_Prepo(ExtractPrepo(sep1, sep2, str_donnee)-1);
										}
										Etat_trame_2part_GET=false;
									}
									else if (str_hexa.Contains("7A3A476F746F507265736574"))
									{
										if (str_hexa.Contains("3C7470747A3A507265736574546F6B656E3E"))
										{
											string[] sep1={"3C7470747A3A507265736574546F6B656E3E"};
											string[] sep2={"3C2F7470747A3A507265736574546F6B656E3E"};
											rail.Appel_Prepo(ExtractPrepo(sep1, sep2, str_hexa)-1);
										}
										else
										{
											string[] sep={"7A3A476F746F507265736574"};
											// Keeps only the text after the marker, so the token
											// search later runs on the joined request body.
											trame_part_1 = str_hexa.Split(sep, StringSplitOptions.None)[1];
											Etat_trame_2part_GET=true;
										}
									}

									if (Etat_trame_2part_SET == true)
									{
										string[] data_sep={"0000"};
										string str_donnee = trame_part_1 + str_hexa.Split(data_sep, StringSplitOptions.None)[1];

										if (str_donnee.Contains("3C7470747A3A507265736574546F6B656E3E"))
										{
											string[] sep1={"3C7470747A3A507265736574546F6B656E3E"};
											string[] sep2={"3C2F7470747A3A507265736574546F6B656E3E"};
											rail.Enreg_Prepo(ExtractPrepo(sep1, sep2, str_donnee)-1);
										}
										Etat_trame_2part_SET=false;
									}
									else if (str_hexa.Contains("3A536574507265736574"))
									{
										if (str_hexa.Contains("3C7470747A3A507265736574546F6B656E3E"))
										{
											string[] sep1={"3C7470747A3A507265736574546F6B656E3E"};
											string[] sep2={"3C2F7470747A3A507265736574546F6B656E3E"};
											rail.Enreg_Prepo(ExtractPrepo(sep1, sep2, str_hexa)-1);
										}
										else
										{
											string[] sep={"3A536574507265736574"};
											trame_part_1 = str_hexa.Split(sep, StringSplitOptions.None)[1];
											Etat_trame_2part_SET=true;
										}
									}

									// The number is hex-encoded ASCII placed after the matched
									// path. Text ending in the goto marker calls the preset;
									// otherwise the text up to the first "20" sets it. For example
									// "3132" gives "12", which gives preset 11.
									if (str_hexa.Contains("2F49534150492F50545A4374726C2F6368616E6E656C732F312F707265736574732F"))									{
										string[] sep={"707265736574732F"};
										string[] sepval={"2F676F746F"};
										string[] sepsetval={"20"};
										string str_donneeval=str_hexa.Split(sep, StringSplitOptions.None)[1];

										if (str_donneeval.Contains("2F676F746F"))
										{
											byte[] data_hex = StringToByteArray(str_donneeval.Split(sepval, StringSplitOptions.None)[0]);
											rail.Appel_Prepo(int.Parse(System.Text.Encoding.ASCII.GetString(data_hex))-1);
										}
										else {
											byte[] data_hex = StringToByteArray(str_donneeval.Split(sepsetval, StringSplitOptions.None)[0]);
											rail.Enreg_Prepo(int.Parse(System.Text.Encoding.ASCII.GetString(data_hex))-1);
										}
									}
						
								}
							}
						}
					}
				}
			}
			catch(InvalidOperationException exception)
			{
				Console.WriteLine(String.Format("Invalid operation exception '{0}'",exception));
				
			}
			catch(FormatException exception)
			{
				Console.WriteLine(String.Format("Invalid frame format '{0}'",exception));
			}
			catch(OverflowException exception)
			{
				Console.WriteLine(String.Format("Invalid frame value '{0}'",exception));
			}
			catch(IndexOutOfRangeException exception)
			{
				Console.WriteLine(String.Format("Incomplete frame '{0}'",exception));
			}
			catch(ArgumentException exception)
			{
				Console.WriteLine(String.Format("Incomplete frame '{0}'",exception));
			}
		}
		
		/// <summary>
		/// Takes the text between the first chaine1 and the next chaine2, decodes it as hex bytes
		/// to ASCII, trims it and parses it as decimal; "2035" gives " 5", which gives 5.
		/// </summary>
		private static int ExtractPrepo(string[] chaine1, string[] chaine2, string trame)
		{
			byte[] data_hex = StringToByteArray(trame.Split(chaine1, StringSplitOptions.None)[1].Split(chaine2, StringSplitOptions.None)[0]);
			return int.Parse(System.Text.Encoding.ASCII.GetString(data_hex).Trim());
		}

		/// <summary>
		/// Transposition de l'hexadécimal en Byte
		/// </summary>
		public static byte[] StringToByteArray(string hex)
		{
			// An odd-length input drops its last character ("0A1" gives one byte), and a non-hex
			// pair throws FormatException from Convert.ToByte.
			int NumberChars = hex.Length / 2;
			byte[] bytes = new byte[NumberChars];
			using (var sr = new System.IO.StringReader(hex))
			{
				for (int i = 0; i < NumberChars; i++)
					bytes[i] = Convert.ToByte(new string(new char[] { (char)sr.Read(), (char)sr.Read() }), 16);
			}
			return bytes;
		}

		/// <summary>
		/// Gestion du TextBox Défilant de la trame -> info_TCP sur Main
		/// </summary>
		public static void Maj_Texte_Transactions_Rail_TCP(string str_info)
		{

			// Vérification de la forme Main.
			foreach (Form form in Application.OpenForms) {
				// Every open frm_Main receives the text, not only the first one found.
				if(form is frm_Main) { 
					((frm_Main)form).Maj_Transactions_Rail_TCP(str_info);
				}
			}
		}
		
	}
}
