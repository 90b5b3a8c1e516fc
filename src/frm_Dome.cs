/*
 * Runs a dialog that links a dome to a rail. It shows the rail's IP address and MAC, and takes the
 * dome's IP address in four octet boxes plus a port, a login and a password. On confirmation it
 * writes these into row idx_Rail of funcs_QuadaZo.liste_Rails, columns 5 to 8. The caller passes
 * data in and out through the public statics, which Maj_Infos_IP reads when the form loads. The
 * input handlers set four flags and refresh Valider through Teste_Validite_Saisies, which enables
 * it only when all four flags are true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using XCoolForm;

using ObteVan.QuadaZo_funcs;
using ObteVan.Const_String;

namespace ObteVan
{
    public partial class frm_Dome : XCoolForm.XCoolForm
    {
        // Variable publique permettant de vérifier
        // si une plage IP est valide ou non.
        public static       bool Validite_Bloc_IP;

        /// <summary>
        /// Row of funcs_QuadaZo.liste_Rails that Valider and Annuler write. It has to be set before
        /// either button is clicked.
        /// </summary>
        public static       int idx_Rail;

        /// <summary>
        /// Validity flags for the dome IP, port, login and password, set by the TextChanged
        /// handlers. They start false, so Valider stays disabled until each input has been checked.
        /// </summary>
        public bool         IP_Ok;
        public bool         Port_Ok;
        public bool         User_OK;
        public bool         Pwd_OK;
        // Plage maximum pour une adresse IP.
        public static       int Valeur_Max_Bloc_IP = 255;

        /// <summary>
        /// Rail's current IP address in dotted form and its MAC, set by the caller before the form
        /// loads. Maj_Infos_IP splits the IP on '.' and reads parts 0 to 3, so it needs at least
        /// four parts.
        /// </summary>
        public static   string  adip_IP_Actuelle  = "";
        public static   string  adip_MAC_Actuelle = "";
        public static   string  dome_IP = "";
        public static   string  dome_Port = "";
        public static   string  dome_User = "";
        public static   string  dome_Pwd  = "";

        // 27/03/16
        private XmlThemeLoader  xtl                 = new XmlThemeLoader();

        public frm_Dome()
        {
            // Only builds the controls; the statics are read later, in frm_Dome_Load, so the
            // caller can set them between construction and showing the form.
            InitializeComponent();
        }

        /// <summary>
        /// A l'affichage du programme...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_Dome_Load(object sender, EventArgs e)
        {
            //===================================================================
            // Paramètres Style
            //===================================================================

            this.TitleBar.TitleBarCaption                           = "RAILDOME : FreeMotion - V8";
            this.TitleBar.TitleBarType                              = XCoolForm.XTitleBar.XTitleBarType.Simple;
            this.TitleBar.TitleBarFill                              = XCoolForm.XTitleBar.XTitleBarFill.Image;
            // Title bar buttons 0 to 2 are drawn through events, and the one status bar item added
            // below is 400 wide with empty text.
            this.TitleBar.TitleBarButtons[0].ButtonFillMode         = XCoolForm.XTitleBarButton.XButtonFillMode.Event;
            this.TitleBar.TitleBarButtons[1].ButtonFillMode         = XCoolForm.XTitleBarButton.XButtonFillMode.Event;
            this.TitleBar.TitleBarButtons[2].ButtonFillMode         = XCoolForm.XTitleBarButton.XButtonFillMode.Event;
            this.StatusBar.BarItems.Add(new XCoolForm.XStatusBar.XBarItem(400, ""));
            this.StatusBar.BarItems[0].ItemTextAlign                = StringAlignment.Near;
            this.StatusBar.EllipticalGlow                           = true;

            // The loader needs the form before ApplyTheme runs. The theme XML is looked up in the
            // executable's folder under funcs_QuadaZo.nom_theme.
            xtl.ThemeForm   = this;
            string  xml_Style    = Path.Combine(Application.StartupPath ,
                                                ObteVan.QuadaZo_funcs.funcs_QuadaZo.nom_theme);

            xtl.ApplyTheme( xml_Style );
            //===================================================================


            Maj_Infos_IP();
            // Focus starts on the first dome octet, the first editable box.
            txt_New_IP_1.Select();

            //=============================
            // Langue
            //=============================
            grp_Adresse_IP.Text    = ObteVan.QuadaZo_funcs.lang.param_dome;
            // These override the texts set in InitializeComponent; the group caption here has no "
            // ..." suffix.
            btn_Annuler.Text       = ObteVan.QuadaZo_funcs.lang.annuler;
            btn_Valider.Text       = ObteVan.QuadaZo_funcs.lang.valider;
            //=============================
        } // frm_Dome_Load

        /// <summary>
        /// Mise à jour des infos IP.
        /// </summary>
        private void Maj_Infos_IP()
        {
            // Récupère l'adresse IP du Rail existant.
            string[]    sl;

            // The rail boxes are read-only and have no TextChanged handler, so filling them
            // changes no flag.
            sl = adip_IP_Actuelle.Split( '.' );

            txt_Old_IP_1.Text       = sl[0];
            txt_Old_IP_2.Text       = sl[1];
            txt_Old_IP_3.Text       = sl[2];
            txt_Old_IP_4.Text       = sl[3];

            // Récupère l'adresse MAC du Rail.
            txt_Adresse_MAC.Text = adip_MAC_Actuelle;

            // Maj Adresse IP si elle existe.
            if( !dome_IP.Equals( "" ) )
            {
                // Each assignment fires that box's TextChanged handler. Once the fourth octet is
                // set, Validite_Adresse_IP sees all four filled and sets IP_Ok. The port, login
                // and password assignments below then set their own flags, each re-running
                // Teste_Validite_Saisies, so stored values can enable Valider as soon as the form
                // shows.
                sl = dome_IP.Split( '.' );

                txt_New_IP_1.Text = sl[0];
                txt_New_IP_2.Text = sl[1];
                txt_New_IP_3.Text = sl[2];
                txt_New_IP_4.Text = sl[3];
            }

            // Maj Port dome s'il existe.
            if( !dome_Port.Equals( "" ) )
            {
                txt_PortDome.Text = dome_Port;
            }

            // Maj Identifiant s'il existe.
            if( !dome_User.Equals( "" ) )
            {
                txt_UserDome.Text = dome_User;
            }

            // Maj Mot de passe s'il existe.
            if( !dome_Pwd.Equals( "" ) )
            {
                txt_PwdDome.Text = dome_Pwd;
            }

        } // Maj_Infos_IP

        private void txt_New_IP_1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                SelectNextControl(((TextBox)sender), true, true, true, true);
            }

            if (!(char.IsControl(e.KeyChar)) && !(char.IsDigit(e.KeyChar)))
            {
                e.Handled = true;
            }
        } // txt_New_IP_1_KeyPress

        /// <summary>
        /// Same filtering and '.' jump as the first octet box.
        /// </summary>
        private void txt_New_IP_2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                SelectNextControl(((TextBox)sender), true, true, true, true);
            }

            if (!(char.IsControl(e.KeyChar)) && !(char.IsDigit(e.KeyChar)))
            {
                e.Handled = true;
            }

        } // txt_New_IP_2_KeyPress

        private void txt_New_IP_3_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                SelectNextControl(((TextBox)sender), true, true, true, true);
            }

            if (!(char.IsControl(e.KeyChar)) && !(char.IsDigit(e.KeyChar)))
            {
                e.Handled = true;
            }

        } // txt_New_IP_3_KeyPress

        private void txt_New_IP_4_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                SelectNextControl(((TextBox)sender), true, true, true, true);
            }

            if (!(char.IsControl(e.KeyChar)) && !(char.IsDigit(e.KeyChar)))
            {
                e.Handled = true;
            }

        } // txt_New_IP_4_KeyPress

        /// <summary>
        /// An invalid octet is overwritten with "255", which fires this handler again with a valid
        /// value and so reaches Validite_Adresse_IP. Example: typing 3, 0, 0 gives "3" and "30",
        /// both valid, then "300", which becomes "255". Clearing the box also gives "255", since
        /// empty text is invalid.
        /// </summary>
        private void txt_New_IP_1_TextChanged(object sender, EventArgs e)
        {
            Validite_Bloc_IP = IP_Bloc_Valide( txt_New_IP_1.Text );

            if( !Validite_Bloc_IP )
            {
                txt_New_IP_1.Text = Valeur_Max_Bloc_IP.ToString();
            }
            else
                Validite_Adresse_IP();

        }  // txt_New_IP_1_TextChanged

        /// <summary>
        /// Returns true only for text that parses as an integer from 0 to Valeur_Max_Bloc_IP. Empty
        /// text returns false.
        /// </summary>
        private bool IP_Bloc_Valide( string bloc_ip )
        {
            bool    valide      = false;
            int     num_bloc    = 0;

            if( !bloc_ip.Equals( "" ) )
            {
                // Typed keys are digits only (KeyPress), but pasted text is not: anything that is
                // not a number is invalid. MaxLength 3 keeps the value under 1000.
                if( int.TryParse( bloc_ip, out num_bloc ) &&
                    (num_bloc >= 0) && 
                    (num_bloc <= Valeur_Max_Bloc_IP ) )
                {
                    valide = true;
                }
            }

            return valide;
        } // IP_Bloc_Valide

        /// <summary>
        /// Same rule as the first octet, applied to the second box.
        /// </summary>
        private void txt_New_IP_2_TextChanged(object sender, EventArgs e)
        {
            Validite_Bloc_IP = IP_Bloc_Valide( txt_New_IP_2.Text );

            if( !Validite_Bloc_IP )
            {
                txt_New_IP_2.Text = Valeur_Max_Bloc_IP.ToString();
            }
            else
                Validite_Adresse_IP();

        }  // txt_New_IP_2_TextChanged

        private void txt_New_IP_3_TextChanged(object sender, EventArgs e)
        {
            Validite_Bloc_IP = IP_Bloc_Valide( txt_New_IP_3.Text );

            if( !Validite_Bloc_IP )
            {
                txt_New_IP_3.Text = Valeur_Max_Bloc_IP.ToString();
            }
            else
                Validite_Adresse_IP();

        }  // txt_New_IP_3_TextChanged

        private void txt_New_IP_4_TextChanged(object sender, EventArgs e)
        {
            Validite_Bloc_IP = IP_Bloc_Valide( txt_New_IP_4.Text );

            if( !Validite_Bloc_IP )
            {
                txt_New_IP_4.Text = Valeur_Max_Bloc_IP.ToString();
            }
            else
                Validite_Adresse_IP();

        }  // txt_New_IP_4_TextChanged

        /// <summary>
        /// Does nothing while any octet box is empty, leaving IP_Ok as it was. Otherwise it sets
        /// IP_Ok from the range check on all four octets. It calls Teste_Validite_Saisies only when
        /// the address passes.
        /// </summary>
        private void Validite_Adresse_IP()
        {
            // Récupération des valeurs bloc IP.
            string  ip_1    = txt_New_IP_1.Text;
            string  ip_2    = txt_New_IP_2.Text;
            string  ip_3    = txt_New_IP_3.Text;
            string  ip_4    = txt_New_IP_4.Text;

            if( !ip_1.Equals( "" ) && !ip_2.Equals( "" ) &&
                !ip_3.Equals( "" ) && !ip_4.Equals( "" ) )
            {
                if( (int.Parse( ip_1 ) >= 0) && (int.Parse( ip_1 ) <= Valeur_Max_Bloc_IP) &&
                    (int.Parse( ip_2 ) >= 0) && (int.Parse( ip_2 ) <= Valeur_Max_Bloc_IP) &&
                    (int.Parse( ip_3 ) >= 0) && (int.Parse( ip_3 ) <= Valeur_Max_Bloc_IP) &&
                    (int.Parse( ip_4 ) >= 0) && (int.Parse( ip_4 ) <= Valeur_Max_Bloc_IP) )
                {
                    IP_Ok   = true;

                    Teste_Validite_Saisies();
                }
                else
                    IP_Ok   = false;
            }
        } // Validite_Adresse_IP

        /// <summary>
        /// Called after every flag change. It enables Valider only when all four flags are true and
        /// disables it again as soon as any one is false.
        /// </summary>
        public void Teste_Validite_Saisies()
        {
            if( IP_Ok && Port_Ok && User_OK && Pwd_OK )
            {
                btn_Valider.Enabled = true;
            }
            else
                btn_Valider.Enabled = false;

        } // Teste_Validite_Saisies

        /// <summary>
        /// Only digits and control keys such as Backspace can be typed into the port box.
        /// </summary>
        private void txt_PortDome_KeyPress(object sender, KeyPressEventArgs e)
        {
            if( !(char.IsControl(e.KeyChar)) && !(char.IsDigit(e.KeyChar)) )
            {
                e.Handled = true;
            }
        } // txt_PortDome_KeyPress

        private void txt_PortDome_TextChanged(object sender, EventArgs e)
        {
            // Port_Ok is cleared first, so empty or out-of-range text leaves it false. Example:
            // "8080" passes, while "0" and "70000" do not.
            Port_Ok     = false;

            if( txt_PortDome.TextLength > 0 )
            {
                // MaxLength 5 limits the text to 0..99999; pasted text that is not a number is
                // invalid. The range check then rejects 0 and anything above 65535.
                int     Port_Dome;

                if( int.TryParse( txt_PortDome.Text, out Port_Dome ) && (Port_Dome > 0) && (Port_Dome <= 65535 ) )
                {
                    Port_Ok = true;
                }
            }

            Teste_Validite_Saisies();
        } // txt_PortDome_TextChanged

        private void txt_UserDome_TextChanged(object sender, EventArgs e)
        {
            // A login needs at least two characters: "a" leaves User_OK false, while "ab" sets it.
            if( txt_UserDome.TextLength > 1 )
            {
                User_OK = true;
            }
            else
                User_OK = false;

            Teste_Validite_Saisies();
        }

        private void txt_PwdDome_TextChanged(object sender, EventArgs e)
        {
            // Same two-character minimum for the password: "x" leaves Pwd_OK false, while "xy"
            // sets it.
            if( txt_PwdDome.TextLength > 1 )
            {
                Pwd_OK = true;
            }
            else
                Pwd_OK = false;

            Teste_Validite_Saisies();
        }

        private void btn_Valider_Click(object sender, EventArgs e)
        {
            // The statics are overwritten before the question is asked, so they hold the typed
            // values whatever the answer is.
            dome_IP  = txt_New_IP_1.Text + "." +
                       txt_New_IP_2.Text + "." +
                       txt_New_IP_3.Text + "." +
                       txt_New_IP_4.Text;

            dome_Port = txt_PortDome.Text;
            dome_User = txt_UserDome.Text;
            dome_Pwd  = txt_PwdDome.Text;

            // The confirmation text is built from const_str parts around the new dome IP and the
            // rail's IP.
            switch (MessageBox.Show(const_str.str_Dome_Partie1 + 
                                    dome_IP             + 
                                    const_str.str_Dome_Partie2 + 
                                    adip_IP_Actuelle    +
                                    const_str.str_Dome_Partie3,
                                    const_str.str_Titre_Dome,
                                    MessageBoxButtons.YesNo))
            {
                case DialogResult.Yes:
                    // Yes stores the IP, port, login and password in columns 5, 6, 7 and 8 of the
                    // rail's row, then closes the dialog.
                    ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 5]  = dome_IP;
                    ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 6]  = dome_Port;
                    ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 7]  = dome_User;
                    ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 8]  = dome_Pwd;

                    Close();
                    break;

                case DialogResult.No:
                    // dome_IP goes back to the rail's stored dome, so a later Annuler wipes the
                    // rail's dome columns only when it has none. Port, user and password stay in
                    // the statics.
                    dome_IP = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 5];
                    break;
            }
        } // btn_Valider_Click

        private void btn_Annuler_Click(object sender, EventArgs e)
        {
            // dome_IP is empty here when the caller passed no dome IP and no No answer restored
            // one from the row. In that case columns 5 to 8 of the rail's row are blanked before
            // closing.
            if( dome_IP.Equals("") )
            {
                ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 5]  = "";
                ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 6]  = "";
                ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 7]  = "";
                ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[idx_Rail, 8]  = "";
            }

            Close();
        } // btn_Annuler_Click
    }
}
