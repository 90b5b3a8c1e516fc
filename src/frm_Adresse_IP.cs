// Dialogue de changement de l'adresse IP d'un rail (jumeau de frm_Dome) : saisie de la nouvelle IP puis envoi au rail.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using XCoolForm;

using ObteVan.QuadaZo_funcs;
using ObteVan.Const_String;
using ObteVan.Rail;

namespace ObteVan
{
    public partial class frm_Adresse_IP : XCoolForm.XCoolForm
    {
        /// <summary>
        /// Set by the caller before the form is shown. adip_Nouvelle_IP stays "" unless the change
        /// is confirmed, and the caller then keeps the old address.
        /// </summary>
        public static   string  adip_IP_Actuelle     = "";
        public static   string  adip_MAC_Actuelle    = "";
        public static   string  adip_Port_Decouverte = "";
        public static   string  adip_Nouvelle_IP     = "";

        // Plage maximum pour une adresse IP.
        public static   int     Valeur_Max_Bloc_IP   = 255;

        private XmlThemeLoader  xtl                 = new XmlThemeLoader();

        public frm_Adresse_IP()
        {
            InitializeComponent();
        }

        private void frm_Adresse_IP_Load(object sender, EventArgs e)
        {
            //===================================================================
            // Paramètres Style
            //===================================================================
            this.TitleBar.TitleBarCaption                           = "RAILDOME : FreeMotion - V8";
            this.TitleBar.TitleBarType                              = XCoolForm.XTitleBar.XTitleBarType.Simple;
            this.TitleBar.TitleBarFill                              = XCoolForm.XTitleBar.XTitleBarFill.Image;
            this.TitleBar.TitleBarButtons[0].ButtonFillMode         = XCoolForm.XTitleBarButton.XButtonFillMode.Event;
            this.TitleBar.TitleBarButtons[1].ButtonFillMode         = XCoolForm.XTitleBarButton.XButtonFillMode.Event;
            this.TitleBar.TitleBarButtons[2].ButtonFillMode         = XCoolForm.XTitleBarButton.XButtonFillMode.Event;
            // Added on every load, and BarItems[0] below assumes it is the first item.
            this.StatusBar.BarItems.Add(new XCoolForm.XStatusBar.XBarItem(400, ""));
            this.StatusBar.BarItems[0].ItemTextAlign                = StringAlignment.Near;
            this.StatusBar.EllipticalGlow                           = true;

            xtl.ThemeForm   = this;
            string  xml_Style    = Path.Combine(Application.StartupPath ,
                                                ObteVan.QuadaZo_funcs.funcs_QuadaZo.nom_theme);

            xtl.ApplyTheme( xml_Style );
            //===================================================================

            adip_Nouvelle_IP = "";

            // adip_IP_Actuelle must hold four dot-separated parts, as in frm_Dome.
            string[]    sl = adip_IP_Actuelle.Split( '.' );

            txt_Old_IP_1.Text       = sl[0];
            txt_Old_IP_2.Text       = sl[1];
            txt_Old_IP_3.Text       = sl[2];
            txt_Old_IP_4.Text       = sl[3];

            txt_Adresse_MAC.Text    = adip_MAC_Actuelle;

            txt_New_IP_1.Select();
        } // frm_Adresse_IP_Load

        private void txt_New_IP_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The dot moves focus to the next box. It is then refused by the digit test below, so
            // it never appears in the text.
            if (e.KeyChar == '.')
            {
                SelectNextControl(((TextBox)sender), true, true, true, true);
            }

            // Control keys such as Backspace still pass.
            if (!(char.IsControl(e.KeyChar)) && !(char.IsDigit(e.KeyChar)))
            {
                e.Handled = true;
            }
        } // txt_New_IP_KeyPress

        private void txt_New_IP_TextChanged(object sender, EventArgs e)
        {
            TextBox txt = (TextBox)sender;

            // Setting txt.Text here raises TextChanged again. "255" is valid, so that second pass
            // runs Validite_Adresse_IP; e.g. typing "300" ends as "255".
            if( !IP_Bloc_Valide( txt.Text ) )
            {
                // Same as frm_Dome: an empty or out-of-range block is replaced with 255.
                txt.Text = Valeur_Max_Bloc_IP.ToString();
            }
            else
                Validite_Adresse_IP();

        } // txt_New_IP_TextChanged

        /// <summary>
        /// MaxLength 3 and the digit-only keys keep typed text between 0 and 999. "256" is refused,
        /// and "007" is accepted as 7.
        /// </summary>
        private bool IP_Bloc_Valide( string bloc_ip )
        {
            bool    valide      = false;

            if( !bloc_ip.Equals( "" ) )
            {
                int num_bloc = int.Parse( bloc_ip );

                if( (num_bloc >= 0) &&
                    (num_bloc <= Valeur_Max_Bloc_IP ) )
                {
                    valide = true;
                }
            }

            return valide;
        } // IP_Bloc_Valide

        private void Validite_Adresse_IP()
        {
            // The button starts disabled and turns on only once all four boxes hold a value from 0
            // to 255. Boxes never typed in stay empty and keep it off.
            btn_Valider.Enabled = IP_Bloc_Valide( txt_New_IP_1.Text ) && IP_Bloc_Valide( txt_New_IP_2.Text ) &&
                                  IP_Bloc_Valide( txt_New_IP_3.Text ) && IP_Bloc_Valide( txt_New_IP_4.Text );
        } // Validite_Adresse_IP

        private void btn_Valider_Click(object sender, EventArgs e)
        {
            // Blocks are joined as typed, so "010" stays "010" in the address.
            string  nouvelle_IP  = txt_New_IP_1.Text + "." +
                                   txt_New_IP_2.Text + "." +
                                   txt_New_IP_3.Text + "." +
                                   txt_New_IP_4.Text;

            switch (MessageBox.Show(const_str.str_Sauve_IP_Conf_1 +
                                    adip_IP_Actuelle    +
                                    const_str.str_Sauve_IP_Conf_2 +
                                    nouvelle_IP         +
                                    const_str.str_Sauve_IP_Conf_3,
                                    const_str.str_Titre_Sauve_IP,
                                    MessageBoxButtons.YesNo))
            {
                case DialogResult.Yes:
                    // Modif_IP_Rail reads the new address from adip_Nouvelle_IP.
                    adip_Nouvelle_IP = nouvelle_IP;
                    rail.Modif_IP_Rail();

                    // The dialog closes only on Yes; No leaves it open so the address can be
                    // edited again.
                    Close();
                    break;

                case DialogResult.No:
                    adip_Nouvelle_IP = "";
                    break;
            }
        } // btn_Valider_Click

        private void btn_Annuler_Click(object sender, EventArgs e)
        {
            adip_Nouvelle_IP = "";

            Close();
        } // btn_Annuler_Click
    }
}
