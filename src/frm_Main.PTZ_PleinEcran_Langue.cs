/*
 * Event handlers for the main form's camera panel, its full-screen preview and its interface
 * language. Press and release pairs on the picture buttons start and stop zoom, auto-pan and rail
 * motion, and hover events only swap images. The full-screen toggle stops the live preview,
 * reconnects and hands the resulting login ID to a modal dialog. Motion handlers share the rail
 * timer, inc_vitesse and etat_AUTO_PAN, while the preview code shares m_lRealHandle and m_lUserID.
 * configuration_Lang copies translated strings from lang onto the controls, and the language
 * picker writes the chosen code into an XML file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using ObteVan.QuadaZo_funcs;

namespace ObteVan
{
    public partial class frm_Main : XCoolForm.XCoolForm
    {
        #region BOUTONS PAN / TILT
        // gestion des boutons press/up   -> BEGIN    
        private void pic_PTZ_DOWN_MouseUp(object sender, MouseEventArgs e)
        { Mvt_Bas(false, vitesse_Rotation); pic_PTZ_DOWN.Image = global::ObteVan.Properties.Resources.btn_Down; }

        /// <summary>
        /// Each press flips etat_AUTO_PAN and then passes the new value to Mvt_Auto_Pan, so two
        /// presses turn auto-pan on and back off.
        /// </summary>
        private void pic_PTZ_AUTO_MouseDown(object sender, MouseEventArgs e)
        {
            // The highlighted "_1" image marks auto-pan as on, but the MouseUp handler below
            // always restores the plain image, so that image shows only while the button is held.
            if (etat_AUTO_PAN == true) { etat_AUTO_PAN = false; pic_PTZ_AUTO.Image = global::ObteVan.Properties.Resources.btn_Rotation; }
            else { etat_AUTO_PAN = true; pic_PTZ_AUTO.Image = global::ObteVan.Properties.Resources.btn_Rotation_1; }
            Mvt_Auto_Pan(etat_AUTO_PAN);
        }

        /// <summary>
        /// Zoom runs only while the button is held: true is passed here on press, and the matching
        /// MouseUp passes false.
        /// </summary>
        private void pic_PTZ_ZOOM_PLUS_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Zoom_IN(true);
            pic_PTZ_ZOOM_PLUS.Image = global::ObteVan.Properties.Resources.btn_Plus_1;
        }

        /// <summary>
        /// Mirrors the zoom-in pair: Mvt_Zoom_OUT(true) on press, Mvt_Zoom_OUT(false) on release.
        /// </summary>
        private void pic_PTZ_ZOOM_MOINS_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Zoom_OUT(true);
            pic_PTZ_ZOOM_MOINS.Image = global::ObteVan.Properties.Resources.btn_Moins_1;
        }

        private void pic_PTZ_ZOOM_PLUS_MouseUp(object sender, MouseEventArgs e)
        {
            Mvt_Zoom_IN(false);
            pic_PTZ_ZOOM_PLUS.Image = global::ObteVan.Properties.Resources.btn_Plus;
        }

        private void pic_PTZ_ZOOM_MOINS_MouseUp(object sender, MouseEventArgs e)
        {
            Mvt_Zoom_OUT(false);
            pic_PTZ_ZOOM_MOINS.Image = global::ObteVan.Properties.Resources.btn_Moins;
        }

        /// <summary>
        /// Despite the FOCUS name, this button drives the rail: it calls dep_Rail_Arriere and shows
        /// the left-rail image.
        /// </summary>
        private void pic_PTZ_FOCUS_PLUS_MouseDown(object sender, MouseEventArgs e)
        {
            pic_PTZ_FOCUS_PLUS.Image = global::ObteVan.Properties.Resources.btn_Rail_Gauche_1;
            // The interval is reloaded from timer_vitesse on every press, so a changed
            // timer_vitesse applies from the next press.
            timer_boutons_av_ar.Interval = timer_vitesse;
            timer_boutons_av_ar.Enabled = true;
            // The direction is stored for code outside this file: 1 is set alongside the backward
            // call, 0 alongside the forward call in the FOCUS_MOINS handler.
            boutons_dep_av_ar = 1;
            Rail.rail.dep_Rail_Arriere();
        }

        /// <summary>
        /// Release undoes the press in order: the timer is disabled first, then both rail speeds
        /// and inc_vitesse go to zero, and only then is the stop sent. A later press therefore
        /// starts from zero speed in either direction.
        /// </summary>
        private void pic_PTZ_FOCUS_PLUS_MouseUp(object sender, MouseEventArgs e)
        {
            pic_PTZ_FOCUS_PLUS.Image = global::ObteVan.Properties.Resources.btn_Rail_Gauche;
            timer_boutons_av_ar.Enabled = false;
            Rail.rail.vitesse_avant = 0;
            Rail.rail.vitesse_arriere = 0;
            inc_vitesse = 0;
            Rail.rail.dep_Rail_Stop();
        }

        /// <summary>
        /// Despite the FOCUS name, this button drives the rail forward with dep_Rail_Avant and
        /// shows the right-rail image.
        /// </summary>
        private void pic_PTZ_FOCUS_MOINS_MouseDown(object sender, MouseEventArgs e)
        {
            pic_PTZ_FOCUS_MOINS.Image = global::ObteVan.Properties.Resources.btn_Rail_Droite_1;
            timer_boutons_av_ar.Interval = timer_vitesse;
            timer_boutons_av_ar.Enabled = true;
            boutons_dep_av_ar = 0;
            Rail.rail.dep_Rail_Avant();
        }

        /// <summary>
        /// Identical to the FOCUS_PLUS release, so both rail speeds are cleared whichever direction
        /// was running.
        /// </summary>
        private void pic_PTZ_FOCUS_MOINS_MouseUp(object sender, MouseEventArgs e)
        {
            pic_PTZ_FOCUS_MOINS.Image = global::ObteVan.Properties.Resources.btn_Rail_Droite;
            timer_boutons_av_ar.Enabled = false;
            Rail.rail.vitesse_avant = 0;
            Rail.rail.vitesse_arriere = 0;
            inc_vitesse = 0;
            Rail.rail.dep_Rail_Stop();
        }
        // gestion des boutons press/up   -> END

        // gestion des mouse enter et mouse leave -> BEGIN
        private void pic_PTZ_UP_LEFT_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_UP_LEFT.Image = global::ObteVan.Properties.Resources.bnt_Up_Left_2; }

        /// <summary>
        /// Leave handlers only restore the idle image. Motion started on MouseDown is stopped only
        /// by the matching MouseUp handler.
        /// </summary>
        private void pic_PTZ_UP_LEFT_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_UP_LEFT.Image = global::ObteVan.Properties.Resources.btn_Up_Left; }

        /// <summary>
        /// Enter and leave pairs use a "_2" hover image and the plain idle image. Press handlers
        /// use "_1" where they exist.
        /// </summary>
        private void pic_PTZ_UP_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_UP.Image = global::ObteVan.Properties.Resources.btn_Up_2; }

        private void pic_PTZ_UP_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_UP.Image = global::ObteVan.Properties.Resources.btn_Up; }

        private void pic_PTZ_LEFT_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_LEFT.Image = global::ObteVan.Properties.Resources.btn_Left_2; }

        private void pic_PTZ_LEFT_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_LEFT.Image = global::ObteVan.Properties.Resources.btn_Left; }

        private void pic_PTZ_DOWN_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_DOWN.Image = global::ObteVan.Properties.Resources.btn_Down_2; }

        private void pic_PTZ_DOWN_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_DOWN.Image = global::ObteVan.Properties.Resources.btn_Down; }

        private void pic_PTZ_RIGHT_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_RIGHT.Image = global::ObteVan.Properties.Resources.btn_Right_2; }

        private void pic_PTZ_RIGHT_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_RIGHT.Image = global::ObteVan.Properties.Resources.btn_Right; }

        private void pic_PTZ_UP_RIGHT_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_UP_RIGHT.Image = global::ObteVan.Properties.Resources.btn_Up_Right_2; }

        private void pic_PTZ_UP_RIGHT_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_UP_RIGHT.Image = global::ObteVan.Properties.Resources.btn_Up_Right; }

        private void pic_PTZ_ZOOM_PLUS_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_ZOOM_PLUS.Image = global::ObteVan.Properties.Resources.btn_Plus_2; }

        private void pic_PTZ_ZOOM_PLUS_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_ZOOM_PLUS.Image = global::ObteVan.Properties.Resources.btn_Plus; }

        private void pic_PTZ_FOCUS_PLUS_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_FOCUS_PLUS.Image = global::ObteVan.Properties.Resources.btn_Rail_Gauche_2; }

        private void pic_PTZ_FOCUS_PLUS_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_FOCUS_PLUS.Image = global::ObteVan.Properties.Resources.btn_Rail_Gauche; }

        private void pic_PTZ_ZOOM_MOINS_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_ZOOM_MOINS.Image = global::ObteVan.Properties.Resources.btn_Moins_2; }

        private void pic_PTZ_ZOOM_MOINS_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_ZOOM_MOINS.Image = global::ObteVan.Properties.Resources.btn_Moins; }

        private void pic_PTZ_FOCUS_MOINS_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_FOCUS_MOINS.Image = global::ObteVan.Properties.Resources.btn_Rail_Droite_2; }

        private void pic_PTZ_FOCUS_MOINS_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_FOCUS_MOINS.Image = global::ObteVan.Properties.Resources.btn_Rail_Droite; }

        private void pic_PTZ_DOWN_LEFT_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_DOWN_LEFT.Image = global::ObteVan.Properties.Resources.btn_Down_Left_2; }

        private void pic_PTZ_DOWN_LEFT_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_DOWN_LEFT.Image = global::ObteVan.Properties.Resources.btn_Down_Left; }

        private void pic_PTZ_DOWN_RIGHT_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_DOWN_RIGHT.Image = global::ObteVan.Properties.Resources.btn_Down_Right_2; }

        private void pic_PTZ_DOWN_RIGHT_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_DOWN_RIGHT.Image = global::ObteVan.Properties.Resources.btn_Down_Right; }

        private void pic_PTZ_AUTO_MouseEnter(object sender, EventArgs e)
        { pic_PTZ_AUTO.Image = global::ObteVan.Properties.Resources.btn_Rotation_2; }

        private void pic_PTZ_AUTO_MouseLeave(object sender, EventArgs e)
        { pic_PTZ_AUTO.Image = global::ObteVan.Properties.Resources.btn_Rotation; }

        /// <summary>
        /// Resets the image on every release, whatever state etat_AUTO_PAN is in after the
        /// MouseDown toggle.
        /// </summary>
        private void pic_PTZ_AUTO_MouseUp(object sender, MouseEventArgs e)
        { pic_PTZ_AUTO.Image = global::ObteVan.Properties.Resources.btn_Rotation; }
        // gestion des mouse enter et mouse leave -> END        
        #endregion


        private void timer1_Tick(object sender, EventArgs e)
        { }

        #region BOUTON FULLSCREEN / DOUBLECLIC SUR PREVIEW
        /// <summary>
        /// The button click and the preview double-click both go through bascule_Mode_PleinEcran,
        /// so both open full screen the same way.
        /// </summary>
        private void pic_Fullscreen_Click(object sender, EventArgs e)
        { bascule_Mode_PleinEcran(); }

        /// <summary>
        /// A negative m_lRealHandle means no preview is running, and then nothing is done.
        /// </summary>
        private void stopLiveView()
        { // Arrêt de la prévisualisation - Attention à bien arrêter ce flux avant de se déconnecter
            if (m_lRealHandle >= 0)
            {
                // NET_DVR_StopRealPlay returns false on failure, and the SDK error code is fetched
                // right after that failed call.
                if (!CHCNetSDK.NET_DVR_StopRealPlay(m_lRealHandle))
                {
                    iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    str = "NET_DVR_StopRealPlay failed, error code= " + iLastErr;
                    MessageBox.Show(str);
                    // On failure the method returns before the reset below, so m_lRealHandle and
                    // m_lUserID keep their previous values.
                    return;
                }
                // Only a successful stop sets both the preview handle and the login ID back to -1.
                m_lRealHandle = -1;
                m_lUserID = -1;
            }
        }

        private void RealPlayWnd_MouseDoubleClick(object sender, MouseEventArgs e)
        { bascule_Mode_PleinEcran(); }

        /// <summary>
        /// Order matters here. The main window's preview is stopped first, and mode_PleinEcran
        /// is set before ConnexionAuto_Dome runs. Only after that reconnection is m_lUserID copied,
        /// so the full-screen dialog gets the login it produced.
        /// </summary>
        private void bascule_Mode_PleinEcran()
        {
            stopLiveView();
            // Every toggle builds a fresh frm_PleinEcran and stores it in the PleinEcran field.
            PleinEcran = new frm_PleinEcran();
            mode_PleinEcran = true;
            ConnexionAuto_Dome();
            PleinEcran.m_lUserID = m_lUserID;
            // ShowDialog blocks until the full-screen dialog closes. The code that stops its
            // preview and reconnects the main window runs only when the dialog returns OK.
            if (PleinEcran.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // m_lUserID is cleared here because stopLiveView resets it only when a preview
                // handle is active. ConnexionAuto_Dome then runs with the login ID already at -1.
                m_lUserID = -1;
                stopLiveView();
                ConnexionAuto_Dome();
                // Its live view has moved back here: the closed dialog is released.
                PleinEcran.Dispose();
            }
        }
        #endregion


        private void chk_Auto_VCOM_CheckedChanged(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// The checkbox state becomes an integer flag on the shared rail object: checked sets
        /// Zoom_Inverse to 1 and unchecked sets it to 0.
        /// </summary>
        private void chk_ZoomInverse_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_ZoomInverse.Checked == true)
            { Rail.rail.Zoom_Inverse = 1; }
            else { Rail.rail.Zoom_Inverse = 0; }
        }



        private void pic_PTZ_RIGHT_Click(object sender, EventArgs e)
        { }

        //*** fonction de configuration du language ***//
        private void configuration_Lang()
        {
            // Each Text is built from a lang string plus a fixed suffix. For example, nom_port_com
            // followed by " 1 :" labels the first COM port. Running the method again rewrites the
            // same texts, so it can be repeated after lang changes.
            lbl_VCom_1.Text = lang.nom_port_com + " 1 :";
            lbl_VCom_2.Text = lang.nom_port_com + " 2 :";
            lbl_Hub.Text = lang.port_a_virtu + " :";
            lbl_Scan_Clavier_Source.Text = lang.recherche_ip_s;
            lbl_MAC_Clavier_Source.Text = lang.mac + " :";
            lbl_IP_Clavier_Source.Text = lang.ip + " :";
            lbl_Selection_Clavier_Source.Text = lang.etat + " :";

            lbl_Selection_Rail_Destination.Text = lang.etat + " :";
            lbl_IP_Rail_Destination.Text = lang.ip + " :";
            lbl_MAC_Rail_Destination.Text = lang.mac + " :";
            // label6 is the only control in this block without a suffix, and it uses recherche_ip,
            // not recherche_ip_s.
            label6.Text = lang.recherche_ip;

            //form principale & elements
            btn_quitter.Text = lang.quitter;
            // Group box titles get "..." or " ..." appended and labels get " :" or " : ", so the
            // separators need no entry in the translation strings.
            groupBox1.Text = lang.param_virtuel + "...";
            btn_Enregistrer_Port_Ecoute.Text = lang.enregistrer_config;
            btn_stop_com.Text = lang.stop_com;
            bnt_comport.Text = lang.ecoute_com;
            grp_Repertoires.Text = lang.repertoire_virt + " ...";
            lbl_Repertoire_Hub4com.Text = lang.repertoire + " Hub4com :";
            lbl_Rep_com0com.Text = lang.repertoire + " com0com :";
            grp_VCom.Text = lang.param_com_virtuels + "...";
            btn_Creer_VCom.Text = lang.cree_modif_com;

            tab_Rail.Text = lang.rail_quadazo;
            grp_Transactions.Text = lang.communication_rail + " ...";
            grp_Actions_Rail.Text = lang.action + " ...";
            btn_Re_Init.Text = lang.reinit;
            btn_Stop_Rail.Text = lang.envoi_stop;
            btn_Rail_Arriere.Text = lang.rail_arr;
            btn_Selection_Firmware.Text = lang.firmware;
            btn_Transfert_Rail.Text = lang.transfert_rail;
            btn_Relire.Text = lang.relire;
            btn_Rail_Avant.Text = lang.rail_av;
            grp_ConfigRail.Text = lang.config_rail + " ...";
            lbl_Pas_Acceleration.Text = lang.pas_accel;
            lbl_Freinage.Text = lang.freinage;
            lbl_Freinage_Ralentisseur.Text = lang.freinage_ralenti;
            lbl_Grande_Vitesse.Text = lang.grande_vitesse;
            lbl_Petite_Vitesse.Text = lang.petite_vit;
            lbl_Vitesse_Init.Text = lang.vitesse_init;
            grp_InfosRail.Text = lang.info_rail + " ...";
            lbl_Position.Text = lang.position + " : ";
            lbl_Distance.Text = lang.distance + " : ";
            lbl_Batterie.Text = lang.batterie + " : ";
            lbl_IP_Rail.Text = lang.rail_ip + " : ";
            lbl_Firmware.Text = lang.firmware + " : ";
            lbl_Version.Text = lang.version + " : ";
            grp_ListeRails.Text = lang.liste_rails + " ...";
            btn_Enreg_Liste_Rails.Text = lang.enregistrer;
            btn_Charger_Configs_Rails.Text = lang.charger_config;
            btn_RechercherRail.Text = lang.rechercher;

            tab_PortsSerie.Text = lang.port_serie;
            grp_Etat_Virtualisation.Text = lang.etat_hub + " ...";
            grp_Hub_Virtuel.Text = lang.param_hub + " ...";
            btn_Supprimer_VCom.Text = lang.supprimer_liaison;
            // Program names such as Hub4com, com0com and SharpPcap are concatenated as literals,
            // so they stay the same in every language.
            btn_StopHub4com.Text = lang.arreter + " Hub4com";
            Btn_Creer_Hub.Text = lang.creer_demarrer + " Hub4com";
            grp_Transactions_COM.Text = lang.communication_port_virtuel + " ...";

            tab_Claviers.Text = lang.clavier_hid_com;
            grp_Claviers_DCZ.Text = lang.config_hid_com;
            grp_Param_Clavier.Text = lang.param_clavier + " ...";
            chk_ZoomInverse.Text = lang.zoom_inverse;
            btn_configuration_par_defaut.Text = lang.def_def;
            lbl_profil_clavier.Text = lang.profil_def;
            lbl_orientation_clavier.Text = lang.orientation;
            btn_enregistrer_config_clavier.Text = lang.enregistrer;
            btn_charger_config_clavier.Text = lang.config_enreg;
            btn_vider_liste.Text = lang.effacer;

            tab_Claviers_TCP.Text = lang.clavier_tcp;
            grp_Claviers_TCP.Text = lang.config_tcp + "...";
            groupBox3.Text = lang.param_clavier + " ...";
            grp_Demarrage_Scan_Auto.Text = lang.scan_ip_dem + "...";
            chk_Scan_Demarrage_Actif.Text = lang.active;
            grp_PortEcoute_TCP.Text = lang.port_ecoute + " ...";
            btn_Effacer_Config_TCP.Text = lang.effacer;
            btn_Enregistrer_Config_TCP.Text = lang.enregistrer;
            btn_Charger_Config_TCP.Text = lang.config_enreg;
            lbl_IP_Locale.Text = lang.ip_loc;
            grp_ClavierTCP_Destination.Text = lang.rail_convert + "...";
            btn_Scan_IP_Rail_Destination.Text = lang.rechercher;
            grp_Transactions_TCP.Text = lang.info_capt_tcp + "...";
            btn_Arreter_Ecoute_TCP.Text = lang.arreter_ecoute;
            btn_Demarrer_Ecoute_TCP.Text = lang.demarrage_ecoute_tcp;
            grp_ClavierTCP_Source.Text = lang.rail_sans_convert + "...";
            btn_Scan_IP_Clavier_Source.Text = lang.rechercher;
            btn_Enregistre_Interfaces_Reseau.Text = lang.enregistrer;
            lbl_Version_PCAP.Text = lang.version + " SharpPcap :";
            btn_Recherche_Interfaces_Reseau.Text = lang.interfaces;

            tab_Param.Text = lang.param;
            grp_Auto_COM.Text = lang.param_com + "...";
            btn_Enreg_Params_Auto_COM.Text = lang.enregistrer;
            lbl_Intervalle_Check.Text = lang.intervalle_tests;
            chk_Auto_Check.Text = lang.test_com;
            chk_Auto_RCOM.Text = lang.demarrer_com_physique;
            chk_Auto_VCOM.Text = lang.demarrer_com_virtuel;
            grp_Params_Appli.Text = lang.param_controle_clavier + " ...";
            rad_TCP.Text = lang.clavier_tcpip;
            // Only the middle part of these two radio labels is translated. The bracketed prefixes
            // and the port note are fixed literals.
            rad_Pupitre.Text = "[Vitrual COM] " + lang.clavier_dcz + " (COM -> Vcom1, VCOM2)";
            rad_Joystick.Text = "[HID] " + lang.emulation_joystick;
            // The camera label starts with " : N/A", which shows no camera selected until other
            // code sets the text again.
            lbl_Camera_Selectionnee.Text = lang.camera_active + " : N/A";
            btn_Gestion_com0com.Text = lang.gestion_comocom;

            groupBox4.Text = lang.select_lang;
        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        //**** fonction pour configuration du choix du language ***//
        private void setLangList()
        {
            // The order of these four entries must match the index tests in
            // langueSelect_SelectedIndexChanged. Index 0 maps to "fr", 1 to "en", 2 to "es" and 3
            // to "pt".
            langueSelect.Items.AddRange(new Object[] { "Français", "English", "Español", "Português" });
        }

        private void selectionLang(string langSelected)
        { // modification du fichier xml
            // The whole file at Program.xml_lang is loaded, one element is changed, and the file
            // is written back to the same path.
            XDocument doc = XDocument.Load(Program.xml_lang);
            // The code expects a root element named Lang with a child named Lang_s. If either is
            // missing, Element returns null and setting Value throws a NullReferenceException. The
            // saved value is a two-letter code such as "es".
            doc.Element("Lang").Element("Lang_s").Value = langSelected;
            doc.Save(Program.xml_lang);

            // on informe l'utilisateur qu'il doit relancer l'application pour que le language fctionne
            MessageBox.Show(lang.message_change_lang);
        }

        /// <summary>
        /// Example: choosing "Español" gives SelectedIndex 2, so "es" is written. A SelectedIndex
        /// of -1 after the selection is cleared, or any index above 3, takes the else branch and
        /// writes "fr".
        /// </summary>
        private void langueSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each selection change, including one made by code, rewrites the XML file and shows
            // the restart message.
            if (langueSelect.SelectedIndex == 0)
            {
                selectionLang("fr");
            }
            else if (langueSelect.SelectedIndex == 1)
            {
                selectionLang("en");
            }
            else if (langueSelect.SelectedIndex == 2)
            {
                selectionLang("es");
            }
            else if (langueSelect.SelectedIndex == 3)
            {
                selectionLang("pt");
            }
            else
            {
                selectionLang("fr");
            }
        }

        /// <summary>
        /// This is the standard Windows Forms dispose pattern. The designer container is disposed
        /// only during explicit disposal and only if it exists, and the base form is always
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
