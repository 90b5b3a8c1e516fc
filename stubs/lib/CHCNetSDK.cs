// Stand-in for the dome camera maker's network SDK wrapper: no native call. Each call is printed
// on stdout and answered by a reachable dome kept in memory (zoom state, presets and their names).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ObteVan
{
    public class CHCNetSDK
    {
        // PTZ commands.
        public const uint ZOOM_IN = 11;
        public const uint ZOOM_OUT = 12;
        public const uint TILT_UP = 21;
        public const uint TILT_DOWN = 22;
        public const uint PAN_LEFT = 23;
        public const uint PAN_RIGHT = 24;
        public const uint UP_LEFT = 25;
        public const uint UP_RIGHT = 26;
        public const uint DOWN_LEFT = 27;
        public const uint DOWN_RIGHT = 28;
        public const uint PAN_AUTO = 29;

        public const uint SET_PRESET = 8;
        public const uint CLE_PRESET = 9;
        public const uint GOTO_PRESET = 39;

        public const uint NET_DVR_GET_PTZPOS = 293;
        public const uint NET_DVR_GET_PTZSCOPE = 294;
        public const uint NET_DVR_SET_PRESET_NAME = 3382;

        // Error codes given by NET_DVR_GetLastError.
        private const uint ERR_NON_INITIALISE = 3;
        private const uint ERR_CONNEXION = 7;
        private const uint ERR_HANDLE = 12;
        private const uint ERR_PARAMETRE = 17;
        private const uint ERR_UTILISATEUR = 47;

        private const uint NB_PRESETS = 300;

        /// <summary>
        /// Empty here, so a login fills in nothing about the device, unlike the SDK's structure,
        /// which carries device details such as the serial number and channel counts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NET_DVR_DEVICEINFO_V30
        {
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NET_DVR_PREVIEWINFO
        {
            public IntPtr hPlayWnd;
            public int lChannel;
            public uint dwStreamType;
            public uint dwLinkMode;
            public bool bBlocked;
            public uint dwDisplayBufNum;
            public byte byProtoType;
            public byte byPreviewMode;
        }

        // Zoom values are hex-coded decimal digits: 0x0010 reads as 1.0.
        [StructLayout(LayoutKind.Sequential)]
        public struct NET_DVR_PTZPOS
        {
            public ushort wZoomPos;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NET_DVR_PTZSCOPE
        {
            public ushort wZoomPosMin;
            public ushort wZoomPosMax;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NET_DVR_PRESET_NAME
        {
            public uint dwSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] byRes1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] byName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 58)]
            public byte[] byRes;
        }

        public delegate void REALDATACALLBACK(Int32 lRealHandle, UInt32 dwDataType, IntPtr pBuffer, UInt32 dwBufSize, IntPtr pUser);

        private class Dome
        {
            public ushort zoomPos = 0x0010;
            public ushort zoomMin = 0x0010;
            public ushort zoomMax = 0x0230;
            public HashSet<uint> presets = new HashSet<uint>();
            public Dictionary<uint, string> noms = new Dictionary<uint, string>();
            public uint presetCourant = 1;
        }

        private static readonly object verrou = new object();
        private static bool initialise;
        private static uint derniereErreur;
        private static int prochainUtilisateur;
        private static int prochainHandle;
        private static readonly Dictionary<string, Dome> domes = new Dictionary<string, Dome>();
        private static readonly Dictionary<int, Dome> sessions = new Dictionary<int, Dome>();
        private static readonly Dictionary<int, int> previews = new Dictionary<int, int>();

        private static void Trace(string format, params object[] args)
        {
            Console.WriteLine("CHCNetSDK: " + format, args);
        }

        private static bool Echec(uint code)
        {
            derniereErreur = code;
            Trace("  -> error {0}", code);
            return false;
        }

        private static bool Session(int lUserID, out Dome dome)
        {
            dome = null;
            if (!initialise)
            {
                return Echec(ERR_NON_INITIALISE);
            }
            if (!sessions.TryGetValue(lUserID, out dome))
            {
                return Echec(ERR_UTILISATEUR);
            }
            derniereErreur = 0;
            return true;
        }

        public static bool NET_DVR_Init()
        {
            lock (verrou)
            {
                Trace("NET_DVR_Init");
                initialise = true;
                derniereErreur = 0;
                return true;
            }
        }

        public static bool NET_DVR_Cleanup()
        {
            lock (verrou)
            {
                Trace("NET_DVR_Cleanup");
                initialise = false;
                sessions.Clear();
                previews.Clear();
                derniereErreur = 0;
                return true;
            }
        }

        public static uint NET_DVR_GetLastError()
        {
            lock (verrou)
            {
                Trace("NET_DVR_GetLastError = {0}", derniereErreur);
                return derniereErreur;
            }
        }

        /// <summary>
        /// Any non-empty address with a positive port logs in, and the user name and password are
        /// never checked, unlike the SDK, which connects to the device and fails on an unreachable
        /// address or a wrong login. Domes are keyed by "address:port", so two logins to the same
        /// address share zoom, presets and names, and Cleanup keeps them.
        /// </summary>
        public static int NET_DVR_Login_V30(string sDVRIP, int wDVRPort, string sUserName, string sPassword, ref NET_DVR_DEVICEINFO_V30 lpDeviceInfo)
        {
            lock (verrou)
            {
                Trace("NET_DVR_Login_V30 {0}:{1} user={2}", sDVRIP, wDVRPort, sUserName);
                if (!initialise)
                {
                    Echec(ERR_NON_INITIALISE);
                    return -1;
                }
                if (string.IsNullOrEmpty(sDVRIP) || wDVRPort <= 0)
                {
                    Echec(ERR_CONNEXION);
                    return -1;
                }
                string adresse = sDVRIP + ":" + wDVRPort;
                Dome dome;
                if (!domes.TryGetValue(adresse, out dome))
                {
                    dome = new Dome();
                    domes[adresse] = dome;
                }
                int id = prochainUtilisateur++;
                sessions[id] = dome;
                derniereErreur = 0;
                Trace("  -> user id {0}", id);
                return id;
            }
        }

        public static bool NET_DVR_Logout(int lUserID)
        {
            lock (verrou)
            {
                Trace("NET_DVR_Logout user={0}", lUserID);
                Dome dome;
                if (!Session(lUserID, out dome))
                {
                    return false;
                }
                sessions.Remove(lUserID);
                return true;
            }
        }

        /// <summary>
        /// No video is drawn into hPlayWnd and the callback is never called, unlike the SDK, which
        /// plays the stream and hands its data to the callback; only a handle is issued, and
        /// channel and stream type are ignored.
        /// </summary>
        public static int NET_DVR_RealPlay_V40(int iUserID, ref NET_DVR_PREVIEWINFO lpPreviewInfo, REALDATACALLBACK fRealDataCallBack_V30, IntPtr pUser)
        {
            lock (verrou)
            {
                Trace("NET_DVR_RealPlay_V40 user={0} channel={1} window=0x{2:X} stream={3}", iUserID, lpPreviewInfo.lChannel,
                      lpPreviewInfo.hPlayWnd.ToInt64(), lpPreviewInfo.dwStreamType);
                Dome dome;
                if (!Session(iUserID, out dome))
                {
                    return -1;
                }
                int handle = prochainHandle++;
                previews[handle] = iUserID;
                Trace("  -> handle {0}", handle);
                return handle;
            }
        }

        public static bool NET_DVR_StopRealPlay(int iRealHandle)
        {
            lock (verrou)
            {
                Trace("NET_DVR_StopRealPlay handle={0}", iRealHandle);
                if (!previews.Remove(iRealHandle))
                {
                    return Echec(ERR_HANDLE);
                }
                derniereErreur = 0;
                return true;
            }
        }

        /// <summary>
        /// Only the command number and the stop flag are checked, and nothing moves: speed and
        /// channel are ignored, so the zoom read back through GetDVRConfig stays at its starting
        /// value, unlike the SDK, which drives the dome.
        /// </summary>
        public static bool NET_DVR_PTZControlWithSpeed_Other(int lUserID, int lChannel, uint dwPTZCommand, uint dwStop, uint dwSpeed)
        {
            lock (verrou)
            {
                Trace("NET_DVR_PTZControlWithSpeed_Other user={0} channel={1} command={2} stop={3} speed={4}",
                      lUserID, lChannel, dwPTZCommand, dwStop, dwSpeed);
                Dome dome;
                if (!Session(lUserID, out dome))
                {
                    return false;
                }
                bool connue = dwPTZCommand == ZOOM_IN || dwPTZCommand == ZOOM_OUT
                              || (dwPTZCommand >= TILT_UP && dwPTZCommand <= PAN_AUTO);
                if (!connue || dwStop > 1)
                {
                    return Echec(ERR_PARAMETRE);
                }
                return true;
            }
        }

        /// <summary>
        /// Presets here are only numbers in a set, so GOTO changes no zoom or position, unlike the
        /// SDK, which turns the camera to the stored view.
        /// </summary>
        public static bool NET_DVR_PTZPreset_Other(int lUserID, int lChannel, uint dwPTZPresetCmd, uint dwPresetIndex)
        {
            lock (verrou)
            {
                Trace("NET_DVR_PTZPreset_Other user={0} channel={1} command={2} preset={3}", lUserID, lChannel, dwPTZPresetCmd, dwPresetIndex);
                Dome dome;
                if (!Session(lUserID, out dome))
                {
                    return false;
                }
                if (dwPresetIndex < 1 || dwPresetIndex > NB_PRESETS)
                {
                    return Echec(ERR_PARAMETRE);
                }
                if (dwPTZPresetCmd == SET_PRESET)
                {
                    dome.presets.Add(dwPresetIndex);
                }
                else if (dwPTZPresetCmd == CLE_PRESET)
                {
                    dome.presets.Remove(dwPresetIndex);
                    dome.noms.Remove(dwPresetIndex);
                }
                else if (dwPTZPresetCmd != GOTO_PRESET || !dome.presets.Contains(dwPresetIndex))
                {
                    return Echec(ERR_PARAMETRE);
                }
                dome.presetCourant = dwPresetIndex;
                return true;
            }
        }

        /// <summary>
        /// Only the PTZ position and PTZ scope commands are answered, and every other command fails
        /// with a parameter error, unlike the SDK, which serves many configuration commands.
        /// </summary>
        public static bool NET_DVR_GetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpOutBuffer, uint dwOutBufferSize, ref uint lpBytesReturned)
        {
            lock (verrou)
            {
                Trace("NET_DVR_GetDVRConfig user={0} command={1} channel={2} size={3}", lUserID, dwCommand, lChannel, dwOutBufferSize);
                Dome dome;
                if (!Session(lUserID, out dome))
                {
                    return false;
                }
                object valeur;
                if (dwCommand == NET_DVR_GET_PTZPOS)
                {
                    NET_DVR_PTZPOS pos = new NET_DVR_PTZPOS();
                    pos.wZoomPos = dome.zoomPos;
                    valeur = pos;
                }
                else if (dwCommand == NET_DVR_GET_PTZSCOPE)
                {
                    NET_DVR_PTZSCOPE scope = new NET_DVR_PTZSCOPE();
                    scope.wZoomPosMin = dome.zoomMin;
                    scope.wZoomPosMax = dome.zoomMax;
                    valeur = scope;
                }
                else
                {
                    return Echec(ERR_PARAMETRE);
                }
                int taille = Marshal.SizeOf(valeur);
                if (lpOutBuffer == IntPtr.Zero || dwOutBufferSize < taille)
                {
                    return Echec(ERR_PARAMETRE);
                }
                Marshal.StructureToPtr(valeur, lpOutBuffer, false);
                lpBytesReturned = (uint)taille;
                return true;
            }
        }

        public static bool NET_DVR_SetDVRConfig(int lUserID, uint dwCommand, int lChannel, IntPtr lpInBuffer, uint dwInBufferSize)
        {
            lock (verrou)
            {
                Trace("NET_DVR_SetDVRConfig user={0} command={1} channel={2} size={3}", lUserID, dwCommand, lChannel, dwInBufferSize);
                Dome dome;
                if (!Session(lUserID, out dome))
                {
                    return false;
                }
                int taille = Marshal.SizeOf(typeof(NET_DVR_PRESET_NAME));
                if (dwCommand != NET_DVR_SET_PRESET_NAME || lpInBuffer == IntPtr.Zero || dwInBufferSize < taille)
                {
                    return Echec(ERR_PARAMETRE);
                }
                NET_DVR_PRESET_NAME nom = (NET_DVR_PRESET_NAME)Marshal.PtrToStructure(lpInBuffer, typeof(NET_DVR_PRESET_NAME));
                if (nom.dwSize != taille)
                {
                    return Echec(ERR_PARAMETRE);
                }
                // The structure carries no preset number: the name goes to the last preset set or called.
                dome.noms[dome.presetCourant] = Encoding.Default.GetString(nom.byName).TrimEnd('\0');
                Trace("  -> preset {0} name \"{1}\"", dome.presetCourant, dome.noms[dome.presetCourant]);
                return true;
            }
        }
    }
}
