using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObteVan.Clavier;
using Xunit;

namespace ObteVan.Tests
{
    /// <summary>
    /// The stand-in joystick (OBTEVAN_JOYSTICK) is attached when the program starts in joystick
    /// mode (the default); the dome SDK stand-in's prints are kept to see the PTZ calls.
    /// </summary>
    public class JoystickTests : IDisposable
    {
        readonly string joy = Path.GetTempFileName();
        readonly TextWriter stdout = Console.Out;
        readonly StringWriter printed = new StringWriter();

        public JoystickTests()
        {
            Appli.Reset();
            Rail.rail.Zoom_Inverse = 0;
            Rail.rail.rail_selectionne = 0;
            Rail.rail.Selection_Camera_Clavier = "";
            Appli.Rails(RailRow("127.0.0.2", 1), RailRow("127.0.0.3", 2));
            Environment.SetEnvironmentVariable("OBTEVAN_JOYSTICK", joy);
            Console.SetOut(TextWriter.Synchronized(printed));
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
            Environment.SetEnvironmentVariable("OBTEVAN_JOYSTICK", null);
            File.Delete(joy);
        }

        static string[] RailRow(string ip, int cam)
        {
            return new[] { ip, "02:00:00:00:00:0" + cam, "0", cam.ToString(), "1500", ip, "8000", "admin", "admin" };
        }

        /// <summary>Moves the joystick and lets timer_Joystick poll it.</summary>
        void Move(params string[] lines)
        {
            File.AppendAllLines(joy, lines);
            Appli.Pump(300);
        }

        /// <summary>The dome calls printed so far, as "command/stop".</summary>
        string[] Ptz()
        {
            return Regex.Matches(printed.ToString(), @"PTZControlWithSpeed_Other .* command=(\d+) stop=(\d)")
                .Cast<Match>().Select(m => m.Groups[1].Value + "/" + m.Groups[2].Value).ToArray();
        }

        static string Log(frm_Main f) { return f.txt_Communications_COM.Text; }

        // RotationX drives the active rail and its centre stops it; releasing 2 then CAM
        // switches to camera 2; X pans its dome.
        [Fact]
        public void Joystick_DrivesRailCameraAndDome()
        {
            Appli.Run(f =>
            {
                ClavierTests.Choose(f, 1, 1, true);
                ClavierTests.Save(f);
                var g = Appli.Get<DataGridView>(f, "dtg_ListeRails");
                g.CurrentCell = g.Rows[0].Cells[1];
                Appli.Raise(g, "OnDoubleClick", EventArgs.Empty);
                Move("RotationX 40000");
                Assert.Equal(13, Rail.rail.vitesse_avant);
                Move("RotationX 60000");
                Assert.Equal(53, Rail.rail.vitesse_avant);
                Move("RotationX 32767");
                Assert.Equal(0, Rail.rail.vitesse_avant);
                Move("Buttons1 128", "Buttons1 0", "Buttons11 128", "Buttons11 0");
                Assert.Equal("127.0.0.3", Rail.rail.rail_selectionne_ip);
                Assert.EndsWith("2.", Appli.Get<Label>(f, "lbl_Camera_Selectionnee").Text);
                Move("X 50000");
                Move("X 32767");
            });
            Assert.Equal(new[] { "24/0", "24/1" }, Ptz().Distinct());
        }

        // HID_Joy: RotationX, centred and scaled to -64..63, stops within ±3 and else rounds up
        // to the next step of 05, 10, 20 ... 70, forwards or backwards.
        [Theory]
        [InlineData(31000, "[S+00] | 3 |")]
        [InlineData(34816, "[S+05] | 4 |")]
        [InlineData(35328, "[S+10] | 5 |")]
        [InlineData(38400, "[S+20] | 11 |")]
        [InlineData(65535, "[S+70] | 63 |")]
        [InlineData(20000, "[S-30] | 24 |")]
        public void Joystick_RotationXSpeedSteps(int value, string sent)
        {
            Appli.Run(f =>
            {
                Move("RotationX " + value);
                Assert.Contains(sent, Log(f));
            });
        }

        // Z below the centre zooms in and above it out, swapped by Zoom inversé; the centre stops
        // the zoom that was started.
        [Theory]
        [InlineData(false, 10000, "11")]
        [InlineData(false, 60000, "12")]
        [InlineData(true, 10000, "12")]
        [InlineData(true, 60000, "11")]
        public void Joystick_ZoomAndItsSwap(bool inverse, int z, string zoom)
        {
            Appli.Run(f =>
            {
                Appli.Get<CheckBox>(f, "chk_ZoomInverse").Checked = inverse;
                Move("Z " + z);
                Move("Z 32767");
            });
            Assert.Equal(new[] { zoom + "/0", zoom + "/1" }, Ptz());
        }

        // Profile 3 runs the rail at 70 back and forth while its ARR and AV buttons (mapping rows
        // 11, 12) are held; profile 4 with buttons 3 and 2, and 4 to 7 tilt and pan the dome.
        [Theory]
        [InlineData(3, "Buttons15", "Buttons16")]
        [InlineData(4, "Buttons3", "Buttons2")]
        public void Joystick_ProfileButtonsDriveRail(int profile, string back, string forth)
        {
            Appli.Run(f =>
            {
                ClavierTests.Choose(f, 1, 3, true);
                ClavierTests.Save(f);
                Clavier_DCZ.Profil_Clavier = profile;
                Move(back + " 128");
                Assert.Equal(63, Rail.rail.vitesse_arriere);
                Move(back + " 0");
                Assert.Equal(0, Rail.rail.vitesse_arriere);
                Move(forth + " 128");
                Assert.Equal(63, Rail.rail.vitesse_avant);
                Move(forth + " 0");
                Assert.Equal(0, Rail.rail.vitesse_avant);
                if (profile == 4) Move("Buttons5 128", "Buttons5 0");
            });
            Assert.Equal(profile == 4 ? new[] { "24/0", "24/1" } : new string[0], Ptz());
        }
    }
}
