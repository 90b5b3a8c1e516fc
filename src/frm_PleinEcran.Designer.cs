namespace ObteVan
{
    partial class frm_PleinEcran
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
            this.components = new System.ComponentModel.Container();
            this.pic_Quit_Fullscreen = new System.Windows.Forms.PictureBox();
            this.RealPlayWnd = new System.Windows.Forms.PictureBox();
            this.timer_boutons_av_ar = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pic_Quit_Fullscreen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RealPlayWnd)).BeginInit();
            this.SuspendLayout();
            // 
            // pic_Quit_Fullscreen
            // 
            this.pic_Quit_Fullscreen.Image = global::ObteVan.Properties.Resources.btn_SortieFullscreen;
            this.pic_Quit_Fullscreen.Location = new System.Drawing.Point(233, 211);
            this.pic_Quit_Fullscreen.Name = "pic_Quit_Fullscreen";
            this.pic_Quit_Fullscreen.Size = new System.Drawing.Size(39, 38);
            this.pic_Quit_Fullscreen.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_Quit_Fullscreen.TabIndex = 1;
            this.pic_Quit_Fullscreen.TabStop = false;
            this.pic_Quit_Fullscreen.Click += new System.EventHandler(this.pic_Quit_Fullscreen_Click);
            // 
            // RealPlayWnd
            // 
            this.RealPlayWnd.BackColor = System.Drawing.Color.Black;
            this.RealPlayWnd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RealPlayWnd.Location = new System.Drawing.Point(0, 0);
            this.RealPlayWnd.Name = "RealPlayWnd";
            this.RealPlayWnd.Size = new System.Drawing.Size(284, 261);
            this.RealPlayWnd.TabIndex = 0;
            this.RealPlayWnd.TabStop = false;
            this.RealPlayWnd.DoubleClick += new System.EventHandler(this.RealPlayWnd_DoubleClick);
            // 
            // timer_boutons_av_ar
            // 
            this.timer_boutons_av_ar.Tick += new System.EventHandler(this.timer_boutons_av_ar_Tick);
            // 
            // frm_PleinEcran
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.pic_Quit_Fullscreen);
            this.Controls.Add(this.RealPlayWnd);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_PleinEcran";
            this.ShowInTaskbar = false;
            this.Text = "frm_PleinEcran";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frm_PleinEcran_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frm_PleinEcran_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.pic_Quit_Fullscreen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RealPlayWnd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public System.Windows.Forms.PictureBox RealPlayWnd;
        private System.Windows.Forms.PictureBox pic_Quit_Fullscreen;
        public System.Windows.Forms.Timer timer_boutons_av_ar;
    }
}
