/*
 * Holds the application's settings as static fields, moves them to and from several XML files, and
 * starts or stops the external com0com and hub4com tools that build virtual serial ports. Each
 * xml_Lecture_* method loads its file into the statics here or into Clavier_DCZ, Clavier_TCP and
 * Rail.rail. When that file is missing, it calls its xml_Ecriture_* partner, which creates the
 * file with defaults. The writers either create that default file or write the current in-memory
 * values back, so a reader should run before its writer. The hub methods use the port and folder
 * fields loaded from the FreeMotion file, and they record a status text in Etat_Hub4com.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO.Ports;
using ObteVan;
using ObteVan.Clavier;
using ObteVan.Rail;

namespace ObteVan.QuadaZo_funcs
{
    /// <summary>
    /// Only static members. Callers use them without an instance, and every value here is
    /// process-wide state that the XML readers overwrite.
    /// </summary>
    public class funcs_QuadaZo
    {
        /// <summary>
        /// Names of the two virtual ports that Etat_Hub_Virtuel passes to Lance_Hub_Virtuel when it
        /// restarts the hub. They are fixed values and are not read from the settings file.
        /// </summary>
        public static string QuadaZo1 = "QUADAZO1";
        public static string QuadaZo2 = "QUADAZO2";
        /// <summary>
        /// Install folders of com0com and hub4com, loaded from the Repertoires_App_Tierces section.
        /// The process launchers use each one as the working directory and append a backslash and
        /// the executable name to it.
        /// </summary>
        public static string Repertoire_com0com = "";
        public static string Repertoire_hub4com = "";
        /// <summary>
        /// Virtual port names and the creation flag from the Virtual_COM section. V_COM_CREE is
        /// stored as text and loaded with int.Parse, so it must be numeric in the file.
        /// </summary>
        public static string V_COM1 = "";
        public static string V_COM2 = "";
        public static int V_COM_CREE = 0;
        /// <summary>
        /// Real serial port name and its line settings, kept as the raw strings found in the XML.
        /// Lance_Hub_Virtuel turns them into hub4com switches and leaves out data bits, parity and
        /// stop bits when they are empty.
        /// </summary>
        public static string Real_COM = "";
        public static string Real_COM_Baud_rate="";
        public static string Real_COM_Data_Bits="";
        public static string Real_COM_Parity="";
        public static string Real_COM_Stop="";
        public static string V_COM_Ecoute = "";
        /// <summary>
        /// Integer switches from the Parametres section. Each one is parsed with int.Parse on load
        /// and written back with ToString. The default file stores 0 for every flag and 10 for
        /// Intervalle_Check.
        /// </summary>
        public static int Utilisation_Pupitre = 0;
        /// <summary>
        /// Human-readable hub state, set by Lance_Hub_Virtuel, Arrete_Hub_Virtuel and
        /// Etat_Hub_Virtuel. It stays empty until one of them runs.
        /// </summary>
        public static string Etat_Hub4com = "";
        public static int Autom_VCOM = 0;
        public static int Auto_RCOM = 0;
        public static int Auto_Check = 0;
        public static int Intervalle_Check = 0;
        public static string test_SleepMode = "";
        /// <summary>
        /// Rail table with one row per Rail element and nine columns in the order IP, MAC, Defaut,
        /// NoCam, Port, Dome_IP, Dome_Port, Dome_User, Dome_Pwd. The rail writer emits the rows
        /// back in that same column order.
        /// </summary>
        public static string[,] liste_Rails;
        /// <summary>
        /// Network interface table with one row per Interface element and the columns Idx, Nom,
        /// Description, Defaut.
        /// </summary>
        public static string[,] liste_Interfaces_Reseau;
        /// <summary>
        /// Capture profile table with a single row and the columns MAC, IP, Port, Port_HTTP,
        /// Source_Destination, Recherche_Auto_Demarrage.
        /// </summary>
        public static string[,] liste_Profil_Capture;

        public static string nom_theme = "Themes\\velraViaTheme.xml";
        public static string CouleurFondCss = "#EEEEEE";

        /// <summary>
        /// Joins the first six colon-separated parts of a MAC string with no separator; for
        /// example, parts "01" to "06" give "010203040506". Input with fewer than six parts throws
        /// IndexOutOfRangeException, and parts after the sixth are dropped. Parts are copied as
        /// given, with no case change or validation.
        /// </summary>
        public static string Convertir_MAC(string adresse_MAC)
        {
            string adresse_MAC_Convertie =""; 
            String[] tab_MAC = adresse_MAC.Split(':');
            
            for (int i = 0; i < 6; i++)
            {
                adresse_MAC_Convertie = adresse_MAC_Convertie + tab_MAC[i];
            }

            // Console trace only; it does not affect the returned value.
            Console.WriteLine("MAC {0} \n:", adresse_MAC_Convertie);

            return adresse_MAC_Convertie;

        }

        /// <summary>
        /// Turns a dotted IPv4 string into hex with its octets in reverse order, so octets 1, 2, 3
        /// and 4 give "04030201". Fewer than four parts throw IndexOutOfRangeException, and a
        /// non-numeric part throws FormatException.
        /// </summary>
        public static string Convertir_IP_Inversee(string ip)
        {
            string ip_inversee = "";
            int val=0;
            // splitter l'adresse ip
            string[] tab_Ip = ip.Split('.');
            // remplissage inversé de la chaine 
            for (int i = 3; i > (-1);i--)
            {
                // Each octet is parsed as decimal and printed as at least two uppercase hex
                // digits, so 10 becomes "0A". A value above 255 is not rejected and gives more
                // digits; for example, 300 becomes "12C".
                val =int.Parse(tab_Ip[i]);
                ip_inversee = ip_inversee + val.ToString("X2");  
            }

            return ip_inversee;
        }

        /// <summary>
        /// Shows a folder picker that opens at repertoire_Initial and returns the chosen path. An
        /// empty string comes back both when the user cancels and when the selected path is blank,
        /// so callers must read "" as "nothing chosen".
        /// </summary>
        public static string selection_Repertoire(string repertoire_Initial)
        {
            FolderBrowserDialog dlgFolder = new FolderBrowserDialog();

            dlgFolder.SelectedPath = repertoire_Initial;

            if (dlgFolder.ShowDialog() == DialogResult.OK)
            { if (!String.IsNullOrWhiteSpace(dlgFolder.SelectedPath))
                { return dlgFolder.SelectedPath; }
            }

            return "";
            
        }

        /// <summary>
        /// Loads every FreeMotion setting into the static fields. For a missing node Element()
        /// returns null, so the following .Value throws NullReferenceException; neither that nor a
        /// FormatException from int.Parse is caught here. When the file does not exist, the writer
        /// creates it with defaults, but this call does not read them back and the fields keep
        /// their current values.
        /// </summary>
        public static void xml_Lecture_Params_FreeMotion()
        {
                if (File.Exists(Program.xml_Param_FreeMotion))
                {
                    XDocument doc = XDocument.Load(Program.xml_Param_FreeMotion);
                    // These element paths must match the ones the FreeMotion writer creates and
                    // updates; renaming a node in only one of the two methods breaks loading.
                    Repertoire_com0com = doc.Element("Parametres_FreeMotion").Element("Repertoires_App_Tierces").Element("com0com").Value;
                    Repertoire_hub4com = doc.Element("Parametres_FreeMotion").Element("Repertoires_App_Tierces").Element("hub4com").Value;

                    V_COM1 = doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("vcom1").Value;
                    V_COM2 = doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("vcom2").Value;
                    V_COM_CREE = int.Parse(doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("vcom_cree").Value);
                    V_COM_Ecoute = doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("vcom_ecoute").Value;

                    Real_COM = doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("real_com").Value;
                    Real_COM_Baud_rate = doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("baud_rate").Value;
                    Real_COM_Data_Bits = doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("data_bits").Value;
                    Real_COM_Parity = doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("parity").Value;
                    Real_COM_Stop = doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("stop").Value;

                    // The five int.Parse calls run in order, so a bad value stops the load
                    // partway. Fields assigned before it keep their new values, and those after it
                    // keep their old ones.
                    Utilisation_Pupitre = int.Parse(doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Pupitre").Value);
                    Autom_VCOM = int.Parse(doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Auto_VCOM").Value);

                    Auto_RCOM = int.Parse(doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Auto_RCOM").Value);
                    Auto_Check = int.Parse(doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Auto_Check").Value);
                    Intervalle_Check = int.Parse(doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Intervalle_Check").Value);
                }
                else
                {
                    // Passing "" is enough here, because the writer's missing-file branch ignores
                    // nomElement and writes the complete default document.
                    xml_Ecriture_Params_FreeMotion("");
                }
            
        }

        /// <summary>
        /// Saves FreeMotion settings. When the file is missing, it writes a full default document
        /// and ignores both nomElement and the static fields. Otherwise it copies into the loaded
        /// document only the section named by nomElement ("Repertoire", "Virtual_COM" or
        /// "Parametres"); any other name saves the file back unchanged. Only the save is guarded,
        /// so a load error or a missing element still throws to the caller.
        /// </summary>
        public static void xml_Ecriture_Params_FreeMotion(string nomElement)
        {
            /*******************/
            /*  Editer le xml  */
            if (!File.Exists(Program.xml_Param_FreeMotion))
            {
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                // NewLineOnAttributes only affects attributes, and these documents have none, so
                // only Indent changes the layout.
                xmlWriterSettings.NewLineOnAttributes = true;

                // Create the XmlWriter object and write some content.
                using (XmlWriter xmlWriter = XmlWriter.Create(Program.xml_Param_FreeMotion, xmlWriterSettings))
                {
                    // Defaults: both tool folders at c:\, virtual ports COM40 and COM50 marked as
                    // not created, and 9600 baud with 8 data bits. Parity and stop are empty, so
                    // Lance_Hub_Virtuel leaves those switches out. The flags are 0 and the check
                    // interval is 10, all values that the reader's int.Parse calls accept.
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Parametres_FreeMotion");
                    xmlWriter.WriteStartElement("Repertoires_App_Tierces"); 
                    xmlWriter.WriteElementString("com0com", "c:\\");
                    xmlWriter.WriteElementString("hub4com", "c:\\");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("Virtual_COM");
                    xmlWriter.WriteElementString("vcom1", "COM40");
                    xmlWriter.WriteElementString("vcom2", "COM50");
                    xmlWriter.WriteElementString("vcom_cree", "0");
                    xmlWriter.WriteElementString("vcom_ecoute", "");
                    xmlWriter.WriteElementString("real_com", "");
                    xmlWriter.WriteElementString("baud_rate", "9600");
                    xmlWriter.WriteElementString("data_bits", "8");
                    xmlWriter.WriteElementString("parity", "");
                    xmlWriter.WriteElementString("stop", "");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("Parametres");
                    xmlWriter.WriteElementString("Pupitre", "0");
                    xmlWriter.WriteElementString("Auto_VCOM", "0");
                    xmlWriter.WriteElementString("Auto_RCOM", "0");
                    xmlWriter.WriteElementString("Auto_Check", "0");
                    xmlWriter.WriteElementString("Intervalle_Check", "10");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }
            }
            else
            {
                XDocument doc = XDocument.Load(Program.xml_Param_FreeMotion);

                // These branch names must match the strings callers pass, and the paths inside
                // each branch must match the reader's.
                if (nomElement == "Repertoire")
                {
                    doc.Element("Parametres_FreeMotion").Element("Repertoires_App_Tierces").Element("com0com").Value = Repertoire_com0com;
                    doc.Element("Parametres_FreeMotion").Element("Repertoires_App_Tierces").Element("hub4com").Value = Repertoire_hub4com;
                }
                else if (nomElement == "Virtual_COM")
                {
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("vcom1").Value = V_COM1;
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("vcom2").Value = V_COM2;
                    // Integers are saved as plain decimal text so the reader's int.Parse can load
                    // them back.
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("vcom_cree").Value = V_COM_CREE.ToString();
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("vcom_ecoute").Value = V_COM_Ecoute; 
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("real_com").Value = Real_COM;
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("baud_rate").Value = Real_COM_Baud_rate;
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("data_bits").Value = Real_COM_Data_Bits;
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("parity").Value = Real_COM_Parity;
                    doc.Element("Parametres_FreeMotion").Element("Virtual_COM").Element("stop").Value = Real_COM_Stop;
                }
                else if (nomElement == "Parametres")
                {
                    doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Pupitre").Value = Utilisation_Pupitre.ToString();
                    doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Auto_VCOM").Value = Autom_VCOM.ToString();
                    doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Auto_RCOM").Value = Auto_RCOM.ToString();
                    doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Auto_Check").Value = Auto_Check.ToString();
                    doc.Element("Parametres_FreeMotion").Element("Parametres").Element("Intervalle_Check").Value = Intervalle_Check.ToString();
                }

                // A failed save only shows a message box and does not throw, so the caller cannot
                // tell whether the write succeeded.
                try
                {  doc.Save(Program.xml_Param_FreeMotion);  }
                catch
                {   MessageBox.Show("Impossible de sauvegarder le fichier, veuillez vérifier son existence ou vos droits d'accès en écriture.", "Erreur sauvegarde fichier XML...");   }
            }
            /*******************/
        }

        /// <summary>
        /// Loads keyboard settings into Clavier_DCZ and Rail.rail. Profil_Clavier 3 reads
        /// Nb_Boutons_Clavier_DS1005KI buttons into the DS1005KI function arrays, and profiles 1
        /// and 2 read Nb_Boutons_Clavier buttons into the standard arrays. Any other profile reads
        /// no buttons. Each button's Fn1 text also picks a row of tab_Mappage_Boutons, which
        /// receives the HID offset in column 0 and the VCom offset in column 1. If the file is
        /// missing, the writer creates it and nothing is loaded.
        /// </summary>
        public static void xml_Lecture_Params_Clavier_DCZ()
        {
            string nom_element = "";
            string fonction_bouton = "";
            string raw_offset_VCom = "";
            string raw_offset_HID = "";

            if (File.Exists(Program.xml_Param_Clavier_DCZ))
                {
                    XDocument doc = XDocument.Load(Program.xml_Param_Clavier_DCZ);
                    // Orientation, profile and zoom state are read first, because the button count
                    // and the arrays used in the loop depend on the Profil_Clavier value set here.
                    Clavier_DCZ.Orientation_Clavier = int.Parse(doc.Element("Clavier_DCZ").Element("Orientation_Clavier").Element("Sens").Value);
                    Clavier_DCZ.Profil_Clavier = int.Parse(doc.Element("Clavier_DCZ").Element("Profil_Defaut").Element("Id").Value);
                    int nb_boutons = 0;

                    Rail.rail.Zoom_Inverse = int.Parse(doc.Element("Clavier_DCZ").Element("Etat_Zoom").Element("Zoom_Inverse").Value);

                    if (Clavier_DCZ.Profil_Clavier == 3) { nb_boutons = Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI; } else if (Clavier_DCZ.Profil_Clavier == 1 || Clavier_DCZ.Profil_Clavier == 2) { nb_boutons = Clavier_DCZ.Nb_Boutons_Clavier; }
                    
                    for (int i = 0; i < nb_boutons; i++)
                    {
                        // Button elements are named Nom_Bouton followed by the index, counted from
                        // 0. An index with no matching element makes Element() return null, and
                        // the next .Value throws.
                        nom_element = Clavier_DCZ.Nom_Bouton + i.ToString();
                        fonction_bouton = doc.Element("Clavier_DCZ").Element(nom_element).Element("Fn1").Value;
                        if (Clavier_DCZ.Profil_Clavier == 3)
                        {
                            Clavier_DCZ.tab_fonctions1_clavier_DS1005KI[i] = fonction_bouton;
                            Clavier_DCZ.tab_fonctions2_clavier_DS1005KI[i] = doc.Element("Clavier_DCZ").Element(nom_element).Element("Fn2").Value;
                        }
                        else if (Clavier_DCZ.Profil_Clavier == 1 || Clavier_DCZ.Profil_Clavier == 2)
                        {
                            Clavier_DCZ.tab_fonctions1_clavier[i] = fonction_bouton;
                            Clavier_DCZ.tab_fonctions2_clavier[i] = doc.Element("Clavier_DCZ").Element(nom_element).Element("Fn2").Value;
                        }

                        raw_offset_HID = doc.Element("Clavier_DCZ").Element(nom_element).Element("Raw_Offset_HID").Value;
                        raw_offset_VCom = doc.Element("Clavier_DCZ").Element(nom_element).Element("Raw_Offset_VCom").Value;
                        
                        // The Fn1 text selects the mapping row: "0" to "9" go to rows 0 to 9 and
                        // "CAM" goes to row 10. A button whose Fn1 is "CAM" thus stores its HID
                        // and VCom offsets in row 10. When two buttons share a function, the later
                        // button overwrites the row, and text that matches no case leaves the
                        // table unchanged.
                        if (fonction_bouton == "0") 
                            { Clavier_DCZ.tab_Mappage_Boutons[0, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[0, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "1")
                            { Clavier_DCZ.tab_Mappage_Boutons[1, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[1, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "2")
                            { Clavier_DCZ.tab_Mappage_Boutons[2, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[2, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "3")
                            { Clavier_DCZ.tab_Mappage_Boutons[3, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[3, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "4")
                            { Clavier_DCZ.tab_Mappage_Boutons[4, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[4, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "5")
                            { Clavier_DCZ.tab_Mappage_Boutons[5, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[5, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "6")
                            { Clavier_DCZ.tab_Mappage_Boutons[6, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[6, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "7")
                            { Clavier_DCZ.tab_Mappage_Boutons[7, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[7, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "8")
                            { Clavier_DCZ.tab_Mappage_Boutons[8, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[8, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "9")
                            { Clavier_DCZ.tab_Mappage_Boutons[9, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[9, 1] = raw_offset_VCom; }
                        if (fonction_bouton == "CAM")
                            { Clavier_DCZ.tab_Mappage_Boutons[10, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[10, 1] = raw_offset_VCom; }
                        // Rows 11 to 13 depend on the profile. For profile 3, "ARR" fills row 11,
                        // "AV" fills row 12, and row 13 is blanked on every pass. For profiles 1
                        // and 2, "MONITOR" fills row 11, "VUE" or "AUDIO" row 12, and "PAN" or
                        // "RECEIVER" row 13.
                        if (Clavier_DCZ.Profil_Clavier == 3) 
                        {
                            if (fonction_bouton == "ARR")
                                { Clavier_DCZ.tab_Mappage_Boutons[11, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[11, 1] = raw_offset_VCom; }
                            if (fonction_bouton == "AV")
                                { Clavier_DCZ.tab_Mappage_Boutons[12, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[12, 1] = raw_offset_VCom; }
                            Clavier_DCZ.tab_Mappage_Boutons[13, 0] = "";
                            Clavier_DCZ.tab_Mappage_Boutons[13, 1] = "";
                        }
                        else if (Clavier_DCZ.Profil_Clavier == 1 || Clavier_DCZ.Profil_Clavier == 2)
                        {
                            if (fonction_bouton == "MONITOR")
                                { Clavier_DCZ.tab_Mappage_Boutons[11, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[11, 1] = raw_offset_VCom; }
                            if (fonction_bouton == "VUE" || fonction_bouton == "AUDIO")
                                { Clavier_DCZ.tab_Mappage_Boutons[12, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[12, 1] = raw_offset_VCom; }
                            if (fonction_bouton == "PAN" || fonction_bouton == "RECEIVER")
                                { Clavier_DCZ.tab_Mappage_Boutons[13, 0] = raw_offset_HID; Clavier_DCZ.tab_Mappage_Boutons[13, 1] = raw_offset_VCom; }
                        }
                    }

                    // Cleared only after a load from an existing file. When the file had to be
                    // created instead, the flag keeps its previous value.
                    Clavier_DCZ.Charger_Profil_Par_Defaut = 0;
                }
                else
                {
                    xml_Ecriture_Params_Clavier_DCZ();
                }
            
        }

        /// <summary>
        /// Saves keyboard settings. With no file, it writes orientation 1, profile 1, the current
        /// zoom state and Nb_Boutons_Clavier button elements with the normal offsets and empty Fn1
        /// and Fn2. With an existing file, it overwrites the header values and each button's
        /// offsets and functions from memory. That path only edits nodes and never adds any, so
        /// every button element it touches must already be in the file.
        /// </summary>
        public static void xml_Ecriture_Params_Clavier_DCZ()
        {
            /*******************/
            /*  Editer le xml  */
            if (!File.Exists(Program.xml_Param_Clavier_DCZ))
            {
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.NewLineOnAttributes = true;

                // Create the XmlWriter object and write some content.
                using (XmlWriter xmlWriter = XmlWriter.Create(Program.xml_Param_Clavier_DCZ, xmlWriterSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Clavier_DCZ");

                    // The in-memory orientation and profile are set together with their XML
                    // values, so memory and file agree after creation.
                    Clavier_DCZ.Orientation_Clavier = 1;
                    xmlWriter.WriteStartElement("Orientation_Clavier");
                    xmlWriter.WriteElementString("Sens", "1");
                    xmlWriter.WriteEndElement();
                    Clavier_DCZ.Profil_Clavier = 1;
                    xmlWriter.WriteStartElement("Profil_Defaut");
                    xmlWriter.WriteElementString("Id", "1");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("Etat_Zoom");
                    xmlWriter.WriteElementString("Zoom_Inverse", Rail.rail.Zoom_Inverse.ToString());
                    xmlWriter.WriteEndElement();

                    for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier; i++)
                    {
                        xmlWriter.WriteStartElement(Clavier_DCZ.Nom_Bouton + i.ToString());
                        xmlWriter.WriteElementString("Raw_Offset_HID", Clavier_DCZ.tab_Raw_Offset_HID_Normal[i]);
                        xmlWriter.WriteElementString("Raw_Offset_VCom", Clavier_DCZ.tab_Raw_Offset_VCom_Normal[i]);
                        xmlWriter.WriteElementString("Fn1", "");
                        xmlWriter.WriteElementString("Fn2", "");
                        // In memory each button's two functions start as its own index as text
                        // ("0", "1", ...), while the file gets empty Fn1 and Fn2.
                        Clavier_DCZ.tab_fonctions1_clavier[i] = i.ToString();
                        Clavier_DCZ.tab_fonctions2_clavier[i] = i.ToString();
                        xmlWriter.WriteEndElement();
                    }

                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }
            }

            else
            {
                XDocument doc = XDocument.Load(Program.xml_Param_Clavier_DCZ);

                doc.Element("Clavier_DCZ").Element("Orientation_Clavier").Element("Sens").Value = Clavier_DCZ.Orientation_Clavier.ToString();
                doc.Element("Clavier_DCZ").Element("Profil_Defaut").Element("Id").Value = Clavier_DCZ.Profil_Clavier.ToString();
                doc.Element("Clavier_DCZ").Element("Etat_Zoom").Element("Zoom_Inverse").Value = Rail.rail.Zoom_Inverse.ToString();
                int nb_boutons = 0;
                // Same profile test as the reader: a profile other than 1, 2 or 3 leaves
                // nb_boutons at 0, and no button is written.
                if (Clavier_DCZ.Profil_Clavier == 1 || Clavier_DCZ.Profil_Clavier == 2) nb_boutons = Clavier_DCZ.Nb_Boutons_Clavier; else if (Clavier_DCZ.Profil_Clavier == 3) nb_boutons = Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI;

                for (int i = 0; i < nb_boutons; i++)
                {
                    if (Clavier_DCZ.Profil_Clavier == 3)
                    {
                        // Profile 3 always takes the DS1005KI offset table, whatever the
                        // orientation.
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Raw_Offset_HID").Value = Clavier_DCZ.tab_Raw_Offset_HID_Normal_DS1005KI[i];
                        // This profile has HID offsets only: its VCom elements are left empty.
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Raw_Offset_VCom").Value = "";
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn1").Value = Clavier_DCZ.tab_fonctions1_clavier_DS1005KI[i];
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn2").Value = Clavier_DCZ.tab_fonctions2_clavier_DS1005KI[i];
                    }
                    else
                    {
                        // For profiles 1 and 2, orientation 1 takes the Normal offset tables and
                        // orientation 2 the Inverse ones. Any other orientation keeps the stored
                        // offsets but still writes the functions below.
                        if (Clavier_DCZ.Orientation_Clavier == 1)
                        {
                            doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Raw_Offset_HID").Value = Clavier_DCZ.tab_Raw_Offset_HID_Normal[i];
                            doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Raw_Offset_VCom").Value = Clavier_DCZ.tab_Raw_Offset_VCom_Normal[i];
                        }
                        else if(Clavier_DCZ.Orientation_Clavier == 2) 
                        {
                            doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Raw_Offset_HID").Value = Clavier_DCZ.tab_Raw_Offset_HID_Inverse[i];
                            doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Raw_Offset_VCom").Value = Clavier_DCZ.tab_Raw_Offset_VCom_Inverse[i];
                        }
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn1").Value = Clavier_DCZ.tab_fonctions1_clavier[i];
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn2").Value = Clavier_DCZ.tab_fonctions2_clavier[i];
                    }
                }
                if (Clavier_DCZ.Profil_Clavier == 3) // resetter tableau si profil DS1005K
                {
                    // Blanks the elements from the DS1005KI button count up to the standard count,
                    // so the elements created for the larger keyboard stay in the file but hold no
                    // data. If the DS1005KI count is not below the standard count, the loop runs
                    // zero times.
                    for (int i = nb_boutons; i < Clavier_DCZ.Nb_Boutons_Clavier; i++)
                    {
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Raw_Offset_HID").Value = "";
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Raw_Offset_VCom").Value = "";
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn1").Value = "";
                        doc.Element("Clavier_DCZ").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn2").Value = "";
                    }
                }

                // Same save handling as the FreeMotion writer: a failure is reported in a dialog
                // and is not rethrown.
                try
                {  doc.Save(Program.xml_Param_Clavier_DCZ);  }
                catch
                {   MessageBox.Show("Impossible de sauvegarder le fichier, veuillez vérifier son existence ou vos droits d'accès en écriture.", "Erreur sauvegarde fichier XML...");   }

            }
            /*******************/
        }

        /// <summary>
        /// Loads the function names for one keyboard profile ("Stanley", "Videotec" or "DS1005KI")
        /// into a new array in Clavier_DCZ. The array has nb_fonctions + 1 slots: slot 0 holds a
        /// single space and element fn(i-1) goes into slot i. For nb_fonctions = 3 the result is {"
        /// ", fn0, fn1, fn2}. An unknown profile name loads the file and changes nothing.
        /// </summary>
        public static void xml_Lecture_Fonctions_Clavier_Defaut(string profileName)
        {
            string nom_element = "";
            int nb_fonctions =0;

            // The file is loaded before the profile name is checked, so it must exist even when
            // the name matches no profile.
            XDocument doc = XDocument.Load(Program.xml_fonctions_claviers);

            if (profileName == "Stanley")
            {
                // nb_fonctions must agree with the fnN elements. A larger count makes Element()
                // return null and .Value throw, and a smaller one leaves the remaining elements
                // unread.
                nb_fonctions = int.Parse(doc.Element("Jeux_Fonctions").Element("DCZ_Stanley").Element("nb_fonctions").Value);
                Clavier_DCZ.tab_fonctions_profil_Stanley = new string[nb_fonctions+1];
                Clavier_DCZ.tab_fonctions_profil_Stanley[0] = " ";
                for (int i = 1; i <= nb_fonctions; i++)
                {
                    nom_element = "fn" + (i-1).ToString();
                    Clavier_DCZ.tab_fonctions_profil_Stanley[i] = doc.Element("Jeux_Fonctions").Element("DCZ_Stanley").Element(nom_element).Value;
                    Console.WriteLine("Stanley {0} \n:", Clavier_DCZ.tab_fonctions_profil_Stanley[i]);
                }

                return;
            }

            if (profileName == "Videotec")
            {
                nb_fonctions = int.Parse(doc.Element("Jeux_Fonctions").Element("DCZ_Videotec").Element("nb_fonctions").Value);
                Clavier_DCZ.tab_fonctions_profil_Videotec = new string[nb_fonctions + 1];
                Clavier_DCZ.tab_fonctions_profil_Videotec[0] = " ";
                for (int i = 1; i <= nb_fonctions; i++)
                {
                    nom_element = "fn" + (i - 1).ToString();
                    Clavier_DCZ.tab_fonctions_profil_Videotec[i] = doc.Element("Jeux_Fonctions").Element("DCZ_Videotec").Element(nom_element).Value;
                    Console.WriteLine("Videotec {0} \n:", Clavier_DCZ.tab_fonctions_profil_Videotec[i]);
                }

                return;
            }

            if (profileName == "DS1005KI")
            {
                nb_fonctions = int.Parse(doc.Element("Jeux_Fonctions").Element("DCZ_DS1005KI").Element("nb_fonctions").Value);
                Clavier_DCZ.tab_fonctions_profil_DS1005KI = new string[nb_fonctions + 1];
                Clavier_DCZ.tab_fonctions_profil_DS1005KI[0] = " ";
                for (int i = 1; i <= nb_fonctions; i++)
                {
                    nom_element = "fn" + (i - 1).ToString();
                    Clavier_DCZ.tab_fonctions_profil_DS1005KI[i] = doc.Element("Jeux_Fonctions").Element("DCZ_DS1005KI").Element(nom_element).Value;
                    Console.WriteLine("DCZ_DS1005KI {0} \n:", Clavier_DCZ.tab_fonctions_profil_DS1005KI[i]);
                }
            }
        }

        /// <summary>
        /// Fills the default two-column profile table for the named keyboard, with column 0 from
        /// Fn1 and column 1 from Fn2 of each button element. Each profile has its own file and root
        /// name. The target arrays are not created here, so they must already have at least as many
        /// rows as the loop's button count. An unknown name does nothing.
        /// </summary>
        public static void xml_Lecture_Profil_Clavier_Defaut(string profileName)
        {
            if (profileName == "Stanley")
            {
                XDocument doc = XDocument.Load(Program.xml_profil_defaut_stanley);

                for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier; i++)
                {
                    Clavier_DCZ.tab_profil_defaut_Stanley[i,0] = doc.Element("Profil_Defaut_Stanley").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn1").Value;
                    Clavier_DCZ.tab_profil_defaut_Stanley[i, 1] = doc.Element("Profil_Defaut_Stanley").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn2").Value;
                    Console.WriteLine("Stanley {0} {1}\n:", Clavier_DCZ.tab_profil_defaut_Stanley[i, 0], Clavier_DCZ.tab_profil_defaut_Stanley[i, 1]);
                }

                return;
            }

            if (profileName == "Videotec")
            {
                XDocument doc = XDocument.Load(Program.xml_profil_defaut_videotec);

                for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier; i++)
                {
                    Clavier_DCZ.tab_profil_defaut_Videotec[i, 0] = doc.Element("Profil_Defaut_Videotec").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn1").Value;
                    Clavier_DCZ.tab_profil_defaut_Videotec[i, 1] = doc.Element("Profil_Defaut_Videotec").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn2").Value;
                    Console.WriteLine("Stanley {0} {1}\n:", Clavier_DCZ.tab_profil_defaut_Videotec[i, 0], Clavier_DCZ.tab_profil_defaut_Videotec[i, 1]);
                }

                return;
            }

            if (profileName == "DS1005KI")
            {
                XDocument doc = XDocument.Load(Program.xml_profil_defaut_DS1005KI);

                for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI; i++)
                {
                    Clavier_DCZ.tab_profil_defaut_DS1005KI[i, 0] = doc.Element("Profil_Defaut_DS1005KI").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn1").Value;
                    Clavier_DCZ.tab_profil_defaut_DS1005KI[i, 1] = doc.Element("Profil_Defaut_DS1005KI").Element(Clavier_DCZ.Nom_Bouton + i.ToString()).Element("Fn2").Value;
                    Console.WriteLine("Profil_Defaut_DS1005KI {0} {1}\n:", Clavier_DCZ.tab_profil_defaut_DS1005KI[i, 0], Clavier_DCZ.tab_profil_defaut_DS1005KI[i, 1]);
                }
            }
        }

        /// <summary>
        /// Rebuilds liste_Rails from the rails file and sets Rail.rail.rail_selectionne_ip to the
        /// IP of the rail whose Defaut is 1. Each Rail's nine fields are joined with ';' and split
        /// back into the nine columns. If no rail has Defaut 1 the selected IP stays empty, and if
        /// several do, the last one read wins. A non-numeric Defaut throws FormatException partway
        /// through the loop.
        /// </summary>
        public static void xml_Lecture_Params_Rails()
        {
            char delimiter = ';';

            if (File.Exists(Program.xml_Param_Rails))
                {
                    // réinitialiser la sélection de la rail :
                    Rail.rail.rail_selectionne_ip = "";

                    XDocument doc = XDocument.Load(Program.xml_Param_Rails);
                    // The table is sized from the Rail children of the root before any row is
                    // filled, and count then walks the rows from 0.
                    liste_Rails = new string[doc.Root.Elements("Rail").Count(), 9];
                    // The query is lazy: it only runs when the foreach below enumerates it, after
                    // the table has been allocated.
                    IEnumerable<string> xmllistRails =
                            from c in doc.Root.Descendants("Rail")
                            select c.Element("IP").Value + ";" +
                            c.Element("MAC").Value + ";" +
                            c.Element("Defaut").Value + ";" +
                            c.Element("NoCam").Value + ";" +
                            c.Element("Port").Value + ";" +
                            c.Element("Dome_IP").Value + ";" +
                            c.Element("Dome_Port").Value + ";" +
                            c.Element("Dome_User").Value + ";" +
                            c.Element("Dome_Pwd").Value ;

                    int count = 0;
                    foreach (string line in xmllistRails)
                    {
                        string[] words = line.Split(delimiter);
                        liste_Rails[count, 0] = words[0];
                        liste_Rails[count, 1] = words[1];
                        liste_Rails[count, 2] = words[2];

                        if (int.Parse(words[2]) == 1)
                        {
                            // récupérer l'ip de la rail par défaut sélectionnée :
                            Rail.rail.rail_selectionne_ip = words[0];
                        }

                        liste_Rails[count, 3] = words[3];
                        liste_Rails[count, 4] = words[4];
                        liste_Rails[count, 5] = words[5];
                        liste_Rails[count, 6] = words[6];
                        liste_Rails[count, 7] = words[7];
                        liste_Rails[count, 8] = words[8];
                        count = count + 1;
                    }
                }
                else
                {
                    xml_Ecriture_Params_Rails();
                }
            
        }

        /// <summary>
        /// Saves the rail list. With no file, it writes one default rail (Defaut 0, camera 1, dome
        /// IP marked undefined, other dome fields empty) and sets liste_Rails to a single matching
        /// row. With a file, it rewrites the whole document from liste_Rails, so liste_Rails must
        /// have been filled before this call; when it is null, GetLength throws.
        /// </summary>
        public static void xml_Ecriture_Params_Rails()
        {
            /*******************/
            /*  Editer le xml  */
            if (!File.Exists(Program.xml_Param_Rails))
            {
                string ip = "192.168.1.100";
                string mac = "xx:xx:xx:xx:xx:xx";
                string defaut = "0";
                string no_cam = "1";
                string port = "";
                string dome_ip = "Non Définie";
                string dome_port = "";
                string dome_user = "";
                string dome_pwd = "";

                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.NewLineOnAttributes = true;

                // Create the XmlWriter object and write some content.
                using (XmlWriter xmlWriter = XmlWriter.Create(Program.xml_Param_Rails, xmlWriterSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Raildome");
                    xmlWriter.WriteStartElement("Rail");
                    // infos piltage rail 
                    xmlWriter.WriteElementString("IP", ip);
                    xmlWriter.WriteElementString("MAC", mac);
                    xmlWriter.WriteElementString("Defaut", defaut);
                    xmlWriter.WriteElementString("NoCam", no_cam);
                    xmlWriter.WriteElementString("Port", port);
                    // infos paramétrage dome
                    xmlWriter.WriteElementString("Dome_IP", dome_ip);
                    xmlWriter.WriteElementString("Dome_Port", dome_port);
                    xmlWriter.WriteElementString("Dome_User", dome_user);
                    xmlWriter.WriteElementString("Dome_Pwd", dome_pwd);

                    xmlWriter.WriteEndElement();
                    // WriteEndDocument closes the still-open Raildome element, so the document is
                    // complete without a second WriteEndElement.
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                    xmlWriter.Close();

                    liste_Rails = new string[1,9];
                    liste_Rails[0, 0] = ip;
                    liste_Rails[0, 1] = mac;
                    liste_Rails[0, 2] = defaut;
                    liste_Rails[0, 3] = no_cam;
                    liste_Rails[0, 4] = port;
                    liste_Rails[0, 5] = dome_ip;
                    liste_Rails[0, 6] = dome_port;
                    liste_Rails[0, 7] = dome_user;
                    liste_Rails[0, 8] = dome_pwd;
                }
            }

            else
            {
                // The file must hold at least one Rail element, because otherwise Element()
                // returns null and Remove throws. XmlWriter.Create then replaces the saved file
                // with content built only from liste_Rails.
                XDocument doc = XDocument.Load(Program.xml_Param_Rails);
                doc.Element("Raildome").Element("Rail").Remove();
                doc.Save(Program.xml_Param_Rails);

                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.NewLineOnAttributes = true;

                // Create the XmlWriter object and write some content.
                using (XmlWriter xmlWriter = XmlWriter.Create(Program.xml_Param_Rails, xmlWriterSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Raildome");
                    // Row order in liste_Rails becomes element order in the file, which is also
                    // the order the reader uses to assign row indices.
                    for (int count = 0; count < liste_Rails.GetLength(0); count++)
                    {
                        xmlWriter.WriteStartElement("Rail");
                        // infos piltage rail 
                        xmlWriter.WriteElementString("IP", liste_Rails[count, 0]);
                        xmlWriter.WriteElementString("MAC", liste_Rails[count, 1]);
                        xmlWriter.WriteElementString("Defaut", liste_Rails[count, 2]);
                        xmlWriter.WriteElementString("NoCam", liste_Rails[count, 3]);
                        xmlWriter.WriteElementString("Port", liste_Rails[count, 4]);
                        // infos paramétrage dome
                        xmlWriter.WriteElementString("Dome_IP", liste_Rails[count, 5]);
                        xmlWriter.WriteElementString("Dome_Port", liste_Rails[count, 6]);
                        xmlWriter.WriteElementString("Dome_User", liste_Rails[count, 7]);
                        xmlWriter.WriteElementString("Dome_Pwd", liste_Rails[count, 8]);

                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }
            }
            /*******************/
        }

        /// <summary>
        /// Rebuilds liste_Interfaces_Reseau and picks the listening interface.
        /// Clavier_TCP.idx_Interface starts at -1 and becomes the row position of the last
        /// interface with Defaut 1, and Interface_Reseau_Ecoute receives that row's Nom. The stored
        /// value is the row position, not the Idx from the file: rows with Idx 5 and 7, the second
        /// marked as default, give idx_Interface 1. When the file is missing, idx_Interface stays
        /// -1.
        /// </summary>
        public static void xml_Lecture_Params_Interfaces_Reseau()
        {
            char delimiter = ';';

            Clavier_TCP.idx_Interface = -1; // initialisation 

            if (File.Exists(Program.xml_interfaces_reseau))
            {
                XDocument doc = XDocument.Load(Program.xml_interfaces_reseau);
                liste_Interfaces_Reseau = new string[doc.Root.Elements("Interface").Count(), 4];
                IEnumerable<string> xmllistInterfaces =
                        from c in doc.Root.Descendants("Interface")
                        select c.Element("Idx").Value + ";" +
                        c.Element("Nom").Value + ";" +
                        c.Element("Description").Value + ";" +
                        c.Element("Defaut").Value;

                int count = 0;
                foreach (string line in xmllistInterfaces)
                {
                    string[] words = line.Split(delimiter);
                    liste_Interfaces_Reseau[count , 0] = words[0];
                    liste_Interfaces_Reseau[count , 1] = words[1];
                    liste_Interfaces_Reseau[count , 2] = words[2];
                    liste_Interfaces_Reseau[count , 3] = words[3];

                    if (int.Parse(liste_Interfaces_Reseau[count, 3]) == 1)
                    { Clavier_TCP.idx_Interface = count; Clavier_TCP.Interface_Reseau_Ecoute = liste_Interfaces_Reseau[count, 1]; }
                    
                    count = count + 1;
                }
            }
            else
            {
                xml_Ecriture_Params_Interfaces_Reseau();
            }
        }

        /// <summary>
        /// Saves network interfaces in the same way as the rail writer. It creates the file with
        /// one "N/A" placeholder and a matching single row, or otherwise rewrites the file from
        /// liste_Interfaces_Reseau. The placeholder has Defaut 0, so a later read leaves
        /// idx_Interface at -1.
        /// </summary>
        public static void xml_Ecriture_Params_Interfaces_Reseau()
        {
            /*******************/
            /*  Editer le xml  */
            if (!File.Exists(Program.xml_interfaces_reseau))
            {
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.NewLineOnAttributes = true;

                // Create the XmlWriter object and write some content.
                using (XmlWriter xmlWriter = XmlWriter.Create(Program.xml_interfaces_reseau, xmlWriterSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Interfaces_Reseau");
                    xmlWriter.WriteStartElement("Interface");

                    xmlWriter.WriteElementString("Idx", "0");
                    xmlWriter.WriteElementString("Nom", "N/A");
                    xmlWriter.WriteElementString("Description", "N/A");
                    xmlWriter.WriteElementString("Defaut", "0");

                    xmlWriter.WriteEndElement();
                    // WriteEndDocument also closes the Interfaces_Reseau root that is still open.
                    xmlWriter.WriteEndDocument();

                    xmlWriter.Flush();
                    xmlWriter.Close();

                    liste_Interfaces_Reseau = new string[1, 4];
                    liste_Interfaces_Reseau[0, 0] = "0";
                    liste_Interfaces_Reseau[0, 1] = "N/A";
                    liste_Interfaces_Reseau[0, 2] = "N/A";
                    liste_Interfaces_Reseau[0, 3] = "0";
                }
            }
            else
            {
                XDocument doc = XDocument.Load(Program.xml_interfaces_reseau);
                // At least one Interface element must exist, or Element() returns null and Remove
                // throws before the rewrite.
                doc.Element("Interfaces_Reseau").Element("Interface").Remove();
                doc.Save(Program.xml_interfaces_reseau);

                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.NewLineOnAttributes = true;

                // Create the XmlWriter object and write some content.
                using (XmlWriter xmlWriter = XmlWriter.Create(Program.xml_interfaces_reseau, xmlWriterSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Interfaces_Reseau");
                    for (int count = 0; count < liste_Interfaces_Reseau.GetLength(0); count++)
                    {
                        xmlWriter.WriteStartElement("Interface");

                        xmlWriter.WriteElementString("Idx", liste_Interfaces_Reseau[count, 0]);
                        xmlWriter.WriteElementString("Nom", liste_Interfaces_Reseau[count, 1]);
                        xmlWriter.WriteElementString("Description", liste_Interfaces_Reseau[count, 2]);
                        xmlWriter.WriteElementString("Defaut", liste_Interfaces_Reseau[count, 3]);

                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }
            }
            /*******************/
        }

        /// <summary>
        /// Loads the TCP capture profile into the single row of liste_Profil_Capture and passes it
        /// on to Clavier_TCP. Each Profil element found overwrites row 0, so the row keeps the last
        /// one. At least one Profil is needed: with none, the row stays null and the int.Parse
        /// calls below throw ArgumentNullException.
        /// </summary>
        public static void xml_Lecture_Params_CaptureTCP()
        {
            char delimiter = ';';

            if (File.Exists(Program.xml_profil_capture_tcp))
            {
                XDocument doc = XDocument.Load(Program.xml_profil_capture_tcp);
                liste_Profil_Capture = new string[1, 6];

                IEnumerable<string> xmllistProfil =
                        from c in doc.Root.Descendants("Profil")
                        select c.Element("MAC").Value + ";" +
                        c.Element("IP").Value + ";" +
                        c.Element("Port").Value + ";" +
                        c.Element("Port_HTTP").Value + ";" +
                        c.Element("Source_Destination").Value + ";" +
                        c.Element("Recherche_Auto_Demarrage").Value;

                foreach (string line in xmllistProfil)
                {
                    string[] words = line.Split(delimiter);
                    liste_Profil_Capture[0, 0] = words[0];
                    liste_Profil_Capture[0, 1] = words[1];
                    liste_Profil_Capture[0, 2] = words[2];
                    liste_Profil_Capture[0, 3] = words[3];
                    liste_Profil_Capture[0, 4] = words[4];
                    liste_Profil_Capture[0, 5] = words[5];
                }

                // Only the exact, case-sensitive text "SOURCE" sends the IP to
                // IP_clavier_tcp_source. Any other value, including the default "N/A", makes it
                // the destination camera IP, and the other IP field is left unchanged.
                if (liste_Profil_Capture[0, 4] == "SOURCE") 
                    { Clavier_TCP.IP_clavier_tcp_source = liste_Profil_Capture[0, 1]; 
                    }
                else { Clavier_TCP.IP_Camera_Destination = liste_Profil_Capture[0, 1]; }
                // Port and HTTP port must be decimal integers; the default file stores 0 and 80.
                Clavier_TCP.Port_Camera_Destination = int.Parse(liste_Profil_Capture[0, 2]);
                Clavier_TCP.Port_Camera_Destination_Http = int.Parse(liste_Profil_Capture[0, 3]);

            }
            else
            {
                xml_Ecriture_Params_CaptureTCP();
            }
        }

        /// <summary>
        /// Saves the capture profile. When the file is missing, it creates it with a placeholder
        /// profile (unknown MAC, all-zero IP, port 0, HTTP port 80, type and auto-search "N/A") and
        /// a matching in-memory row. Otherwise it rewrites the file from liste_Profil_Capture,
        /// which must not be null. The placeholder values are declared before the branch but only
        /// used when the file is created.
        /// </summary>
        public static void xml_Ecriture_Params_CaptureTCP()
        {
            string mac =  "xx:xx:xx:xx:xx:xx";
            string ip = "0.0.0.0"; 
            string port = "0"; 
            string port_http = "80";
            string type_source_destination = "N/A";
            string recherche_auto = "N/A";

            /*******************/
            /*  Editer le xml  */
            if (!File.Exists(Program.xml_profil_capture_tcp))
            {
                   XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                    xmlWriterSettings.Indent = true;
                    xmlWriterSettings.NewLineOnAttributes = true;

                    // Create the XmlWriter object and write some content.
                    using (XmlWriter xmlWriter = XmlWriter.Create(Program.xml_profil_capture_tcp, xmlWriterSettings))
                    {
                        xmlWriter.WriteStartDocument();
                        xmlWriter.WriteStartElement("Capture_TCP");
                        xmlWriter.WriteStartElement("Profil");

                        xmlWriter.WriteElementString("MAC", mac);
                        xmlWriter.WriteElementString("IP", ip);
                        xmlWriter.WriteElementString("Port", port);
                        xmlWriter.WriteElementString("Port_HTTP", port_http);
                        xmlWriter.WriteElementString("Source_Destination", type_source_destination);
                        xmlWriter.WriteElementString("Recherche_Auto_Demarrage", recherche_auto);

                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();
                        xmlWriter.Flush();
                        xmlWriter.Close();

                        liste_Profil_Capture = new string[1, 6];
                        liste_Profil_Capture[0, 0] = mac;
                        liste_Profil_Capture[0, 1] = ip;
                        liste_Profil_Capture[0, 2] = port;
                        liste_Profil_Capture[0, 3] = port_http;
                        liste_Profil_Capture[0, 4] = type_source_destination;
                        liste_Profil_Capture[0, 5] = recherche_auto;
                    }
            }

            else
            {
                XDocument doc = XDocument.Load(Program.xml_profil_capture_tcp);
                // Needs an existing Profil element; otherwise Element() returns null and Remove
                // throws.
                doc.Element("Capture_TCP").Element("Profil").Remove();
                doc.Save(Program.xml_profil_capture_tcp);

                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.NewLineOnAttributes = true;

                // Create the XmlWriter object and write some content.
                using (XmlWriter xmlWriter = XmlWriter.Create(Program.xml_profil_capture_tcp, xmlWriterSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Capture_TCP");

                    // With the single-row table built by the reader, this loop writes exactly one
                    // Profil.
                    for (int count = 0; count < liste_Profil_Capture.GetLength(0); count++)
                    {
                        xmlWriter.WriteStartElement("Profil");

                        xmlWriter.WriteElementString("MAC", liste_Profil_Capture[count, 0]);
                        xmlWriter.WriteElementString("IP", liste_Profil_Capture[count, 1]);
                        xmlWriter.WriteElementString("Port", liste_Profil_Capture[count, 2]);
                        xmlWriter.WriteElementString("Port_HTTP", liste_Profil_Capture[count, 3]);
                        xmlWriter.WriteElementString("Source_Destination", liste_Profil_Capture[count, 4]);
                        xmlWriter.WriteElementString("Recherche_Auto_Demarrage", liste_Profil_Capture[count, 5]);

                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }
            }
            /*******************/
        }

        /// <summary>
        /// Runs com0com's setupc.exe with elevation through the runas verb to install a port pair
        /// named PortName and PortNameQuadaZo. For example, ("COM40", "QUADAZO1") passes "install
        /// PortName=COM40 PortName=QUADAZO1". Process.Start returns without waiting for setupc to
        /// finish. A refused elevation prompt or a missing executable throws to the caller.
        /// </summary>
        public static void Creer_Port_VComm(string PortName,string PortNameQuadaZo)
        {
            ProcessStartInfo ps = new ProcessStartInfo();
            // Verb is only honoured through the shell, so UseShellExecute must stay true for runas
            // to request elevation.
            ps.UseShellExecute = true;
            ps.WorkingDirectory = Repertoire_com0com;
            ps.FileName = Repertoire_com0com + "\\setupc.exe";
            ps.Verb = "runas"; 
            ps.Arguments = "install PortName=" + PortName + " PortName=" + PortNameQuadaZo;
            Process.Start(ps);
        }

        /// <summary>
        /// Opens com0com's setupg.exe with elevation. Any launch failure, including a cancelled
        /// elevation prompt, is swallowed, and the caller gets no signal.
        /// </summary>
        public static void Gestion_com0com()
        {
            ProcessStartInfo ps = new ProcessStartInfo();
            ps.UseShellExecute = true;
            ps.WorkingDirectory = Repertoire_com0com;
            ps.FileName = Repertoire_com0com + "\\setupg.exe";
            ps.Verb = "runas";
            try
            { Process.Start(ps); }
            catch { }
        }

        /// <summary>
        /// Renames one side of an existing com0com pair; for example, CNCB "CNCB0" with PortName
        /// "QUADAZO1" gives "change CNCB0 PortName=QUADAZO1". The window is hidden, and unlike
        /// Gestion_com0com, launch errors reach the caller.
        /// </summary>
        public static void Changer_Port_VComm(string CNCB,string PortName)
        {
            ProcessStartInfo ps = new ProcessStartInfo();
            ps.UseShellExecute = true;
            ps.WorkingDirectory = Repertoire_com0com;
            ps.FileName = Repertoire_com0com + "\\setupc.exe";
            ps.Verb = "runas";
            ps.Arguments = "change " + CNCB + " PortName=" + PortName;
            ps.WindowStyle = ProcessWindowStyle.Hidden;
            Process.Start(ps);
        }

        /// <summary>
        /// Starts hub4com elevated and hidden, linking RealPortComm with the two virtual ports
        /// CNCB0 and CNCB1 and using the real-port settings from the FreeMotion file. The baud
        /// switch is always emitted, even with an empty value, while data bits, parity and stop
        /// bits are added only when their string is not empty.
        /// </summary>
        public static void Lance_Hub_Virtuel(string RealPortComm,string CNCB0,string CNCB1)
        {
            // Each array is indexed by the numeric value of the matching System.IO.Ports enum.
            // Parity None=0, Odd=1, Even=2, Mark=3 and Space=4 map to n, o, e, m and s, and
            // StopBits None=0, One=1, Two=2 and OnePointFive=3 map to 0, 1, 2 and 3.
            string[] tab_parity = { "n", "o", "e", "m", "s" };
            string[] tab_stopbits = { "0", "1", "2", "3" };
            string param = "";

            ProcessStartInfo ps = new ProcessStartInfo();
            ps.UseShellExecute = true;
            ps.WorkingDirectory = Repertoire_hub4com;
            ps.FileName = Repertoire_hub4com + "\\hub4com.exe";
            ps.Verb = "runas";

                // parametres de port
                param = " --baud=" + Real_COM_Baud_rate;
                if (!Real_COM_Data_Bits.Equals(""))  { param = param + " --data=" + Real_COM_Data_Bits ; }
                if (!Real_COM_Parity.Equals(""))
                {
                    // The stored text is parsed as a Parity name, ignoring case, and converted to
                    // its integer; "even" gives Parity.Even, value 2, and the switch "
                    // --parity=e". An unknown name throws ArgumentException here, before the try
                    // block, so the caller gets the exception and Etat_Hub4com is not changed.
                    Parity spar = (Parity)System.Enum.Parse(typeof(Parity), Real_COM_Parity, true);
                    Object valueAsOut = Convert.ChangeType(spar, spar.GetTypeCode());
                    param = param + " --parity=" + tab_parity[Convert.ToInt32(valueAsOut)];
                }
                if (!Real_COM_Stop.Equals(""))
                {
                    // Same conversion for stop bits: "Two" gives 2 and " --stop=2", and
                    // "OnePointFive" gives 3 and " --stop=3".
                    StopBits stopbits = (StopBits)System.Enum.Parse(typeof(StopBits), Real_COM_Stop, true);
                    Object valueAsOut = Convert.ChangeType(stopbits, stopbits.GetTypeCode());
                    param = param + " --stop=" + tab_stopbits[Convert.ToInt32(valueAsOut)];
                }
                // Console trace of the switches. Each device path is then prefixed with \\.\ so
                // Windows opens it as a device. Baud 9600, data 8 and ports COM3, QUADAZO1 and
                // QUADAZO2 give " --baud=9600 --data=8 \\.\COM3 \\.\QUADAZO1 \\.\QUADAZO2".
                Console.WriteLine("Real_COM_Parity {0} \n:", param);

                // The process is started only after the argument string is complete. The state
                // text says running only when Process.Start succeeded.
                ps.Arguments     = param + " " + "\\\\.\\" + RealPortComm + " \\\\.\\" + CNCB0 + " \\\\.\\" + CNCB1;
                // Réglage fenetre dos masquée
                ps.WindowStyle = ProcessWindowStyle.Hidden; 
            // The status only shows that the launch call returned. It does not confirm that
            // hub4com kept running, which Etat_Hub_Virtuel checks later.
            try
            { Process.Start(ps);
              Etat_Hub4com = "En cours d'éxécution..."; }
                catch { Etat_Hub4com = "Non Démarré."; }
        }

        /// <summary>
        /// Kills every process named hub4com, not only one started here. Kill failures are ignored,
        /// and the state is set to stopped in every case.
        /// </summary>
        public static void Arrete_Hub_Virtuel()
        {
            foreach (Process proc in Process.GetProcessesByName("hub4com"))
            {
                try { proc.Kill(); }
                catch { }
            }
            Etat_Hub4com = "Arrêté.";
        }

        public static void Etat_Hub_Virtuel()
        {
            // When no hub4com process exists, the hub is relaunched with the saved real port and
            // the two fixed QUADAZO names. Calling this periodically therefore restarts a hub that
            // has died.
            if (Process.GetProcessesByName("hub4com").Length == 0)
            {
                // The state is set to not started first, and Lance_Hub_Virtuel replaces it with
                // the running text only when its launch succeeds.
                Etat_Hub4com = "Non Démarré.";
                Lance_Hub_Virtuel(Real_COM, QuadaZo1, QuadaZo2);
            }
            else
            {
                // Any process named hub4com counts as running, whoever started it.
                Etat_Hub4com = "En cours d'éxécution...";
            }
        }

        /// <summary>
        /// Sends one ICMP echo to nameOrAddress and returns true only on IPStatus.Success, so
        /// timeouts and unreachable replies give false. The call blocks the caller until a reply
        /// arrives or the request times out. A PingException also gives false, but other
        /// exceptions, such as ArgumentNullException for a null argument, reach the caller. The
        /// finally block disposes the Ping on every path.
        /// </summary>
        public static bool PingHost(string nameOrAddress)
        {
            bool pingable = false;
            System.Net.NetworkInformation.Ping pinger = null;

            try
            {
                pinger = new System.Net.NetworkInformation.Ping();
                System.Net.NetworkInformation.PingReply reply = pinger.Send(nameOrAddress);
                pingable = reply.Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch (System.Net.NetworkInformation.PingException)
            {
                // Discard PingExceptions and return false;
            }
            finally
            {
                if (pinger != null)
                {
                    pinger.Dispose();
                }
            }

            return pingable;
        }

    }
}
