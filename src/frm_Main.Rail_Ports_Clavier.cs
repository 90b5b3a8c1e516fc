/*
 * Connects the rail, virtual serial port, keyboard mapping and network interface controls of the
 * main form to the shared `rail` object and to the static state in funcs_QuadaZo and Clavier_DCZ.
 * Rail data moves in two directions: Maj_Infos_Rail turns device values into trackbar positions
 * through calculs_trb, and btn_Transfert_Rail_Click turns the positions back into device values
 * before sending them. Most handlers change a stored setting, save it with
 * xml_Ecriture_Params_FreeMotion or xml_Ecriture_Params_Clavier_DCZ, and then refresh the state
 * display and the status bar. To save the keyboard mapping, the grid is checked for duplicate
 * functions first. The grid is copied into the Clavier_DCZ arrays only after that check passes.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.IO.Ports;
using ObteVan.QuadaZo_funcs;
using ObteVan.Const_String;
using ObteVan.Port_Serie;
using Microsoft.Win32;
using SharpDX.DirectInput;
using ObteVan.Reseau;
using ObteVan.Clavier;
using SharpPcap;
using PacketDotNet;
using ObteVan.Rail;

namespace ObteVan
{
    public partial class frm_Main : XCoolForm.XCoolForm
    {

        #region MAJ_DEFAUT_RAILS_AFFICHAGE
        /// <summary>
        /// Scans liste_Rails for the first row whose column 2 parses to 1. Column 0 of that row
        /// goes to the IP box, and column 3 gives the name for the label and the status bar. If no
        /// row is flagged, both strings stay empty, so the IP box is cleared and the text ends with
        /// the prefix followed by ".". A non-null column 2 that is not numeric makes int.Parse
        /// throw a FormatException.
        /// </summary>
        private void Maj_Rail_Defaut_Affichage()
        {
            string var_ip = "";
            string var_nom = "";
            int j;

            for (j = 0; j < funcs_QuadaZo.liste_Rails.GetLength(0); j++)
            {
                // The null test runs first and && short-circuits, so rows with no flag are skipped
                // without parsing.
                if (funcs_QuadaZo.liste_Rails[j, 2] != null && int.Parse(funcs_QuadaZo.liste_Rails[j, 2]) == 1)
                {
                    var_ip = funcs_QuadaZo.liste_Rails[j, 0];
                    var_nom = funcs_QuadaZo.liste_Rails[j, 3];

                    // Stopping here keeps the first flagged row when several rows carry a 1.
                    break;
                }
            }

            txt_IP_Rail.Text = var_ip;
            lbl_Camera_Selectionnee.Text = const_str.str_StatusBar_Cell6 + var_nom + ".";
            // BarItems is zero-based, so index 5 is the sixth status bar cell, the one that shows
            // the same text as the label above.
            StatusBar.BarItems[5].BarItemText = const_str.str_StatusBar_Cell6 + var_nom + ".";

            // The rail details are reloaded after the IP and name are shown, then Refresh repaints
            // the form at once instead of waiting for the next paint message.
            Maj_Infos_Rail();
            this.Refresh();
        }
        #endregion
        #region MAJ_INFOS_RAIL

        /// <summary>
        /// Fills the rail panel only when rail_non_valide is 0. In that case it asks the rail to
        /// reread its data and copies the values into the labels and trackbars. Any other value
        /// clears the text boxes, shows only the captions, and puts every trackbar at its Minimum.
        /// A trackbar Value outside Minimum..Maximum throws ArgumentOutOfRangeException, so each
        /// converted value must land inside its control's range.
        /// </summary>
        private void Maj_Infos_Rail()
        {
            if (rail.rail_non_valide == 0)
            {
                // The refresh has to come before the reads below, or the labels would show the
                // values held before the reread.
                rail.Relire_Infos_Rail();
                lbl_Valeur_Version.Text = rail.ver_hex;
                lbl_Valeur_Firmware.Text = rail.ver_Firmware;
                txt_Valeur_Batterie.Text = rail.batt_rail.ToString() + " V.";
                txt_ValeurDistance.Text = rail.dist_Rail.ToString() + " Km.";
                txt_Valeur_Position.Text = rail.posi_rail.ToString() + " m.";
                // Configuration des valeurs des trackbars...
                trb_VitesseInit.Value = calculs_trb.Calc_Pos_Lo_Speed(rail.speed_init);
                trb_Petite_Vitesse.Value = calculs_trb.Calc_Pos_Lo_Speed(rail.speed_low);
                // The low speed bars use Calc_Pos_Lo_Speed, while the high speed uses its own
                // conversion, so each trackbar has its own scale.
                int val_speed = calculs_trb.Calc_Pos_High_Speed(rail.max_speed);
                // The high speed position is rescaled to 0..100 percent; with
                // const_Grande_Vitesse_Max of 30, a position of 15 gives 50. Integer division
                // drops the remainder.
                trb_Grande_Vitesse.Value = (val_speed * 100) / const_Grande_Vitesse_Max;
                // Both braking values go into the trackbars without conversion.
                // btn_Transfert_Rail_Click reads them back just as directly, so the device and the
                // trackbar share the same units.
                trb_Freinage_Ralentisseur.Value = rail.speed_ral;
                trb_Freinage.Value = rail.speed_stop;
                trb_Pas_Acceleration.Value = calculs_trb.Calc_Pos_Acc(rail.cst_accel);
            }
            else
            {
                // For a rail that is not valid, only the caption text from lang is shown, with no
                // value after the colon.
                lbl_Valeur_Version.Text = lang.version + " :";
                lbl_Valeur_Firmware.Text = lang.firmware + " :";
                txt_Valeur_Batterie.Text = "";
                txt_ValeurDistance.Text = "";
                txt_Valeur_Position.Text = "";
                // Configuration des valeurs des trackbars...
                trb_VitesseInit.Value = trb_VitesseInit.Minimum;
                trb_Petite_Vitesse.Value = trb_Petite_Vitesse.Minimum;
                trb_Grande_Vitesse.Value = trb_Grande_Vitesse.Minimum;
                trb_Freinage_Ralentisseur.Value = trb_Freinage_Ralentisseur.Minimum;
                trb_Freinage.Value = trb_Freinage.Minimum;
                trb_Pas_Acceleration.Value = trb_Pas_Acceleration.Minimum;
            }
        }
        #endregion

        #region GESTION_RAIL
        /// <summary>
        /// Rereads the rail through Maj_Infos_Rail. When the rail is not valid, this only resets
        /// the panel.
        /// </summary>
        private void btn_Relire_Click(object sender, EventArgs e)
        {
            Maj_Infos_Rail();
        }

        /// <summary>
        /// The rail is reinitialised only if the user answers Yes. The panel is not reread
        /// afterwards, so it keeps showing the old values until the next refresh.
        /// </summary>
        private void btn_Re_Init_Click(object sender, EventArgs e)
        {
            DialogResult reponse = MessageBox.Show(const_str.str_Sauve_ReInit_Rail, const_str.str_Titre_ReInit_Rail, MessageBoxButtons.YesNo);

            if (reponse == DialogResult.Yes)
            {
                rail.ReInit_Infos_Rail();
            }
        }
        #endregion

        #region MAJ_TRANSACTIONS_RAIL
        /// <summary>
        /// Appends one line as "[time] - selected rail IP : text" to the rail log box. "HH" gives a
        /// 24-hour hour and "tt" still adds the AM/PM designator.
        /// </summary>
        public void Maj_Transactions_Rail(string str_Info)
        {
            string chaine = "[" + DateTime.Now.ToString("HH:mm:ss tt") + "] - " + rail.rail_selectionne_ip + " : " + str_Info;
            txt_Transactions_Rail.AppendText(chaine);
            txt_Transactions_Rail.AppendText(Environment.NewLine);
        }

        /// <summary>
        /// Same line format as Maj_Transactions_Rail, but written to the TCP log box.
        /// </summary>
        public void Maj_Transactions_Rail_TCP(string str_Info)
        {
            string chaine = "[" + DateTime.Now.ToString("HH:mm:ss tt") + "] - " + rail.rail_selectionne_ip + " : " + str_Info;
            txt_Transactions_TCP.AppendText(chaine);
            txt_Transactions_TCP.AppendText(Environment.NewLine);
        }
        #endregion

        #region BOUTONS_DEPLACEMENTS_RAIL
        /// <summary>
        /// Pressing the backward button starts timer_boutons_av_ar at the timer_vitesse interval.
        /// It also records direction 1 in boutons_dep_av_ar (the forward button records 0), then
        /// sends the first backward move at once.
        /// </summary>
        private void btn_Rail_Arriere_MouseDown(object sender, MouseEventArgs e)
        {
            timer_boutons_av_ar.Interval = timer_vitesse;
            timer_boutons_av_ar.Enabled = true;
            boutons_dep_av_ar = 1;
            rail.dep_Rail_Arriere();
        }

        /// <summary>
        /// The timer is disabled before the stop command, so no further tick fires after the rail
        /// is stopped. Both rail speeds and inc_vitesse go back to 0, so the next press starts from
        /// zero.
        /// </summary>
        private void btn_Rail_Arriere_MouseUp(object sender, MouseEventArgs e)
        {
            timer_boutons_av_ar.Enabled = false;
            rail.vitesse_avant = 0;
            rail.vitesse_arriere = 0;
            inc_vitesse = 0;
            rail.dep_Rail_Stop();
        }

        /// <summary>
        /// Does the reverse of Maj_Infos_Rail. The trackbar positions are turned back into device
        /// values through the Affecte_* conversions, and the braking values are copied as they are.
        /// Every field is set before Transferer_Parametres_Rail is called, so all of them go out
        /// together.
        /// </summary>
        private void btn_Transfert_Rail_Click(object sender, EventArgs e)
        {

            rail.speed_init = calculs_trb.Affecte_Cons_Low_Speed(trb_VitesseInit.Value);
            rail.speed_low = calculs_trb.Affecte_Cons_Low_Speed(trb_Petite_Vitesse.Value);
            rail.speed_stop = trb_Freinage.Value;
            rail.speed_ral = trb_Freinage_Ralentisseur.Value;
            rail.cst_accel = calculs_trb.Affecte_Accel(trb_Pas_Acceleration.Value);
            // trb_Grande_Vitesse holds the 0..100 percentage set by Maj_Infos_Rail, so
            // Affecte_Cons_High_Speed receives a percentage, not the raw high speed position.
            rail.max_speed = calculs_trb.Affecte_Cons_High_Speed(trb_Grande_Vitesse.Value);

            rail.Transferer_Parametres_Rail();
        }

        /// <summary>
        /// Mirror of the backward press. Direction 0 is recorded in boutons_dep_av_ar before the
        /// first forward move is sent.
        /// </summary>
        private void btn_Rail_Avant_MouseDown(object sender, MouseEventArgs e)
        {
            timer_boutons_av_ar.Interval = timer_vitesse;
            timer_boutons_av_ar.Enabled = true;
            boutons_dep_av_ar = 0;
            rail.dep_Rail_Avant();
        }

        /// <summary>
        /// Same release sequence as the backward button: timer off, speeds and inc_vitesse reset,
        /// then stop.
        /// </summary>
        private void btn_Rail_Avant_MouseUp(object sender, MouseEventArgs e)
        {
            timer_boutons_av_ar.Enabled = false;
            rail.vitesse_avant = 0;
            rail.vitesse_arriere = 0;
            inc_vitesse = 0;
            rail.dep_Rail_Stop();
        }
        #endregion

        #region GESTION_VALEURS_SEUILS_VITESSE

        private void trb_VitesseInit_ValueChanged(object sender, EventArgs e)
        {
            // The label shows constPc_Vitesses for each step, counting position 0 as one step;
            // with 12.5, position 3 shows 50 percent.
            lbl_Valeur_Vitesse_Init.Text = (constPc_Vitesses + (constPc_Vitesses * trb_VitesseInit.Value)).ToString() + const_str.str_Pourcentage;
        }

        /// <summary>
        /// Same step formula as the initial speed, so position 0 shows constPc_Vitesses rather than
        /// 0.
        /// </summary>
        private void trb_Petite_Vitesse_ValueChanged(object sender, EventArgs e)
        {
            lbl_Valeur_Petite_Vitesse.Text = (constPc_Vitesses + (constPc_Vitesses * trb_Petite_Vitesse.Value)).ToString() + const_str.str_Pourcentage;
        }

        /// <summary>
        /// The high speed trackbar already holds a percentage, so its value is shown as it is.
        /// </summary>
        private void trb_Grande_Vitesse_ValueChanged(object sender, EventArgs e)
        {
            lbl_Valeur_Grande_Vitesse.Text = trb_Grande_Vitesse.Value.ToString() + const_str.str_Pourcentage;
        }

        private void trb_Freinage_Ralentisseur_ValueChanged(object sender, EventArgs e)
        {
            lbl_Valeur_Ralentisseur.Text = trb_Freinage_Ralentisseur.Value.ToString() + const_str.str_Pourcentage;
        }

        private void trb_Freinage_ValueChanged(object sender, EventArgs e)
        {
            lbl_Valeur_Freinage.Text = trb_Freinage.Value.ToString() + const_str.str_Pourcentage;
        }

        /// <summary>
        /// The acceleration step is shown in milliseconds, taken straight from the trackbar
        /// position.
        /// </summary>
        private void trb_Pas_Acceleration_ValueChanged(object sender, EventArgs e)
        {
            lbl_Valeur_Pas_Acceleration.Text = trb_Pas_Acceleration.Value.ToString() + const_str.str_Millisecondes;
        }
        #endregion

        #region BOUTONS_TEST_FIRMWARE

        private void btn_Selection_Firmware_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region GESTION_COM0COM
        /// <summary>
        /// Asks for a folder, starting from the current text. An empty or whitespace-only result
        /// leaves the text box, the stored path and the saved file unchanged. Otherwise the path is
        /// stored and the "Repertoire" section is written.
        /// </summary>
        private void btn_com0com_Click(object sender, EventArgs e)
        {
            string rep_coms = funcs_QuadaZo.selection_Repertoire(txt_Repertoire_com0com.Text);
            if (!string.IsNullOrWhiteSpace(rep_coms))
            {
                txt_Repertoire_com0com.Text = rep_coms;
                funcs_QuadaZo.Repertoire_com0com = rep_coms;
                funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Repertoire");
            }
        }

        /// <summary>
        /// Same pattern as the com0com folder button. It writes the same "Repertoire" section.
        /// </summary>
        private void btn_hub4com_Click(object sender, EventArgs e)
        {
            string rep_hubs = funcs_QuadaZo.selection_Repertoire(txt_Hub4com.Text);
            if (!string.IsNullOrWhiteSpace(rep_hubs))
            {
                txt_Hub4com.Text = rep_hubs;
                funcs_QuadaZo.Repertoire_hub4com = rep_hubs;
                funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Repertoire");
            }
        }
        #endregion

        #region CREER_HUB

        /// <summary>
        /// Stores the selected real port and saves the "Virtual_COM" section. It then starts the
        /// hub between the real port and the two QuadaZo ports and marks the hub as active. Any
        /// exception skips the rest of the try block and shows the message instead. A null
        /// SelectedItem throws before Real_COM is assigned, so the message then shows the
        /// previously stored port name. The status bar is refreshed in both cases.
        /// </summary>
        private void Btn_Creer_Hub_Click(object sender, EventArgs e)
        {

            try
            {
                funcs_QuadaZo.Real_COM = combo_Real_Port.SelectedItem.ToString();
                funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Virtual_COM");
                funcs_QuadaZo.Lance_Hub_Virtuel(funcs_QuadaZo.Real_COM, funcs_QuadaZo.QuadaZo1, funcs_QuadaZo.QuadaZo2);
                Maj_Etat_Hub_et_VCOM();
                pic_Etat_Hub4com.BackgroundImage = Properties.Resources.actif;
            }
            catch
            {
                MessageBox.Show("Problème d'initialisation du port : " + funcs_QuadaZo.Real_COM + "\nVeuillez vérifier la connectique.", "Erreur port COM...");
            }
            
            Maj_Status_Bar();
        }

        /// <summary>
        /// Clears timer_vcom_running and marks listening as stopped. Any exception from
        /// StopListening is ignored, so disposal and the hub shutdown still run. The serial manager
        /// is disposed before the hub is stopped, and the indicators are then set to inactive.
        /// </summary>
        private void btn_StopHub4com_Click(object sender, EventArgs e)
        {
            timer_vcom_running = 0;
            SerialPortManager.Etat_Ecoute_COM = " Stop...";
            try { _spManager.StopListening(); } catch { }

            _spManager.Dispose(); 

            funcs_QuadaZo.Arrete_Hub_Virtuel();
            Maj_Etat_Hub_et_VCOM();
            pic_Etat_Hub4com.BackgroundImage = Properties.Resources.inactif;
            Maj_Status_Bar();
        }

        private void btn_Gestion_com0com_Click(object sender, EventArgs e)
        {
            funcs_QuadaZo.Gestion_com0com();
        }

        #region Supprimer_V_COM_Click

        /// <summary>
        /// Resets only the stored names, the creation flag and the real port, then saves them. With
        /// V_COM_CREE back at 0, the next btn_Creer_VCom_Click takes the branch that creates the
        /// pair.
        /// </summary>
        private void btn_Supprimer_VCom_Click(object sender, EventArgs e)
        {
            funcs_QuadaZo.V_COM1 = "";
            funcs_QuadaZo.V_COM2 = "";
            funcs_QuadaZo.V_COM_CREE = 0;
            funcs_QuadaZo.Real_COM = "";
            funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Virtual_COM");
            Maj_Etat_Hub_et_VCOM();
            pic_Etat_Hub4com.BackgroundImage = Properties.Resources.inactif;
            Maj_Status_Bar();
        }
        #endregion
        #endregion


        #region MAJ_VALEURS_CONFIGURATION_RAIL

        /// <summary>
        /// Rebuilds all six value labels from the current trackbar positions, using the same
        /// formulas as the ValueChanged and Scroll handlers.
        /// </summary>
        private void Maj_Valeurs_Configuration_Rail()
        {
            lbl_Valeur_Vitesse_Init.Text = (constPc_Vitesses + (constPc_Vitesses * trb_VitesseInit.Value)).ToString() + const_str.str_Pourcentage;
            lbl_Valeur_Petite_Vitesse.Text = (constPc_Vitesses + (constPc_Vitesses * trb_Petite_Vitesse.Value)).ToString() + const_str.str_Pourcentage;
            lbl_Valeur_Grande_Vitesse.Text = trb_Grande_Vitesse.Value.ToString() + const_str.str_Pourcentage;
            lbl_Valeur_Ralentisseur.Text = trb_Freinage_Ralentisseur.Value.ToString() + const_str.str_Pourcentage;
            lbl_Valeur_Freinage.Text = trb_Freinage.Value.ToString() + const_str.str_Pourcentage;
            lbl_Valeur_Pas_Acceleration.Text = trb_Pas_Acceleration.Value.ToString() + const_str.str_Millisecondes;

        }

        /// <summary>
        /// WinForms raises Scroll only when the user moves the thumb, while ValueChanged also fires
        /// when Value is set in code. These handlers repeat the ValueChanged text so both paths
        /// give the same label.
        /// </summary>
        private void trb_VitesseInit_Scroll(object sender, EventArgs e)
        {
            lbl_Valeur_Vitesse_Init.Text = (constPc_Vitesses + (constPc_Vitesses * trb_VitesseInit.Value)).ToString() + const_str.str_Pourcentage;
        }

        private void trb_Petite_Vitesse_Scroll(object sender, EventArgs e)
        {
            lbl_Valeur_Petite_Vitesse.Text = (constPc_Vitesses + (constPc_Vitesses * trb_Petite_Vitesse.Value)).ToString() + const_str.str_Pourcentage;
        }

        private void trb_Grande_Vitesse_Scroll(object sender, EventArgs e)
        {
            lbl_Valeur_Grande_Vitesse.Text = trb_Grande_Vitesse.Value.ToString() + const_str.str_Pourcentage;
        }

        private void trb_Freinage_Ralentisseur_Scroll(object sender, EventArgs e)
        {
            lbl_Valeur_Ralentisseur.Text = trb_Freinage_Ralentisseur.Value.ToString() + const_str.str_Pourcentage;
        }

        private void trb_Freinage_Scroll(object sender, EventArgs e)
        {
            lbl_Valeur_Freinage.Text = trb_Freinage.Value.ToString() + const_str.str_Pourcentage;
        }

        private void trb_Pas_Acceleration_Scroll(object sender, EventArgs e)
        {
            lbl_Valeur_Pas_Acceleration.Text = trb_Pas_Acceleration.Value.ToString() + const_str.str_Millisecondes;
        }
        #endregion

        #region CONFIG_CLAVIER

        /// <summary>
        /// When a combo box column cell is entered, this starts editing with all text selected. It
        /// then casts the editing control to ComboBox and opens its list, so one click shows the
        /// choices.
        /// </summary>
        private void dtg_config_touches_clavier_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            bool controlesValides = e.RowIndex != -1 & e.ColumnIndex != -1;

            DataGridView senderGrid = sender as DataGridView;
            if (senderGrid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn && controlesValides)
            {
                senderGrid.BeginEdit(true);
                ((ComboBox)senderGrid.EditingControl).DroppedDown = true;
            }
        }

        /// <summary>
        /// Changing the profile rebuilds the grid through Maj_Config_Clavier.
        /// </summary>
        private void cmb_profil_defaut_clavier_SelectedIndexChanged(object sender, EventArgs e)
        {
            Maj_Config_Clavier();
        }

        private void dtg_config_touches_clavier_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        /// <summary>
        /// The orientation is stored in Clavier_DCZ as soon as it changes, before the button states
        /// are rechecked.
        /// </summary>
        private void cmb_Orientation_Clavier_SelectedIndexChanged(object sender, EventArgs e)
        {
            Clavier_DCZ.Orientation_Clavier = cmb_Orientation_Clavier.SelectedIndex;
            ValidationBoutons();
        }

        /// <summary>
        /// Clearing and saving are enabled only when both the orientation and the profile combos
        /// are above index 0. Index 0, or -1 when nothing is selected, disables both buttons.
        /// </summary>
        private void ValidationBoutons()
        {
            if ((cmb_Orientation_Clavier.SelectedIndex > 0) && (cmb_profil_defaut_clavier.SelectedIndex > 0))
            {
                btn_vider_liste.Enabled = true;
                btn_enregistrer_config_clavier.Enabled = true;
            }
            else
            {
                btn_vider_liste.Enabled = false;
                btn_enregistrer_config_clavier.Enabled = false;
            }
        }

        /// <summary>
        /// Resets both combos to index 0 and sets Charger_Profil_Par_Defaut to 0 before reading the
        /// keyboard XML, then refills the drop-down lists. btn_configuration_par_defaut_Click sets
        /// the same flag to 1 instead.
        /// </summary>
        private void btn_charger_config_clavier_Click(object sender, EventArgs e)
        {
            cmb_Orientation_Clavier.SelectedIndex = 0;
            cmb_profil_defaut_clavier.SelectedIndex = 0;
            Clavier_DCZ.Charger_Profil_Par_Defaut = 0;
            funcs_QuadaZo.xml_Lecture_Params_Clavier_DCZ();
            Maj_Liste_Deroulantes_Clavier();
        }

        /// <summary>
        /// The duplicate check runs first and also stores the profile. The orientation and profile
        /// are written into Clavier_DCZ whether or not the check passes. On success, the grid is
        /// saved, a confirmation is shown and the XML is read back. On failure, the message is
        /// built from the err_* fields that Verifier_Integrite_Config_Clavier filled in.
        /// </summary>
        private void btn_enregistrer_config_clavier_Click(object sender, EventArgs e)
        {
            string erreur = "";
            bool option_Valide = Verifier_Integrite_Config_Clavier();

            Clavier_DCZ.Orientation_Clavier = cmb_Orientation_Clavier.SelectedIndex;
            Clavier_DCZ.Profil_Clavier = cmb_profil_defaut_clavier.SelectedIndex;

            if (option_Valide)
            {
                Enregistrer_Config_Clavier();
                MessageBox.Show(const_str.str_Sauve_Config_Clavier_OK, const_str.str_Titre_Dialog_Config_Clavier);
                funcs_QuadaZo.xml_Lecture_Params_Clavier_DCZ();
            }
            else
            {
                erreur = const_str.str_Erreur_Fonction + err_Fonction + const_str.str_Erreur_Doublon;
                erreur = erreur + const_str.str_Erreur_Sur_Le + err_Bouton1;
                // A clash between column 1 and column 2 of the same row gives equal names, for
                // example "Bouton 3" twice, so that button is named only once. A clash between
                // rows 2 and 5 names both buttons.
                if (err_Bouton1 != err_Bouton2)
                {
                    erreur = erreur + const_str.str_Et + const_str.str_Erreur_Sur_Le + err_Bouton2;
                }
                erreur = erreur + const_str.str_Sauve_Config_Clavier_KO;
                MessageBox.Show(erreur, const_str.str_Titre_Dialog_Config_Clavier);
            }

            Maj_Status_Bar();
        }

        /// <summary>
        /// Profiles 1 and 2 check Nb_Boutons_Clavier rows and profile 3 checks
        /// Nb_Boutons_Clavier_DS1005KI rows. Any other profile returns true with no check. Cells
        /// holding " " or "" never count as duplicates. A cell whose Value is null throws a
        /// NullReferenceException at ToString. The first duplicate found stops both loops, and the
        /// err_* fields are set only when one is found.
        /// </summary>
        private bool Verifier_Integrite_Config_Clavier()
        {
            bool res = true;
            string bouton1 = "";
            string bouton2 = "";

            // The profile is read from the combo here, and Enregistrer_Config_Clavier then relies
            // on this value.
            Clavier_DCZ.Profil_Clavier = cmb_profil_defaut_clavier.SelectedIndex;
            if ((Clavier_DCZ.Profil_Clavier == 1) || (Clavier_DCZ.Profil_Clavier == 2))
            {
                for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier; i++)
                {
                    bouton1 = dtg_config_touches_clavier[1, i].Value.ToString();
                    // Starting j at i+1 compares each pair of rows in column 1 once. Four rows
                    // give 6 comparisons.
                    for (int j = i + 1; j < Clavier_DCZ.Nb_Boutons_Clavier; j++)
                    {
                        bouton2 = dtg_config_touches_clavier[1, j].Value.ToString();
                        if ((bouton2 == bouton1) && (!bouton2.Equals(" ") && (!bouton2.Equals(""))))
                        {
                            err_Bouton1 = "Bouton " + (i + 1).ToString();
                            err_Bouton2 = "Bouton " + (j + 1).ToString();
                            err_Fonction = bouton1;
                            res = false;
                            break;
                        }
                    }
                    // The inner break leaves only the j loop, so res is tested here to leave the i
                    // loop as well.
                    if (!res)
                    {
                        break;
                    }
                }

                // The cross-column pass runs only when column 1 has no internal duplicate, so the
                // first error reported comes from column 1.
                if (res)
                {
                    for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier; i++)
                    {
                        bouton1 = dtg_config_touches_clavier[1, i].Value.ToString();
                        // j starts at 0, so a function placed in both columns of the same row also
                        // counts as a duplicate. Four rows give 16 comparisons.
                        for (int j = 0; j < Clavier_DCZ.Nb_Boutons_Clavier; j++)
                        {
                            bouton2 = dtg_config_touches_clavier[2, j].Value.ToString();
                            if ((bouton2 == bouton1) && (!bouton2.Equals(" ") && (!bouton2.Equals(""))))
                            {
                                err_Bouton1 = "Bouton " + (i + 1).ToString();
                                err_Bouton2 = "Bouton " + (j + 1).ToString();
                                err_Fonction = bouton1;
                                res = false;
                                break;
                            }
                        }
                        if (!res)
                        {
                            break;
                        }
                    }
                }
            }
            else if (Clavier_DCZ.Profil_Clavier == 3)
            {
                // Same two passes as profiles 1 and 2, bounded by the DS1005KI button count.
                for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI; i++)
                {
                    bouton1 = dtg_config_touches_clavier[1, i].Value.ToString();
                    for (int j = i + 1; j < Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI; j++)
                    {
                        bouton2 = dtg_config_touches_clavier[1, j].Value.ToString();
                        if ((bouton2 == bouton1) && (!bouton2.Equals(" ") && (!bouton2.Equals(""))))
                        {
                            err_Bouton1 = "Bouton " + (i + 1).ToString();
                            err_Bouton2 = "Bouton " + (j + 1).ToString();
                            err_Fonction = bouton1;
                            res = false;
                            break;
                        }
                    }
                    if (!res)
                    {
                        break;
                    }
                }

                if (res)
                {
                    for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI; i++)
                    {
                        bouton1 = dtg_config_touches_clavier[1, i].Value.ToString();
                        for (int j = 0; j < Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI; j++)
                        {
                            bouton2 = dtg_config_touches_clavier[2, j].Value.ToString();
                            if ((bouton2 == bouton1) && (!bouton2.Equals(" ") && (!bouton2.Equals(""))))
                            {
                                err_Bouton1 = "Bouton " + (i + 1).ToString();
                                err_Bouton2 = "Bouton " + (j + 1).ToString();
                                err_Fonction = bouton1;
                                res = false;
                                break;
                            }
                        }
                        if (!res)
                        {
                            break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Copies grid columns 1 and 2 into the arrays for the profile recorded by the check. The
        /// keyboard XML is written for every profile, including one that copies nothing.
        /// </summary>
        private void Enregistrer_Config_Clavier()
        {
            if ((Clavier_DCZ.Profil_Clavier == 1) || (Clavier_DCZ.Profil_Clavier == 2))
            {
                for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier; i++)
                {
                    Clavier_DCZ.tab_fonctions1_clavier[i] = dtg_config_touches_clavier[1, i].Value.ToString();
                    Clavier_DCZ.tab_fonctions2_clavier[i] = dtg_config_touches_clavier[2, i].Value.ToString();
                }
            }
            else if (Clavier_DCZ.Profil_Clavier == 3)
            {
                for (int i = 0; i < Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI; i++)
                {
                    Clavier_DCZ.tab_fonctions1_clavier_DS1005KI[i] = dtg_config_touches_clavier[1, i].Value.ToString();
                    Clavier_DCZ.tab_fonctions2_clavier_DS1005KI[i] = dtg_config_touches_clavier[2, i].Value.ToString();
                }
            }
            funcs_QuadaZo.xml_Ecriture_Params_Clavier_DCZ();
        }

        /// <summary>
        /// Sets Charger_Profil_Par_Defaut to 1 before rebuilding the grid, while the load button
        /// sets it to 0.
        /// </summary>
        private void btn_configuration_par_defaut_Click(object sender, EventArgs e)
        {
            Clavier_DCZ.Charger_Profil_Par_Defaut = 1;
            Maj_Config_Clavier();
        }

        /// <summary>
        /// Blanks columns 1 and 2 in every row. These empty values are skipped by the duplicate
        /// check. Nothing is saved until the save button is used.
        /// </summary>
        private void btn_vider_liste_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dgvr in dtg_config_touches_clavier.Rows)
            {
                dgvr.Cells[1].Value = "";
                dgvr.Cells[2].Value = "";
            }
        }


        #endregion

        #region VERIFICATION_NOVERSION_SHARPPCAP

        /// <summary>
        /// Shows the SharpPcap version and stores the local IP in IP_Locale_PC before putting it on
        /// the label.
        /// </summary>
        private void Maj_Infos_Claviers_TCP()
        {
            lbl_NoVersion_SharpPcap.Text = Clavier_TCP.Version_SharpPcap();
            IP_Locale_PC = Reseau.Mac_IP.GetLocalIPAddress();
            lbl_Adresse_IP_Locale.Text = IP_Locale_PC;
        }
        #endregion

        #region PORT_SERIE_A_ECOUTER

        /// <summary>
        /// Both text change handlers apply the same rule, so editing either box enables the Create
        /// button only when both boxes hold text.
        /// </summary>
        private void txt_VCom1_TextChanged(object sender, EventArgs e)
        {
            if ((txt_VCom1.TextLength > 0) && (txt_VCom2.TextLength > 0))
                btn_Creer_VCom.Enabled = true;
            else
                btn_Creer_VCom.Enabled = false;
        }

        private void txt_VCom2_TextChanged(object sender, EventArgs e)
        {
            if ((txt_VCom1.TextLength > 0) && (txt_VCom2.TextLength > 0))
                btn_Creer_VCom.Enabled = true;
            else
                btn_Creer_VCom.Enabled = false;
        }

        /// <summary>
        /// Clears timer_vcom_running and starts listening. The label shows the stored V_COM_Ecoute
        /// name, not a value read back from the manager.
        /// </summary>
        private void bnt_comport_Click(object sender, EventArgs e)
        {
            timer_vcom_running = 0;
            _spManager.StartListening();

            pic_Ecouter_PortCOM.BackgroundImage = Properties.Resources.actif;
            lbl_Etat_Ecoute_Port_COM.Text = const_str.str_Etat_Port + " [" + funcs_QuadaZo.V_COM_Ecoute + "] - " + const_str.str_Etat_Demarre;
            Maj_Status_Bar();
        }

        /// <summary>
        /// Marks listening as stopped, then stops the manager. Here, an exception from
        /// StopListening leaves this handler before the label and icon are updated.
        /// </summary>
        private void btn_stop_com_Click(object sender, EventArgs e)
        {
            SerialPortManager.Etat_Ecoute_COM = " Stop...";
            _spManager.StopListening();

            lbl_Etat_Ecoute_Port_COM.Text = const_str.str_Etat_Port + " [" + funcs_QuadaZo.V_COM_Ecoute + "] - " + const_str.str_Etat_Arrete;
            pic_Ecouter_PortCOM.BackgroundImage = Properties.Resources.inactif;
            Maj_Status_Bar();
        }

        /// <summary>
        /// Copies the manager's current port settings as strings into funcs_QuadaZo. It saves them
        /// in the "Virtual_COM" section, which the hub and virtual port handlers also write.
        /// </summary>
        private void btn_Enregistrer_Port_Ecoute_Click(object sender, EventArgs e)
        {
            SerialSettings currentSettings = _spManager.CurrentSerialSettings;

            funcs_QuadaZo.V_COM_Ecoute = currentSettings.PortName;
            funcs_QuadaZo.Real_COM_Baud_rate = currentSettings.BaudRate.ToString();
            funcs_QuadaZo.Real_COM_Data_Bits = currentSettings.DataBits.ToString();
            funcs_QuadaZo.Real_COM_Parity = currentSettings.Parity.ToString();
            funcs_QuadaZo.Real_COM_Stop = currentSettings.StopBits.ToString();

            funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Virtual_COM");
            Maj_Status_Bar();
        }
        #endregion

        #region CREER_VCOM_PAIRE_COM0COM

        /// <summary>
        /// When V_COM_CREE is 0, both ports are created with a one-second pause between them,
        /// stored, flagged as created and saved. Otherwise, only the side whose text differs from
        /// the stored name is renamed, with "CNCA0" for the first port and "CNCA1" for the second,
        /// and each rename is saved. Thread.Sleep blocks the UI thread for that second.
        /// </summary>
        private void btn_Creer_VCom_Click(object sender, EventArgs e)
        {
            if (funcs_QuadaZo.V_COM_CREE == 0)
            {
                funcs_QuadaZo.Creer_Port_VComm(txt_VCom1.Text, funcs_QuadaZo.QuadaZo1);
                funcs_QuadaZo.V_COM1 = txt_VCom1.Text;
                Thread.Sleep(1000);
                funcs_QuadaZo.Creer_Port_VComm(txt_VCom2.Text, funcs_QuadaZo.QuadaZo2);
                funcs_QuadaZo.V_COM2 = txt_VCom2.Text;
                funcs_QuadaZo.V_COM_CREE = 1;
                funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Virtual_COM");
            }
            else
            {
                if (!funcs_QuadaZo.V_COM1.Equals(txt_VCom1.Text))
                {
                    funcs_QuadaZo.Changer_Port_VComm("CNCA0", txt_VCom1.Text);
                    funcs_QuadaZo.V_COM1 = txt_VCom1.Text;
                    funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Virtual_COM");
                }
                if (!funcs_QuadaZo.V_COM2.Equals(txt_VCom2.Text))
                {
                    funcs_QuadaZo.Changer_Port_VComm("CNCA1", txt_VCom2.Text);
                    funcs_QuadaZo.V_COM2 = txt_VCom2.Text;
                    funcs_QuadaZo.xml_Ecriture_Params_FreeMotion("Virtual_COM");
                }
            }
            // timer_ports_serie is enabled after both branches, whether the ports were created or
            // only renamed.
            timer_ports_serie.Enabled = true;
            Maj_Etat_Hub_et_VCOM();
            Maj_Status_Bar();
        }
        #endregion

        #region TriHexaControl

        /// <summary>
        /// Sending and receiving over UDP are handed directly to the rail object.
        /// </summary>
        private void btn_envoyer_Click(object sender, EventArgs e)
        {
            rail.Envoyer_UDP();
        }

        private void btn_recevoir_Click(object sender, EventArgs e)
        {
            rail.Recevoir_UDP();
        }

        /// <summary>
        /// Clears the grid, then adds one row per entry in the first dimension of
        /// liste_Interfaces_Reseau, taking columns 0 to 3 of each entry.
        /// </summary>
        private void Maj_Liste_Interfaces_Reseau()
        {
            dtg_Interfaces_Reseau.Rows.Clear();
            dtg_Interfaces_Reseau.Refresh();

            // The save button is enabled only when at least one interface exists. With zero
            // entries the grid stays empty and the button keeps its earlier state.
            if (funcs_QuadaZo.liste_Interfaces_Reseau.GetLength(0) > 0)
            {
                for (int i = 0; i < funcs_QuadaZo.liste_Interfaces_Reseau.GetLength(0); i++)
                {
                    String[] row = {
                                    funcs_QuadaZo.liste_Interfaces_Reseau[i, 0], 
                                    funcs_QuadaZo.liste_Interfaces_Reseau[i, 1], 
                                    funcs_QuadaZo.liste_Interfaces_Reseau[i, 2],
                                    funcs_QuadaZo.liste_Interfaces_Reseau [i, 3]
                                    };
                    dtg_Interfaces_Reseau.Rows.Add(row);
                }
                btn_Enregistre_Interfaces_Reseau.Enabled = true;
            }
        }
        #endregion
    }
}
