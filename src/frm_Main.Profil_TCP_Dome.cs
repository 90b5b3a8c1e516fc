/*
 * Edits and stores a one-row TCP capture profile, and drives a network PTZ dome camera through
 * CHCNetSDK. On the profile side, the text boxes and the source/destination role in
 * Clavier_TCP.TCP_Source_Destination decide whether saving is allowed. Saving fills the shared
 * static array funcs_QuadaZo.liste_Profil_Capture and calls the XML writer; loading calls the XML
 * reader and copies that same array back into the controls. On the dome side, ConnexionAuto_Dome
 * initialises the SDK, Connect_Dome logs in with the selected rail's settings, and Preview_Dome
 * opens live view. The fields m_lUserID and m_lRealHandle hold -1 when there is no session or live
 * view, and every PTZ and preset call relies on m_lUserID.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObteVan
{
    public partial class frm_Main : XCoolForm.XCoolForm
    {
        /// <summary>
        /// Resets both the source and destination halves of the TCP form to blank, inactive and
        /// unscannable, and clears the shared role. An empty role keeps
        /// Teste_Integrite_Infos_Capture_TCP from enabling the save button until a role is chosen
        /// again.
        /// </summary>
        private void Effacer_Config_TCP()
        {
            txt_Mask_MAC_Clavier_TCP.Text = "";
            txt_IP_Clavier_Source.Text = "";
            pic_TCP_Source.BackgroundImage = ObteVan.Properties.Resources.inactif;
            btn_Scan_IP_Clavier_Source.Enabled = false;
            txt_Mask_MAC_Rail_TCP.Text = "";
            txt_IP_Rail_Destination.Text = "";
            pic_TCP_Destination.BackgroundImage = ObteVan.Properties.Resources.inactif;
            btn_Scan_IP_Rail_Destination.Enabled = false;
            txt_Port_Ecoute_TCP.Text = "";
            txt_Port_Ecoute_HTTP_TCP.Text = "";
            chk_Scan_Demarrage_Actif.Checked = false;

            // The role is static state in Clavier_TCP, so clearing it here also affects every
            // other reader of TCP_Source_Destination.
            ObteVan.Clavier.Clavier_TCP.TCP_Source_Destination = "";

            // This must come last, because unchecking the box above can raise
            // chk_Scan_Demarrage_Actif_CheckedChanged, which turns the save button back on.
            btn_Enregistrer_Config_TCP.Enabled = false;
        }

        /// <summary>
        /// Saving is allowed when a role is set and at least one of the two ports is filled in. For
        /// example, role "SOURCE" with TCP port "8000" and an empty HTTP port enables it; an empty
        /// role disables it whatever the ports hold.
        /// </summary>
        private void Teste_Integrite_Infos_Capture_TCP()
        {
            // Both sides of the OR share the role test, so this amounts to: role non-empty AND
            // (TCP port non-empty OR HTTP port non-empty).
            if ((ObteVan.Clavier.Clavier_TCP.TCP_Source_Destination != "" && txt_Port_Ecoute_TCP.Text != "") || (ObteVan.Clavier.Clavier_TCP.TCP_Source_Destination != "" && txt_Port_Ecoute_HTTP_TCP.Text != ""))
            {
                btn_Enregistrer_Config_TCP.Enabled = true;
            }
            else
            {
                btn_Enregistrer_Config_TCP.Enabled = false;
            }
        }


        /// <summary>
        /// Re-checks after every key release, so the button state follows typing as well as
        /// deletion.
        /// </summary>
        private void txt_Port_Ecoute_TCP_KeyUp(object sender, KeyEventArgs e)
        {
            Teste_Integrite_Infos_Capture_TCP();
        }


        private void btn_Enregistrer_Config_TCP_Click(object sender, EventArgs e)
        {
            // Any answer other than Yes, including closing the box, leaves the stored profile
            // untouched.
            DialogResult Resultat = MessageBox.Show(ObteVan.Const_String.const_str.str_Sauve_Sauvegarde_Capture_TCP, ObteVan.Const_String.const_str.str_Titre_Sauvegarde_Capture_TCP, MessageBoxButtons.YesNo);

            if (Resultat != DialogResult.Yes)
            {
                return;
            }

            Sauvegarde_Profil_TCP();
        }


        /// <summary>
        /// Builds the profile as a single row of six strings, in the order MAC mask, IP, TCP port,
        /// HTTP port, role, and start-up scan flag. It then asks for the XML write.
        /// </summary>
        private void Sauvegarde_Profil_TCP()
        {
            // A new 1x6 array replaces whatever the shared field held, so an earlier loaded
            // profile is discarded before it is rebuilt.
            ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture = new string[1, 6];

            string mac = "";
            string ip = "";

            // The MAC and IP come from the source controls or the destination controls depending
            // on the role. A role that is neither "SOURCE" nor "DESTINATION" leaves both as empty
            // strings.
            if (ObteVan.Clavier.Clavier_TCP.TCP_Source_Destination == "SOURCE")
            {
                mac = txt_Mask_MAC_Clavier_TCP.Text;
                ip = txt_IP_Clavier_Source.Text;
            }
            else if (ObteVan.Clavier.Clavier_TCP.TCP_Source_Destination == "DESTINATION")
            {
                mac = txt_Mask_MAC_Rail_TCP.Text;
                ip = txt_IP_Rail_Destination.Text;
            }

            ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 0] = mac;
            ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 1] = ip;
            ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 2] = txt_Port_Ecoute_TCP.Text;
            ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 3] = txt_Port_Ecoute_HTTP_TCP.Text;
            // Column 4 stores the role itself, and Maj_Gestion_Capture_TCP uses it on load to
            // choose which controls to refill.
            ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 4] = ObteVan.Clavier.Clavier_TCP.TCP_Source_Destination;
            // The check box is stored as "1" or "0"; on load only "1" counts as checked.
            if (chk_Scan_Demarrage_Actif.Checked == true)
            {
                ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 5] = "1";
            }
            else
            {
                ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 5] = "0";
            }


            // The writer takes no arguments, so the row above has to be complete before this call.
            ObteVan.QuadaZo_funcs.funcs_QuadaZo.xml_Ecriture_Params_CaptureTCP();

        }

        private void btn_Charger_Config_TCP_Click(object sender, EventArgs e)
        {
            Maj_Gestion_Capture_TCP();
        }



        /// <summary>
        /// Mirrors Sauvegarde_Profil_TCP: after the XML read, row 0 of the shared array is copied
        /// into the controls using the same column layout.
        /// </summary>
        private void Maj_Gestion_Capture_TCP()
        {
            ObteVan.QuadaZo_funcs.funcs_QuadaZo.xml_Lecture_Params_CaptureTCP();

            // The loaded role becomes the current role, so a later
            // Teste_Integrite_Infos_Capture_TCP or save works on it.
            ObteVan.Clavier.Clavier_TCP.TCP_Source_Destination = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 4];

            // Only the exact text "SOURCE" picks the source controls. Every other value, including
            // an empty or missing role, falls to the destination branch.
            if (ObteVan.Clavier.Clavier_TCP.TCP_Source_Destination == "SOURCE")
            {
                txt_Mask_MAC_Clavier_TCP.Text = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 0];
                txt_IP_Clavier_Source.Text = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 1];
                txt_Port_Ecoute_TCP.Text = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 2];
                txt_Port_Ecoute_HTTP_TCP.Text = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 3];

                // The indicator images show the loaded side as active and the other as inactive.
                pic_TCP_Source.BackgroundImage = ObteVan.Properties.Resources.actif;
                pic_TCP_Destination.BackgroundImage = ObteVan.Properties.Resources.inactif;

            }
            else
            {
                txt_Mask_MAC_Rail_TCP.Text = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 0];
                txt_IP_Rail_Destination.Text = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 1];
                txt_Port_Ecoute_TCP.Text = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 2];
                txt_Port_Ecoute_HTTP_TCP.Text = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 3];

                pic_TCP_Source.BackgroundImage = ObteVan.Properties.Resources.inactif;
                pic_TCP_Destination.BackgroundImage = ObteVan.Properties.Resources.actif;

            }
            // Changing Checked here can raise chk_Scan_Demarrage_Actif_CheckedChanged, which
            // enables the save button.
            if (ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Profil_Capture[0, 5] == "1")
            {
                chk_Scan_Demarrage_Actif.Checked = true;
            }
            else
            {
                chk_Scan_Demarrage_Actif.Checked = false;
            }
        }


        private void txt_Port_Ecoute_TCP_TextChanged(object sender, EventArgs e)
        {
            // Text that is not a number (empty, or pasted: the key filter only blocks typed
            // characters) leaves the previous value in place.
            int port;
            if (int.TryParse(txt_Port_Ecoute_TCP.Text, out port))
            {
                // Each successful parse writes straight to the shared Clavier_TCP port, so the
                // value changes while the user is still typing, before anything is saved.
                ObteVan.Clavier.Clavier_TCP.Port_Camera_Destination = port;
            }


        }

        /// <summary>
        /// Any toggle of the box enables saving, even when the role or ports are empty, because
        /// Teste_Integrite_Infos_Capture_TCP is not called here.
        /// </summary>
        private void chk_Scan_Demarrage_Actif_CheckedChanged(object sender, EventArgs e)
        {
            if (btn_Enregistrer_Config_TCP.Enabled == false)
            {
                btn_Enregistrer_Config_TCP.Enabled = true;
            }
        }

        private void txt_Port_Ecoute_HTTP_TCP_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control characters such as Backspace get through; setting Handled
            // drops any other typed character before it reaches the box.
            if ((char.IsControl(e.KeyChar) == false) && (char.IsDigit(e.KeyChar) == false))
            {
                e.Handled = true;
            }
        }

        private void txt_Port_Ecoute_HTTP_TCP_KeyUp(object sender, KeyEventArgs e)
        {
            Teste_Integrite_Infos_Capture_TCP();
        }

        private void txt_Port_Ecoute_HTTP_TCP_TextChanged(object sender, EventArgs e)
        {
            // Same parse rule as the TCP port: text that is not a number leaves the previous value.
            int port;
            if (int.TryParse(txt_Port_Ecoute_HTTP_TCP.Text, out port))
            {
                // Updates the shared HTTP port in the same way as the TCP handler updates its
                // port.
                ObteVan.Clavier.Clavier_TCP.Port_Camera_Destination_Http = port;
            }
        }

        #region Evenement Rail
        private void btn_Rail_Avant_Click(object sender, EventArgs e)
        {

        }

        private void btn_Rail_Arriere_Click(object sender, EventArgs e)
        {

        }
        #endregion Evenement Rail

        #region Evennement DOME


        /// <summary>
        /// Works as a toggle on m_lUserID. With no session it logs in using the selected rail's row
        /// and starts live view. With a session it logs out, unless live view is still running.
        /// </summary>
        private void Connect_Dome()
        {

            if (m_lUserID < 0)
            {
                // In liste_Rails, columns 5 to 8 of the selected rail row hold the dome address,
                // port, user name and password, in that order.
                string DVRIPAddress = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[ObteVan.Rail.rail.rail_selectionne, 5];
                // int.Parse throws on an empty or non-numeric port in the rail list.
                int DVRPortNumber = int.Parse(ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[ObteVan.Rail.rail.rail_selectionne, 6]);
                string DVRUserName = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[ObteVan.Rail.rail.rail_selectionne, 7];
                string DVRPassword = ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[ObteVan.Rail.rail.rail_selectionne, 8];

                //登录设备 Login the device  
                CHCNetSDK.NET_DVR_DEVICEINFO_V30 DeviceInfo = new CHCNetSDK.NET_DVR_DEVICEINFO_V30();
                // The SDK returns a negative user ID on failure; every later PTZ, preset and
                // preview call uses this ID.
                m_lUserID = CHCNetSDK.NET_DVR_Login_V30(DVRIPAddress, DVRPortNumber, DVRUserName, DVRPassword, ref DeviceInfo);
                if (m_lUserID < 0)
                {
                    iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    str = "NET_DVR_Login_V30 failed, error code= " + iLastErr; //登录失败，输出错误号 Failed to login, and output the error code
                    MessageBox.Show(str);

                    // The preset controls are enabled only while a login has succeeded.
                    Activer_Boutons_PTZ(false);
                    return;
                }
                else
                {
                    Activer_Boutons_PTZ(true);
                    //登录成功  Login successfully
                    Preview_Dome();
                }

            }
            else
            {
                // Logging out is refused while a live view handle is open; Preview_Dome or the
                // disconnect button has to close it first.
                if (m_lRealHandle >= 0)
                {
                    MessageBox.Show("Please stop live view firstly");
                    return;
                }

                //注销登录 Logout the device
                if (!CHCNetSDK.NET_DVR_Logout(m_lUserID))
                {
                    iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    str = "NET_DVR_Logout failed, error code= " + iLastErr;
                    MessageBox.Show(str);
                    return;
                }
                // Reset only after the logout succeeds, so a failed logout leaves the session
                // marked as open.
                m_lUserID = -1;
            }

        }

        /// <summary>
        /// Enables or disables the preset combo and its three buttons together.
        /// </summary>
        private void Activer_Boutons_PTZ(bool etat)
        {
            //Boutons PTZ
            combo_PTZ_Preset.Enabled = etat;
            btn_PTZ_Set_Preset.Enabled = etat;
            btn_PTZ_Call_Preset.Enabled = etat;
            btn_PTZ_Delete_Preset.Enabled = etat;
        }
        private void btn_PTZ_Connexion_Click(object sender, EventArgs e)
        {
            ConnexionAuto_Dome();
        }

        /// <summary>
        /// Runs only when Camera_SansRail is 1. It initialises the SDK on each call, then connects
        /// if the selected rail has a dome address in column 5.
        /// </summary>
        private void ConnexionAuto_Dome()
        {


            #region Caméra seule
            if (Camera_SansRail == 1)
            {
                //Initialisation Dvr NVR
                m_bInitSDK = CHCNetSDK.NET_DVR_Init();
                if (m_bInitSDK == false)
                {
                    MessageBox.Show("NET_DVR_Init error!");
                    return;
                }
                else
                {
                    // An empty address stops here with a message that names the rail from column 1
                    // of its row, and no login is attempted.
                    if (ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[ObteVan.Rail.rail.rail_selectionne, 5].Equals(""))
                    {
                        MessageBox.Show("Aucun Dome n'a été configuré pour le Rail:" + ObteVan.QuadaZo_funcs.funcs_QuadaZo.liste_Rails[ObteVan.Rail.rail.rail_selectionne, 1] + " !");
                    }
                    else
                    {
                        Connect_Dome();
                    }

                }
            }
            #endregion Caméra seule
        }


        /// <summary>
        /// Prévisualisation du  Dôme
        /// </summary>
        private void Preview_Dome()
        {
            // A live view needs a logged-in session.
            if (m_lUserID < 0)
            {
                MessageBox.Show("Connectez-vous au périphérique SVP.");
                return;
            }


            // Like Connect_Dome, this toggles: with no open handle it starts live view, and with
            // one it stops it.
            if (m_lRealHandle < 0)
            {
                CHCNetSDK.NET_DVR_PREVIEWINFO lpPreviewInfo = new CHCNetSDK.NET_DVR_PREVIEWINFO();
                // The stream is drawn into the full-screen form's window or the embedded one,
                // depending on mode_PleinEcran at the moment the view opens. Switching modes later
                // does not move an open stream.
                if (mode_PleinEcran == true)
                {
                    lpPreviewInfo.hPlayWnd = PleinEcran.RealPlayWnd.Handle;//预览窗口 live view window
                }
                else
                {
                    lpPreviewInfo.hPlayWnd = RealPlayWnd.Handle;//预览窗口 live view window
                }


                lpPreviewInfo.lChannel = 1;//Preview the 1st channel 
                lpPreviewInfo.dwStreamType = 0;//0-Main Stream,1-Sub Stream,2-Stream 3,3-Stream 4, and so on
                lpPreviewInfo.dwLinkMode = 0;//0- TCP Mode,1- UDP Mode,2- Multicast Mode,3- RTP Mode,4-RTP/RTSP,5-RSTP/HTTP
                lpPreviewInfo.bBlocked = true; //0- Non Blocking Streaming, 1- Blocking Streaming
                lpPreviewInfo.dwDisplayBufNum = 1; //Play Buffer number
                lpPreviewInfo.byProtoType = 0;
                lpPreviewInfo.byPreviewMode = 0;

                // The delegate is created once and then reused on later previews.
                if (RealData == null)
                {
                    RealData = new CHCNetSDK.REALDATACALLBACK(RealDataCallBack);//预览实时流回调函数 Real-Time Streaming 
                }

                IntPtr pUser = IntPtr.Zero;//User data 

                //Open live view
                m_lRealHandle = CHCNetSDK.NET_DVR_RealPlay_V40(m_lUserID, ref lpPreviewInfo, null, pUser);
                // On failure m_lRealHandle stays negative, so the next call tries to open the view
                // again.
                if (m_lRealHandle < 0)
                {
                    iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    str = "NET_DVR_RealPlay_V40 failed, error code= " + iLastErr; //预览失败，输出错误号 failed to start live view, and output the error code.
                    MessageBox.Show(str);
                    return;
                }
            }
            else
            {
                //Stop live view
                if (!CHCNetSDK.NET_DVR_StopRealPlay(m_lRealHandle))
                {
                    iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    str = "NET_DVR_StopRealPlay failed, error code= " + iLastErr;
                    MessageBox.Show(str);
                    return;
                }
                // Only a successful stop clears the handle.
                m_lRealHandle = -1;
            }
        }

        public void RealDataCallBack(Int32 lRealHandle, UInt32 dwDataType, IntPtr pBuffer, UInt32 dwBufSize, IntPtr pUser)
        {

        }

        /// <summary>
        /// Reads the dome's zoom range into ptz_ZoomPosMin and ptz_ZoomPosMax.
        /// </summary>
        private void Recupere_Infos_PTZ()//字符串转换   将NET_DVR_PTZSCOPE结构中的wZoomPosMax与wZoomPosMin，由串转换为实型
                                         //Character conversion, Convert the wZoomPosMax and wZoomPosMin parameters in structure NET_DVR_PTZSCOPE from string to float.

        {
            uint dwReturned = 0;
            // The managed struct is copied into unmanaged memory of its marshalled size, the SDK
            // fills that memory, and the result is copied back.
            int size_PtzScope = Marshal.SizeOf(m_struPtzCfg1);
            IntPtr ptrPtzScope = Marshal.AllocHGlobal(size_PtzScope);
            Marshal.StructureToPtr(m_struPtzCfg1, ptrPtzScope, false);

            if (!CHCNetSDK.NET_DVR_GetDVRConfig(m_lUserID, CHCNetSDK.NET_DVR_GET_PTZSCOPE, -1, ptrPtzScope, (uint)size_PtzScope, ref dwReturned))
            {
                iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                str = "NET_DVR_GetDVRConfig échoué, code Erreur= " + iLastErr; //NET_DVR_GET_PTZSCOPE failed, output the error code
                // The buffer is freed on both paths before returning.
                Marshal.FreeHGlobal(ptrPtzScope);
                MessageBox.Show(str);
                return;
            }
            else
            {
                m_struPtzCfg1 = (CHCNetSDK.NET_DVR_PTZSCOPE)Marshal.PtrToStructure(ptrPtzScope, typeof(CHCNetSDK.NET_DVR_PTZSCOPE));
                Marshal.FreeHGlobal(ptrPtzScope);
                ushort wZoomPosTemp;

                // The zoom value is written out as hexadecimal digits, those digits are read back
                // as a decimal number, and the result is scaled by 0.1. For example, 0x0300
                // becomes "300", then 300, then 30.0f. A hex digit a to f makes Convert.ToUInt16
                // throw FormatException.
                wZoomPosTemp = Convert.ToUInt16(Convert.ToString(m_struPtzCfg1.wZoomPosMax, 16));//先把wZoomPosMax转换成i∧ 再转换成X∧型//First convert wZoomPosMax into int16 and then change it into string type.
                ptz_ZoomPosMax = wZoomPosTemp * 0.1f;//10倍  This parameter is decimal, and times 10 to intergral.

                ushort wZoomPosTemp1 = Convert.ToUInt16(Convert.ToString(m_struPtzCfg1.wZoomPosMin, 16));
                ptz_ZoomPosMin = wZoomPosTemp1 * 0.1f;
            }
        }

        /// <summary>
        /// Reads the dome's current position and derives ptz_ZoomPos with the same
        /// hex-digit-to-decimal and 0.1 scaling as Recupere_Infos_PTZ.
        /// </summary>
        public void infos_PTZ_Actuelles()
        {
            uint dwReturned = 0;
            int size_PtzPos = Marshal.SizeOf(m_struPtzCfg);//结构体的大小
            IntPtr ptrPtzPos = Marshal.AllocHGlobal(size_PtzPos);//分配存储空间
            Marshal.StructureToPtr(m_struPtzCfg, ptrPtzPos, false);//将结构体类型输入存储空间

            // Channel -1 is passed, as in Recupere_Infos_PTZ, instead of m_lChannel.
            if (!CHCNetSDK.NET_DVR_GetDVRConfig(m_lUserID, CHCNetSDK.NET_DVR_GET_PTZPOS, -1, ptrPtzPos, (uint)size_PtzPos, ref dwReturned))
            {
                iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                str = "NET_DVR_GetDVRConfig échoué, code erreur =" + iLastErr; //NET_DVR_GET_PTZPOS失败，错误号:NET_DVR_GET_PTZPOS=293；
                Marshal.FreeHGlobal(ptrPtzPos);
                MessageBox.Show(str);
                return;
            }
            else
            {
                m_struPtzCfg = (CHCNetSDK.NET_DVR_PTZPOS)Marshal.PtrToStructure(ptrPtzPos, typeof(CHCNetSDK.NET_DVR_PTZPOS));//将空间数据类型客户端规定的CHCNetSDK.NET_DVR_PTZPOS型
                Marshal.FreeHGlobal(ptrPtzPos);
                
                ushort wZoomPosTemp;
                // For example, a wZoomPos of 0x0125 becomes "125", then 125, then 12.5f.
                wZoomPosTemp = Convert.ToUInt16(Convert.ToString(m_struPtzCfg.wZoomPos, 16));
                ptz_ZoomPos = wZoomPosTemp * 0.1f;
            }
        }

        #endregion Evennement DOME

        #region Mouvements



        /// <summary>
        /// In this movement method and each one below it, the fourth SDK argument is 0 while the
        /// control is pressed and 1 on release. The pic_PTZ MouseDown/MouseUp pairs use this to
        /// start a movement on press and stop it on release.
        /// </summary>
        public void Mvt_Haut(bool etat, uint vitesse)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.TILT_UP, 0, vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.TILT_UP, 1, vitesse);
            }

        }

        public void Mvt_Bas(bool etat, uint vitesse)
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

        public void Mvt_Droite(bool etat, uint vitesse)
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

        public void Mvt_Gauche(bool etat, uint vitesse)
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

        public void Mvt_Haut_Gauche(bool etat, uint vitesse)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.UP_LEFT, 0, vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.UP_LEFT, 1, vitesse);
            }
        }

        public void Mvt_Haut_Droite(bool etat, uint vitesse)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.UP_RIGHT, 0, vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.UP_RIGHT, 1, vitesse);
            }
        }

        public void Mvt_Bas_Gauche(bool etat, uint vitesse)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.DOWN_LEFT, 0, vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.DOWN_LEFT, 1, vitesse);
            }
        }

        public void Mvt_Bas_Droite(bool etat, uint vitesse)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.DOWN_RIGHT, 0, vitesse);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.DOWN_RIGHT, 1, vitesse);
            }
        }

        /// <summary>
        /// Auto pan and both zoom methods take their speed from the vitesse_Rotation field instead
        /// of a parameter.
        /// </summary>
        public void Mvt_Auto_Pan(bool etat)
        {
            if (etat == true)
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.PAN_AUTO, 0, vitesse_Rotation);
            }
            else
            {
                CHCNetSDK.NET_DVR_PTZControlWithSpeed_Other(m_lUserID, m_lChannel, CHCNetSDK.PAN_AUTO, 1, vitesse_Rotation);
            }
        }

        public void Mvt_Zoom_IN(bool etat)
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

        public void Mvt_Zoom_OUT(bool etat)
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


        #endregion Mouvements


        #region PREPO
        /// <summary>
        /// The while body returns on every path, so it runs at most once and acts as a guard. Only
        /// an empty combo text reaches the message at the end.
        /// </summary>
        private void btn_PTZ_Set_Preset_Click(object sender, EventArgs e)
        {
            while (combo_PTZ_Preset.Text != "")
            {
                //Sauvegarde
                if (System.Windows.Forms.MessageBox.Show("Confirmez-vous la sauvegarde de la préposition " + combo_PTZ_Preset.Text, "Sauvegarde Prépo.",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // The preset number sent to the dome is the item's zero-based index plus one,
                    // so the first item is preset 1. Text that matches no item gives IndexOf -1.
                    PreSetNo = combo_PTZ_Preset.Items.IndexOf(combo_PTZ_Preset.Text);//Donne la position du texte combo_PTZ_Preset.Text dans la liste

                    if (!CHCNetSDK.NET_DVR_PTZPreset_Other(m_lUserID, m_lChannel, CHCNetSDK.SET_PRESET, (uint)PreSetNo + 1))
                    {
                        iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                        str = "NET_DVR_PTZPreset_Other échoué, code erreur = " + iLastErr; //设置失败，输出错误号//Failed to set preset, and output the error code.
                        MessageBox.Show(str);
                        return;
                    }
                    else
                    {
                        // The rail receives the zero-based index, not the +1 preset number sent to
                        // the dome.
                        ObteVan.Rail.rail.Enreg_Prepo(PreSetNo);
                        //预置位设置成功 Set preset successfully
                        System.Windows.Forms.MessageBox.Show("Sauvegarde réussie.");
                        return;
                    }
                }
                else
                {
                    return;
                }
            }//Fin While

            System.Windows.Forms.MessageBox.Show("Veuillez sélectionner un numéro de préposition.");
        }

        /// <summary>
        /// Moves the rail to the preset first, then the dome, and shows the stored name if one is
        /// cached. The loop runs at most once, like the save handler.
        /// </summary>
        private void btn_PTZ_Call_Preset_Click(object sender, EventArgs e)
        {
            while (combo_PTZ_Preset.Text != "")
            {



                PreSetNo = combo_PTZ_Preset.Items.IndexOf(combo_PTZ_Preset.Text);

                // The rail call comes before the dome call and is not undone if the dome then
                // fails.
                ObteVan.Rail.rail.Appel_Prepo(PreSetNo);

                //Dôme

                if (!CHCNetSDK.NET_DVR_PTZPreset_Other(m_lUserID, m_lChannel, CHCNetSDK.GOTO_PRESET, (uint)PreSetNo + 1))
                {
                    iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    str = "NET_DVR_PTZPreset_Other échoué, code erreur = " + iLastErr; //转到预置点失败，输出错误号//Failed to go to the preset point, and output the error code.
                    MessageBox.Show(str);
                    return;
                }


                else
                {
                    //Set the name of preset
                    if (m_struPreSetCfg[PreSetNo].byName != null)
                    {
                        // The name comes from the local cache filled by PreSetSet_Click, decoded
                        // with the system default encoding, not from the device.
                        PreSetName.Text = System.Text.Encoding.Default.GetString(m_struPreSetCfg[PreSetNo].byName);
                    }
                }

                return;
            }//Fin While

            System.Windows.Forms.MessageBox.Show("Veuillez sélectionner un numéro de préposition.");
        }

        /// <summary>
        /// Clears the selected preset on the dome after confirmation, using the same index plus one
        /// numbering. The rail is not called here.
        /// </summary>
        private void btn_PTZ_Delete_Preset_Click(object sender, EventArgs e)
        {

            while (combo_PTZ_Preset.Text != "")
            {
                if (System.Windows.Forms.MessageBox.Show("Confirmez-vous la suppression de la préposition " + combo_PTZ_Preset.Text, "Supprimer",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    PreSetNo = combo_PTZ_Preset.Items.IndexOf(combo_PTZ_Preset.Text);

                    //Dome
                    if (!CHCNetSDK.NET_DVR_PTZPreset_Other(m_lUserID, m_lChannel, CHCNetSDK.CLE_PRESET, (uint)PreSetNo + 1))
                    {
                        iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                        str = "NET_DVR_PTZPreset_Other échoué, code erreur = " + iLastErr; //删除失败，输出错误号//Failed to delete preset, and output the error code.
                        MessageBox.Show(str);
                        return;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Suppression réussie"); //删除预置点成功//Delete the preset successfully.
                        return;
                    }
                }
                else
                {
                    return;
                }
            }//Fin While

            System.Windows.Forms.MessageBox.Show("Veuillez sélectionner un numéro de préposition.");
        }
        #endregion

        #region Evenements divers

        private void grp_Claviers_TCP_Enter(object sender, EventArgs e)
        {

        }

        private void grp_PTZ_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stops live view and then logs out. If the stop fails, nothing is changed and the session
        /// stays open.
        /// </summary>
        private void btn_PTZ_Deconnexion_Click(object sender, EventArgs e)
        {
            //Stop live view
            if (!CHCNetSDK.NET_DVR_StopRealPlay(m_lRealHandle))
            {
                iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                str = "NET_DVR_StopRealPlay failed, error code= " + iLastErr;
                MessageBox.Show(str);
                return;
            }
            // The session is closed on the device too, so the next connection logs in again.
            m_lRealHandle = -1;
            CHCNetSDK.NET_DVR_Logout(m_lUserID);
            // The ID is reset whatever NET_DVR_Logout returns.
            m_lUserID = -1;

            // Repainting clears the last frame left in the embedded view window.
            RealPlayWnd.Refresh();
        }

        /// <summary>
        /// Sends a name for the selected preset to the dome and keeps the struct in
        /// m_struPreSetCfg, where btn_PTZ_Call_Preset_Click reads it back.
        /// </summary>
        private void PreSetSet_Click(object sender, EventArgs e)
        {
            while (combo_PTZ_Preset.Text != "")
            {

                //Dôme

                PreSetNo = combo_PTZ_Preset.Items.IndexOf(combo_PTZ_Preset.Text);

                // The reserved byte arrays are allocated before SizeOf and StructureToPtr, so the
                // struct marshals with arrays in place.
                m_struPreSetCfg[PreSetNo].byRes = new byte[58];
                m_struPreSetCfg[PreSetNo].byRes1 = new byte[2];
                int lpSize = Marshal.SizeOf(m_struPreSetCfg[PreSetNo]);
                IntPtr ptrPreSetCfg = Marshal.AllocHGlobal(lpSize);

                // The struct carries its own marshalled size, taken from the same SizeOf used for
                // the buffer.
                m_struPreSetCfg[PreSetNo].dwSize = (uint)lpSize;
                //将要设置预置点的名称显示到界面上
                byte[] bytePreSetName = System.Text.Encoding.Default.GetBytes(PreSetName.Text);
                m_struPreSetCfg[PreSetNo].byName = new byte[32];
                // A name longer than 32 bytes in the default encoding is cut at 32 bytes; shorter
                // names stay zero padded.
                Array.Copy(bytePreSetName, m_struPreSetCfg[PreSetNo].byName, Math.Min(bytePreSetName.Length, 32));
                //将预置点的名字由串转换为byte型存于m_struPreSetCfg[iPreSet].byName中

                Marshal.StructureToPtr(m_struPreSetCfg[PreSetNo], ptrPreSetCfg, false);
                // Channel 1 is passed here, not m_lChannel.
                if (!CHCNetSDK.NET_DVR_SetDVRConfig(m_lUserID, CHCNetSDK.NET_DVR_SET_PRESET_NAME, 1, ptrPreSetCfg, (uint)lpSize))
                {
                    iLastErr = CHCNetSDK.NET_DVR_GetLastError();
                    str = "NET_DVR_SetDVRConfig échoué, code erreur = " + iLastErr; //设置预置点参数失败
                    Marshal.FreeHGlobal(ptrPreSetCfg);
                    MessageBox.Show(str);
                    return;
                }
                else
                {
                    // The cached entry is replaced by what the buffer holds after the call; the
                    // buffer is freed on both paths.
                    m_struPreSetCfg[PreSetNo] = (CHCNetSDK.NET_DVR_PRESET_NAME)Marshal.PtrToStructure(ptrPreSetCfg, typeof(CHCNetSDK.NET_DVR_PRESET_NAME));
                    MessageBox.Show("Configuration réussie"); //设置预置点参数成功
                    Marshal.FreeHGlobal(ptrPreSetCfg);
                    return;
                }
            }//Fin While

            MessageBox.Show("Veuillez insérer un numéro de préposition.");
        }




        /// <summary>
        /// All three tray icon handlers call Gestion_Etat_Fenetre. A single click raises both Click
        /// and MouseClick, so one click calls it twice.
        /// </summary>
        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            Gestion_Etat_Fenetre();
        }

        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            Gestion_Etat_Fenetre();
        }

        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            Gestion_Etat_Fenetre();
        }



        /// <summary>
        /// Each arrow image works as a hold-to-move button: MouseDown starts the movement at
        /// vitesse_Rotation and shows the "_1" pressed image, and MouseUp stops it and restores the
        /// normal image.
        /// </summary>
        private void pic_PTZ_UP_LEFT_MouseUp(object sender, MouseEventArgs e)
        {
            // The stop is sent on release; without it the dome keeps moving in that direction.
            Mvt_Haut_Gauche(false, vitesse_Rotation);
            pic_PTZ_UP_LEFT.Image = ObteVan.Properties.Resources.btn_Up_Left;
        }

        private void pic_PTZ_UP_LEFT_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Haut_Gauche(true, vitesse_Rotation);
            pic_PTZ_UP_LEFT.Image = ObteVan.Properties.Resources.btn_Up_Left_1;
        }

        private void pic_PTZ_UP_RIGHT_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Haut_Droite(true, vitesse_Rotation);
            pic_PTZ_UP_RIGHT.Image = ObteVan.Properties.Resources.btn_Up_Right_1;
        }

        private void pic_PTZ_UP_RIGHT_MouseUp(object sender, MouseEventArgs e)
        {
            Mvt_Haut_Droite(false, vitesse_Rotation);
            pic_PTZ_UP_RIGHT.Image = ObteVan.Properties.Resources.btn_Up_Right;
        }

        private void pic_PTZ_DOWN_LEFT_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Bas_Gauche(true, vitesse_Rotation);
            pic_PTZ_DOWN_LEFT.Image = ObteVan.Properties.Resources.btn_Down_Left_1;
        }

        private void pic_PTZ_DOWN_LEFT_MouseUp(object sender, MouseEventArgs e)
        {
            Mvt_Bas_Gauche(false, vitesse_Rotation);
            pic_PTZ_DOWN_LEFT.Image = ObteVan.Properties.Resources.btn_Down_Left;
        }

        private void pic_PTZ_DOWN_RIGHT_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Bas_Droite(true, vitesse_Rotation);
            pic_PTZ_DOWN_RIGHT.Image = ObteVan.Properties.Resources.btn_Down_Right_1;
        }

        private void pic_PTZ_DOWN_RIGHT_MouseUp(object sender, MouseEventArgs e)
        {
            Mvt_Bas_Droite(false, vitesse_Rotation);
            pic_PTZ_DOWN_RIGHT.Image = ObteVan.Properties.Resources.btn_Down_Right;
        }

        private void pic_PTZ_UP_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Haut(true, vitesse_Rotation);
            pic_PTZ_UP.Image = ObteVan.Properties.Resources.btn_Up_1;
        }

        private void pic_PTZ_UP_MouseUp(object sender, MouseEventArgs e)
        {
            Mvt_Haut(false, vitesse_Rotation);
            pic_PTZ_UP.Image = ObteVan.Properties.Resources.btn_Up;
        }

        private void pic_PTZ_LEFT_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Gauche(true, vitesse_Rotation);
            pic_PTZ_LEFT.Image = ObteVan.Properties.Resources.btn_Left_1;
        }

        private void pic_PTZ_LEFT_MouseUp(object sender, MouseEventArgs e)
        {
            Mvt_Gauche(false, vitesse_Rotation);
            pic_PTZ_LEFT.Image = ObteVan.Properties.Resources.btn_Left;
        }

        private void pic_PTZ_RIGHT_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Droite(true, vitesse_Rotation);
            pic_PTZ_RIGHT.Image = ObteVan.Properties.Resources.btn_Right_1;
        }

        private void pic_PTZ_RIGHT_MouseUp(object sender, MouseEventArgs e)
        {
            Mvt_Droite(false, vitesse_Rotation);
            pic_PTZ_RIGHT.Image = ObteVan.Properties.Resources.btn_Right;
        }

        /// <summary>
        /// Starts tilting down and shows the pressed image, as the other arrows do.
        /// </summary>
        private void pic_PTZ_DOWN_MouseDown(object sender, MouseEventArgs e)
        {
            Mvt_Bas(true, vitesse_Rotation);
            pic_PTZ_DOWN.Image = ObteVan.Properties.Resources.btn_Down_1;
        }

        #endregion Evenements divers
    }
}
