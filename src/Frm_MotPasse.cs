using System;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Imaging;

using ObteVan.QuadaZo_funcs;

using XCoolForm;




namespace ObteVan
{
    public partial class frm_MotPasse : XCoolForm.XCoolForm
    {
        public static string Mdp_Brirezo = "<MOT_DE_PASSE>"; 
        /// <summary>
        /// Static, so the caller can read it after the dialog closes. Load and Annuler reset it to
        /// false, and only an exact match in btn_Valider_Click sets it true.
        /// </summary>
        public static bool Mdp_Valide = false;        // Autorisation dégagé si le mot de passe est correct
        /// <summary>
        /// Static flag that stays true from Load until FormClosing, so other code can tell whether
        /// this dialog is currently shown.
        /// </summary>
        public static bool Fenetre_Ouverte = false;     // Indicateur d'fenêtre ouverte

        private XmlThemeLoader xtl = new XmlThemeLoader();
        public frm_MotPasse()
        {
            InitializeComponent();           
        }

        private void frm_MotPasse_Load(object sender, EventArgs e)
        {

            ColorConverter cc = new ColorConverter();

			// Set a title
            this.TitleBar.TitleBarCaption = "BRIREZO : FreeMotion - V8";

            // Set the title bar type to square
            this.TitleBar.TitleBarType = XTitleBar.XTitleBarType.Square;

            // Set the title bar fill mode to solid
            this.TitleBar.TitleBarFill = XTitleBar.XTitleBarFill.Solid;

            // Set button fill modes to square
            this.TitleBar.TitleBarButtons[0].ButtonFillMode = XTitleBarButton.XButtonFillMode.Square;
            this.TitleBar.TitleBarButtons[1].ButtonFillMode = XTitleBarButton.XButtonFillMode.Square;
            this.TitleBar.TitleBarButtons[2].ButtonFillMode = XTitleBarButton.XButtonFillMode.Square;


            // Add a bar item
            this.StatusBar.BarItems.Add(new XStatusBar.XBarItem(400, ""));

            // Set text font alignment
            this.StatusBar.BarItems[0].ItemTextAlign = StringAlignment.Near;

            // Set the glow effect ellipticial
            this.StatusBar.EllipticalGlow = true;

		    // Initialize a new theme loader and set its form to this one.
            xtl.ThemeForm = this;

            // Get the path to the example theme
            string themePath = System.IO.Path.Combine(Application.StartupPath, ObteVan.QuadaZo_funcs.funcs_QuadaZo.nom_theme);

            // Apply the theme to the form
            xtl.ApplyTheme(themePath);

            lbl_Mdp.Text = ObteVan.QuadaZo_funcs.lang.mdp + " : ";
            grp_Mdp.Text = ObteVan.QuadaZo_funcs.lang.deverouillage_appli + "...";
            btn_Valider.Text = ObteVan.QuadaZo_funcs.lang.valider ;
            btn_Annuler .Text = ObteVan.QuadaZo_funcs.lang.annuler ;


            // Reset on every showing, so an unlock from an earlier showing does not carry over if
            // this one is cancelled or closed.
            Mdp_Valide = false;
            this.ActiveControl = txt_MDP;
            txt_MDP.Text = "";
            Fenetre_Ouverte = true;

        }

        private void btn_Annuler_Click(object sender, EventArgs e)
        {
            Mdp_Valide = false; 
            this.Close();
        }

        private void txt_MDP_TextChanged(object sender, EventArgs e)
        {
            // Valider is disabled while the field is empty. Since it is also the AcceptButton,
            // pressing Enter on an empty field does nothing.
            if (txt_MDP.TextLength >= 1)
            {
                btn_Valider.Enabled = true;
            }
            else
            {
                btn_Valider.Enabled = false; 
            }

            
            
        }

        private void btn_Valider_Click(object sender, EventArgs e)
        {
            // Exact, case-sensitive comparison with no trimming, so a leading or trailing space
            // makes the match fail.
            if (txt_MDP.Text.Equals(Mdp_Brirezo))
            {
                Mdp_Valide = true; 
                this.Close();
            }
            else
            {
                // The dialog stays open on failure. When the message box closes this form is
                // activated again, and the Activated handler empties the field, which disables
                // Valider.
                MessageBox.Show(ObteVan.QuadaZo_funcs.lang.mdp_incorrect + "\n\n" + ObteVan.QuadaZo_funcs.lang.reessayer, ObteVan.QuadaZo_funcs.lang.erreur_saisie + "...");
                Mdp_Valide  = false; 
            }
        }

        private void frm_MotPasse_FormClosing(object sender, FormClosingEventArgs e)
        {
            Fenetre_Ouverte = false; 
        }

        private void frm_MotPasse_Activated(object sender, EventArgs e)
        {
            // Runs each time the form regains focus, so text typed before switching away is always
            // discarded.
            this.ActiveControl = txt_MDP;
            txt_MDP.Text = "";
        }

        private void frm_MotPasse_Shown(object sender, EventArgs e)
        {
            this.ActiveControl = txt_MDP;
            txt_MDP.Text = "";
        }

    }
}
