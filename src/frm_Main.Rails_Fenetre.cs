/*
 * Handles the rail side of the main window: choosing the active rail from the rail grid, editing a
 * rail's IP and dome settings through modal dialogs, building the keyboard and network-interface
 * grids, running the form's load and shutdown, routing incoming serial data, and saving or
 * reloading the rail list. The rail grid is the shared record: column 0 holds the name, 1 the IP,
 * 2 the MAC, 3 the camera number, 4 the discovery port, 5 to 8 the dome IP, port, user and
 * password, and 9 the default flag "1" or "0". Bascule_Rail_Defaut is the central switch: it is
 * called once at load for the flagged rail, and again whenever serial data sets rail.bascule_rail.
 * It stops the current rail and camera, copies the chosen row into the rail object, reconnects,
 * and updates the screen. Saving copies the grid into funcs_QuadaZo.liste_Rails in a different
 * column order before the XML write.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Drawing;
using System.Net.Sockets;

using XCoolForm;
using ObteVan.Const_String;
using ObteVan.QuadaZo_funcs;
using ObteVan.Rail;
using ObteVan.Clavier;
using ObteVan.HID;
using ObteVan.Port_Serie;

namespace ObteVan
{
    public partial class frm_Main : XCoolForm.XCoolForm
    {
		private void Bascule_Rail_Defaut(int id_rail_selectionne)
        {
			string ip = "", mac = "", no_cam = "";
			
			// Halts the current rail and closes its sender before any field changes. A failed
			// close is ignored so the switch still goes ahead.
			rail.dep_Rail_Stop();
			try { rail.sender.Close(); }
			catch { }
			
			// Clears the default flag on every row, so at most the matched row ends up flagged
			// "1".
			for (int i = 0; i < dtg_ListeRails.RowCount; i++)
            {
				dtg_ListeRails.Rows[i].Cells[9].Value = "0";
			}
			
			// Marks the rail as invalid until a row matches. If no row matches, it stays 1, ip
			// stays empty, and the serial handler stops passing data to TraiteReception_Data_VCOM.
			rail.rail_non_valide = 1;
			for (int i = 0; i < dtg_ListeRails.RowCount; i++)
            {
				Console.WriteLine("cam: {0} {1}", dtg_ListeRails.Rows[i].Cells[3].Value, id_rail_selectionne);
				// A row whose column 3 is not an integer is skipped.
				int no_cam_ligne;
				// Only the first row whose camera number equals the requested id is used. For
				// example, Bascule_Rail_Defaut(3) with rows numbered 1, 3, 3 selects the second
				// row and stops there.
				if (Int32.TryParse(dtg_ListeRails.Rows[i].Cells[3].Value.ToString(), out no_cam_ligne) && no_cam_ligne == id_rail_selectionne)
                {
					dtg_ListeRails.Rows[i].Cells[9].Value = "1";
			        string nom = dtg_ListeRails.Rows[i].Cells[0].Value.ToString();
					ip = dtg_ListeRails.Rows[i].Cells[1].Value.ToString();
			        mac = dtg_ListeRails.Rows[i].Cells[2].Value.ToString();
			        
			        no_cam = dtg_ListeRails.Rows[i].Cells[3].Value.ToString();
			        string port_decouverte = dtg_ListeRails.Rows[i].Cells[4].Value.ToString();

					// In TCP keyboard mode, capture is stopped before the rail fields change. It
					// is restarted further down only if InitComRail and Maj_Infos_Rail complete
					// without throwing.
					if (QuadaZo_funcs.funcs_QuadaZo.Utilisation_Pupitre == 2)
            		{
            			Arreter_Capture_TCP();
			        }

					rail.rail_selectionne = i;
					rail.rail_selectionne_ip = ip;
					rail.rail_selectionne_mac = mac;
					rail.rail_no_cam = no_cam;
					rail.rail_non_valide = 0;
					// The port in column 4 must parse as an integer. A non-numeric value throws
					// here, after the row has already been flagged and the rail fields set.
					rail.find_port = Int32.Parse(port_decouverte);
					
					break;
				}
			}

			// Arrêt de la caméra
			if (m_lRealHandle >= 0)
			{
			    if (!CHCNetSDK.NET_DVR_StopRealPlay(m_lRealHandle))
			    {
			        iLastErr = CHCNetSDK.NET_DVR_GetLastError();
			        str = "NET_DVR_StopRealPlay failed, error code= " + iLastErr;
			        MessageBox.Show(str);
			        return;
			    }
			    m_lRealHandle = -1;
			    CHCNetSDK.NET_DVR_Logout(m_lUserID);
			    m_lUserID = -1;
			}

			// Camera_SansRail is 1 only when a matching row supplied an IP. ConnexionAuto_Dome
			// runs in both cases.
			if (!ip.Equals(""))
			    Camera_SansRail = 1;
			else
			    Camera_SansRail = 0;
			
			ConnexionAuto_Dome();

			txt_IP_Rail.Text = ip;

			// The status text is the constant prefix plus the camera number and a period; no_cam
			// "2" gives the prefix followed by "2.". An empty no_cam leaves only the prefix and
			// the period. Status bar item 5 exists only after frm_Main_Load has added its six
			// items.
			lbl_Camera_Selectionnee.Text = const_str.str_StatusBar_Cell6 + no_cam + ".";			
			base.StatusBar.BarItems[5].BarItemText = const_str.str_StatusBar_Cell6 + no_cam + ".";
			
			// Rail communication starts only for a matched row. Any exception from InitComRail,
			// Maj_Infos_Rail or the TCP restart is swallowed, so the caller does not see it.
			if (!ip.Equals(""))
			{
				try
				{
					rail.InitComRail();
			        Maj_Infos_Rail();

			        if (QuadaZo_funcs.funcs_QuadaZo.Utilisation_Pupitre == 2)
            		{
						Demarrer_Capture_TCP(Clavier_TCP.idx_Interface);
			        }
			    }
			    catch { }
			}
			
			// The transfer button is enabled even when no row matched.
			btn_Transfert_Rail.Enabled = true;
			this.Refresh();
		}
		////////////////////////////////////////////////////////////////

        public void Changer_Adresse_IP(int idx_Rail)
        {
        	// The dialog reads its inputs from static fields on frm_Adresse_IP, so these must be
        	// set before it is constructed and shown.
        	frm_Adresse_IP.adip_IP_Actuelle = dtg_ListeRails.Rows[idx_Rail].Cells[1].Value.ToString();
	        frm_Adresse_IP.adip_MAC_Actuelle = dtg_ListeRails.Rows[idx_Rail].Cells[2].Value.ToString();
	        frm_Adresse_IP.adip_Port_Decouverte = dtg_ListeRails.Rows[idx_Rail].Cells[4].Value.ToString();

	        frm_Adresse_IP fen_adip = new frm_Adresse_IP();
	        fen_adip.ShowDialog(this);
          	
          	// After the modal dialog closes, a non-empty adip_Nouvelle_IP replaces only grid
          	// column 1. liste_Rails and the XML file keep the old IP until the list is saved.
          	if (!frm_Adresse_IP.adip_Nouvelle_IP.Equals(""))
            {
            	dtg_ListeRails.Rows[idx_Rail].Cells[1].Value = frm_Adresse_IP.adip_Nouvelle_IP;
			}
		}
		////////////////////////////////////////////////////////////////

        public void Changer_Params_Dome(int idx_Rail)
        {
        	// Inputs are passed through static fields on frm_Dome. A null dome IP cell means the
        	// row has no dome settings, and then all four fields are sent as empty strings.
        	frm_Dome.idx_Rail = idx_Rail;
        	frm_Dome.adip_IP_Actuelle = dtg_ListeRails.Rows[idx_Rail].Cells[1].Value.ToString();
	        frm_Dome.adip_MAC_Actuelle = dtg_ListeRails.Rows[idx_Rail].Cells[2].Value.ToString();
	        
	        if (dtg_ListeRails.Rows[idx_Rail].Cells[5].Value != null)
	        {
	        	frm_Dome.dome_IP = dtg_ListeRails.Rows[idx_Rail].Cells[5].Value.ToString();
	        	frm_Dome.dome_Port = dtg_ListeRails.Rows[idx_Rail].Cells[6].Value.ToString();
	        	frm_Dome.dome_User = dtg_ListeRails.Rows[idx_Rail].Cells[7].Value.ToString();
	        	frm_Dome.dome_Pwd = dtg_ListeRails.Rows[idx_Rail].Cells[8].Value.ToString();
	        }
	        else
	        {
	        	frm_Dome.dome_IP = "";
	        	frm_Dome.dome_Port = "";
	        	frm_Dome.dome_User = "";
	        	frm_Dome.dome_Pwd = "";
	        }

	        frm_Dome fen_dome = new frm_Dome();
	        fen_dome.ShowDialog(this);
          	
          	// The result is read from liste_Rails columns 5 to 8, which hold the dome IP, port,
          	// user and password, the same fields as grid cells 5 to 8. Nothing is copied back when
          	// column 5 is empty.
          	if (!funcs_QuadaZo.liste_Rails[idx_Rail, 5].Equals(""))
            {
            	dtg_ListeRails.Rows[idx_Rail].Cells[5].Value = funcs_QuadaZo.liste_Rails[idx_Rail, 5];
            	dtg_ListeRails.Rows[idx_Rail].Cells[6].Value = funcs_QuadaZo.liste_Rails[idx_Rail, 6];
            	dtg_ListeRails.Rows[idx_Rail].Cells[7].Value = funcs_QuadaZo.liste_Rails[idx_Rail, 7];
            	dtg_ListeRails.Rows[idx_Rail].Cells[8].Value = funcs_QuadaZo.liste_Rails[idx_Rail, 8];
			}
		}
		////////////////////////////////////////////////////////////////

        private void configureGridView_Touches_Clavier()
        {
        	// Even rows get #EEEEEE and odd rows #CCCCCC. The colours are also stored on
        	// Clavier_DCZ.
        	var convertFromStringColor = new ColorConverter();
            
            Clavier_DCZ.LignePaire = (Color)convertFromStringColor.ConvertFromString("#EEEEEE");
            Clavier_DCZ.LigneImpaire = (Color)convertFromStringColor.ConvertFromString("#CCCCCC");

            dtg_config_touches_clavier.RowHeadersVisible = false;
            // Columns are added by hand below. Turning off auto-generation keeps a data source
            // from adding its own columns next to them.
            dtg_config_touches_clavier.AutoGenerateColumns = false;
            dtg_config_touches_clavier.AutoSize = false;
            dtg_config_touches_clavier.AllowUserToResizeColumns = false;
            dtg_config_touches_clavier.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            dtg_config_touches_clavier.DefaultCellStyle.SelectionBackColor = Color.Brown;
            dtg_config_touches_clavier.DefaultCellStyle.SelectionForeColor = Color.Wheat;
            dtg_config_touches_clavier.RowsDefaultCellStyle.BackColor = Clavier_DCZ.LignePaire;
            dtg_config_touches_clavier.AlternatingRowsDefaultCellStyle.BackColor = Clavier_DCZ.LigneImpaire;
            
			dtg_config_touches_clavier.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dtg_config_touches_clavier.RowsDefaultCellStyle.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);

			// Column 0 is bound to the "idx" property and is read-only. The two function columns
			// are combo boxes, and their item lists are not filled in here.
			DataGridViewTextBoxColumn colBouton = new DataGridViewTextBoxColumn();
            colBouton.DataPropertyName = "idx";
            colBouton.Name = "Bouton";
            colBouton.Width = 100;
            colBouton.ReadOnly = true;
            colBouton.HeaderCell.Style.BackColor = Color.Beige;
			colBouton.HeaderCell.Style.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
			colBouton.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtg_config_touches_clavier.Columns.Add(colBouton);
            dtg_config_touches_clavier.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dtg_config_touches_clavier.Columns[0].DefaultCellStyle.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);

            DataGridViewComboBoxColumn colFonction1 = new DataGridViewComboBoxColumn();
			colFonction1.Name = "Fonction 1";
            colFonction1.HeaderCell.Style.BackColor = Color.Beige;
			colFonction1.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			colFonction1.HeaderCell.Style.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            colFonction1.Width = 160;
            dtg_config_touches_clavier.Columns.Add(colFonction1);
            
            DataGridViewComboBoxColumn colFonction2 = new DataGridViewComboBoxColumn();
			colFonction2.Name = "Fonction 2";
            colFonction2.HeaderCell.Style.BackColor = Color.Beige;
			colFonction2.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			colFonction2.HeaderCell.Style.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            colFonction2.Width = 160;
            dtg_config_touches_clavier.Columns.Add(colFonction2);
		}
		////////////////////////////////////////////////////////////////
		
        private void configureGridView_Touches_Clavier_TCP()
        {
        	// Same striping as the keyboard grid, with the colours stored on Clavier_TCP.
        	var convertFromStringColor = new ColorConverter();
            
            Clavier_TCP.LignePaire = (Color)convertFromStringColor.ConvertFromString("#EEEEEE");
            Clavier_TCP.LigneImpaire = (Color)convertFromStringColor.ConvertFromString("#CCCCCC");
            
        	dtg_Interfaces_Reseau.ReadOnly = false;
        	dtg_Interfaces_Reseau.RowHeadersVisible = false;
            dtg_Interfaces_Reseau.AutoGenerateColumns = false;
            dtg_Interfaces_Reseau.AutoSize = false;
            dtg_Interfaces_Reseau.AllowUserToResizeColumns = false;
            dtg_Interfaces_Reseau.AllowUserToResizeRows = false;
            dtg_Interfaces_Reseau.AllowUserToAddRows = false;
            dtg_Interfaces_Reseau.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            
            dtg_Interfaces_Reseau.DefaultCellStyle.SelectionBackColor = Color.Brown;
            dtg_Interfaces_Reseau.DefaultCellStyle.SelectionForeColor = Color.Wheat;
            dtg_Interfaces_Reseau.RowsDefaultCellStyle.BackColor = Clavier_TCP.LignePaire;
            dtg_Interfaces_Reseau.AlternatingRowsDefaultCellStyle.BackColor = Clavier_TCP.LigneImpaire;
            
			dtg_Interfaces_Reseau.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dtg_Interfaces_Reseau.RowsDefaultCellStyle.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
			
			// The column order is fixed: 0 is the hidden index, 1 the name, 2 the description, 3 a
			// hidden state column bound to lang.etat, and 4 a button column also named lang.etat.
			// Maj_Liste_Interfaces_Reseau fills the rows only after all five columns exist.
			DataGridViewTextBoxColumn colInd = new DataGridViewTextBoxColumn();
			colInd.DataPropertyName = "idx";
            colInd.Name = "Idx";
            colInd.Width = 60;
            colInd.ReadOnly = true;
            colInd.Visible = false;
            colInd.HeaderCell.Style.BackColor = Color.Beige;
			colInd.HeaderCell.Style.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
			colInd.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dtg_Interfaces_Reseau.Columns.Add(colInd);
            dtg_Interfaces_Reseau.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dtg_Interfaces_Reseau.Columns[0].DefaultCellStyle.Font = new Font("Arial", 10, FontStyle.Bold, GraphicsUnit.Pixel);

			DataGridViewTextBoxColumn colNom = new DataGridViewTextBoxColumn();
			colNom.Name = lang.nom_interface;
			colNom.ReadOnly = true;
			colNom.SortMode = DataGridViewColumnSortMode.NotSortable;
            colNom.HeaderCell.Style.BackColor = Color.Beige;
			colNom.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			colNom.HeaderCell.Style.Font = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Pixel);
            colNom.Width = 400;
            dtg_Interfaces_Reseau.Columns.Add(colNom);

			DataGridViewTextBoxColumn colDesc = new DataGridViewTextBoxColumn();
			colDesc.Name = lang.descript_interface;
			colDesc.ReadOnly = true;
			colDesc.SortMode = DataGridViewColumnSortMode.NotSortable;
            colDesc.HeaderCell.Style.BackColor = Color.Beige;
			colDesc.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			colDesc.HeaderCell.Style.Font = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Pixel);
            colDesc.Width = 600;
            dtg_Interfaces_Reseau.Columns.Add(colDesc);
            
            DataGridViewTextBoxColumn colEtat = new DataGridViewTextBoxColumn();
            colEtat.DataPropertyName = lang.etat;
            colEtat.ReadOnly = false;
            colEtat.Width = 80;
            colEtat.Visible = false;
            colEtat.HeaderCell.Style.BackColor = Color.Beige;
			colEtat.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			colEtat.HeaderCell.Style.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            dtg_Interfaces_Reseau.Columns.Add(colEtat);

            DataGridViewButtonColumn colButt = new DataGridViewButtonColumn();
            colButt.ToolTipText = "Etat_Ecoute";
            colButt.Name = lang.etat;
            colButt.ReadOnly = true;
            colButt.Width = 32;
            // With UseColumnTextForButtonValue set, every button shows the column's Text rather
            // than its cell value. No Text is assigned here.
            colButt.UseColumnTextForButtonValue = true;
            colButt.HeaderCell.Style.BackColor = Color.Beige;
			colButt.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			colButt.HeaderCell.Style.Font = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            dtg_Interfaces_Reseau.Columns.Add(colButt);
			
            // Filling the rows must come last, because it needs the columns defined above.
            Maj_Liste_Interfaces_Reseau();
		}
		////////////////////////////////////////////////////////////////
		
        private void frm_Main_Load(object sender, EventArgs e)
        {
        	var convertFromStringColor = new ColorConverter();
            
			// CouleurFondCss is a colour string such as "#EEEEEE". ColorConverter turns it into a
			// Color for every tab and speed slider.
			tab_FreeMtion.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
			tab_Rail.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
            tab_PortsSerie.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
            tab_Claviers.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
            tab_Param.BackColor = (Color)convertFromStringColor.ConvertFromString(funcs_QuadaZo.CouleurFondCss);
			
			trb_VitesseInit.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
			trb_Petite_Vitesse.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
			trb_Grande_Vitesse.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
			trb_Freinage_Ralentisseur.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
			trb_Freinage.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);
			trb_Pas_Acceleration.BackColor = (Color)convertFromStringColor.ConvertFromString(QuadaZo_funcs.funcs_QuadaZo.CouleurFondCss);

            base.TitleBar.TitleBarCaption = "BRIREZO : FreeMotion - V8";
            base.TitleBar.TitleBarType = XCoolForm.XTitleBar.XTitleBarType.Rounded;
            base.TitleBar.TitleBarFill = XCoolForm.XTitleBar.XTitleBarFill.AdvancedRendering;

            base.TitleBar.TitleBarButtons[0].ButtonFillMode = XCoolForm.XTitleBarButton.XButtonFillMode.None;
            base.TitleBar.TitleBarButtons[1].ButtonFillMode = XCoolForm.XTitleBarButton.XButtonFillMode.None;
            base.TitleBar.TitleBarButtons[2].ButtonFillMode = XCoolForm.XTitleBarButton.XButtonFillMode.None;

            // Adds six status bar items, at indices 0 to 5. Bascule_Rail_Defaut writes to index 5,
            // so these must exist before the default-rail switch further down.
            base.StatusBar.BarItems.Add(new XCoolForm.XStatusBar.XBarItem(280, ""));
            base.StatusBar.BarItems.Add(new XCoolForm.XStatusBar.XBarItem(240, ""));
            base.StatusBar.BarItems.Add(new XCoolForm.XStatusBar.XBarItem(240, ""));
            base.StatusBar.BarItems.Add(new XCoolForm.XStatusBar.XBarItem(200, ""));
            base.StatusBar.BarItems.Add(new XCoolForm.XStatusBar.XBarItem(200, ""));
            base.StatusBar.BarItems.Add(new XCoolForm.XStatusBar.XBarItem(240, ""));

            base.StatusBar.BarItems[0].ItemTextAlign = StringAlignment.Center;
            base.StatusBar.BarItems[1].ItemTextAlign = StringAlignment.Center;
            base.StatusBar.BarItems[2].ItemTextAlign = StringAlignment.Center;
            base.StatusBar.BarItems[3].ItemTextAlign = StringAlignment.Center;
            base.StatusBar.BarItems[4].ItemTextAlign = StringAlignment.Center;
            base.StatusBar.BarItems[5].ItemTextAlign = StringAlignment.Center;
            
			base.StatusBar.EllipticalGlow = true;

            this.xtl.ThemeForm = this;
			// The theme file name is taken relative to the executable's folder, not the working
			// directory.
			string new_theme = Path.Combine(Application.StartupPath, funcs_QuadaZo.nom_theme);
			this.xtl.ApplyTheme(new_theme);
			
			frm_MotPasse.Fenetre_Ouverte = false;
			
			// Update the Parameters properties values
            Maj_Parametres(true);
            Maj_Rail_Defaut_Affichage();
 			
 			// Only the first row flagged "1" is considered, and the loop stops there whether or
 			// not the ping succeeds. An unreachable default rail is left unselected, with no
 			// switch and no message.
 			if (dtg_ListeRails.RowCount > 0)
            {
            	for (int i = 0; i < dtg_ListeRails.RowCount; i++)
            	{
 					if (Int32.Parse(dtg_ListeRails.Rows[i].Cells[9].Value.ToString()) == 1)
            		{
 						if (funcs_QuadaZo.PingHost(dtg_ListeRails.Rows[i].Cells[1].Value.ToString()))
            			{
            				int cam_id = Int32.Parse(dtg_ListeRails.Rows[i].Cells[3].Value.ToString());
							Bascule_Rail_Defaut(cam_id);
            			}
            			break;
					}
				}
			}
			
			ToolTip tooltip = new ToolTip() 
	        { 
	            AutoPopDelay = 5000, 
	            InitialDelay = 1000,
	            ReshowDelay = 500, 
	            ShowAlways = true
	        };
    		tooltip.SetToolTip(this.pic_PTZ_FOCUS, "Pilotage du Rail.");
    		tooltip.SetToolTip(this.pic_PTZ_Zoom, "Zoom.");
        }
		////////////////////////////////////////////////////////////////
		
		private void btn_quitter_Click(object sender, EventArgs e)
        {
            // Stops serial listening, releases the port manager and stops the virtual hub. Any
            // failure is swallowed so the remaining shutdown still runs.
            try
			{
            	_spManager.StopListening();
			    _spManager.Dispose();

				funcs_QuadaZo.Arrete_Hub_Virtuel();
			}
			catch { }
			
			// In TCP keyboard mode, the TCP buttons are reset and capture is stopped before
			// exiting.
			if (QuadaZo_funcs.funcs_QuadaZo.Utilisation_Pupitre == 2)
            {
	            try
				{
					btn_Demarrer_Ecoute_TCP.Enabled = true;
			        btn_Arreter_Ecoute_TCP.Enabled = false;
            		Arreter_Capture_TCP();
            	}
			    catch { }
	        }

			this.notifyIcon1.Visible = false;
			
		    // Arret de la caméra
			if (m_lRealHandle >= 0)
			{
			    CHCNetSDK.NET_DVR_StopRealPlay(m_lRealHandle);
			    m_lRealHandle = -1;
			}

			// Déconnecter la caméra
			if (m_lUserID >= 0)
			{
		        CHCNetSDK.NET_DVR_Logout(m_lUserID);
		        m_lUserID = -1;
		    }
		    
		    // Release SDK Resource
		    CHCNetSDK.NET_DVR_Cleanup();

	        // Application.Exit raises FormClosing on open forms, so frm_Main_FormClosing repeats
	        // the serial and TCP shutdown. Any failure in that second pass is caught.
	        Application.Exit();
		}
		////////////////////////////////////////////////////////////////

		private void frm_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
			// Closing by any route stops the serial manager, the virtual hub and TCP capture.
			// Unlike the quit button, it does not stop the camera or clean up the SDK.
			try
			{
            	_spManager.StopListening();
			    _spManager.Dispose();

				funcs_QuadaZo.Arrete_Hub_Virtuel();
			}
			catch { }
			
			if (QuadaZo_funcs.funcs_QuadaZo.Utilisation_Pupitre == 2)
            {
	            try
				{
					btn_Demarrer_Ecoute_TCP.Enabled = true;
			        btn_Arreter_Ecoute_TCP.Enabled = false;
            		Arreter_Capture_TCP();
            	}
			    catch { }
	        }
		}
		
		private void frm_Main_Activated(object sender, EventArgs e)
        {
            // Each time the window is activated, the saved COM port is reselected by name. A name
            // missing from the list gives IndexOf -1, which leaves no item selected.
            if (!funcs_QuadaZo.Real_COM.Equals(""))
            {
		        combo_Real_Port.SelectedIndex = combo_Real_Port.Items.IndexOf(funcs_QuadaZo.Real_COM);
			}
		}

        private void frm_Main_DoubleClick(object sender, System.EventArgs e)
        {
        }

        private void frm_Main_Resize(object sender, EventArgs e)
        {
            // Minimising hides the window and shows the tray icon in its place.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                notifyIcon1.Visible = true;
            }
        }

        #region Gestion des ports COM
        #region INIT
        private void UserInitialization()
        {
            // Binds the settings combo boxes to the manager's current settings. It subscribes the
            // data handler last, so data is only handled once the bindings exist.
            _spManager = new SerialPortManager();
            SerialSettings mySerialSettings = _spManager.CurrentSerialSettings;
            serialSettingsBindingSource1.DataSource = mySerialSettings;
            portNameComboBox.DataSource = mySerialSettings.PortNameCollection;
            baudRateComboBox.DataSource = mySerialSettings.BaudRateCollection;
            dataBitsComboBox.DataSource = mySerialSettings.DataBitsCollection;
            parityComboBox.DataSource = Enum.GetValues(typeof(Parity));
            stopBitsComboBox.DataSource = Enum.GetValues(typeof(StopBits));
            
            combo_Real_Port.DataSource = System.IO.Ports.SerialPort.GetPortNames();

            _spManager.NewSerialDataRecieved += new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved);
        }
        #endregion

        // This method will be called when there is data waiting in the port's buffer
        #region Data Received
        private void _spManager_NewSerialDataRecieved(object sender, SerialDataEventArgs e)
        {
            // Serial data arrives off the UI thread. The method posts itself back to the UI thread
            // with the same arguments and returns, so everything below runs on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved), new object[] { sender, e });
                return;
            }

            // Before appending, the raw text box is cut back to its last 1000 characters. A length
            // of 1300 removes the first 300, and the new chunk is then added on top.
            int buffer_fin = 1000;

			string rxString = Encoding.ASCII.GetString(e.Data);

			// Data is passed to the rail only when a valid rail is selected.
			if (rail.rail_non_valide == 0 )
            {
				rail.TraiteReception_Data_VCOM(rxString);
			}
			
			// Change_Camera_Pupitre runs on every chunk, even with no valid rail. A positive
			// bascule_rail it sets is taken as a camera number to switch to.
			rail.Change_Camera_Pupitre(rxString);
			if (rail.bascule_rail > 0)
            {
				// bascule_rail is reset to 0 whether the switch succeeds or throws, so the same
				// request is not repeated on the next chunk.
				try
				{
					Bascule_Rail_Defaut(rail.bascule_rail);
					rail.bascule_rail = 0;
				}
				catch
				{
					rail.bascule_rail = 0;
				}
			}

            txt_Communications_COM.AppendText(rxString);
            txt_Communications_COM.ScrollToCaret();  // Cadre de petite taille dans l'onglet pour Hub Virtuel et Affichage de la réception des caractères de la chaine ASCII

			// BitConverter renders bytes as hyphen-separated hex pairs, so bytes 0x41 and 0x0D
			// become "41-0D". The ASCII text box above is not trimmed.
			string rxString_Raw = BitConverter.ToString(e.Data);
			if (txt_Communications_COM_RAW.TextLength > buffer_fin)
            {
                txt_Communications_COM_RAW.Text = txt_Communications_COM_RAW.Text.Remove(0, txt_Communications_COM_RAW.TextLength - buffer_fin);
            }
            
            txt_Communications_COM_RAW.AppendText(rxString_Raw);
            txt_Communications_COM_RAW.ScrollToCaret(); 
        }
        #endregion
        #endregion

        private void btn_Joystick_Click(object sender, EventArgs e)
        {
            HID_Joy.Recherche_Joystick();
        }
		
		////////////////////////////////////////////////////////////////
	    // Rail Panel
		////////////////////////////////////////////////////////////////

        private void btn_RechercherRail_Click(object sender, EventArgs e)
        {
            // Array.Clear sets every element of liste_Rails to null and keeps its size. The grid
            // is emptied before the search so Maj_Liste_Rails rebuilds it from the new results.
            Array.Clear(funcs_QuadaZo.liste_Rails, 0, funcs_QuadaZo.liste_Rails.Length);
            dtg_ListeRails.Rows.Clear();
            dtg_ListeRails.Refresh();
            
            rail.Rechercher_Periph();
            
            Maj_Liste_Rails();
		}

        private void btn_Stop_Rail_Click(object sender, EventArgs e)
        {
            rail.dep_Rail_Stop();
        }

        private void btn_ChercherPeriph_Click(object sender, EventArgs e)
        {
			// Runs only the search, without clearing liste_Rails or rebuilding the grid.
			rail.Rechercher_Periph();
		}

        private void btn_Enreg_Liste_Rails_Click(object sender, EventArgs e)
        {
            // An empty grid saves nothing, and declining the confirmation leaves liste_Rails and
            // the file untouched.
            if (dtg_ListeRails.RowCount >= 1)
            {
                DialogResult dialogResult = MessageBox.Show(const_str.str_Sauve_Sauvegarde_Liste_Rails_Conf, const_str.str_Titre_Sauvegarde_Liste_Rails, MessageBoxButtons.YesNo);
                if (dialogResult != DialogResult.Yes)
                    return;

                // liste_Rails is reallocated to one row per grid row, with 9 columns. Columns 0 to
                // 4 take grid cells 1, 2, 9, 3 and 4, in that order. Columns 5 to 8 copy cells 5
                // to 8 only when the dome IP cell is not null, and otherwise stay null.
                funcs_QuadaZo.liste_Rails = new string[dtg_ListeRails.RowCount, 9];
                for (int i = 0; i < dtg_ListeRails.RowCount; i++)
                {
                    funcs_QuadaZo.liste_Rails[i, 0] = dtg_ListeRails.Rows[i].Cells[1].Value.ToString();
                    funcs_QuadaZo.liste_Rails[i, 1] = dtg_ListeRails.Rows[i].Cells[2].Value.ToString();
                    funcs_QuadaZo.liste_Rails[i, 2] = dtg_ListeRails.Rows[i].Cells[9].Value.ToString();
                    funcs_QuadaZo.liste_Rails[i, 3] = dtg_ListeRails.Rows[i].Cells[3].Value.ToString();
                    funcs_QuadaZo.liste_Rails[i, 4] = dtg_ListeRails.Rows[i].Cells[4].Value.ToString();

					if (dtg_ListeRails.Rows[i].Cells[5].Value != null)
					{
	                    funcs_QuadaZo.liste_Rails[i, 5] = dtg_ListeRails.Rows[i].Cells[5].Value.ToString();
	                    funcs_QuadaZo.liste_Rails[i, 6] = dtg_ListeRails.Rows[i].Cells[6].Value.ToString();
	                    funcs_QuadaZo.liste_Rails[i, 7] = dtg_ListeRails.Rows[i].Cells[7].Value.ToString();
	                    funcs_QuadaZo.liste_Rails[i, 8] = dtg_ListeRails.Rows[i].Cells[8].Value.ToString();
					}
                }

                // Writing happens only after all rows have been copied, so the file reflects the
                // whole grid.
                funcs_QuadaZo.xml_Ecriture_Params_Rails();
            }
        }

        private void btn_Charger_Configs_Rails_Click(object sender, EventArgs e)
        {
            // The grid is emptied before the XML read, so Maj_Liste_Rails shows only what was just
            // loaded. Maj_Rail_Defaut_Affichage then updates the default-rail display.
            dtg_ListeRails.Rows.Clear();
			dtg_ListeRails.Refresh();
			
            funcs_QuadaZo.xml_Lecture_Params_Rails();
            
            Maj_Liste_Rails();
            Maj_Rail_Defaut_Affichage();

        }
    }
}
