/*
 * Fills and drives two grids on the main form: the key-assignment grid for a keyboard profile and
 * the rail list grid. Maj_Config_Clavier rebuilds the key grid from static tables on Clavier_DCZ
 * according to the selected profile index, then calls ValidationBoutons.
 * configureGridView_ListeRails builds the rail grid's fourteen columns in a fixed order and fills
 * it from funcs_QuadaZo.liste_Rails, and the click and paint handlers find cells by those column
 * positions. Arrow buttons swap a row's contents with a neighbour, and double-clicking a row makes
 * it the only active rail, copies its fields into rail and calls rail.InitComRail and
 * Maj_Infos_Rail.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using System.Security.AccessControl;
using System.ComponentModel;

using ObteVan.QuadaZo_funcs;
using ObteVan.Const_String;
using XCoolForm;
using Microsoft.Win32;
using SharpDX.DirectInput;
using ObteVan.Clavier;
using ObteVan.Rail;


namespace ObteVan
{	
	// definition of the class frm_Main
	public partial class frm_Main : XCoolForm.XCoolForm 
	{
		
		// ------------------------------
		// mise a jour de la configuration affichee dans la grille des boutons clavier
		private void Maj_Config_Clavier()
		{
			// effacement de la grille des boutons du clavier
			dtg_config_touches_clavier.Rows.Clear();
			
			// on recupere les colonnes contenant les combobox
			DataGridViewComboBoxColumn combocolumn1 = dtg_config_touches_clavier.Columns[1] as DataGridViewComboBoxColumn;
			// Columns 1 and 2 hold the first and second function of each key, and both take the
			// same choice list from the selected profile.
			DataGridViewComboBoxColumn combocolumn2 = dtg_config_touches_clavier.Columns[2] as DataGridViewComboBoxColumn;

			// selon l'item selectionne dans la comboBox, 
			// on cree une liste avec leurs valeurs de commande respectives
			// on affiche ensuite cette liste dans la grille de configuration des boutons du clavier

			// profil clavier Free manuel
			if(cmb_profil_defaut_clavier.SelectedIndex==0)
			{
				// Profile index 0 detaches both choice lists and adds no rows, so the grid stays
				// empty after the clear above. The two keyboard pictures keep whatever visibility
				// they already had.
				combocolumn1.DataSource = null;
				combocolumn2.DataSource = null;
			}
			// profil clavier Stanley
			else if(cmb_profil_defaut_clavier.SelectedIndex==1)
			{
				// Profiles 1 and 2 share the same picture and button count, and differ only in the
				// choice list and default table they read.
				pic_clavier.Visible = true;
				pic_Clavier_1.Visible = false;
				
				// The choice list is attached before any row is filled, so the values written into
				// columns 1 and 2 below are shown as entries of this list.
				combocolumn1.DataSource = Clavier_DCZ.tab_fonctions_profil_Stanley;
				combocolumn2.DataSource = Clavier_DCZ.tab_fonctions_profil_Stanley;

				// One row per key, numbered from 1 in column 0. With Nb_Boutons_Clavier at 3, for
				// example, the grid shows keys 1, 2 and 3.
				for(int i=0;i<Clavier_DCZ.Nb_Boutons_Clavier;i++)
				{
					// Each row is cloned from row 0 of the grid so it carries the grid's column
					// layout, then filled and added at the end.
					var row = (DataGridViewRow)dtg_config_touches_clavier.Rows[0].Clone();
					
					row.Cells[0].Value = i+1;
					
					// When Charger_Profil_Par_Defaut is 0 the stored per-key functions are shown;
					// any other value shows the profile's defaults, taken from the two columns of
					// its two-dimensional table.
					if(Clavier_DCZ.Charger_Profil_Par_Defaut==0)
					{
						row.Cells[1].Value = Clavier_DCZ.tab_fonctions1_clavier[i];
						row.Cells[2].Value = Clavier_DCZ.tab_fonctions2_clavier[i];
					}
					else
					{
						row.Cells[1].Value = Clavier_DCZ.tab_profil_defaut_Stanley[i,0];
						row.Cells[2].Value = Clavier_DCZ.tab_profil_defaut_Stanley[i,1];
					}

					dtg_config_touches_clavier.Rows.Add(row);
				}
				
				dtg_config_touches_clavier.Refresh();
			}
			// profil clavier Videotec
			else if(cmb_profil_defaut_clavier.SelectedIndex==2)
			{
				pic_clavier.Visible = true;
				pic_Clavier_1.Visible = false;
				
				combocolumn1.DataSource = Clavier_DCZ.tab_fonctions_profil_Videotec;
				combocolumn2.DataSource = Clavier_DCZ.tab_fonctions_profil_Videotec;

				for(int i=0;i<Clavier_DCZ.Nb_Boutons_Clavier;i++)
				{
					var row = (DataGridViewRow)dtg_config_touches_clavier.Rows[0].Clone();
					
					row.Cells[0].Value = i+1;
					
					if(Clavier_DCZ.Charger_Profil_Par_Defaut==0)
					{
						row.Cells[1].Value = Clavier_DCZ.tab_fonctions1_clavier[i];
						row.Cells[2].Value = Clavier_DCZ.tab_fonctions2_clavier[i];
					}
					else
					{
						row.Cells[1].Value = Clavier_DCZ.tab_profil_defaut_Videotec[i,0];
						row.Cells[2].Value = Clavier_DCZ.tab_profil_defaut_Videotec[i,1];
					}

					dtg_config_touches_clavier.Rows.Add(row);
				}
				
				dtg_config_touches_clavier.Refresh();
			}
			// profil clavier DS1005KI
			else if(cmb_profil_defaut_clavier.SelectedIndex==3)
			{
				// Profile index 3 swaps which keyboard picture is visible and uses its own button
				// count, stored functions and default table.
				pic_clavier.Visible = false;
				pic_Clavier_1.Visible = true;
				
				combocolumn1.DataSource = Clavier_DCZ.tab_fonctions_profil_DS1005KI;
				combocolumn2.DataSource = Clavier_DCZ.tab_fonctions_profil_DS1005KI;

				// The loop bound is Nb_Boutons_Clavier_DS1005KI rather than Nb_Boutons_Clavier, so
				// the row count follows the profile chosen.
				for(int i=0;i<Clavier_DCZ.Nb_Boutons_Clavier_DS1005KI;i++)
				{
					var row = (DataGridViewRow)dtg_config_touches_clavier.Rows[0].Clone();
					
					row.Cells[0].Value = i+1;
					
					if(Clavier_DCZ.Charger_Profil_Par_Defaut==0)
					{
						row.Cells[1].Value = Clavier_DCZ.tab_fonctions1_clavier_DS1005KI[i];
						row.Cells[2].Value = Clavier_DCZ.tab_fonctions2_clavier_DS1005KI[i];
					}
					else
					{
						row.Cells[1].Value = Clavier_DCZ.tab_profil_defaut_DS1005KI[i,0];
						row.Cells[2].Value = Clavier_DCZ.tab_profil_defaut_DS1005KI[i,1];
					}

					dtg_config_touches_clavier.Rows.Add(row);
				}
				
				dtg_config_touches_clavier.Refresh();
			}
			
			
			// validation des boutons
			ValidationBoutons();
		}
		
		
		/// <summary>
		/// Keeps the check-interval box to digits. Control characters such as backspace still pass,
		/// so text can be edited and pasted; the TextChanged handler checks the result.
		/// </summary>
		void txt_Intervalle_Check_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Verify that the pressed key isn't CTRL or any non-numeric digit
			if (!(Char.IsDigit(e.KeyChar)|| Char.IsControl(e.KeyChar)))
			{ 
				// If it isn't return the event as being handled
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// Enables the save button for the automatic COM settings only when the interval text is a
		/// positive whole number.
		/// </summary>
		void txt_Intervalle_Check_TextChanged(object sender, EventArgs e)
		{
			int intervalle;
			// TryParse fails on empty text and on numbers too large for int, and zero is refused
			// by the second test. For example, "0" and "" disable the button, while "15" enables
			// it.
			if(int.TryParse(txt_Intervalle_Check.Text, out intervalle) && intervalle>0)
			{
    			btn_Enreg_Params_Auto_COM.Enabled = true;
			}
			else 
			{
    			btn_Enreg_Params_Auto_COM.Enabled = false;
			}
		}
		
		// ==================================
		
		
		
		
		
		
		// configuration du datagridview montrant la liste des rails
		private void configureGridView_ListeRails()        
		{
		    // colors rows alternately
		    // http://msdn.microsoft.com/en-us/library/system.windows.forms.datagridview.alternatingrowsdefaultcellstyle.aspx
		    //Generating a Color from an HTML Color Code in VB.NET
		    // http://www.dotnetperls.com/colorconverter
		    // http://stackoverflow.com/questions/17320483/changing-alternating-row-color-in-datagridview-in-vb-net
		    // http://www.codeproject.com/Articles/34585/Changing-background-color-of-individual-cells-in-a
		    
		    ColorConverter cc = new ColorConverter();
		    // Both row colours are stored on Clavier_DCZ and then set below as the plain and
		    // alternating row backgrounds.
		    Clavier_DCZ.LignePaire = (Color) cc.ConvertFromString("#EEEEEE");
		    Clavier_DCZ.LigneImpaire = (Color) cc.ConvertFromString("#CCCCCC");
		    

		    dtg_ListeRails.ReadOnly = false;
		    dtg_ListeRails.RowHeadersVisible = false;
		    // Columns are not generated from a data source. Rows are added later as string arrays,
		    // so each value lands in the column at the same position.
		    dtg_ListeRails.AutoGenerateColumns = false;
		    dtg_ListeRails.AutoSize = false;
		    dtg_ListeRails.AllowUserToResizeColumns = false;
		    dtg_ListeRails.AllowUserToResizeRows = false;
		    dtg_ListeRails.AllowUserToAddRows = false;
		    // Whole-row selection with a custom selection colour; the click handler clears and
		    // moves this selection by hand when rows are reordered.
		    dtg_ListeRails.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		    dtg_ListeRails.DefaultCellStyle.SelectionBackColor = Color.Brown;
		    dtg_ListeRails.DefaultCellStyle.SelectionForeColor = Color.Wheat;
		    
		    dtg_ListeRails.RowsDefaultCellStyle.BackColor = Clavier_DCZ.LignePaire;
		    dtg_ListeRails.AlternatingRowsDefaultCellStyle.BackColor = Clavier_DCZ.LigneImpaire;
		    dtg_ListeRails.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    // The font size is given in pixels, so it does not scale with the display's point
		    // settings.
		    dtg_ListeRails.RowsDefaultCellStyle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    
		    
		    // Columns are added in the order declared here, and that order fixes the indexes used
		    // elsewhere: 0 Id, 1 IP, 2 MAC, 3 camera number, 4 port, 5 dome button, 6 to 8 hidden
		    // dome port, user and password, 9 hidden state, 10 state button, 11 up, 12 down, 13
		    // edit IP.
		    DataGridViewTextBoxColumn column0 = new DataGridViewTextBoxColumn();
		    DataGridViewTextBoxColumn column1 = new DataGridViewTextBoxColumn();
		    DataGridViewTextBoxColumn column2 = new DataGridViewTextBoxColumn();
		    DataGridViewTextBoxColumn column3 = new DataGridViewTextBoxColumn();
		    DataGridViewTextBoxColumn column4 = new DataGridViewTextBoxColumn();
		    DataGridViewButtonColumn column_dome = new DataGridViewButtonColumn();
		    
		    DataGridViewTextBoxColumn column_Port_Dome = new DataGridViewTextBoxColumn();
		    DataGridViewTextBoxColumn column_user_dome = new DataGridViewTextBoxColumn();
		    DataGridViewTextBoxColumn column_mdp_dome = new DataGridViewTextBoxColumn();
		    
		    DataGridViewTextBoxColumn column_etat = new DataGridViewTextBoxColumn();
		    DataGridViewButtonColumn column_select_rail = new DataGridViewButtonColumn();
		    DataGridViewButtonColumn column_position_up = new DataGridViewButtonColumn();
		    DataGridViewButtonColumn column_position_down = new DataGridViewButtonColumn();
		    DataGridViewButtonColumn column_ech = new DataGridViewButtonColumn();
		    
		    
		    // The Id column keeps each entry's slot number. The row swaps in the click handler
		    // leave column 0 in place, so this number stays with the grid position.
		    column0.DataPropertyName = "idx";
		    column0.Name = "Id";
		    column0.Width = 40;
		    column0.ReadOnly = true;
		    column0.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column0.HeaderCell.Style.BackColor = Color.Beige;
		    column0.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    column0.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    dtg_ListeRails.Columns.Add(column0);

		    column1.DataPropertyName = "AdresseIP";
		    column1.Name = lang.ip;
		    column1.Width = 130;
		    column1.ReadOnly = true;
		    column1.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column1.HeaderCell.Style.BackColor = Color.Beige;
		    column1.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    column1.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    dtg_ListeRails.Columns.Add(column1);
		    
		    column2.DataPropertyName = "MAC";
		    column2.Name = lang.mac;
		    column2.Width = 130;
		    column2.ReadOnly = true;
		    column2.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column2.HeaderCell.Style.BackColor = Color.Beige;
		    column2.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    column2.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    dtg_ListeRails.Columns.Add(column2);

		    column3.DataPropertyName = "No_Cam";
		    column3.Name = lang.num_cam;
		    column3.Width = 80;
		    // The camera number is the only column left editable. Its text is read back when a
		    // rail is selected or made the default.
		    column3.ReadOnly = false;
		    column3.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column3.HeaderCell.Style.BackColor = Color.Beige;
		    column3.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    column3.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    dtg_ListeRails.Columns.Add(column3);
		    
		    column4.DataPropertyName = "Port_Dec";
		    column4.Name = lang.port;
		    column4.Width = 40;
		    column4.ReadOnly = true;
		    column4.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column4.HeaderCell.Style.BackColor = Color.Beige;
		    column4.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    column4.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    dtg_ListeRails.Columns.Add(column4);
		    
		    // The dome column is a button showing the dome IP text; clicking it opens the dome
		    // parameters for that row.
		    column_dome.DataPropertyName = "AdresseIPDome";
		    column_dome.Width = 130;
		    column_dome.ReadOnly = true;
		    column_dome.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_dome.HeaderCell.Style.BackColor = Color.Beige;
		    column_dome.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    column_dome.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    dtg_ListeRails.Columns.Add(column_dome);
		    
		    column_Port_Dome.DataPropertyName = "Port_Dome";
		    column_Port_Dome.Name = lang.port;
		    column_Port_Dome.Width = 40;
		    column_Port_Dome.ReadOnly = true;
		    // The dome port, user, password and state columns are hidden but still hold values, so
		    // they move with the row on a swap and can be read by index.
		    column_Port_Dome.Visible = false;
		    column_Port_Dome.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_Port_Dome.HeaderCell.Style.BackColor = Color.Beige;
		    column_Port_Dome.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    column_Port_Dome.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    dtg_ListeRails.Columns.Add(column_Port_Dome);
		    
		    column_user_dome.DataPropertyName = "User_Dome";
		    column_user_dome.Name = "User";
		    column_user_dome.Width = 40;
		    column_user_dome.ReadOnly = true;
		    column_user_dome.Visible = false;
		    column_user_dome.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_user_dome.HeaderCell.Style.BackColor = Color.Beige;
		    column_user_dome.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    column_user_dome.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    dtg_ListeRails.Columns.Add(column_user_dome);
		    
		    column_mdp_dome.DataPropertyName = "Pwd_Dome";
		    column_mdp_dome.Name = lang.mdp;
		    column_mdp_dome.Width = 40;
		    column_mdp_dome.ReadOnly = true;
		    column_mdp_dome.Visible = false;
		    column_mdp_dome.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_mdp_dome.HeaderCell.Style.BackColor = Color.Beige;
		    column_mdp_dome.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    column_mdp_dome.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    dtg_ListeRails.Columns.Add(column_mdp_dome);    
		    
		    // Column 9 holds "1" for the active rail and "0" otherwise. The painting handler reads
		    // it to choose the image for the visible state button in column 10.
		    column_etat.DataPropertyName = "Etat";
		    column_etat.ReadOnly = true;
		    column_etat.Width = 40;
		    column_etat.Visible = false;
		    column_etat.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_etat.HeaderCell.Style.BackColor = Color.Beige;
		    column_etat.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    column_etat.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    dtg_ListeRails.Columns.Add(column_etat);

		    column_select_rail.ToolTipText = "Etat_Img";
		    column_select_rail.Name = lang.etat;
		    column_select_rail.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_select_rail.Width = 32;
		    // The three button columns have no Text set, so their captions are empty. The painting
		    // handler draws an image on them instead.
		    column_select_rail.UseColumnTextForButtonValue = true;
		    column_select_rail.HeaderCell.Style.BackColor = Color.Beige;
		    column_select_rail.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    column_select_rail.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    dtg_ListeRails.Columns.Add(column_select_rail);
		    
		    column_position_up.ToolTipText = "Monter Position";
		    column_position_up.Width = 32;
		    column_position_up.UseColumnTextForButtonValue = true;
		    column_position_up.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_position_up.HeaderCell.Style.BackColor = Color.Beige;
		    column_position_up.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    column_position_up.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    dtg_ListeRails.Columns.Add(column_position_up);

		    column_position_down.ToolTipText = "Descendre Position";
		    column_position_down.Width = 32;
		    column_position_down.UseColumnTextForButtonValue = true;
		    column_position_down.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_position_down.HeaderCell.Style.BackColor = Color.Beige;
		    column_position_down.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    column_position_down.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    dtg_ListeRails.Columns.Add(column_position_down);
		    
		    
		    // Column 13 gets its image from the painting handler on every row, unlike the up and
		    // down arrows, which are drawn only where the move is possible.
		    column_ech.ToolTipText = "Modifier IP";
		    column_ech.Width = 32;
		    column_ech.SortMode = DataGridViewColumnSortMode.NotSortable;
		    column_ech.HeaderCell.Style.BackColor = Color.Beige;
		    column_ech.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		    column_ech.HeaderCell.Style.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
		    dtg_ListeRails.Columns.Add(column_ech);

		    
		    
		    // The list is filled only after all fourteen columns exist, because Rows.Add with a
		    // string array places values by column position.
		    Maj_Liste_Rails();
		}
		 
		// ------------------------------
		// mise à jour du datagridview listant les rails en lisant le tableau liste_rails
		// du module QuadaZo_funcs
		private void Maj_Liste_Rails()
		{
			// Walks every slot of the first dimension of liste_Rails.
			for(int i=0;i<funcs_QuadaZo.liste_Rails.GetLength(0);i++)
			{
				// A slot whose first field (the IP) is empty is skipped. Ids therefore follow slot
				// positions and can have gaps: with slots 0 and 2 filled, the grid shows Ids 1 and
				// 3.
				if(!funcs_QuadaZo.liste_Rails[i,0].Equals(""))
				{
					// Fields 3 to 8 fill grid columns 3 to 8, and field 2 is moved to grid column
					// 9, the hidden state.
					string[] valeurs_Ligne = new string[]{(i+1).ToString(), funcs_QuadaZo.liste_Rails[i,0], funcs_QuadaZo.liste_Rails[i,1],funcs_QuadaZo.liste_Rails[i,3],funcs_QuadaZo.liste_Rails[i,4],funcs_QuadaZo.liste_Rails[i,5],funcs_QuadaZo.liste_Rails[i,6],funcs_QuadaZo.liste_Rails[i,7],funcs_QuadaZo.liste_Rails[i,8],funcs_QuadaZo.liste_Rails[i,2]};

					// Rows are appended to whatever the grid already holds.
					dtg_ListeRails.Rows.Add(valeurs_Ligne);
				}
			}
		}
		 
		// // ------------------------------
		// Evenement clic sur les liens du datagridview
		private void dtg_ListeRails_CellContentClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			string save_str="";
			// Columns 1 to 9 are exchanged on a move. Column 0 (Id) stays fixed, and the button
			// columns 10 to 13 have no values to move.
			int no_col_deb_transfert = 1;
			int no_col_dome = 5;
			int no_col_fin_transfert = 9;

			// These indexes must match the column order built in configureGridView_ListeRails.
			int no_col_select_rail = 10;
			int no_col_position_up = 11;
			int no_col_position_down = 12;
			
			int no_col_ech = 13;

			
			// A click on a column header arrives with row index -1 and is ignored.
			if(e.RowIndex==-1) // clic sur entete
			{
				return;
			}
			
			// The clicked row loses its selection first, so that after a move the highlight can be
			// placed on the row where the content ended up.
			dtg_ListeRails.Rows[e.RowIndex].Selected = false;
			
			// Only button columns act. A click on a text cell does nothing beyond the deselection
			// above.
			if (dtg_ListeRails.Columns[e.ColumnIndex] is DataGridViewButtonColumn && e.RowIndex >= 0)
			{
				// The dome parameters are opened by grid row index, not by the Id shown in column
				// 0.
				if (e.ColumnIndex == no_col_dome && e.RowIndex >= 0)
				{
					Changer_Params_Dome(e.RowIndex);
				}
				
				// selectionner le rail
				else if (e.ColumnIndex == no_col_select_rail && e.RowIndex >= 0)
				{
        			// The value taken here is column 3, which holds the camera number; a value
        			// that is not an integer selects nothing.
        			int no_cam;
					
					if (int.TryParse(dtg_ListeRails.Rows[e.RowIndex].Cells[3].Value.ToString(), out no_cam))
						Bascule_Rail_Defaut(no_cam);
				}
				
				// modifier l'adresse IP
				else if (e.ColumnIndex == no_col_ech && e.RowIndex >= 0)
				{
					// The IP change also receives the grid row index, which after reordering can
					// differ from the Id in column 0.
					Changer_Adresse_IP(e.RowIndex);
				}
				
				// position up
				else if (e.ColumnIndex == no_col_position_up && e.RowIndex > 0)
				{
					// Moving up is allowed only from row 1 onward. Each of columns 1 to 9 is
					// exchanged with the row above through save_str; for example, a click on row 2
					// swaps rows 1 and 2, and row 1 keeps the moved content.
					for(int i=no_col_deb_transfert;i<=no_col_fin_transfert;i++)
						{
							// sauvegarde du contenu de la cellule de la ligne precedente
							save_str = dtg_ListeRails.Rows[e.RowIndex-1].Cells[i].Value.ToString();
							
							// remplacer le contenu de la colonne de la ligne precedente par celui de la ligne courante
							dtg_ListeRails.Rows[e.RowIndex-1].Cells[i].Value = dtg_ListeRails.Rows[e.RowIndex].Cells[i].Value;
							
							// remplacer le contenu de la colonne de la ligne courante par celui de la ligne precedente
							dtg_ListeRails.Rows[e.RowIndex].Cells[i].Value = save_str;
						}
					
					// The highlight follows the moved content to the row above.
					if(e.RowIndex >= 1)
					{
						dtg_ListeRails.Rows[e.RowIndex-1].Selected = true;
					}
				}
				
				// position down
				else if (e.ColumnIndex == no_col_position_down && e.RowIndex < dtg_ListeRails.RowCount-1)
				{
					// Moving down is allowed only above the last row. It is the mirror of the move
					// up, exchanging columns 1 to 9 with the row below.
					for(int i=no_col_deb_transfert;i<=no_col_fin_transfert;i++)
						{
							// sauvegarde du contenu de la cellule de la ligne suivante
							save_str = dtg_ListeRails.Rows[e.RowIndex+1].Cells[i].Value.ToString();
							
							// remplacer le contenu de la colonne de la ligne suivante par celui de la ligne courante
							dtg_ListeRails.Rows[e.RowIndex+1].Cells[i].Value = dtg_ListeRails.Rows[e.RowIndex].Cells[i].Value;
							
							// remplacer le contenu de la colonne de la ligne courante par celui de la ligne suivante
							dtg_ListeRails.Rows[e.RowIndex].Cells[i].Value = save_str;
						}
					
					// The highlight follows the moved content to the row below.
					if(e.RowIndex < dtg_ListeRails.RowCount-1)
					{
						dtg_ListeRails.Rows[e.RowIndex+1].Selected = true;
					}
				}
	
			} // fin si column est un dataGridViewButtonColumn
			
		} // fin dtg_ListeRails_CellContentClick
		
		// ------------------------------
		// evenement pour dessiner la colonne d'états d'etats (actif/inactif)
		private void dtg_ListeRails_CellPainting(object sender, System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
		{
			// Every icon is drawn at 18 by 18 pixels, centred in its cell.
			const int IMG_WIDTH = 18;
			const int IMG_HEIGHT = 18;
			
			
			// Same column positions as in the click handler. Column 10 shows the state taken from
			// column 9.
			int no_col_etat = 10;
			int no_col_up = 11;
			int no_col_down = 12;
			int no_col_ech = 13;
			

			// Header cells keep the default painting.
			if (e.RowIndex < 0)
			{
				return;
			}
			
			// The hidden state cell of the row being painted is read for the state icon of column
			// 10.
			DataGridViewCell cell = dtg_ListeRails.Rows[e.RowIndex].Cells[9];
			cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

			// bouton etat du compte 
			if (e.ColumnIndex == no_col_etat && e.RowIndex >= 0)
			{

				// The cell is first painted in full (background, border and button), then the icon
				// is drawn over it.
				e.Paint(e.CellBounds, DataGridViewPaintParts.All);
				
				// Centring example: a cell 32 wide and 24 high at (100, 50) gives posX = 100 + (32
				// - 18) / 2 = 107 and posY = 50 + (24 - 18) / 2 = 53.
				int posX = e.CellBounds.Left + (e.CellBounds.Width - IMG_WIDTH)/2;
				int posY = e.CellBounds.Top + (e.CellBounds.Height - IMG_HEIGHT)/2;
				
				// A state of 1 draws the active image; any other number draws the inactive one.
				if (int.Parse(cell.Value.ToString())==1)
				{
					e.Graphics.DrawImage(ObteVan.Properties.Resources.actif_1, new System.Drawing.Rectangle(posX, posY, IMG_WIDTH, IMG_HEIGHT));
				}
				else
				{
					e.Graphics.DrawImage(ObteVan.Properties.Resources.inactif_1, new System.Drawing.Rectangle(posX, posY, IMG_WIDTH, IMG_HEIGHT));
				}
				
				// Setting Handled keeps the grid from painting the cell again over the icon.
				e.Handled = true;
			}
			
			
			// position UP
			if (e.ColumnIndex == no_col_up && e.RowIndex > 0)
			{
				// The up arrow is drawn only from row 1 onward, matching the rows where a move up
				// is accepted; row 0 keeps its plain button.
				e.Paint(e.CellBounds, DataGridViewPaintParts.All);
				
				int posX = e.CellBounds.Left + (e.CellBounds.Width - IMG_WIDTH)/2;
				int posY = e.CellBounds.Top + (e.CellBounds.Height - IMG_HEIGHT)/2;
				
				e.Graphics.DrawImage(ObteVan.Properties.Resources.up_bleu1, new System.Drawing.Rectangle(posX, posY, IMG_WIDTH, IMG_HEIGHT));

				e.Handled = true;
			}
			
			// position DOWN
			if (e.ColumnIndex == no_col_down && e.RowIndex < dtg_ListeRails.RowCount-1)
			{
				// The down arrow is drawn only above the last row, matching the rows where a move
				// down is accepted.
				e.Paint(e.CellBounds, DataGridViewPaintParts.All);
				
				int posX = e.CellBounds.Left + (e.CellBounds.Width - IMG_WIDTH)/2;
				int posY = e.CellBounds.Top + (e.CellBounds.Height - IMG_HEIGHT)/2;
				
				e.Graphics.DrawImage(ObteVan.Properties.Resources.down_bleu1, new System.Drawing.Rectangle(posX, posY, IMG_WIDTH, IMG_HEIGHT));

				e.Handled = true;
			}
			
			// modifier IP
			if (e.ColumnIndex == no_col_ech && e.RowIndex >= 0 && e.RowIndex < dtg_ListeRails.RowCount )
			{
				// The edit-IP icon is drawn on every data row.
				e.Paint(e.CellBounds, DataGridViewPaintParts.All);
				
				int posX = e.CellBounds.Left + (e.CellBounds.Width - IMG_WIDTH)/2;
				int posY = e.CellBounds.Top + (e.CellBounds.Height - IMG_HEIGHT)/2;
				
				e.Graphics.DrawImage(ObteVan.Properties.Resources.btn_modifier, new System.Drawing.Rectangle(posX, posY, IMG_WIDTH, IMG_HEIGHT));

				e.Handled = true;
			}
		} // fin cell painting 

		
		private void dtg_ListeRails_DoubleClick(object sender, EventArgs e)
		{
			// rail_non_valide is reset to 0 before the clicked row becomes the default rail.
			rail.rail_non_valide=0;
			Maj_Rail_Defaut();
		}
		
		// ------------------------------
		// action cliquer sur une ligne du datagridview listant les rails
		private void Maj_Rail_Defaut()
		{
			// Makes the grid's current row the only active rail, stores its fields on rail and
			// refreshes the display for it.
			int ligne = 0;
			string adrip="";
			string adrmac="";
			string no_cam="";

			
			// Every state cell is set to "0" first, so after the next step exactly one row holds
			// "1".
			for(int i=0;i<dtg_ListeRails.RowCount;i++)
			{
				dtg_ListeRails.Rows[i].Cells[9].Value = "0";
			}
			
			// The row comes from the current cell, which after a double-click is on the row that
			// was clicked.
			ligne = dtg_ListeRails.CurrentCell.RowIndex;
			
			// This "1" is what makes the painting handler draw the active image on this row's
			// state button.
			dtg_ListeRails.Rows[ligne].Cells[9].Value = "1";
			
			// recupere les informations sur le rail selectionne
			string idx = dtg_ListeRails.Rows[ligne].Cells[0].Value.ToString();
			// The fields are read by column index: 1 IP, 2 MAC, 3 camera number, 4 port.
			adrip = dtg_ListeRails.Rows[ligne].Cells[1].Value.ToString();
			adrmac =dtg_ListeRails.Rows[ligne].Cells[2].Value.ToString();
			no_cam = dtg_ListeRails.Rows[ligne].Cells[3].Value.ToString();
			string find_port = dtg_ListeRails.Rows[ligne].Cells[4].Value.ToString();
			
			// sauvegarde pour consigne=1 
			rail.rail_selectionne = ligne;
			// rail_selectionne stores the grid row index, so it is the display position after any
			// reordering, not the Id in column 0.
			rail.rail_selectionne_ip = adrip;
			rail.rail_selectionne_mac = adrmac;
			rail.rail_no_cam = no_cam;

			// int.Parse needs the port cell to hold integer text; any other text throws here,
			// before the display and rail calls below run.
			rail.find_port = int.Parse(find_port);
			
			// affiche adresse IP du rail selectionne 
			txt_IP_Rail.Text = adrip;
			// The camera number is shown in the same wording on the label and in status bar item
			// 5.
			lbl_Camera_Selectionnee.Text = const_str.str_StatusBar_Cell6 +no_cam+".";
			
			// affichage dans la barre de status
			StatusBar.BarItems[5].BarItemText = const_str.str_StatusBar_Cell6+no_cam+".";
			
			// The selection fields are stored on rail before InitComRail and Maj_Infos_Rail are
			// called below.
			Console.WriteLine("Rail  non: {0}", rail.rail_non_valide);
			
			// actualiser la com du rail
			rail.InitComRail();
			
			// effectuer une demande de position rail
			Maj_Infos_Rail();
			
			// The transfer button becomes usable once a rail has been made the default.
			btn_Transfert_Rail.Enabled = true;
			
			// The refresh repaints the grid, so the painting handler shows the new active and
			// inactive images at once.
			this.Refresh();			
		}
		

	}
}
