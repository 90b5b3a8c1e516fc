namespace ObteVan
{
    partial class frm_Adresse_IP
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_Annuler = new System.Windows.Forms.Button();
            this.btn_Valider = new System.Windows.Forms.Button();
            this.grp_Adresse_IP = new System.Windows.Forms.GroupBox();
            this.txt_Adresse_MAC = new System.Windows.Forms.TextBox();
            this.lbl_Adresse_MAC = new System.Windows.Forms.Label();
            this.txt_New_IP_1 = new System.Windows.Forms.TextBox();
            this.txt_New_IP_2 = new System.Windows.Forms.TextBox();
            this.txt_New_IP_3 = new System.Windows.Forms.TextBox();
            this.txt_New_IP_4 = new System.Windows.Forms.TextBox();
            this.txt_Old_IP_1 = new System.Windows.Forms.TextBox();
            this.txt_Old_IP_2 = new System.Windows.Forms.TextBox();
            this.txt_Old_IP_3 = new System.Windows.Forms.TextBox();
            this.txt_Old_IP_4 = new System.Windows.Forms.TextBox();
            this.lbl_New_IP = new System.Windows.Forms.Label();
            this.lbl_Old_IP = new System.Windows.Forms.Label();
            this.grp_Adresse_IP.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_Annuler
            // 
            this.btn_Annuler.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Annuler.Location = new System.Drawing.Point(299, 225);
            this.btn_Annuler.Name = "btn_Annuler";
            this.btn_Annuler.Size = new System.Drawing.Size(140, 44);
            this.btn_Annuler.TabIndex = 10;
            this.btn_Annuler.Text = "A&nnuler";
            this.btn_Annuler.UseVisualStyleBackColor = true;
            this.btn_Annuler.Click += new System.EventHandler(this.btn_Annuler_Click);
            // 
            // btn_Valider
            // 
            this.btn_Valider.Enabled = false;
            this.btn_Valider.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Valider.Location = new System.Drawing.Point(17, 225);
            this.btn_Valider.Name = "btn_Valider";
            this.btn_Valider.Size = new System.Drawing.Size(140, 44);
            this.btn_Valider.TabIndex = 9;
            this.btn_Valider.Text = "&Valider";
            this.btn_Valider.UseVisualStyleBackColor = true;
            this.btn_Valider.Click += new System.EventHandler(this.btn_Valider_Click);
            // 
            // grp_Adresse_IP
            // 
            this.grp_Adresse_IP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.grp_Adresse_IP.Controls.Add(this.txt_Adresse_MAC);
            this.grp_Adresse_IP.Controls.Add(this.lbl_Adresse_MAC);
            this.grp_Adresse_IP.Controls.Add(this.txt_New_IP_4);
            this.grp_Adresse_IP.Controls.Add(this.txt_New_IP_3);
            this.grp_Adresse_IP.Controls.Add(this.txt_New_IP_2);
            this.grp_Adresse_IP.Controls.Add(this.txt_New_IP_1);
            this.grp_Adresse_IP.Controls.Add(this.txt_Old_IP_4);
            this.grp_Adresse_IP.Controls.Add(this.txt_Old_IP_3);
            this.grp_Adresse_IP.Controls.Add(this.txt_Old_IP_2);
            this.grp_Adresse_IP.Controls.Add(this.txt_Old_IP_1);
            this.grp_Adresse_IP.Controls.Add(this.lbl_New_IP);
            this.grp_Adresse_IP.Controls.Add(this.lbl_Old_IP);
            this.grp_Adresse_IP.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grp_Adresse_IP.Location = new System.Drawing.Point(17, 45);
            this.grp_Adresse_IP.Name = "grp_Adresse_IP";
            this.grp_Adresse_IP.Size = new System.Drawing.Size(422, 160);
            this.grp_Adresse_IP.TabIndex = 11;
            this.grp_Adresse_IP.TabStop = false;
            this.grp_Adresse_IP.Text = "Configuration Rail ...";
            // 
            // txt_Adresse_MAC
            // 
            this.txt_Adresse_MAC.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_Adresse_MAC.Location = new System.Drawing.Point(175, 72);
            this.txt_Adresse_MAC.Name = "txt_Adresse_MAC";
            this.txt_Adresse_MAC.ReadOnly = true;
            this.txt_Adresse_MAC.Size = new System.Drawing.Size(205, 22);
            this.txt_Adresse_MAC.TabIndex = 4;
            this.txt_Adresse_MAC.TabStop = false;
            this.txt_Adresse_MAC.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbl_Adresse_MAC
            // 
            this.lbl_Adresse_MAC.AutoSize = true;
            this.lbl_Adresse_MAC.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Adresse_MAC.Location = new System.Drawing.Point(26, 75);
            this.lbl_Adresse_MAC.Name = "lbl_Adresse_MAC";
            this.lbl_Adresse_MAC.Size = new System.Drawing.Size(123, 16);
            this.lbl_Adresse_MAC.TabIndex = 9;
            this.lbl_Adresse_MAC.Text = "Adresse MAC Rail :";
            // 
            // txt_New_IP_1
            // 
            this.txt_New_IP_1.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_New_IP_1.Location = new System.Drawing.Point(175, 117);
            this.txt_New_IP_1.MaxLength = 3;
            this.txt_New_IP_1.Name = "txt_New_IP_1";
            this.txt_New_IP_1.Size = new System.Drawing.Size(40, 22);
            this.txt_New_IP_1.TabIndex = 5;
            this.txt_New_IP_1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txt_New_IP_1.TextChanged += new System.EventHandler(this.txt_New_IP_TextChanged);
            this.txt_New_IP_1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_New_IP_KeyPress);
            // 
            // txt_New_IP_2
            // 
            this.txt_New_IP_2.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_New_IP_2.Location = new System.Drawing.Point(230, 117);
            this.txt_New_IP_2.MaxLength = 3;
            this.txt_New_IP_2.Name = "txt_New_IP_2";
            this.txt_New_IP_2.Size = new System.Drawing.Size(40, 22);
            this.txt_New_IP_2.TabIndex = 6;
            this.txt_New_IP_2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txt_New_IP_2.TextChanged += new System.EventHandler(this.txt_New_IP_TextChanged);
            this.txt_New_IP_2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_New_IP_KeyPress);
            // 
            // txt_New_IP_3
            // 
            this.txt_New_IP_3.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_New_IP_3.Location = new System.Drawing.Point(285, 117);
            this.txt_New_IP_3.MaxLength = 3;
            this.txt_New_IP_3.Name = "txt_New_IP_3";
            this.txt_New_IP_3.Size = new System.Drawing.Size(40, 22);
            this.txt_New_IP_3.TabIndex = 7;
            this.txt_New_IP_3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txt_New_IP_3.TextChanged += new System.EventHandler(this.txt_New_IP_TextChanged);
            this.txt_New_IP_3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_New_IP_KeyPress);
            // 
            // txt_New_IP_4
            // 
            this.txt_New_IP_4.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_New_IP_4.Location = new System.Drawing.Point(340, 117);
            this.txt_New_IP_4.MaxLength = 3;
            this.txt_New_IP_4.Name = "txt_New_IP_4";
            this.txt_New_IP_4.Size = new System.Drawing.Size(40, 22);
            this.txt_New_IP_4.TabIndex = 8;
            this.txt_New_IP_4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txt_New_IP_4.TextChanged += new System.EventHandler(this.txt_New_IP_TextChanged);
            this.txt_New_IP_4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_New_IP_KeyPress);
            // 
            // txt_Old_IP_1
            // 
            this.txt_Old_IP_1.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_Old_IP_1.Location = new System.Drawing.Point(175, 41);
            this.txt_Old_IP_1.MaxLength = 3;
            this.txt_Old_IP_1.Name = "txt_Old_IP_1";
            this.txt_Old_IP_1.ReadOnly = true;
            this.txt_Old_IP_1.Size = new System.Drawing.Size(40, 22);
            this.txt_Old_IP_1.TabIndex = 0;
            this.txt_Old_IP_1.TabStop = false;
            this.txt_Old_IP_1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txt_Old_IP_2
            // 
            this.txt_Old_IP_2.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_Old_IP_2.Location = new System.Drawing.Point(230, 41);
            this.txt_Old_IP_2.MaxLength = 3;
            this.txt_Old_IP_2.Name = "txt_Old_IP_2";
            this.txt_Old_IP_2.ReadOnly = true;
            this.txt_Old_IP_2.Size = new System.Drawing.Size(40, 22);
            this.txt_Old_IP_2.TabIndex = 1;
            this.txt_Old_IP_2.TabStop = false;
            this.txt_Old_IP_2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txt_Old_IP_3
            // 
            this.txt_Old_IP_3.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_Old_IP_3.Location = new System.Drawing.Point(285, 41);
            this.txt_Old_IP_3.MaxLength = 3;
            this.txt_Old_IP_3.Name = "txt_Old_IP_3";
            this.txt_Old_IP_3.ReadOnly = true;
            this.txt_Old_IP_3.Size = new System.Drawing.Size(40, 22);
            this.txt_Old_IP_3.TabIndex = 2;
            this.txt_Old_IP_3.TabStop = false;
            this.txt_Old_IP_3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txt_Old_IP_4
            // 
            this.txt_Old_IP_4.Font = new System.Drawing.Font("Arial", 9.75F);
            this.txt_Old_IP_4.Location = new System.Drawing.Point(340, 41);
            this.txt_Old_IP_4.MaxLength = 3;
            this.txt_Old_IP_4.Name = "txt_Old_IP_4";
            this.txt_Old_IP_4.ReadOnly = true;
            this.txt_Old_IP_4.Size = new System.Drawing.Size(40, 22);
            this.txt_Old_IP_4.TabIndex = 3;
            this.txt_Old_IP_4.TabStop = false;
            this.txt_Old_IP_4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbl_New_IP
            // 
            this.lbl_New_IP.AutoSize = true;
            this.lbl_New_IP.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_New_IP.Location = new System.Drawing.Point(26, 120);
            this.lbl_New_IP.Name = "lbl_New_IP";
            this.lbl_New_IP.Size = new System.Drawing.Size(140, 16);
            this.lbl_New_IP.TabIndex = 11;
            this.lbl_New_IP.Text = "Nouvelle adresse IP :";
            // 
            // lbl_Old_IP
            // 
            this.lbl_Old_IP.AutoSize = true;
            this.lbl_Old_IP.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Old_IP.Location = new System.Drawing.Point(26, 44);
            this.lbl_Old_IP.Name = "lbl_Old_IP";
            this.lbl_Old_IP.Size = new System.Drawing.Size(106, 16);
            this.lbl_Old_IP.TabIndex = 10;
            this.lbl_Old_IP.Text = "Adresse IP Rail :";
            // 
            // frm_Adresse_IP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 310);
            this.Controls.Add(this.btn_Annuler);
            this.Controls.Add(this.btn_Valider);
            this.Controls.Add(this.grp_Adresse_IP);
            this.MinimumSize = new System.Drawing.Size(461, 310);
            this.Name = "frm_Adresse_IP";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frm_Adresse_IP";
            this.Load += new System.EventHandler(this.frm_Adresse_IP_Load);
            this.grp_Adresse_IP.ResumeLayout(false);
            this.grp_Adresse_IP.PerformLayout();
            this.ResumeLayout(false);

            //=============================
            // Langue
            //=============================
            this.btn_Annuler.Text       = ObteVan.QuadaZo_funcs.lang.annuler;
            this.btn_Valider.Text       = ObteVan.QuadaZo_funcs.lang.valider;
            this.grp_Adresse_IP.Text    = ObteVan.QuadaZo_funcs.lang.config_rail + " ...";
            this.lbl_Adresse_MAC.Text   = ObteVan.QuadaZo_funcs.lang.mac_rail + " :";
            this.lbl_Old_IP.Text        = ObteVan.QuadaZo_funcs.lang.ip_rail + " :";
            //=============================
        }

        #endregion

        private System.Windows.Forms.Button btn_Annuler;
        private System.Windows.Forms.Button btn_Valider;
        private System.Windows.Forms.GroupBox grp_Adresse_IP;
        private System.Windows.Forms.TextBox txt_Adresse_MAC;
        private System.Windows.Forms.Label lbl_Adresse_MAC;
        private System.Windows.Forms.TextBox txt_New_IP_1;
        private System.Windows.Forms.TextBox txt_New_IP_2;
        private System.Windows.Forms.TextBox txt_New_IP_3;
        private System.Windows.Forms.TextBox txt_New_IP_4;
        private System.Windows.Forms.TextBox txt_Old_IP_1;
        private System.Windows.Forms.TextBox txt_Old_IP_2;
        private System.Windows.Forms.TextBox txt_Old_IP_3;
        private System.Windows.Forms.TextBox txt_Old_IP_4;
        private System.Windows.Forms.Label lbl_New_IP;
        private System.Windows.Forms.Label lbl_Old_IP;
    }
}
