/*
 * Full-screen view that turns keyboard input into rail and camera movement. Holding A or R starts
 * the rail forward or backward, and a timer ramps its speed up on each tick until the key is
 * released. Arrow keys and numpad plus and minus drive pan, tilt and zoom through CHCNetSDK,
 * sending a start command on key down and a stop command on key up. Escape, a click on the exit
 * icon or a double click on the video area all leave through Quitter_FullScreen. The caller sets
 * the public login and channel fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;


namespace ObteVan
{
    public partial class frm_PleinEcran : Form
    {
        /// <summary>
        /// Static, so the ramp step is shared by every instance of this form; it is reset to 0 on
        /// release of A or R.
        /// </summary>
        private static int inc_vitesse = 0;         // Incrément de la vitesse du rail pendant l'accélération
        /// <summary>
        /// Tick interval applied each time A or R is pressed; with 500 ms the rail reaches its top
        /// step after seven ticks, about 3.5 s.
        /// </summary>
        private static int timer_vitesse = 500;     // Vitesse de répétition de la timer (en ms)
        /// <summary>
        /// Direction read by the timer: 0 means forward and 1 means backward, matching the AVANCE
        /// and RECULE constants in the tick handler.
        /// </summary>
        private static int boutons_dep_av_ar = 0;   // indique si l'utilisateur a appuyé sur le bouton avance et recule

        /// <summary>
        /// Login handle passed to every PTZ call; the form does not set it, so it must be filled in
        /// before any arrow or zoom key is used.
        /// </summary>
        public int m_lUserID;
        public ObteVan.CHCNetSDK.NET_DVR_PTZSCOPE m_struPtzCfg1;
        public int m_lChannel = 1;
        public int PreSetNo;
        /// <summary>
        /// Preset table with room for 300 entries; this form does not read or write it.
        /// </summary>
        public CHCNetSDK.NET_DVR_PRESET_NAME[] m_struPreSetCfg = new ObteVan.CHCNetSDK.NET_DVR_PRESET_NAME[300];
        /// <summary>
        /// Speed passed to the pan, tilt and zoom calls.
        /// </summary>
        private uint vitesse_Rotation = 4;
        public frm_PleinEcran()
        {
            InitializeComponent();

            // Runs after InitializeComponent so it replaces the fixed location set by the
            // designer.
            Positionne_Icone_Reduction();
        }

        // positionne l'icone de sortie du fullscreen le plus bas à droite de l'écran
        private void Positionne_Icone_Reduction()
        {
            // Uses the primary screen bounds, not the form size, because the maximized borderless
            // form covers that screen.
            Rectangle resolution = Screen.PrimaryScreen.Bounds;
            int width = resolution.Width;
            int height = resolution.Height;

            // Keeps 60 px from the right and bottom edges; the icon is 39 x 38, so about 21 px
            // stays free. On a 1920 x 1080 screen it lands at (1860, 1020).
            pic_Quit_Fullscreen.Location = new System.Drawing.Point(width - 60, height - 60);

        }

        // le main windows envoi les valeurs de la camera IP

        #region Fonctions en rapport avec la camera IP

        private void frm_PleinEcran_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)  // Si touche escape
            {
                Quitter_FullScreen();
            }
            else
            {
                // The rail gets one immediate command at the current speed, and the timer then
                // raises that speed on each tick.
                if (e.KeyCode == Keys.A)
                {
                    
                    // Interval and direction are set before the first tick, so the tick handler
                    // always finds the right direction.
                    timer_boutons_av_ar.Interval = timer_vitesse;       // à chaque intervalle de temps, pendant l'emission, la vitesse augmente de 10%
                    timer_boutons_av_ar.Enabled = true; 
                    boutons_dep_av_ar = 0; 
                    Rail.rail.dep_Rail_Avant(); 
                }
                else
                {
                    if (e.KeyCode == Keys.R)
                    {
                        timer_boutons_av_ar.Interval = timer_vitesse; // à chaque intervalle de temps, pendant l'emission, la vitesse augmente de 10%
                        timer_boutons_av_ar.Enabled = true;
                        // Same sequence as A, with direction 1 so the timer drives vitesse_arriere
                        // and dep_Rail_Arriere.
                        boutons_dep_av_ar = 1; 
                        Rail.rail.dep_Rail_Arriere();
                    }
                    else
                    {

                        if (e.KeyCode == Keys.Up) // fleche vers le haut
                        {
                            
                            // Writes the login handle to the console before the tilt command.
                            Console.WriteLine("Keys.U: {0}", m_lUserID);
                            // Each key held down starts a continuous movement; it only ends when
                            // KeyUp sends the same command with the stop flag.
                            Mvt_Haut(true, vitesse_Rotation);
                        }
                        else
                        {
                            if (e.KeyCode == Keys.Down) // fleche vers le bas
                            {
                                Mvt_Bas(true, vitesse_Rotation); 
                            }
                            else
                            {
                                if (e.KeyCode == Keys.Left) // fleche vers la gauche
                                {
                                    Mvt_Gauche(true, vitesse_Rotation); 
                                }
                                else
                                {
                                    if (e.KeyCode == Keys.Right) // fleche  vers la droite
                                    {
                                        Mvt_Droite(true, vitesse_Rotation);
                                    }
                                    else
                                    {
                                        if (e.KeyCode == Keys.Add) // Zoom IN
                                        {
                                            Mvt_Zoom_IN(true);
                                        }
                                        else
                                        {
                                            if (e.KeyCode == Keys.Subtract) // Zoom out
                                            {
                                                Mvt_Zoom_OUT(true);
                                            }

                                        }
                                    }
                                
                                }
                            
                            
                            }



                        }

                    }
                
                }
            }
        }

        private void frm_PleinEcran_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing either rail key stops both directions the same way.
            if (e.KeyCode == Keys.A)
            {
                // The timer is stopped before the speeds are cleared so no later tick can send a
                // new movement command after the stop.
                timer_boutons_av_ar.Enabled = false;
                 Rail.rail.vitesse_avant = 0;
                 Rail.rail.vitesse_arriere = 0;
                 // Resetting the step means the next press ramps up again from the lowest speed.
                 inc_vitesse = 0;
                 Rail.rail.dep_Rail_Stop(); 
            }
            else
            {
                if (e.KeyCode == Keys.R)
                {
                    timer_boutons_av_ar.Enabled = false;
                     Rail.rail.vitesse_avant = 0;
                     Rail.rail.vitesse_arriere = 0;
                     inc_vitesse = 0;
                     Rail.rail.dep_Rail_Stop();
                }
                else
                {
                    if (e.KeyCode == Keys.Up) // fleche vers le haut
                    {
                        Mvt_Haut(false, vitesse_Rotation);
                    }
                    else
                    {
                        if (e.KeyCode == Keys.Down) // fleche vers le bas
                        {
                            Mvt_Bas(false, vitesse_Rotation); 
                        }
                        else
                        {
                            if (e.KeyCode == Keys.Left) // fleche vers la gauche
                            {
                                Mvt_Gauche(false, vitesse_Rotation); 
                            }
                            else
                            {
                                if (e.KeyCode == Keys.Right) // fleche  vers la droite
                                {
                                    Mvt_Droite(false, vitesse_Rotation);
                                }
                                else
                                {
                                    if (e.KeyCode == Keys.Add) // Zoom IN
                                    {
                                        Mvt_Zoom_IN(false);
                                    }
                                    else
                                    {
                                        if (e.KeyCode == Keys.Subtract) // Zoom out
                                        {
                                            Mvt_Zoom_OUT(false); 
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }

                }
            }
            
        }


        // Fonctions en rapport avec la caméra IP

        // etat (true = on appuie sur le bouton, falser = on relache le bouton de la souris)
        // vitesse : 0 à 7
        public void Mvt_Haut(Boolean etat, uint vitesse)
        {
            // The fourth argument is 0 on press and 1 on release, so the same command code both
            // starts and stops the tilt.
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.TILT_UP, 0,vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.TILT_UP, 1,vitesse);
            }
        }
        // etat (true = on appuie sur le bouton, falser = on relache le bouton de la souris)
        public void Mvt_Bas(Boolean etat, uint vitesse)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.TILT_DOWN, 0, vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.TILT_DOWN, 1, vitesse);
            }
        }
        /// <summary>
        /// Same press and release pattern as Mvt_Haut, with PAN_RIGHT.
        /// </summary>
        public void Mvt_Droite(Boolean etat, uint vitesse)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.PAN_RIGHT, 0, vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.PAN_RIGHT, 1, vitesse);
            }
        }
        /// <summary>
        /// Same press and release pattern, with PAN_LEFT.
        /// </summary>
        public void Mvt_Gauche(Boolean etat, uint vitesse)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.PAN_LEFT, 0, vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.PAN_LEFT, 1, vitesse);
            }
        }
        /// <summary>
        /// Uses the vitesse_Rotation field rather than a parameter, so zoom always runs at the
        /// rotation speed.
        /// </summary>
        public void Mvt_Zoom_IN(Boolean etat)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.ZOOM_IN, 0, vitesse_Rotation);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.ZOOM_IN, 1, vitesse_Rotation);
            }
        }
        /// <summary>
        /// Same pattern as Mvt_Zoom_IN, with ZOOM_OUT.
        /// </summary>
        public void Mvt_Zoom_OUT(Boolean etat)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.ZOOM_OUT, 0, vitesse_Rotation);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.ZOOM_OUT, 1, vitesse_Rotation);
            }
        }

        #endregion

        /// <summary>
        /// Shared exit path for the Escape key, the exit icon and a double click on the video area.
        /// </summary>
        private void Quitter_FullScreen()
        {
            // Clears the full-screen flag held by frm_Main so that form knows this view is gone.
            frm_Main.mode_PleinEcran = false;
            // OK is set before Close so a caller waiting on the dialog result gets OK.
            DialogResult = DialogResult.OK;                 // Ok, on quitte
            this.Close();
        }

        // Si on clique sur l'icone de reduction
        private void pic_Quit_Fullscreen_Click(object sender, EventArgs e)
        {
            Quitter_FullScreen();
        }

        // Si on double click sur l'IHM (on quitte le plein écran)
        private void RealPlayWnd_DoubleClick(object sender, EventArgs e)
        {
            Quitter_FullScreen();
        }


        /// <summary>
        /// Runs only while A or R is held; each tick raises the step and resends the movement at
        /// the matching speed.
        /// </summary>
        private void timer_boutons_av_ar_Tick(object sender, EventArgs e)
        {
            const int AVANCE = 0; 
            const int RECULE = 1;

            // The step stops at 70, so after the seventh tick every later tick resends the top
            // speed.
            if (inc_vitesse < 70)
            {
                // The step rises before the table is read, so the first tick already uses the
                // value for 10.
                inc_vitesse = inc_vitesse + 10;
            }
            
            // Only the speed field for the current direction changes; the other direction keeps
            // its value.
            if (boutons_dep_av_ar == AVANCE)
            {                
                if (inc_vitesse < 10)
                {
                    Rail.rail.vitesse_avant = 3;
                }
                // Worked ramp: tick 1 gives step 10 and speed 6, tick 2 gives 20 and 13, then each
                // tick adds 10 until step 70 and speed 63.
                if (inc_vitesse == 10)
                {
                    Rail.rail.vitesse_avant = 6;
                }
                if (inc_vitesse == 20)
                {
                    Rail.rail.vitesse_avant = 13;
                }
                if (inc_vitesse == 30)
                {
                    Rail.rail.vitesse_avant = 23;
                }
                if (inc_vitesse == 40)
                {
                    Rail.rail.vitesse_avant = 33;
                }
                if (inc_vitesse == 50)
                {
                    Rail.rail.vitesse_avant = 43;
                }
                if (inc_vitesse == 60)
                {
                    Rail.rail.vitesse_avant = 53;
                }
                if (inc_vitesse == 70)
                {
                    Rail.rail.vitesse_avant = 63;
                }
                // Resends the forward command with the new speed on every tick, including once the
                // top speed is reached.
                Rail.rail.dep_Rail_Avant();
            }
            else
            {
                // Same table as forward, written to vitesse_arriere.
                if (boutons_dep_av_ar == RECULE)
                {
                    if (inc_vitesse < 10)
                    {
                        Rail.rail.vitesse_arriere = 3;
                    }
                    if (inc_vitesse == 10)
                    {
                        Rail.rail.vitesse_arriere = 6;
                    }
                    if (inc_vitesse == 20)
                    {
                        Rail.rail.vitesse_arriere = 13;
                    }
                    if (inc_vitesse == 30)
                    {
                        Rail.rail.vitesse_arriere = 23;
                    }
                    if (inc_vitesse == 40)
                    {
                        Rail.rail.vitesse_arriere = 33;
                    }
                    if (inc_vitesse == 50)
                    {
                        Rail.rail.vitesse_arriere = 43;
                    }
                    if (inc_vitesse == 60)
                    {
                        Rail.rail.vitesse_arriere = 53;
                    }
                    if (inc_vitesse == 70)
                    {
                        Rail.rail.vitesse_arriere = 63;
                    }
                    // Resends the backward command on every tick with the speed just set.
                    Rail.rail.dep_Rail_Arriere(); 
                }
            }
        }


    }
}
