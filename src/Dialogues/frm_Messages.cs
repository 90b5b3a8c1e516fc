// Petite fenêtre d'attente affichée (Show) puis fermée par rail.Modif_IP_Rail pendant l'envoi au rail.
using System.Drawing;
using System.Windows.Forms;

namespace ObteVan.Dialogues
{
    public class frm_Messages : Form
    {
        public frm_Messages(int no_message)
        {
            Label lbl_Message = new Label();
            lbl_Message.Dock = DockStyle.Fill;
            lbl_Message.TextAlign = ContentAlignment.MiddleCenter;
            lbl_Message.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            if (no_message == 1)
            {
                lbl_Message.Text = "Modification de l'adresse IP du rail en cours...";
            }
            Controls.Add(lbl_Message);

            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ClientSize = new Size(400, 80);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            // Rail.cs shows this window and then blocks the UI thread: draw it as soon as it is shown.
            Shown += delegate { Refresh(); };
        }

        // Mono ignores the close message of a form while another form's modal loop runs, and
        // rail.Modif_IP_Rail runs inside frm_Adresse_IP's: the message closes this window itself.
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x10) Dispose(); else base.WndProc(ref m);
        }
    }
}
