/*
 * Main window of the program, built on XCoolForm, holding the settings pages for the rail, serial
 * ports, keyboards, network capture and a PTZ camera. The constructor loads the language data and
 * builds the controls, then copies the static settings held in funcs_QuadaZo, rail, Clavier_DCZ
 * and Clavier_TCP into them. In network mode it may rescan a keyboard or camera address and then
 * starts packet capture. Maj_Parametres switches between three input modes (DirectInput joystick,
 * serial desk routed through virtual COM ports, network capture) by starting and stopping their
 * timers and listeners. The timer_vcom_running flag, shared between calls, keeps the periodic
 * virtual COM check from being restarted while it already runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SharpPcap;
using PacketDotNet;
using System.Threading;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using XCoolForm;

using System.Net.NetworkInformation;
using System.Net.Sockets;

using ObteVan.HID;
using ObteVan.Port_Serie;
using ObteVan.QuadaZo_funcs;
using ObteVan.Rail;
using ObteVan.Clavier;


namespace ObteVan
{
    public partial class frm_Main : XCoolForm.XCoolForm
    {
        /// <summary>
        /// Set to the window state the form has when the constructor runs.
        /// </summary>
        private FormWindowState mLastState;
        private SerialPortManager _spManager;

        /// <summary>
        /// Set by Maj_Parametres from the joystick search; Guid.Empty means no joystick was found
        /// and none is opened.
        /// </summary>
        private static Guid mon_joystick_GUID;

        private frm_PleinEcran PleinEcran;

        private Thread thread_Arriere_Plan;
        private bool Arreter_Thread_Arriere_Plan;

        /// <summary>
        /// Default period, in milliseconds, of timer_VCOM_PortCOM, used when the configured check
        /// interval works out to 0.
        /// </summary>
        private int int_intervalle_test_Vcom = 30000;
        /// <summary>
        /// Created when the main form is constructed, before the constructor body runs, like every
        /// field initializer here.
        /// </summary>
        private frm_MotPasse Frm_MotPasse = new frm_MotPasse();

        private float ptz_ZoomPosMin;
        private float ptz_ZoomPosMax;
        private float ptz_ZoomPos;

        /// <summary>
        /// Delegates for the SharpPcap packet-arrival and capture-stopped events, kept on the form
        /// rather than as locals.
        /// </summary>
        private SharpPcap.PacketArrivalEventHandler arrivalEventHandler;
        private SharpPcap.CaptureStoppedEventHandler captureStoppedEventHandler;

        XCoolForm.XmlThemeLoader xtl = new XmlThemeLoader();


        /**********************************************************/
        /********************* VARIABLES CAMERA *******************/
        /**********************************************************/

        private uint iLastErr = 0;
        /// <summary>
        /// The user ID and the preview and voice handles below all start at -1, since no SDK
        /// session or stream is open yet.
        /// </summary>
        private Int32 m_lUserID = -1;
        private bool m_bInitSDK = false;
        private bool m_bRecord = false;
        private int m_lRealHandle = -1;
        private string str;
        private int lVoiceComHandle = -1;
        private bool m_bTalk = false;


        public int m_lChannel = 1;//通道号

        CHCNetSDK.REALDATACALLBACK RealData = null;//预览实时流回调函数

        public CHCNetSDK.NET_DVR_PTZPOS m_struPtzCfg = new CHCNetSDK.NET_DVR_PTZPOS();
        /// <summary>
        /// Room for 300 preset name structures, allocated up front with every element at its
        /// default value.
        /// </summary>
        public CHCNetSDK.NET_DVR_PRESET_NAME[] m_struPreSetCfg = new CHCNetSDK.NET_DVR_PRESET_NAME[300];
        bool bAuto = false;
        public int PreSetNo = 0;
        public CHCNetSDK.NET_DVR_PTZSCOPE m_struPtzCfg1 = new CHCNetSDK.NET_DVR_PTZSCOPE();
        uint vitesse_Rotation = 4;

        int test = 1;

        private static int inc_vitesse = 0;
        private static int timer_vitesse = 500;
        private static int boutons_dep_av_ar = 0;
        private const double constPc_Vitesses = 12.5;
        private const int const_Grande_Vitesse_Max = 30;
        /// <summary>
        /// Acts as a 0/1 flag: 1 once Maj_Parametres has started the periodic virtual COM check,
        /// back to 0 when that check stops or the mode changes, so later calls neither restart the
        /// timer nor re-query the hub.
        /// </summary>
        private int timer_vcom_running = 0;
        private string err_Bouton1 = "";
        private string err_Bouton2 = "";
        private string err_Fonction = "";
        private string IP_Locale_PC = "";
        private string Erreur_Adresse_MAC = "Adresse IP introuvable";
        private int Camera_SansRail = 0;
        private bool etat_AUTO_PAN = false;
        public static bool mode_PleinEcran = false;

        private IContainer components;
        private Button btn_quitter;
        private GroupBox groupBox1;
        private ComboBox baudRateComboBox;
        private ComboBox stopBitsComboBox;
        private ComboBox portNameComboBox;
        private ComboBox dataBitsComboBox;
        private ComboBox parityComboBox;
        private Button btn_stop_com;
        private Button bnt_comport;
        private BindingSource serialSettingsBindingSource1;
        private GroupBox grp_Repertoires;
        private Button btn_hub4com;
        private TextBox txt_Hub4com;
        private Button btn_com0com;
        private TextBox txt_Repertoire_com0com;
        private GroupBox grp_VCom;
        private Button btn_Creer_VCom;
        private TextBox txt_VCom2;
        private TextBox txt_VCom1;
        private TabControl tab_FreeMtion;
        private TabPage tab_Rail;
        private TabPage tab_PortsSerie;
        private TabPage tab_Claviers;
        private TabPage tab_Param;
        private Label lbl_Repertoire_Hub4com;
        private Label lbl_Rep_com0com;
        private GroupBox grp_ConfigRail;
        private GroupBox grp_InfosRail;
        private GroupBox grp_ListeRails;
        private Button btn_Charger_Configs_Rails;
        private Button btn_RechercherRail;
        private DataGridView dtg_ListeRails;
        private PictureBox pictureBox1;
        private TrackBar trb_VitesseInit;
        private Label lbl_Valeur_Vitesse_Init;
        private Label lbl_Vitesse_Init;
        private Label lbl_Valeur_Pas_Acceleration;
        private Label lbl_Pas_Acceleration;
        private TrackBar trb_Pas_Acceleration;
        private Label lbl_Valeur_Freinage;
        private Label lbl_Freinage;
        private TrackBar trb_Freinage;
        private Label lbl_Valeur_Ralentisseur;
        private Label lbl_Freinage_Ralentisseur;
        private TrackBar trb_Freinage_Ralentisseur;
        private Label lbl_Valeur_Grande_Vitesse;
        private Label lbl_Grande_Vitesse;
        private TrackBar trb_Grande_Vitesse;
        private Label lbl_Valeur_Petite_Vitesse;
        private Label lbl_Petite_Vitesse;
        private TrackBar trb_Petite_Vitesse;
        private TextBox txt_Valeur_Batterie;
        private Label lbl_Batterie;
        private TextBox txt_IP_Rail;
        private Label lbl_IP_Rail;
        private Label lbl_Valeur_Firmware;
        private Label lbl_Firmware;
        private Label lbl_Valeur_Version;
        private Label lbl_Version;
        private Button btn_Rail_Arriere;
        private Button btn_Stop_Rail;
        private Button btn_Re_Init;
        private Button btn_Rail_Avant;
        private TextBox txt_Valeur_Position;
        private Label lbl_Position;
        private TextBox txt_ValeurDistance;
        private Label lbl_Distance;
        private GroupBox grp_Transactions;
        private GroupBox grp_Actions_Rail;
        private Button btn_Selection_Firmware;
        private Button btn_Transfert_Rail;
        private Button btn_Relire;
        private GroupBox grp_Transactions_COM;
        private TextBox txt_Communications_COM_RAW;
        private Label lbl_Camera_Selectionnee;
        private GroupBox grp_Claviers_DCZ;
        private PictureBox pic_clavier;
        private GroupBox grp_Param_Clavier;
        private Label lbl_profil_clavier;
        private Label lbl_orientation_clavier;
        private DataGridView dtg_config_touches_clavier;
        private Button btn_enregistrer_config_clavier;
        private Button btn_charger_config_clavier;
        private Button btn_vider_liste;
        private ComboBox cmb_Orientation_Clavier;
        private ComboBox cmb_profil_defaut_clavier;
        private Button btn_configuration_par_defaut;
        private Button btn_Gestion_com0com;
        private Button btn_Enregistrer_Port_Ecoute;
        private System.Windows.Forms.Timer timer_ports_serie;
        private PictureBox pic_Ecouter_PortCOM;
        private GroupBox grp_Etat_Virtualisation;
        private PictureBox pic_Etat_Hub4com;
        private GroupBox grp_Hub_Virtuel;
        private Button btn_Supprimer_VCom;
        public ComboBox combo_Real_Port;
        private Button Btn_Creer_Hub;
        private Label lbl_Ports_Virtualises;
        private Label lbl_Liaisons;
        private Label lbl_Etat_Hub;
        private Label lbl_Etat_Ecoute_Port_COM;
        private System.Windows.Forms.Timer timer_VCOM_PortCOM;
        private GroupBox grp_Params_Appli;
        private RadioButton rad_Pupitre;
        private RadioButton rad_Joystick;
        private Button btn_Enreg_Liste_Rails;
        private GroupBox grp_Auto_COM;
        private Label lbl_Intervalle_Check;
        private TextBox txt_Intervalle_Check;
        private CheckBox chk_Auto_Check;
        private CheckBox chk_Auto_RCOM;
        private CheckBox chk_Auto_VCOM;
        private Button btn_Enreg_Params_Auto_COM;
        private System.Windows.Forms.Timer timer_boutons_av_ar;
        private System.Windows.Forms.Timer timer_Joystick;
        private NotifyIcon notifyIcon1;
        private Button btn_Rafraichir_COM;
        public TextBox txt_Communications_COM;
        public Button btn_StopHub4com;
        private TextBox txt_Transactions_Rail;
        private PictureBox pic_Clavier_1;
        private TabPage tab_Claviers_TCP;
        private GroupBox grp_Claviers_TCP;
        private GroupBox groupBox3;
        private DataGridView dtg_Interfaces_Reseau;
        private Button btn_Recherche_Interfaces_Reseau;
        private RadioButton rad_TCP;
        private Label lbl_NoVersion_SharpPcap;
        private Label lbl_Version_PCAP;
        private Button btn_Enregistre_Interfaces_Reseau;
        private GroupBox grp_Transactions_TCP;
        private Button btn_Arreter_Ecoute_TCP;
        private Button btn_Demarrer_Ecoute_TCP;
        public TextBox txt_Transactions_TCP;
        private GroupBox grp_ClavierTCP_Source;
        private MaskedTextBox txt_Mask_MAC_Clavier_TCP;
        private PictureBox pic_TCP_Source;
        private Button btn_Scan_IP_Clavier_Source;
        private TextBox txt_IP_Clavier_Source;
        private GroupBox grp_ClavierTCP_Destination;
        private MaskedTextBox txt_Mask_MAC_Rail_TCP;
        private PictureBox pic_TCP_Destination;
        private Button btn_Scan_IP_Rail_Destination;
        private TextBox txt_IP_Rail_Destination;
        private Label lbl_Adresse_IP_Locale;
        private Label lbl_IP_Locale;
        private Button btn_Effacer_Config_TCP;
        private Button btn_Enregistrer_Config_TCP;
        private Button btn_Charger_Config_TCP;
        private GroupBox grp_PortEcoute_TCP;
        private TextBox txt_Port_Ecoute_TCP;
        private GroupBox grp_Demarrage_Scan_Auto;
        private CheckBox chk_Scan_Demarrage_Actif;
        private TextBox txt_Port_Ecoute_HTTP_TCP;
        private TabPage tab_PTZ;
        private GroupBox grp_PTZ;
        private Button btn_PTZ_Connexion;
        private Label label5;
        private Label label8;
        private Button btn_PTZ_Delete_Preset;
        private Button btn_PTZ_Set_Preset;
        private Button btn_PTZ_Call_Preset;
        private ComboBox combo_PTZ_Preset;
        private Button PreSetSet;
        private TextBox PreSetName;
        private Label 预置点名称;
        private GroupBox grp_Cmd_PTZ;
        private Label lbl_Prepositions;
        private GroupBox grp_Connexion_Dome;
        private Button btn_PTZ_Deconnexion;
        private PictureBox pic_PTZ_Zoom;
        private PictureBox pic_PTZ_UP;
        private PictureBox pic_PTZ_UP_LEFT;
        private PictureBox pic_PTZ_UP_RIGHT;
        private PictureBox pic_PTZ_DOWN;
        private PictureBox pic_PTZ_DOWN_LEFT;
        private PictureBox pic_PTZ_DOWN_RIGHT;
        private PictureBox pic_PTZ_LEFT;
        private PictureBox pic_PTZ_RIGHT;
        private PictureBox pic_PTZ_AUTO;
        private PictureBox pic_PTZ_ZOOM_PLUS;
        private PictureBox pic_PTZ_ZOOM_MOINS;
        private PictureBox pic_PTZ_FOCUS_PLUS;
        private PictureBox pic_PTZ_FOCUS_MOINS;
        private PictureBox pic_PTZ_FOCUS;
        private GroupBox groupBox2;
        public TextBox txt_v_rotY;
        private Label lbl_v_rotY;
        private Label lbl_Vitesse_Rotation;
        private Label lbl_v_rotX;
        public TextBox txt_v_rotX;
        private System.Windows.Forms.Timer timer1;
        private PictureBox pic_Fullscreen;
        public PictureBox RealPlayWnd;
        private CheckBox chk_ZoomInverse;
        private GroupBox groupBox4;
        private ComboBox langueSelect;
        private Label lbl_VCom_1;
        private Label lbl_Hub;
        private Label lbl_VCom_2;
        private Label lbl_MAC_Clavier_Source;
        private Label lbl_Selection_Clavier_Source;
        private Label lbl_IP_Clavier_Source;
        private Label lbl_Selection_Rail_Destination;
        private Label lbl_IP_Rail_Destination;
        private Label lbl_MAC_Rail_Destination;
        private Label label6;
        private Label lbl_Scan_Clavier_Source;








        /// <summary>
        /// The order matters: data and controls come first, then each settings page is filled from
        /// the stored values, the optional network rescan and capture start follow, and
        /// configuration_Lang runs last once every control exists and is filled.
        /// </summary>
        public frm_Main()
        {

            // Reads the language data before any control is created or filled.
            QuadaZo_funcs.lang.xml_Lecture_Lang();


            // Creates the controls; every call below reads or writes them, so all of them must
            // come after this one.
            InitializeComponent();

            setLangList();

            // OnPowerModeChanged is raised on suspend, resume and power status changes for as long
            // as the form stays subscribed to this static event.
            Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(OnPowerModeChanged);
            mLastState = WindowState;

            UserInitialization();

            Maj_Repertoires();
            Maj_Virtual_COM();

            configureGridView_ListeRails();

            Maj_Claviers();

            Maj_Valeurs_Configuration_Rail();

            configureGridView_Touches_Clavier_TCP();
            Maj_Infos_Claviers_TCP();

            Maj_Gestion_Capture_TCP();

            // Only in mode 2, network keyboard capture, and only when entry [0,5] of the capture
            // profile is "1", is an address rescanned: for SOURCE the keyboard's IP, otherwise the
            // destination camera's IP. The profile is saved only when the scan changed the
            // address, so an unchanged address writes nothing.
            if (funcs_QuadaZo.Utilisation_Pupitre == 2)
            {
                if (funcs_QuadaZo.liste_Profil_Capture[0, 5] == "1")
                {
                    if (Clavier_TCP.TCP_Source_Destination == "SOURCE")
                    {
                        string ancienne_IP = Clavier_TCP.IP_clavier_tcp_source;
                        Scanne_IP_Source();

                        if (ancienne_IP != Clavier_TCP.IP_clavier_tcp_source)
                        {
                            Sauvegarde_Profil_TCP();
                        }
                    }
                    else
                    {
                        string ancienne_IP = Clavier_TCP.IP_Camera_Destination;
                        Scanne_IP_Destination();

                        if (ancienne_IP != Clavier_TCP.IP_Camera_Destination)
                        {
                            Sauvegarde_Profil_TCP();
                        }
                    }
                }

                // The buttons are set before the start is attempted, only when an interface is
                // selected; if the capture throws, Maj_Etat_Ecoute_TCP sets them back.
                if (Clavier_TCP.idx_Interface > -1)
                {
                    btn_Demarrer_Ecoute_TCP.Enabled = false;
                    btn_Arreter_Ecoute_TCP.Enabled = true;
                }
                // Called even when no interface is selected; in that case Maj_Etat_Ecoute_TCP does
                // nothing and the buttons keep their designer state.
                Maj_Etat_Ecoute_TCP("Demarrer");
            }


            // Runs last, after every control has been created and filled.
            configuration_Lang();
        }

        /// <summary>
        /// One-way copy of the com0com and hub4com directory settings into their text boxes;
        /// nothing here writes an edit back.
        /// </summary>
        private void Maj_Repertoires()
        {
            txt_Repertoire_com0com.Text = funcs_QuadaZo.Repertoire_com0com;
            txt_Hub4com.Text = funcs_QuadaZo.Repertoire_hub4com;
        }

        /// <summary>
        /// Shows the two virtual port names, then refreshes the hub and routing labels built from
        /// the same settings.
        /// </summary>
        private void Maj_Virtual_COM()
        {
            txt_VCom1.Text = funcs_QuadaZo.V_COM1;
            txt_VCom2.Text = funcs_QuadaZo.V_COM2;

            Maj_Etat_Hub_et_VCOM();
        }

        /// <summary>
        /// The labels only report virtualisation when V_COM_CREE is 1; otherwise both show their
        /// 'none' texts. The port label needs both virtual names set, while the routing label only
        /// needs Real_COM. For example, Real_COM "COM3" with V_COM1 "COM10" and V_COM2 "COM11"
        /// gives str_Port + "COM3" + str_Route_Vers + "COM10" + str_Et + "COM11".
        /// </summary>
        private void Maj_Etat_Hub_et_VCOM()
        {
            if (funcs_QuadaZo.V_COM_CREE == 1)
            {
                if (!funcs_QuadaZo.V_COM1.Equals("") && !funcs_QuadaZo.V_COM2.Equals(""))
                {
                    lbl_Ports_Virtualises.Text = Const_String.const_str.str_Ports + 
                                                 funcs_QuadaZo.V_COM1 + Const_String.const_str.str_Et + 
                                                 funcs_QuadaZo.V_COM2 + Const_String.const_str.str_Sont_Virtualises;
                }
                else
                {
                    lbl_Ports_Virtualises.Text = Const_String.const_str.str_Aucune_Virtualisation;
                }

                if (!funcs_QuadaZo.Real_COM.Equals(""))
                {
                    lbl_Liaisons.Text = Const_String.const_str.str_Port +
                                        funcs_QuadaZo.Real_COM + Const_String.const_str.str_Route_Vers +
                                        funcs_QuadaZo.V_COM1 + Const_String.const_str.str_Et +
                                        funcs_QuadaZo.V_COM2;
                }
                else
                {
                    lbl_Liaisons.Text = Const_String.const_str.str_Aucun_Port_COM;
                }
            }
            else
            {
                lbl_Ports_Virtualises.Text = Const_String.const_str.str_Aucune_Virtualisation;
                lbl_Liaisons.Text = Const_String.const_str.str_Aucun_Port_COM;
            }
        }

        /// <summary>
        /// Zoom_Inverse of 1 checks the box, and any other value leaves it as it was. Each call
        /// appends to the two combo boxes without clearing them, pairing every text with its array
        /// index.
        /// </summary>
        private void Maj_Claviers()
        {
            if (rail.Zoom_Inverse == 1)
            {
                chk_ZoomInverse.Checked = true;
            }

            for (int idx = 0; idx < Clavier_DCZ.orientations_claviers.Length; idx++)
            {
                this.cmb_Orientation_Clavier.Items.Add(new Item(Clavier_DCZ.orientations_claviers[idx], idx));
            }

            for (int idx = 0; idx < Clavier_DCZ.profil_defaut_clavier.Length; idx++)
            {
                this.cmb_profil_defaut_clavier.Items.Add(new Item(Clavier_DCZ.profil_defaut_clavier[idx], idx));
            }

            // The dropdown selection must come after the combos are filled, since a SelectedIndex
            // past the item count throws ArgumentOutOfRangeException.
            configureGridView_Touches_Clavier();

            Maj_Liste_Deroulantes_Clavier();
            
        }

        /// <summary>
        /// The stored values index the combos directly, so Orientation_Clavier 2 selects the third
        /// orientation. A value of 0 leaves the selection untouched, so this method never selects
        /// index 0 itself.
        /// </summary>
        private void Maj_Liste_Deroulantes_Clavier()
        {
            if (!Clavier_DCZ.Orientation_Clavier.Equals(0))
            {
               this.cmb_Orientation_Clavier.SelectedIndex = Clavier_DCZ.Orientation_Clavier;
            }

            if (!Clavier_DCZ.Profil_Clavier.Equals(0))
            {
                this.cmb_profil_defaut_clavier.SelectedIndex = Clavier_DCZ.Profil_Clavier;
            }
        }

        /// <summary>
        /// Applies the input mode held in Utilisation_Pupitre: 0 joystick, 1 serial desk through
        /// virtual COM ports, 2 network keyboard capture. It starts or stops the timers for that
        /// mode. maj_Boutons_Radio set to false leaves the radio buttons alone, e.g. when the call comes
        /// from a radio change itself.
        /// </summary>
        private void Maj_Parametres(bool maj_Boutons_Radio)
        {
            if (funcs_QuadaZo.Utilisation_Pupitre.Equals(0))
            {
                pic_Etat_Hub4com.BackgroundImage = Properties.Resources.inactif;
                pic_Ecouter_PortCOM.BackgroundImage = Properties.Resources.inactif;

                if (maj_Boutons_Radio)
                {
                    rad_Joystick.Checked = true;
                    rad_Pupitre.Checked = false;
                    rad_TCP.Checked = false;
                }

                timer_vcom_running = 0;
                funcs_QuadaZo.Etat_Hub4com = Const_String.const_str.str_NonApplicable;
                timer_VCOM_PortCOM.Enabled = false;

                // With Guid.Empty nothing is opened and timer_Joystick keeps whatever state it
                // had.
                mon_joystick_GUID = HID.HID_Joy.Recherche_Joystick();

                if (mon_joystick_GUID != Guid.Empty)
                {
	                // Instantiate the joystick, releasing the one of an earlier pass.
                    if (HID.HID_Joy.joystick != null) { HID.HID_Joy.joystick.Unacquire(); HID.HID_Joy.joystick.Dispose(); }
                    SharpDX.DirectInput.DirectInput directInput = new SharpDX.DirectInput.DirectInput();
                    HID.HID_Joy.joystick = new SharpDX.DirectInput.Joystick(directInput, mon_joystick_GUID);

            		System.Console.WriteLine("Joystick GUID : {0}", mon_joystick_GUID);

                    // DirectInput only accepts a buffer size while the device is unacquired, so
                    // this is set before Acquire.
                    HID.HID_Joy.joystick.Properties.BufferSize = 128;

                    HID.HID_Joy.joystick.Acquire();

                    // Polling starts only after the device has been acquired.
                    timer_Joystick.Enabled = true;
                }
            }

            else if (funcs_QuadaZo.Utilisation_Pupitre == 1)
            {
                timer_Joystick.Enabled = false;

                if (maj_Boutons_Radio)
                {
                    this.rad_Joystick.Checked = false;
                    this.rad_Pupitre.Checked = true;
                    this.rad_TCP.Checked = false;
                }

                // Without created virtual ports (V_COM_CREE not 1) nothing is started, and the hub
                // is only shown as inactive.
                if (funcs_QuadaZo.V_COM_CREE == 1)
                {
                    // The hub is re-queried only while no periodic check is running, so repeated
                    // calls do not redo it.
                    if (funcs_QuadaZo.Autom_VCOM == 1 && timer_vcom_running == 0)
                    {
                        funcs_QuadaZo.Etat_Hub_Virtuel();

                        pic_Etat_Hub4com.BackgroundImage = Properties.Resources.actif;
                        lbl_Etat_Hub.Text = Const_String.const_str.str_Etat_Hub +
                                            funcs_QuadaZo.Real_COM + " : ";
                    }
                    else if (timer_vcom_running == 0)
                    {
                        pic_Ecouter_PortCOM.BackgroundImage = Properties.Resources.inactif;
                        lbl_Etat_Ecoute_Port_COM.Text = Const_String.const_str.str_Etat_Port +
                                            " [" + funcs_QuadaZo.V_COM_Ecoute + "] - " +
                                            Const_String.const_str.str_Etat_Arrete;

                        Maj_Status_Bar();
                    }

                    // The listener is restarted only when Auto_RCOM is 1 and the state text is not
                    // already " Ecoute...". Any exception from stopping, for example when nothing
                    // was listening, is ignored, and the state is set to waiting before listening
                    // starts again.
                    if (funcs_QuadaZo.Auto_RCOM == 1 && !SerialPortManager.Etat_Ecoute_COM.Equals(" Ecoute..."))
                    {
                        try
                        {
                            _spManager.StopListening();
                        }
                        catch
                        {
                        }

                        SerialPortManager.Etat_Ecoute_COM = Const_String.const_str.str_Etat_Attente;

                        _spManager.StartListening();

                        pic_Ecouter_PortCOM.BackgroundImage = Properties.Resources.actif;
                        lbl_Etat_Ecoute_Port_COM.Text = Const_String.const_str.str_Etat_Port +
                                                        " [" + funcs_QuadaZo.V_COM_Ecoute + "] - " +
                                                        Const_String.const_str.str_Etat_Demarre;

                        Maj_Status_Bar();
                    }

                    // The interval is the stored count of seconds times 1000, so 5 gives 5000 ms;
                    // a result of 0 falls back to int_intervalle_test_Vcom, 30000 ms. When
                    // Auto_Check is 1 and the timer already runs, nothing here changes it.
                    if (funcs_QuadaZo.Auto_Check == 1 && timer_vcom_running == 0)
                    {
                        int Intervalle = int_intervalle_test_Vcom;

                        if (!funcs_QuadaZo.Intervalle_Check.Equals(""))
                        {
                            Intervalle = funcs_QuadaZo.Intervalle_Check * 1000;
                        }

                        if (Intervalle == 0)
                        {
                            Intervalle = int_intervalle_test_Vcom;
                        }

                        timer_vcom_running = 1;

                        timer_VCOM_PortCOM.Interval = Intervalle;
                        timer_VCOM_PortCOM.Enabled = true;
                    }
                    else if (funcs_QuadaZo.Auto_Check == 0)
                    {
                        timer_vcom_running = 0;

                        timer_VCOM_PortCOM.Interval = 1;
                        timer_VCOM_PortCOM.Enabled = false;
                    }
                }
                else
                {
                    pic_Etat_Hub4com.BackgroundImage = Properties.Resources.inactif;
                    lbl_Etat_Hub.Text = Const_String.const_str.str_Etat_Hub;
                }
            }

            else if (funcs_QuadaZo.Utilisation_Pupitre == 2)
            {
                // Both polling timers stop here; the capture itself is started or stopped by
                // Maj_Etat_Ecoute_TCP, not by this method.
                pic_Etat_Hub4com.BackgroundImage = Properties.Resources.inactif;
                pic_Ecouter_PortCOM.BackgroundImage = Properties.Resources.inactif;

                if (maj_Boutons_Radio)
                {
                    rad_Joystick.Checked = false;
                    rad_Pupitre.Checked = false;
                    rad_TCP.Checked = true;
                }

                timer_vcom_running = 0;
                timer_VCOM_PortCOM.Enabled = false;
                timer_Joystick.Enabled = false;
            }

            // The three checkboxes mirror the stored flags in every mode: 1 checks a box and any
            // other value clears it.
            if (funcs_QuadaZo.Autom_VCOM == 1)
            {
                chk_Auto_VCOM.Checked = true;
            }
            else
            {
                chk_Auto_VCOM.Checked = false;
            }

            if (funcs_QuadaZo.Auto_RCOM == 1)
            {
                chk_Auto_RCOM.Checked = true;
            }
            else
            {
                chk_Auto_RCOM.Checked = false;
            }

            if (funcs_QuadaZo.Auto_Check == 1)
            {
                chk_Auto_Check.Checked = true;
            }
            else
            {
                chk_Auto_Check.Checked = false;
            }

            if (!funcs_QuadaZo.Intervalle_Check.Equals(""))
            {
                txt_Intervalle_Check.Text = funcs_QuadaZo.Intervalle_Check.ToString();
            }
            else
            {
                txt_Intervalle_Check.Text = "10";
            }

            // Always refreshes the status bar at the end, even when the serial branch has already
            // done so.
            Maj_Status_Bar();
        }

        /// <summary>
        /// Etat_TCP must be exactly "Demarrer" or "Arreter", compared case-sensitively; any other
        /// string does nothing.
        /// </summary>
        private void Maj_Etat_Ecoute_TCP(string Etat_TCP)
        {
            if (Etat_TCP.Equals("Demarrer"))
            {
                // idx_Interface of -1 means no capture interface is chosen, so nothing is started
                // or stopped. A start that throws sets the buttons back and says why; an exception
                // from stopping is swallowed here.
                if (Clavier_TCP.idx_Interface > -1)
                {
                    try
                    {
                        btn_Demarrer_Ecoute_TCP.Enabled = false;
                        btn_Arreter_Ecoute_TCP.Enabled = true;
                        Demarrer_Capture_TCP(Clavier_TCP.idx_Interface);
                    }
                    catch (Exception ex)
                    {
                        btn_Demarrer_Ecoute_TCP.Enabled = true;
                        btn_Arreter_Ecoute_TCP.Enabled = false;
                        MessageBox.Show(ex.Message, "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else if (Etat_TCP.Equals("Arreter"))
            {
                if (Clavier_TCP.idx_Interface > -1)
                {
                    try
                    {
                        // The stop path leaves both buttons as they are; only a failed start sets
                        // them back here.
                        Arreter_Capture_TCP();
                    }
                    catch
                    {

                    }
                }
            }
        }
        
    }
}
