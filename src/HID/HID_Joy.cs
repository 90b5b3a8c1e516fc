/*
 * Reads a DirectInput gamepad or joystick and turns its input into rail and camera commands.
 * Recherche_Joystick finds a device GUID, and the static joystick field must already hold a device
 * before Lecture_Data_Joystick runs, since that method polls it directly. Each call reads the
 * buffered events and a current-state snapshot. Profiles 3 and 4 handle only buttons and return.
 * Other profiles turn the RotationX axis into speed strings for Rail.rail and buttons into camera
 * strings, then turn the X, Y and Z axes into start and stop calls on the form. The static flags
 * carry which moves are running from one call to the next, so each stop is sent once.
 */
using System;
using System.Linq;
using SharpDX.DirectInput;

namespace ObteVan.HID
{
    public static class HID_Joy
    {
        /// <summary>
        /// Shared device read by Lecture_Data_Joystick; it is not created in this class, so it must
        /// be assigned before that method is called.
        /// </summary>
        public static Joystick joystick;
        /// <summary>
        /// These flags, droite through bas_droite, are 1 while a start command for that move has
        /// been sent and no stop yet; the axis code reads them on the next call to know which stop
        /// calls to send, then resets them to 0.
        /// </summary>
        public static int droite = 0;
        public static int gauche = 0;
        public static int haut = 0;
        public static int bas = 0;
        public static int haut_gauche = 0;
        public static int haut_droite = 0;
        public static int bas_gauche = 0;
        public static int bas_droite = 0;
        /// <summary>
        /// Same on/off role for the zoom commands, but these flags also block repeated start calls
        /// while a zoom is running.
        /// </summary>
        public static int zoom_in = 0;
        public static int zoom_out = 0;
        /// <summary>
        /// Gamepads are searched first, and joysticks only if no gamepad is found. The result is
        /// Guid.Empty when neither exists, so callers must check for it before creating a device.
        /// </summary>
        public static Guid Recherche_Joystick()
        {
            Guid joystickGUID = Guid.Empty;
            DirectInput directInput = new DirectInput();

            // Each pass overwrites the GUID, so with several devices the last one enumerated is
            // returned.
            foreach (var deviceInstance in directInput.GetDevices(DeviceType.Gamepad, DeviceEnumerationFlags.AllDevices))
            {
                joystickGUID = deviceInstance.InstanceGuid;
            }

            if (joystickGUID == Guid.Empty)
            {
                foreach (var deviceInstance in directInput.GetDevices(DeviceType.Joystick, DeviceEnumerationFlags.AllDevices))
                {
                    joystickGUID = deviceInstance.InstanceGuid;
                }
            }
            // The returned GUID is a plain value and does not depend on this DirectInput instance.
            directInput.Dispose();

            if (joystickGUID == Guid.Empty)
            {
                Console.WriteLine("Aucun Joystick trouvé.");
            }
            return joystickGUID;
        }

        /// <summary>
        /// Each call handles only the events buffered since the previous call and the axis position
        /// at this moment; the move flags carry state across calls.
        /// </summary>
        public static void Lecture_Data_Joystick(Guid JoystickGUID, frm_Main formObject)
        {
            string hex="";

            // Poll refreshes the device data before the buffered events and the snapshot are read.
            joystick.Poll();
            var datas = joystick.GetBufferedData();
            // The snapshot is used only by the axis block at the end, which profiles 3 and 4 never
            // reach.
            var data_current = joystick.GetCurrentState();


            int X = 0;
            int Y = 0;
            int Z = 0;
            string direction ="";
            string vitesse_hex="";

            int speed=0;

            string MESSAGE = "";
            // Fixed pan speed passed with every profile 4 start and stop call.
            uint speed_camera = 4;
            
            // Profile 3 matches buttons against raw offsets stored as text in column 0 of
            // tab_Mappage_Boutons, and Int32.Parse throws if such an entry is not an integer
            // string. A value of 0 means released, and 128 (0x80, the DirectInput pressed bit)
            // means pressed.
            if (Clavier.Clavier_DCZ.Profil_Clavier == 3)
            {
                foreach (var state in datas)
                {
                    // Offset.ToString() yields the offset's enum name, such as RotationX or
                    // Buttons3, so matching on the name picks out button events.
                    hex = state.Offset.ToString();
                    Console.WriteLine("DSK1005KI: {0} | {1} | {2}  -- {3}", state.RawOffset, hex, state.Value, state.Sequence);
                    formObject.txt_Communications_COM.AppendText("DSK1005KI:" + state.RawOffset.ToString() + " " + hex + " " + state.Value.ToString() + " " + state.Sequence.ToString() + Environment.NewLine);
                    
                    if (hex.Contains("Buttons"))
                    {
                        if (state.Value == 0)
                        {
                            // Releasing either mapped button stops the rail with [S+00]; releasing
                            // any other button sends [K-n] to Change_Camera_Pupitre, so raw offset
                            // 49 gives [K-49].
                            if (state.RawOffset == Int32.Parse(Clavier.Clavier_DCZ.tab_Mappage_Boutons[(int)Clavier.Clavier_DCZ.bouton_joystick.mag_gauche, 0]))
                            {
                                Rail.rail.TraiteReception_Data_VCOM("[S+00]");
                                formObject.txt_Communications_COM.AppendText("[S+00]" + Environment.NewLine);
                            }
                            else if (state.RawOffset == Int32.Parse(Clavier.Clavier_DCZ.tab_Mappage_Boutons[(int)Clavier.Clavier_DCZ.bouton_joystick.mag_droite, 0]))
                            {
                                Rail.rail.TraiteReception_Data_VCOM("[S+00]");
                                formObject.txt_Communications_COM.AppendText("[S+00]" + Environment.NewLine);
                            }
                            else
                            {
                                hex = "[K-" + state.RawOffset.ToString() + "]";
                                Console.WriteLine("Buttons: {0} | {1} | {2}", hex, state.Offset, state.Value);
                                Rail.rail.Change_Camera_Pupitre(hex);
                                formObject.txt_Communications_COM.AppendText(hex + Environment.NewLine);
                            }
                        }
                        // On press, the mag_gauche button starts the rail at [S-70] and mag_droite
                        // at [S+70]; presses of other buttons send nothing.
                        if (state.Value == 128)
                        {
                            if (state.RawOffset == Int32.Parse(Clavier.Clavier_DCZ.tab_Mappage_Boutons[(int)Clavier.Clavier_DCZ.bouton_joystick.mag_gauche, 0]))
                            {
                                Rail.rail.TraiteReception_Data_VCOM("[S-70]");
                                formObject.txt_Communications_COM.AppendText("[S-70]" + Environment.NewLine);
                            }
                            else if (state.RawOffset == Int32.Parse(Clavier.Clavier_DCZ.tab_Mappage_Boutons[(int)Clavier.Clavier_DCZ.bouton_joystick.mag_droite, 0]))
                            {
                                Rail.rail.TraiteReception_Data_VCOM("[S+70]");
                                formObject.txt_Communications_COM.AppendText("[S+70]" + Environment.NewLine);
                            }
                        }
                    }
                }
                // Returning here skips the X/Y/Z handling, so in this profile the axes move
                // neither camera nor zoom.
                return;
            }
            else if (Clavier.Clavier_DCZ.Profil_Clavier == 4)
            {
                // Profile 4 uses fixed raw offsets instead of the mapping table. Offsets 50 and 51
                // drive the rail, and 52 to 55 drive camera pan, starting on press and stopping on
                // release.
                foreach (var state in datas)
                {
                    hex = state.Offset.ToString();
                    Console.WriteLine("TEST: {0} | {1} | {2}  -- {3}", state.RawOffset, hex, state.Value, state.Sequence);
                    formObject.txt_Communications_COM.AppendText("TEST:" + state.RawOffset.ToString() + " " + hex + " " + state.Value.ToString() + " " + state.Sequence.ToString() + Environment.NewLine);
                    if (hex.Contains("Buttons"))
                    {
                        if (state.Value == 0)
                        {
                            if (state.RawOffset == 50)
                            {
                                Rail.rail.TraiteReception_Data_VCOM("[S+00]");
                                formObject.txt_Communications_COM.AppendText("[S+00]" + Environment.NewLine);
                            }
                            else if (state.RawOffset == 51)
                            {
                                Rail.rail.TraiteReception_Data_VCOM("[S+00]");
                                formObject.txt_Communications_COM.AppendText("[S+00]" + Environment.NewLine);
                            }
                            else if (state.RawOffset == 53)
                            { formObject.Mvt_Droite(false, speed_camera); }
                            else if (state.RawOffset == 54)
                            { formObject.Mvt_Gauche(false, speed_camera); }
                            else if (state.RawOffset == 55)
                            { formObject.Mvt_Haut(false, speed_camera); }
                            else if (state.RawOffset == 52)
                            { formObject.Mvt_Bas(false, speed_camera); }
                        }
                        if (state.Value == 128)
                        {
                            // Offset 51 runs the rail at [S-70] and 50 at [S+70]; releasing either
                            // sends [S+00].
                            if (state.RawOffset == 51)
                            {
                                Rail.rail.TraiteReception_Data_VCOM("[S-70]");
                                formObject.txt_Communications_COM.AppendText("[S-70]" + Environment.NewLine);
                            }
                            else if (state.RawOffset == 50)
                            {
                                Rail.rail.TraiteReception_Data_VCOM("[S+70]");
                                formObject.txt_Communications_COM.AppendText("[S+70]" + Environment.NewLine);
                            }
                            else if (state.RawOffset == 53)
                            { formObject.Mvt_Droite(true, speed_camera); }
                            else if (state.RawOffset == 54)
                            { formObject.Mvt_Gauche(true, speed_camera); }
                            else if (state.RawOffset == 55)
                            { formObject.Mvt_Haut(true, speed_camera); }
                            else if (state.RawOffset == 52)
                            { formObject.Mvt_Bas(true, speed_camera); }
                        }
                    }
                }
                return;
            }
            else foreach (var state in datas)
            {
                hex = state.Offset.ToString();
                // Centres the value on 32768 and scales it by 512, truncating toward zero, so
                // 40000 gives 7232/512 = 14.
                int val_X = (state.Value - 32768) / 512;
                int valeur_X = Math.Abs((state.Value - 32768) / 91);
                Console.WriteLine("valeur_X : {0}", valeur_X);
                formObject.txt_Communications_COM.AppendText("valeur_X:"+valeur_X.ToString()+Environment.NewLine);
                formObject.txt_Communications_COM.AppendText("MVT:" + state.RawOffset.ToString() + " " + hex + " " + state.Value.ToString() + " " + state.Sequence.ToString() + " : " + val_X.ToString() + Environment.NewLine);
                // Only RotationX at raw offset 12 drives the rail speed; other axis events in the
                // buffer are only logged.
                if (hex.Contains("RotationX") && state.RawOffset==12)
                {
                    // Within ±3 no direction prefix is set and [S+00] alone is sent, which gives a
                    // small dead zone around centre.
                    if (val_X > 3) direction = "[S+";
                    else if (val_X < -3) direction = "[S-";
                    else direction = "";

                    // Every non-negative speed falls in exactly one band, and the prefix is empty
                    // exactly when speed is 3 or less, so the joined string is always complete. A
                    // val_X of 14 gives [S+ and 20], sent as [S+20]; -4 gives [S-05].
                    speed = Math.Abs(val_X);//calcul de la vitesse
                    if (speed >= -3 && speed <= 3) vitesse_hex = "[S+00]";
                    if (speed > 3 && speed < 5) vitesse_hex = "05]";
                    if (speed >= 5 && speed <= 10) vitesse_hex = "10]";
                    if (speed > 10 && speed <= 20) vitesse_hex = "20]";
                    if (speed > 20 && speed <= 30) vitesse_hex = "30]";
                    if (speed > 30 && speed <= 40) vitesse_hex = "40]";
                    if (speed > 40 && speed <= 50) vitesse_hex = "50]";
                    if (speed > 50 && speed <= 60) vitesse_hex = "60]";
                    if (speed > 60) vitesse_hex = "70]";
                    Rail.rail.TraiteReception_Data_VCOM(direction + vitesse_hex);
                    formObject.txt_Communications_COM.AppendText(direction + vitesse_hex + " | " + Math.Abs(val_X).ToString() + " | " + Environment.NewLine);
                }
                // Here buttons act on release only and send [K-n], like the unmapped buttons of
                // profile 3.
                if (hex.Contains("Buttons")==true && state.Value==0)
                {
                    MESSAGE = "[K-" + state.RawOffset.ToString() + "]";
                    Console.WriteLine("Buttons: {0} | {1} | {2}", MESSAGE, state.Offset, state.Value);
                    Rail.rail.Change_Camera_Pupitre(MESSAGE);
                    formObject.txt_Communications_COM.AppendText(MESSAGE + Environment.NewLine);
                }
            }
            // When column 5 of the selected rail's row is an empty string, the whole camera and
            // zoom block is skipped and the flags keep their values.
            if(QuadaZo_funcs.funcs_QuadaZo.liste_Rails[Rail.rail.rail_selectionne, 5].Equals("")==false)//si on n'a pas coché "pas de camera"
            {
            // Divides the centred value by 2048 and truncates toward zero. Raw values from 30721
            // to 34815 give 0 and act as a dead zone; 40000 gives 3 and 20000 gives -6.
            X = (data_current.X-32768)/2048;
            Y = (data_current.Y-32768)/2048;
            Z = (data_current.Z-32768)/2048;
            // The X magnitude sets the droite/gauche speed and every diagonal speed; the Y
            // magnitude sets the haut/bas speed.
            uint vitesse_clav = (uint)Math.Abs(X);
            uint Accel_vitesse_clav = (uint)Math.Abs(Y);
                formObject.txt_v_rotX.Text = vitesse_clav.ToString();
                formObject.txt_v_rotY.Text = Accel_vitesse_clav.ToString();
                // Diagonals need both axes off centre, and stop any single-axis move first;
                // otherwise all active diagonal moves are stopped first and each axis is handled on
                // its own.
                if (X != 0 && Y != 0)
                {
                    if (droite == 1) { formObject.Mvt_Droite(false, vitesse_clav); droite = 0; }
                    if (gauche == 1) { formObject.Mvt_Gauche(false, vitesse_clav); gauche = 0; }
                    if (haut == 1) { formObject.Mvt_Haut(false, Accel_vitesse_clav); haut = 0; }
                    if (bas == 1) { formObject.Mvt_Bas(false, Accel_vitesse_clav); bas = 0; }
                    // Diagonal start calls, like the single-axis ones below, are sent again on
                    // every call while the stick is held, so the speed follows the stick. Only the
                    // zoom starts are guarded by their flags.
                    if (X < 0 && Y < 0)
                    {
                        formObject.Mvt_Haut_Gauche(true, vitesse_clav);
                        haut_gauche = 1;
                    }
                    if (X > 0 && Y < 0)
                    {
                        formObject.Mvt_Haut_Droite(true, vitesse_clav);
                        haut_droite = 1;
                    }
                    if (X < 0 && Y > 0)
                    {
                        formObject.Mvt_Bas_Gauche(true, vitesse_clav);
                        bas_gauche = 1;
                    }
                    if (X > 0 && Y > 0) 
                    {
                        formObject.Mvt_Bas_Droite(true, vitesse_clav);
                        bas_droite = 1;
                    }
                }
                else
                {
                    if (haut_gauche == 1) { formObject.Mvt_Haut_Gauche(false, vitesse_clav); haut_gauche = 0; }
                    if (haut_droite == 1) { formObject.Mvt_Haut_Droite(false, vitesse_clav); haut_droite = 0; }
                    if (bas_gauche == 1) { formObject.Mvt_Bas_Gauche(false, vitesse_clav); bas_gauche = 0; }
                    if (bas_droite == 1) { formObject.Mvt_Bas_Droite(false, vitesse_clav); bas_droite = 0; }

                    if (X == 0)
                    {
                        if (droite == 1) { formObject.Mvt_Droite(false, vitesse_clav); droite = 0; }
                        if (gauche == 1) { formObject.Mvt_Gauche(false, vitesse_clav); gauche = 0; }
                    }
                    if (X > 0) 
                    {
                        formObject.Mvt_Droite(true, vitesse_clav);
                        droite = 1;
                    }
                    if (X < 0) 
                    { 
                        formObject.Mvt_Gauche(true, vitesse_clav);
                        gauche = 1;
                    }

                    if (Y == 0)
                    {
                        if (haut == 1) { formObject.Mvt_Haut(false, Accel_vitesse_clav); haut = 0; }
                        if (bas == 1) { formObject.Mvt_Bas(false, Accel_vitesse_clav); bas = 0; }
                    }
                    if (Y<0) 
                    {
                        formObject.Mvt_Haut(true, Accel_vitesse_clav);
                        haut = 1;
                    }
                    if (Y>0) 
                    {
                        formObject.Mvt_Bas(true, Accel_vitesse_clav);
                        bas = 1;
                    }
                }
                // When Zoom_Inverse is nonzero, the Z direction is swapped. The zoom_in and
                // zoom_out flags record the command sent, so a stop ends that same command.
                if (Rail.rail.Zoom_Inverse == 0)
                {
                    // Z is scaled like X and Y. With Zoom_Inverse at 0, Z = -6 starts Mvt_Zoom_IN
                    // once, and Z back at 0 sends its stop.
                    if (Z == 0)
                    {
                        if (zoom_in == 1) { formObject.Mvt_Zoom_IN(false); zoom_in = 0; }
                        if (zoom_out == 1) { formObject.Mvt_Zoom_OUT(false); zoom_out = 0; }
                    }
                    if (Z < 0 && zoom_in == 0)
                    {
                        formObject.Mvt_Zoom_IN(true);
                        zoom_in = 1;
                    }
                    if (Z > 0 && zoom_out == 0) 
                    { 
                        formObject.Mvt_Zoom_OUT(true);
                        zoom_out = 1;
                    }
                }
                else 
                {
                    if (Z == 0)
                    {
                        if (zoom_in == 1) { formObject.Mvt_Zoom_IN(false); zoom_in = 0; }
                        if (zoom_out == 1) { formObject.Mvt_Zoom_OUT(false); zoom_out = 0; }
                    }
                    if (Z < 0 && zoom_out == 0)
                    {
                        formObject.Mvt_Zoom_OUT(true);
                        zoom_out = 1;
                    }
                    if (Z > 0 && zoom_in == 0) 
                    {
                        formObject.Mvt_Zoom_IN(true);
                        zoom_in = 1;
                    }
                }
            }            
        }
    }
}
