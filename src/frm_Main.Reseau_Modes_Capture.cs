using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using SharpDX.DirectInput;
using SharpPcap;
using PacketDotNet;
using XCoolForm;

using ObteVan.Port_Serie;
using ObteVan.Clavier;
using ObteVan.Const_String;
using ObteVan.QuadaZo_funcs;
using ObteVan.Rail;
using ObteVan.Reseau;
using ObteVan.HID;

namespace ObteVan
{
    public partial class frm_Main : XCoolForm.XCoolForm
    {


        #region  *** Gestion des interfaces réseaux ***

        /**************************************************/
        /* Fonction de sauvegarde des interfaces réseaux  */
        /**************************************************/
        private void btn_Enregistre_Interfaces_Reseau_Click(object sender, EventArgs e) {

            int i;


            if (dtg_Interfaces_Reseau.RowCount >= 1) {

                DialogResult res = MessageBox.Show(const_str.str_Sauve_Sauvegarde_Liste_Interfaces_Reseau, const_str.str_Titre_Sauvegarde_Liste_Interfaces_Reseau, MessageBoxButtons.YesNo);

                // + Non sélectionné dans la message box
                if (res != DialogResult.Yes) {
                    return;
                }

                // + Dimension du tableau
                funcs_QuadaZo.liste_Interfaces_Reseau = new string[dtg_Interfaces_Reseau.RowCount,4];

                for (i = 0; i<dtg_Interfaces_Reseau.RowCount; i++){

                    funcs_QuadaZo.liste_Interfaces_Reseau[i,0] = dtg_Interfaces_Reseau.Rows[i].Cells[0].Value.ToString();
                    funcs_QuadaZo.liste_Interfaces_Reseau[i,1] = dtg_Interfaces_Reseau.Rows[i].Cells[1].Value.ToString();
                    funcs_QuadaZo.liste_Interfaces_Reseau[i,2] = dtg_Interfaces_Reseau.Rows[i].Cells[2].Value.ToString();
                    funcs_QuadaZo.liste_Interfaces_Reseau[i,3] = dtg_Interfaces_Reseau.Rows[i].Cells[3].Value.ToString();

                }

                // + Enregistre la liste
                funcs_QuadaZo.xml_Ecriture_Params_Interfaces_Reseau();

            }

        }

        /***********************/
        /* Choix d'un élément  */
        /***********************/
        private void dtg_Interfaces_Reseau_CellContentClick(object sender, DataGridViewCellEventArgs e) {

            int idx_column_button = 4;

            // Si il n'y a pas de ligne dans le dtg
            if (e.RowIndex == -1) { return; }

            // Toujours Unselect la ligne sélectionnée
            dtg_Interfaces_Reseau.Rows[e.RowIndex].Selected = false;

            // On teste si c'est une colonne 'Boutons' qui est en fait une colonne 'Check'
            if ((dtg_Interfaces_Reseau.Columns[e.ColumnIndex] is DataGridViewButtonColumn) &&
                (e.RowIndex >= 0 && e.ColumnIndex == idx_column_button && e.RowIndex >= 0)) {

                // Met à jour l'interface réseau utilisée pour l'écoute
                Maj_Interfaces_Reseau_Defaut();

            }

        }

        /*******************************************/
        /* Affiche l'état actif de chaque interface */
        /*******************************************/
        private void dtg_Interfaces_Reseau_CellPainting(Object sender, DataGridViewCellPaintingEventArgs e){

            int largeur_Check = 18;
            int hauteur_Check = 18;

            int idx_column_button = 4;

            if (e.RowIndex < 0) { return;}

            // + Font col 2
            DataGridViewCell cell2 = dtg_Interfaces_Reseau.Rows[e.RowIndex].Cells[1];
            cell2.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // The Font is created once per cell, at its first repaint.
            if (cell2.Style.Font == null) { cell2.Style.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel); }

            // + Font col 3
            DataGridViewCell cell3 = dtg_Interfaces_Reseau.Rows[e.RowIndex].Cells[2];
            cell3.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            if (cell3.Style.Font == null) { cell3.Style.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel); }

            if (e.ColumnIndex == idx_column_button && e.RowIndex >= 0){

                // The default background and border are painted first, then the status image is
                // drawn over them; e.Handled stops the grid from painting the cell again on top of
                // it.
                e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                // This centres the 18×18 image in the cell. For example, a cell 60 wide at Left
                // 100 gives x = 100 + (60 − 18) / 2 = 121.
                var x = e.CellBounds.Left + (e.CellBounds.Width - largeur_Check) / 2;
                var y = e.CellBounds.Top + (e.CellBounds.Height - hauteur_Check) / 2;

                // Column 3 of liste_Interfaces_Reseau must hold an integer string ("0" or "1"),
                // and the array must have at least as many rows as the grid; otherwise Parse or
                // the index throws during painting.
                if (int.Parse(funcs_QuadaZo.liste_Interfaces_Reseau[e.RowIndex,3].ToString()) == 1) {
                    e.Graphics.DrawImage(Properties.Resources.actif_1, new Rectangle(x, y, largeur_Check, hauteur_Check));
                }
                else {
                    e.Graphics.DrawImage(Properties.Resources.inactif_1, new Rectangle(x, y, largeur_Check, hauteur_Check));
                }

                e.Handled = true;
            }

        }

        /***********************************/
        /* Met à jour l'interface par défaut */
        /***********************************/
        private void Maj_Interfaces_Reseau_Defaut(){

            int idx = 0;

            // + Enlève la liste blanche à toutes les autres lignes
            for (int j = 0; j < dtg_Interfaces_Reseau.RowCount;j++){

                // Only one interface may carry "1" in column 3, so every row is reset to "0"
                // before the current row is marked, in both the grid and the array.
                dtg_Interfaces_Reseau.Rows[j].Cells[3].Value = "0";
                funcs_QuadaZo.liste_Interfaces_Reseau[j,3] = "0";

            }

            // + Met cette interface en liste blanche
            idx = dtg_Interfaces_Reseau.CurrentCell.RowIndex;
            dtg_Interfaces_Reseau.Rows[idx].Cells[3].Value = "1";
            funcs_QuadaZo.liste_Interfaces_Reseau[idx,3] = "1";

            // + Index interface à utiliser pour l'écoute
            Clavier_TCP.idx_Interface = idx;
            // Column 1 holds the interface name, which is what is kept for listening; the row
            // index is also kept and is later passed to Demarrer_Capture_TCP.
            Clavier_TCP.Interface_Reseau_Ecoute = dtg_Interfaces_Reseau.Rows[idx].Cells[1].Value.ToString();

            // + Met à jour l'affichage
            Maj_Liste_Interfaces_Reseau();

        }

        /****************************/
        /* Recherche des interfaces */
        /****************************/
        private void btn_Recherche_Interfaces_Reseau_Click(object sender, EventArgs e) {

            int i;

            // + Efface le contenu du dtg
            dtg_Interfaces_Reseau.Rows.Clear();
            dtg_Interfaces_Reseau.Refresh();
            btn_Enregistre_Interfaces_Reseau.Enabled = false;

            // + On recherche les interfaces réseaux
            Clavier_TCP.Recherche_Interfaces_Reseau();

            // + On remplit le dtg
            if (Clavier_TCP.Nb_Interfaces_Reseau > 0) {

                // The array is reallocated at full size before it is filled; rows not yet filled
                // stay null until the loop reaches them.
                funcs_QuadaZo.liste_Interfaces_Reseau = new string[Clavier_TCP.Nb_Interfaces_Reseau,4];

                for (i = 0; i < Clavier_TCP.Nb_Interfaces_Reseau; i++)
                    {
                        funcs_QuadaZo.liste_Interfaces_Reseau[i,0] = i.ToString();
                        funcs_QuadaZo.liste_Interfaces_Reseau[i,1] = Clavier_TCP.tab_Interfaces_Reseau[i,0];
                        funcs_QuadaZo.liste_Interfaces_Reseau[i,2] = Clavier_TCP.tab_Interfaces_Reseau[i,1];
                        funcs_QuadaZo.liste_Interfaces_Reseau[i,3] = "0";

                        // + Maj liste interfaces
                        Maj_Liste_Interfaces_Reseau();

                    }

                    btn_Enregistre_Interfaces_Reseau.Enabled = true;

                }


        }

        #endregion


        #region   *** Gestion des boutons Radios ***

        /*********************************************/
        /* Sauve les paramètres de l'Auto              */
        /*********************************************/
        private void btn_Enreg_Params_Auto_COM_Click(object sender, EventArgs e) {

            // + Auto VCOM
            if (chk_Auto_VCOM.Checked) {
               funcs_QuadaZo.Autom_VCOM = 1;
            }
            else {
               funcs_QuadaZo.Autom_VCOM = 0;
            }

            // + Auto RCOM
            if (chk_Auto_RCOM.Checked) {
               funcs_QuadaZo.Auto_RCOM = 1;
            }
            else {
               funcs_QuadaZo.Auto_RCOM = 0;
            }

            // + Auto Check Proc
            if (chk_Auto_Check.Checked) {
               funcs_QuadaZo.Auto_Check = 1;
            }
            else {
               funcs_QuadaZo.Auto_Check = 0;
            }

            // + Intervalle Check proc
            if (int.Parse(txt_Intervalle_Check.Text) > 0) {
               funcs_QuadaZo.Intervalle_Check = int.Parse(txt_Intervalle_Check.Text);
            }
            else {
               funcs_QuadaZo.Intervalle_Check = 0;
            }

            // + Sauve les données
            funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Parametres");

            // + Affiche les données
            Maj_Parametres(false);
        }

        /*********************************************/
        /* Rafraichir la Combo des ports série          */
        /*********************************************/
        private void btn_Rafraichir_COM_Click(object sender, EventArgs e) {
            Rafraichir_Combo_COM();
        }

        /*********************************************/
        /* Routage Joystick                            */
        /*********************************************/
        private void rad_Joystick_CheckedChanged(object sender, EventArgs e) {

            // Only the button being checked applies its mode, not the one being unchecked.
            if (!rad_Joystick.Checked) { return; }

            funcs_QuadaZo.Utilisation_Pupitre = 0;
            funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Parametres");

            Maj_Parametres(false);

            // Routing through the joystick or the console stops TCP listening; only TCP routing
            // (value 2) starts it.
            Maj_Etat_Ecoute_TCP("Arreter");

        }

        /*********************************************/
        /* Routage Pupitre                             */
        /*********************************************/
        private void rad_Pupitre_CheckedChanged(object sender, EventArgs e) {

            // Only the button being checked applies its mode, not the one being unchecked.
            if (!rad_Pupitre.Checked) { return; }

            funcs_QuadaZo.Utilisation_Pupitre = 1;
            funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Parametres");

            Maj_Parametres(false);

            Maj_Etat_Ecoute_TCP("Arreter");

        }

        /*********************************************/
        /* Routage TCP                                 */
        /*********************************************/
        private void rad_TCP_CheckedChanged(object sender, EventArgs e) {

            // Only the button being checked applies its mode, not the one being unchecked.
            if (!rad_TCP.Checked) { return; }

            funcs_QuadaZo.Utilisation_Pupitre = 2;
            funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Parametres");

            Maj_Parametres(false);

            Maj_Etat_Ecoute_TCP("Demarrer");

        }

        #endregion


        #region  *** Gestion des timers ***

        /*********************************************/
        /* Timer de rafraichissement des ports série    */
        /*********************************************/
        private void timer_ports_serie_Tick(object sender, EventArgs e) {

            // + Remet la combo du port série pour Real
            Rafraichir_Combo_COM();

            // + Arrete le timer
            timer_ports_serie.Enabled = false;

        }

        /*********************************************/
        /* Rafraichir la Combo des ports série          */
        /*********************************************/
        private void Rafraichir_Combo_COM(){

            // + Combo Real
            combo_Real_Port.DataSource = null;
            combo_Real_Port.DataSource = System.IO.Ports.SerialPort.GetPortNames();

            // If the saved port is not in the new list, setting SelectedItem does not select it.
            if (!funcs_QuadaZo.Real_COM.Equals("")) {
                combo_Real_Port.SelectedItem = funcs_QuadaZo.Real_COM;
            }

            // + Combo VCOM
            portNameComboBox.DataSource = null;
            portNameComboBox.DataSource = System.IO.Ports.SerialPort.GetPortNames();

            if (!funcs_QuadaZo.V_COM_Ecoute.Equals("")) {
                portNameComboBox.SelectedItem = funcs_QuadaZo.V_COM_Ecoute;
            }

        }

        /*********************************************/
        /* Timer VCOM PortCOM                          */
        /*********************************************/
        private void timer_VCOM_PortCOM_Tick(object sender, EventArgs e) {
            // + Remet les paramétres dans l'IHM
            Maj_Parametres(true);
        }

        /*********************************************/
        /* Timer des boutons de défilement av/ar       */
        /*********************************************/
        private void timer_boutons_av_ar_Tick(object sender, EventArgs e) {

            int av = 0;       // + Boutons index 0
            int ar = 1;       // + Boutons index 1

            // + Incrémentation de la vitesse
            if (inc_vitesse < 70) {
                inc_vitesse = inc_vitesse + 10;
            }

            // + Met à jour le bon sens suivant l'orientation du clavier
            if (Clavier_DCZ.Orientation_Clavier == 1) {

                av = 0;
                ar = 1;

            }
            else if (Clavier_DCZ.Orientation_Clavier == 2) {

                av = 1;
                ar = 0;

            }

            // + Avancer
            if (boutons_dep_av_ar == av) {

                // + Vitesse incrémentée à chaque tick
                if (inc_vitesse < 10)       { rail.vitesse_avant = 3; }

                if (inc_vitesse == 10)       { rail.vitesse_avant = 6; }
                if (inc_vitesse == 20)       { rail.vitesse_avant = 13; }
                if (inc_vitesse == 30)       { rail.vitesse_avant = 23; }
                if (inc_vitesse == 40)       { rail.vitesse_avant = 33; }
                if (inc_vitesse == 50)       { rail.vitesse_avant = 43; }
                if (inc_vitesse == 60)       { rail.vitesse_avant = 53; }
                if (inc_vitesse == 70)       { rail.vitesse_avant = 63; }

                rail.dep_Rail_Avant();

            }

            // + Reculer
            else if (boutons_dep_av_ar == ar) {

                // + Vitesse incrémentée à chaque tick
                if (inc_vitesse < 10)       { rail.vitesse_arriere = 3; }

                if (inc_vitesse == 10)       { rail.vitesse_arriere = 6; }
                if (inc_vitesse == 20)       { rail.vitesse_arriere = 13; }
                if (inc_vitesse == 30)       { rail.vitesse_arriere = 23; }
                if (inc_vitesse == 40)       { rail.vitesse_arriere = 33; }
                if (inc_vitesse == 50)       { rail.vitesse_arriere = 43; }
                if (inc_vitesse == 60)       { rail.vitesse_arriere = 53; }
                if (inc_vitesse == 70)       { rail.vitesse_arriere = 63; }

                rail.dep_Rail_Arriere();

            }

        }

        /*********************************************/
        /* Timer de lecture du joystick                */
        /*********************************************/
        private void timer_Joystick_Tick(object sender, EventArgs e) {

            // Lecture de l'état du joystick
            HID_Joy.Lecture_Data_Joystick(mon_joystick_GUID, this);

            // + Dès que le basculement est terminé, Alarmes Rail au Démarrage !
            if (rail.bascule_rail > 0) {

                try {

                    Bascule_Rail_Defaut(rail.bascule_rail);
                    rail.bascule_rail = 0;

                }

                catch {
                    rail.bascule_rail = 0;
                }

            }

        }

        #endregion


        #region  *** Procédures et Fonctions ***

        /************************/
        /* Maj des StatusBar  */
        /************************/
        private void Maj_Status_Bar(){

            // + Status Bar
            if (StatusBar.BarItems.Count > 0){

                if (funcs_QuadaZo.Utilisation_Pupitre == 0) {

                    StatusBar.BarItems[0].BarItemText = const_str.str_StatusBar_Cell1 + funcs_QuadaZo.Etat_Hub4com;

                    StatusBar.BarItems[1].BarItemText = const_str.str_StatusBar_Cell2;
                    StatusBar.BarItems[2].BarItemText = const_str.str_StatusBar_Cell3;
                    StatusBar.BarItems[3].BarItemText = const_str.str_StatusBar_Cell4;
                    StatusBar.BarItems[4].BarItemText = const_str.str_StatusBar_Cell5 + const_str.str_NonApplicable;
                    StatusBar.BarItems[5].BarItemText = const_str.str_StatusBar_Cell6 + const_str.str_NonApplicable;

                }

                    // + Routage Pupitre
                    else if (funcs_QuadaZo.Utilisation_Pupitre == 1) {

                    StatusBar.BarItems[0].BarItemText = const_str.str_StatusBar_Cell1 + funcs_QuadaZo.Etat_Hub4com;

                    if (funcs_QuadaZo.V_COM_CREE == 0) {
                        StatusBar.BarItems[1].BarItemText = const_str.str_StatusBar_Routage + const_str.str_StatusBar_Routage_KO;
                    }
                    else {
                        StatusBar.BarItems[1].BarItemText = const_str.str_StatusBar_Routage + funcs_QuadaZo.Real_COM + " -> " + funcs_QuadaZo.V_COM1 + " - " + funcs_QuadaZo.V_COM2;
                    }

                    // + Etat écoute Port Série
                    if (funcs_QuadaZo.V_COM_Ecoute.Equals("")) {
                        StatusBar.BarItems[2].BarItemText = const_str.str_StatusBar_Etat_KO;
                    }
                    else {
                        StatusBar.BarItems[2].BarItemText = const_str.str_StatusBar_Etat_OK + "[" + funcs_QuadaZo.V_COM_Ecoute + "] : " + SerialPortManager.Etat_Ecoute_COM;
                    }

                    // + Clavier
                    StatusBar.BarItems[3].BarItemText = const_str.str_StatusBar_Clavier;

                    string sens_clavier = "";
                    if (Clavier_DCZ.Orientation_Clavier == 1) {
                        sens_clavier = const_str.str_StatusBar_Clavier_Normal;
                    }
                    else if (Clavier_DCZ.Orientation_Clavier == 2) {
                        sens_clavier = const_str.str_StatusBar_Clavier_Inverse;
                    }

                    // Profil_Clavier is used directly as an index into profil_defaut_clavier and
                    // must be in range.
                    StatusBar.BarItems[4].BarItemText = sens_clavier + Clavier_DCZ.profil_defaut_clavier[Clavier_DCZ.Profil_Clavier];

                    StatusBar.BarItems[5].BarItemText = const_str.str_StatusBar_Cell6 + const_str.str_NonApplicable;

                }

                    // + Routage TCP
                    else if (funcs_QuadaZo.Utilisation_Pupitre == 2) {

                    StatusBar.BarItems[0].BarItemText = const_str.str_StatusBar_TCP_Cell1;
                    StatusBar.BarItems[1].BarItemText = const_str.str_StatusBar_TCP_Cell2;
                    StatusBar.BarItems[2].BarItemText = const_str.str_StatusBar_TCP_Cell3;
                    StatusBar.BarItems[3].BarItemText = const_str.str_StatusBar_TCP_Cell4;
                    StatusBar.BarItems[4].BarItemText = const_str.str_StatusBar_TCP_Cell5;
                    StatusBar.BarItems[5].BarItemText = const_str.str_StatusBar_TCP_Cell6;

                }

                this.Refresh();

            }

        }

        /***********************/
        /* Fenêtre pleine écran  */
        /***********************/
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e) {

            Gestion_Etat_Fenetre();

        }

        /*********************************/
        /* Modifie l'état de la fenêtre */
        /*********************************/
        private void Gestion_Etat_Fenetre() {

            // The window is restored only when it is minimised, the password window is not already
            // open and the password has been accepted.
            if (frm_MotPasse.Fenetre_Ouverte == false &&
                WindowState == FormWindowState.Minimized) {

                Frm_MotPasse.ShowDialog(this);
                Frm_MotPasse.BringToFront();
                Frm_MotPasse.TopMost = true;
                Frm_MotPasse.Focus();

                if (frm_MotPasse.Mdp_Valide) {

                    mLastState = WindowState;
                    Show();
                    WindowState = FormWindowState.Normal;
                    notifyIcon1.Visible = true;

                }

            }

        }

        /***************************************/
        /* Gestion de la mise en veille du PC  */
        /***************************************/
        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e){

            switch (e.Mode)
            {

                case Microsoft.Win32.PowerModes.Resume:

                    // + Attend que le port série COM soit disponible
                    System.Threading.Thread.Sleep(5000);

                    // + Timer bloquer
                    timer_vcom_running = 0;

                    // + Timer démarrer
                    timer_VCOM_PortCOM.Enabled = true;

                    // + Start Listening port Série
                    _spManager.StartListening();

                    // + Led port Série
                    pic_Ecouter_PortCOM.BackgroundImage = global::ObteVan.Properties.Resources.actif;

                    // + Label
                    lbl_Etat_Ecoute_Port_COM.Text = const_str.str_Etat_Port + " [" + funcs_QuadaZo.V_COM_Ecoute + "] - " + const_str.str_Etat_Demarre;

                    // + Maj Status Bar
                    Maj_Status_Bar();

                    break;

                case Microsoft.Win32.PowerModes.Suspend:

                    // + Timer arreter
                    timer_VCOM_PortCOM.Enabled = false;

                    // + Maj état
                    SerialPortManager.Etat_Ecoute_COM = " Stop...";

                    // + Stop Listening port Série
                    _spManager.StopListening();

                    // + Label
                    lbl_Etat_Ecoute_Port_COM.Text = const_str.str_Etat_Port + " [" + funcs_QuadaZo.V_COM_Ecoute + "] - " + const_str.str_Etat_Arrete;

                    // + Led port Série
                    pic_Ecouter_PortCOM.BackgroundImage = global::ObteVan.Properties.Resources.inactif;

                    // + Maj Status Bar
                    Maj_Status_Bar();

                    break;

            }

        }

        #endregion


        #region  *** Capture des paquets TCP ***

        /********************************************/
        /* Démarrer l'écoute des paquets Ethernet     */
        /********************************************/
        private void Demarrer_Capture_TCP(int itemIndex) {

            // + Démarre la capture si une interface réseau est utilisée
            if (Clavier_TCP.idx_Interface != -1) {

                // + Efface le contenu de la fenêtre
                txt_Transactions_TCP.Text = "";
                txt_Transactions_TCP.Refresh();

                // + recupere l'interface selectionnée (où seront reçus ou envoyés les paquets)
                Clavier_TCP.Interfaces_Reseau=CaptureDeviceList.Instance[itemIndex];

                // + Log
                Maj_Transactions_Rail_TCP("Interface réseau initialisée...");

                // + Le 2eme paramètre est un timeout en millisecondes après lequel la lecture des paquets revient
                int readTimeoutMilliseconds = 1000;
                // The device is opened here in promiscuous mode with a 1000 ms read timeout, so
                // reads return at least once a second even when no packet arrives; a second Open
                // call follows further down.
                Clavier_TCP.Interfaces_Reseau.Open(DeviceModes.Promiscuous, readTimeoutMilliseconds);

                // + fixe les regles de filtrage TCP/IP des paquets
                string sFiltre="ip and tcp";
                // The filter is set after opening the device and before capture starts; only IP
                // packets carrying TCP reach Reception_Paquets_TCP.
                Clavier_TCP.Interfaces_Reseau.Filter=sFiltre;

                // + On démarre le thread d'arrière plan
                // + Log
                Maj_Transactions_Rail_TCP("Démarrage du Thread d'arrière plan.");

                Arreter_Thread_Arriere_Plan = false;
                // This thread only sleeps until Arreter_Capture_TCP sets the stop flag; it is
                // joined there, so it must be started before any path that can call the stop.
                thread_Arriere_Plan = new Thread(Thread_Arriere_Plan);
                thread_Arriere_Plan.Start();

                // + Log
                Maj_Transactions_Rail_TCP("Thread d'arrière plan démarré.");

                // + Event de réception des paquets TCP
                arrivalEventHandler = new PacketArrivalEventHandler(Clavier_TCP.Reception_Paquets_TCP);

                // + add the event
                Clavier_TCP.Interfaces_Reseau.OnPacketArrival += arrivalEventHandler;

                // + evenement d'arret de la capture
                captureStoppedEventHandler = new CaptureStoppedEventHandler(interface_Arret_Capture);

                // + add the event
                Clavier_TCP.Interfaces_Reseau.OnCaptureStopped += captureStoppedEventHandler;

                // + Open/crée l'interface Reseau
                Clavier_TCP.Interfaces_Reseau.Open();

                // + Log
                Maj_Transactions_Rail_TCP("Interface réseau ouverte.");

                // + Log
                Maj_Transactions_Rail_TCP("Démarrage de la capture des paquets TCP.");

                // + et commence l'écoute
                Clavier_TCP.Interfaces_Reseau.StartCapture();

                // + Log
                Maj_Transactions_Rail_TCP("Capture des paquets TCP en cours ...");

            }

        }

        /****************************************/
        /* Arrêter l'écoute des paquets Ethernet  */
        /****************************************/
        private void Arreter_Capture_TCP(){

            // This is the only guard against a double stop; callers such as the scans invoke this
            // method even when no capture is running.
            if (Clavier_TCP.Interfaces_Reseau != null) {

                // + Log
                Maj_Transactions_Rail_TCP("Arrêt de la capture des paquets TCP.");

                Clavier_TCP.Interfaces_Reseau.StopCapture();
                Clavier_TCP.Interfaces_Reseau.Close();

                // + remove the event
                Clavier_TCP.Interfaces_Reseau.OnPacketArrival -= arrivalEventHandler;

                // + remove the event
                Clavier_TCP.Interfaces_Reseau.OnCaptureStopped -= captureStoppedEventHandler;
                // Cleared after the handlers are detached so that a second call to this method,
                // such as from a scan, does nothing, because of the null test above.
                Clavier_TCP.Interfaces_Reseau = null;

                // The background thread checks this flag every 250 ms, so the Join below can wait
                // up to about a quarter of a second.
                Arreter_Thread_Arriere_Plan = true;
                // Joined only after the capture is stopped and the flag set; the thread's loop
                // only exits when the flag goes true, so reversing these two lines would block the
                // UI thread for good.
                thread_Arriere_Plan.Join();

            }

        }

        private void interface_Arret_Capture(object sender, CaptureStoppedEventStatus status){

            if (status != CaptureStoppedEventStatus.CompletedWithoutError) {
                MessageBox.Show("Une erreur est survenue lors de la tentative d'arrêt de la cpature TCP.", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /*************************************/
        /* Thread d'attente de fin de capture  */
        /*************************************/
        private void Thread_Arriere_Plan() {
            while (Arreter_Thread_Arriere_Plan == false) {
                Thread.Sleep(250);
            }
        }

        /********************************/
        /* Teste le remplissage du MASK  */
        /********************************/
        private void txt_Mask_MAC_Clavier_TCP_KeyUp(object sender, KeyEventArgs e) {

            int nb_caracteres = txt_Mask_MAC_Clavier_TCP.Text.Replace("_", "").Replace("-", "").Replace(" ", "").Length;

            // + Desactive le bouton Scanne
            btn_Scan_IP_Clavier_Source.Enabled = false;

            // + L'adresse MAc fait 12 caractères
            if (nb_caracteres == 12) {
                btn_Scan_IP_Clavier_Source.Enabled = true;
            }

        }

        /**************************************/
        /* Démarrage du scanne des paquets TCP  */
        /**************************************/
        private void btn_Demarrer_Ecoute_TCP_Click(object sender, EventArgs e) {

            // + Grise le bouton
            btn_Demarrer_Ecoute_TCP.Enabled = false;
            btn_Arreter_Ecoute_TCP.Enabled = true;

            // + Démarre la capture
            Demarrer_Capture_TCP(Clavier_TCP.idx_Interface);

        }

        /***************************************/
        /* Arrêt du scanne des paquets TCP       */
        /***************************************/
        private void btn_Arreter_Ecoute_TCP_Click(object sender, EventArgs e) {

            // + Grise le bouton
            btn_Demarrer_Ecoute_TCP.Enabled = true;
            btn_Arreter_Ecoute_TCP.Enabled = false;

            // + Arrêt de la capture
            Arreter_Capture_TCP();

        }

        /*****************************************/
        /* Recherche l'adresse IP de la source    */
        /*****************************************/
        private void btn_Scan_IP_Clavier_Source_Click(object sender, EventArgs e) {

            Scanne_IP_Source();

        }

        /*****************************************/
        /* Scanne réseau source Clavier           */
        /*****************************************/
        private void Scanne_IP_Source(){

            // + Bouton  Grisés pendant le scanne de l'adresse IP
            btn_Scan_IP_Clavier_Source.Enabled = false;
            btn_Scan_IP_Clavier_Source.Refresh();

            btn_Demarrer_Ecoute_TCP.Enabled = true;
            btn_Arreter_Ecoute_TCP.Enabled = false;

            // + Arrêt de la capture si besoin
            Arreter_Capture_TCP();

            // + Efface l'adresse
            txt_IP_Clavier_Source.Text = "Recherche en cours";
            txt_IP_Clavier_Source.Refresh();

            // + Recherche l'adresse IP correspondant à l'adresse Mac saisie
            string ip = Mac_IP.FindIpAddressByMacAddress(txt_Mask_MAC_Clavier_TCP.Text.Replace(" ", ""), IP_Locale_PC);

            if (ip != null) {
                txt_IP_Clavier_Source.Text = ip;
            }
            else {
                txt_IP_Clavier_Source.Text = Erreur_Adresse_MAC;
            }

            txt_IP_Clavier_Source.Refresh();

            btn_Scan_IP_Clavier_Source.Enabled = true;
            btn_Scan_IP_Clavier_Source.Refresh();

            // + Si IP pas vide on met à jour les LED
            if (txt_IP_Clavier_Source.TextLength > 1 && !(txt_IP_Clavier_Source.Text.Equals(Erreur_Adresse_MAC))) {

                pic_TCP_Source.BackgroundImage = global::ObteVan.Properties.Resources.actif;
                pic_TCP_Destination.BackgroundImage = global::ObteVan.Properties.Resources.inactif;

                // + Met à jour la valeur de l'adresse IP source
                Clavier_TCP.TCP_Source_Destination = "SOURCE";
                Clavier_TCP.IP_clavier_tcp_source = txt_IP_Clavier_Source.Text;

                // + Test d'intégrité pour dégriser la case DEMARRER
                Teste_Integrite_Infos_Capture_TCP();

            }
            else {

                // + Bouton  Dégrisés pendant le scanne de l'adresse IP
                btn_Scan_IP_Clavier_Source.Enabled = true;
                btn_Scan_IP_Clavier_Source.Refresh();

                pic_TCP_Source.BackgroundImage = global::ObteVan.Properties.Resources.inactif;
                pic_TCP_Destination.BackgroundImage = global::ObteVan.Properties.Resources.inactif;

                // + Efface le sens de capture
                Clavier_TCP.TCP_Source_Destination = "";

                // + Test d'intégrité pour dégriser la case DEMARRER
                Teste_Integrite_Infos_Capture_TCP();

            }

        }

        /*****************************************/
        /* Recherche l'adresse IP de la destination  */
        /*****************************************/
        private void btn_Scan_IP_Rail_Destination_Click(object sender, EventArgs e) {

            Scanne_IP_Destination();

        }

        /*****************************************/
        /* Scanne réseau destination Rail         */
        /*****************************************/
        private void Scanne_IP_Destination(){

            // + Bouton  Grisés pendant le scanne de l'adresse IP
            btn_Scan_IP_Rail_Destination.Enabled = false;
            btn_Scan_IP_Rail_Destination.Refresh();

            btn_Demarrer_Ecoute_TCP.Enabled = true;
            btn_Arreter_Ecoute_TCP.Enabled = false;

            // + Arrêt de la capture si besoin
            Arreter_Capture_TCP();

            // + Efface l'adresse
            txt_IP_Rail_Destination.Text = "Recherche en cours";
            txt_IP_Rail_Destination.Refresh();

            // + Recherche l'adresse IP correspondant à l'adresse Mac saisie
            string ip = Mac_IP.FindIpAddressByMacAddress(txt_Mask_MAC_Rail_TCP.Text.Replace(" ", ""), IP_Locale_PC);

            if (ip != null) {
                txt_IP_Rail_Destination.Text = ip;
            }
            else {
                txt_IP_Rail_Destination.Text = Erreur_Adresse_MAC;
            }

            txt_IP_Rail_Destination.Refresh();

            // + Si IP pas vide on met à jour les LED
            if (txt_IP_Rail_Destination.TextLength > 1 && !(txt_IP_Rail_Destination.Text.Equals(Erreur_Adresse_MAC))) {

                btn_Scan_IP_Rail_Destination.Enabled = true;
                btn_Scan_IP_Rail_Destination.Refresh();

                pic_TCP_Source.BackgroundImage = global::ObteVan.Properties.Resources.inactif;
                pic_TCP_Destination.BackgroundImage = global::ObteVan.Properties.Resources.actif;

                // + Met à jour la valeur de l'adresse IP de destination
                Clavier_TCP.TCP_Source_Destination = "DESTINATION";
                Clavier_TCP.IP_Camera_Destination = txt_IP_Rail_Destination.Text;

                // + Test d'intégrité pour dégriser la case DEMARRER
                Teste_Integrite_Infos_Capture_TCP();

            }
            else {

                // + Bouton  Dégrisés pendant le scanne de l'adresse IP
                btn_Scan_IP_Rail_Destination.Enabled = true;
                btn_Scan_IP_Rail_Destination.Refresh();

                pic_TCP_Source.BackgroundImage = global::ObteVan.Properties.Resources.inactif;
                pic_TCP_Destination.BackgroundImage = global::ObteVan.Properties.Resources.inactif;

                // + Efface le sens de capture
                Clavier_TCP.TCP_Source_Destination = "";

                // + Test d'intégrité pour dégriser la case DEMARRER
                Teste_Integrite_Infos_Capture_TCP();

            }

        }

        /********************************/
        /* Teste le remplissage du MASK  */
        /********************************/
        private void txt_Mask_MAC_Rail_TCP_KeyUp(object sender, KeyEventArgs e) {

            int nb_caracteres = txt_Mask_MAC_Rail_TCP.Text.Replace("_", "").Replace("-", "").Replace(" ", "").Length;

            // + Desactive le bouton Scanne
            btn_Scan_IP_Rail_Destination.Enabled = false;

            // + L'adresse Mac fait 12 caractères
            if (nb_caracteres == 12) {
                btn_Scan_IP_Rail_Destination.Enabled = true;
            }

        }

        /*********************************************/
        /* Accepte uniquement le chiffres ou Back    */
        /*********************************************/
        private void txt_Port_Ecoute_TCP_KeyPress(object sender, KeyPressEventArgs e) {

            // Control characters such as Backspace are let through so the field can still be
            // edited; all other non-digit characters are rejected.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)) {
                e.Handled = true;
            }

        }

        /*********************/
        /* Effacer la config    */
        /*********************/
        private void btn_Effacer_Config_TCP_Click(object sender, EventArgs e) {

            Effacer_Config_TCP();

        }

        #endregion

    }
}
