// Stand-in for SharpDX.DirectInput, the Windows joystick API. A joystick is attached only when the
// environment variable OBTEVAN_JOYSTICK names an existing text file; each complete line
// "<JoystickOffset name> <value>" appended to it (e.g. "RotationX 50000", "Buttons2 128") is one
// move, read at Poll.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SharpDX.DirectInput
{
    public enum DeviceType { Joystick, Gamepad }

    public enum DeviceEnumerationFlags { AllDevices }

    public enum JoystickOffset
    {
        X = 0, Y = 4, Z = 8, RotationX = 12, RotationY = 16, RotationZ = 20, Sliders0 = 24, Sliders1 = 28,
        PointOfViewControllers0 = 32, PointOfViewControllers1 = 36, PointOfViewControllers2 = 40, PointOfViewControllers3 = 44,
        Buttons0 = 48, Buttons1 = 49, Buttons2 = 50, Buttons3 = 51,
        Buttons4 = 52, Buttons5 = 53, Buttons6 = 54, Buttons7 = 55,
        Buttons8 = 56, Buttons9 = 57, Buttons10 = 58, Buttons11 = 59,
        Buttons12 = 60, Buttons13 = 61, Buttons14 = 62, Buttons15 = 63,
        Buttons16 = 64, Buttons17 = 65, Buttons18 = 66, Buttons19 = 67,
        Buttons20 = 68, Buttons21 = 69, Buttons22 = 70, Buttons23 = 71,
        Buttons24 = 72, Buttons25 = 73, Buttons26 = 74, Buttons27 = 75,
        Buttons28 = 76, Buttons29 = 77, Buttons30 = 78, Buttons31 = 79
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; internal set; }
    }

    public class DirectInput
    {
        internal static readonly Guid GuidJoystick = new Guid("0b7e7a11-5d1c-4a6e-9f00-000000000001");

        internal static string Fichier
        {
            get
            {
                string fichier = Environment.GetEnvironmentVariable("OBTEVAN_JOYSTICK");
                return !string.IsNullOrEmpty(fichier) && File.Exists(fichier) ? fichier : null;
            }
        }

        public IList<DeviceInstance> GetDevices(DeviceType deviceType, DeviceEnumerationFlags enumerationFlags)
        {
            List<DeviceInstance> liste = new List<DeviceInstance>();
            if (deviceType == DeviceType.Joystick && Fichier != null)
            {
                liste.Add(new DeviceInstance { InstanceGuid = GuidJoystick });
            }
            return liste;
        }

        // Nothing native to release here.
        public void Dispose()
        {
        }
    }

    public class DeviceProperties
    {
        public int BufferSize { get; set; }
    }

    public struct JoystickUpdate
    {
        public JoystickOffset Offset { get; internal set; }
        public int RawOffset { get; internal set; }
        public int Value { get; internal set; }
        public int Sequence { get; internal set; }
    }

    /// <summary>
    /// Only the six axes are kept, unlike SharpDX's JoystickState, which also reports buttons,
    /// sliders and point-of-view hats; here those reach callers only as entries from
    /// GetBufferedData.
    /// </summary>
    public class JoystickState
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public int Z { get; internal set; }
        public int RotationX { get; internal set; }
        public int RotationY { get; internal set; }
        public int RotationZ { get; internal set; }

        internal JoystickState Copie()
        {
            return (JoystickState)MemberwiseClone();
        }
    }

    public class Joystick
    {
        // Axes start centred, as a resting stick reports them.
        private const int Centre = 32767;
        private readonly string fichier;
        private readonly List<JoystickUpdate> tampon = new List<JoystickUpdate>();
        private readonly JoystickState etat = new JoystickState { X = Centre, Y = Centre, Z = Centre, RotationX = Centre, RotationY = Centre, RotationZ = Centre };
        private long position;
        private bool acquis;
        private int sequence;

        /// <summary>
        /// Both arguments are ignored, and the device is whatever file the environment variable
        /// names at construction, unlike SharpDX, which opens the device with the given instance
        /// GUID.
        /// </summary>
        public Joystick(DirectInput directInput, Guid deviceGuid)
        {
            fichier = DirectInput.Fichier;
            Properties = new DeviceProperties();
        }

        public DeviceProperties Properties { get; private set; }

        // Only lines appended after Acquire are moves.
        public void Acquire()
        {
            acquis = fichier != null;
            position = acquis ? new FileInfo(fichier).Length : 0;
        }

        public void Unacquire()
        {
            acquis = false;
        }

        public void Dispose()
        {
            Unacquire();
        }

        public void Poll()
        {
            if (!acquis)
            {
                return;
            }
            using (FileStream flux = new FileStream(fichier, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                if (flux.Length < position)
                {
                    position = 0;
                }
                flux.Seek(position, SeekOrigin.Begin);
                byte[] octets = new byte[flux.Length - position];
                int lus = flux.Read(octets, 0, octets.Length);
                int fin = lus > 0 ? Array.LastIndexOf(octets, (byte)'\n', lus - 1) : -1;
                if (fin < 0)
                {
                    return;
                }
                position += fin + 1;
                foreach (string ligne in Encoding.ASCII.GetString(octets, 0, fin).Split('\n'))
                {
                    Lire(ligne.Trim());
                }
            }
        }

        private void Lire(string ligne)
        {
            string[] champs = ligne.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int valeur;
            if (champs.Length != 2 || !Enum.IsDefined(typeof(JoystickOffset), champs[0]) || !int.TryParse(champs[1], out valeur))
            {
                if (ligne.Length > 0)
                {
                    Console.WriteLine("DirectInput: line ignored: {0}", ligne);
                }
                return;
            }
            JoystickOffset offset = (JoystickOffset)Enum.Parse(typeof(JoystickOffset), champs[0]);
            if (tampon.Count < Properties.BufferSize)
            {
                tampon.Add(new JoystickUpdate { Offset = offset, RawOffset = (int)offset, Value = valeur, Sequence = ++sequence });
            }
            switch (offset)
            {
                case JoystickOffset.X: etat.X = valeur; break;
                case JoystickOffset.Y: etat.Y = valeur; break;
                case JoystickOffset.Z: etat.Z = valeur; break;
                case JoystickOffset.RotationX: etat.RotationX = valeur; break;
                case JoystickOffset.RotationY: etat.RotationY = valeur; break;
                case JoystickOffset.RotationZ: etat.RotationZ = valeur; break;
            }
        }

        public JoystickUpdate[] GetBufferedData()
        {
            JoystickUpdate[] donnees = tampon.ToArray();
            tampon.Clear();
            return donnees;
        }

        public JoystickState GetCurrentState()
        {
            return etat.Copie();
        }
    }
}
