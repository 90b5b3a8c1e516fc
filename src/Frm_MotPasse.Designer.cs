namespace ObteVan
{
    partial class frm_MotPasse
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_MotPasse));
            this.pic_logo = new System.Windows.Forms.PictureBox();
            this.btn_Annuler = new System.Windows.Forms.Button();
            this.btn_Valider = new System.Windows.Forms.Button();
            this.grp_Mdp = new System.Windows.Forms.GroupBox();
            this.txt_MDP = new System.Windows.Forms.TextBox();
            this.lbl_Mdp = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pic_logo)).BeginInit();
            this.grp_Mdp.SuspendLayout();
            this.SuspendLayout();
            // 
            // pic_logo
            // 
            this.pic_logo.BackColor = System.Drawing.Color.Transparent;
            this.pic_logo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pic_logo.BackgroundImage")));
            this.pic_logo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pic_logo.Location = new System.Drawing.Point(0, 30);
            this.pic_logo.Name = "pic_logo";
            this.pic_logo.Size = new System.Drawing.Size(460, 70);
            this.pic_logo.TabIndex = 28;
            this.pic_logo.TabStop = false;
            // 
            // btn_Annuler
            // 
            this.btn_Annuler.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Annuler.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btn_Annuler.Location = new System.Drawing.Point(310, 295);
            this.btn_Annuler.Name = "btn_Annuler";
            this.btn_Annuler.Size = new System.Drawing.Size(140, 44);
            this.btn_Annuler.TabIndex = 2;
            this.btn_Annuler.Text = "A&nnuler";
            this.btn_Annuler.UseVisualStyleBackColor = true;
            this.btn_Annuler.Click += new System.EventHandler(this.btn_Annuler_Click);
            // 
            // btn_Valider
            // 
            this.btn_Valider.Enabled = false;
            this.btn_Valider.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Valider.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btn_Valider.Location = new System.Drawing.Point(11, 295);
            this.btn_Valider.Name = "btn_Valider";
            this.btn_Valider.Size = new System.Drawing.Size(140, 44);
            this.btn_Valider.TabIndex = 1;
            this.btn_Valider.Text = "&Valider";
            this.btn_Valider.UseVisualStyleBackColor = true;
            this.btn_Valider.Click += new System.EventHandler(this.btn_Valider_Click);
            // 
            // grp_Mdp
            // 
            this.grp_Mdp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.grp_Mdp.Controls.Add(this.txt_MDP);
            this.grp_Mdp.Controls.Add(this.lbl_Mdp);
            this.grp_Mdp.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grp_Mdp.Location = new System.Drawing.Point(11, 124);
            this.grp_Mdp.Name = "grp_Mdp";
            this.grp_Mdp.Size = new System.Drawing.Size(439, 145);
            this.grp_Mdp.TabIndex = 1;
            this.grp_Mdp.TabStop = false;
            this.grp_Mdp.Text = "Déverouillage de l'application .....";
            // 
            // txt_MDP
            // 
            this.txt_MDP.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_MDP.Location = new System.Drawing.Point(127, 72);
            this.txt_MDP.MaxLength = 30;
            this.txt_MDP.Name = "txt_MDP";
            this.txt_MDP.PasswordChar = '*';
            this.txt_MDP.Size = new System.Drawing.Size(293, 22);
            this.txt_MDP.TabIndex = 0;
            this.txt_MDP.TextChanged += new System.EventHandler(this.txt_MDP_TextChanged);
            // 
            // lbl_Mdp
            // 
            this.lbl_Mdp.AutoSize = true;
            this.lbl_Mdp.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Mdp.Location = new System.Drawing.Point(26, 75);
            this.lbl_Mdp.Name = "lbl_Mdp";
            this.lbl_Mdp.Size = new System.Drawing.Size(95, 16);
            this.lbl_Mdp.TabIndex = 9;
            this.lbl_Mdp.Text = ObteVan.QuadaZo_funcs.lang.mdp + " :";
            // 
            // frm_MotPasse
            // 
            this.AcceptButton = this.btn_Valider;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 400);
            this.Controls.Add(this.pic_logo);
            this.Controls.Add(this.btn_Annuler);
            this.Controls.Add(this.btn_Valider);
            this.Controls.Add(this.grp_Mdp);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(461, 400);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(461, 400);
            this.Name = "frm_MotPasse";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frm_MotPasse";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.frm_MotPasse_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frm_MotPasse_FormClosing);
            this.Load += new System.EventHandler(this.frm_MotPasse_Load);
            this.Shown += new System.EventHandler(this.frm_MotPasse_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pic_logo)).EndInit();
            this.grp_Mdp.ResumeLayout(false);
            this.grp_Mdp.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.PictureBox pic_logo;
        private System.Windows.Forms.Button btn_Annuler;
        private System.Windows.Forms.Button btn_Valider;
        private System.Windows.Forms.GroupBox grp_Mdp;
        private System.Windows.Forms.TextBox txt_MDP;
        private System.Windows.Forms.Label lbl_Mdp;
    }
}
