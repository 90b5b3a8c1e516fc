using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ObteVan.Clavier;
using ObteVan.Const_String;
using Xunit;

namespace ObteVan.Tests
{
    public class ClavierTests
    {
        public ClavierTests()
        {
            // What a new process starts with.
            Appli.Reset();
            Rail.rail.Zoom_Inverse = 0;
            Array.Clear(Clavier_DCZ.tab_Mappage_Boutons, 0, Clavier_DCZ.tab_Mappage_Boutons.Length);
        }

        /// <summary>On the keyboard tab, chooses orientation and profile, then maybe "Définir par défaut".</summary>
        internal static DataGridView Choose(frm_Main f, int orientation, int profile, bool defaut)
        {
            Appli.Get<TabControl>(f, "tab_FreeMtion").SelectedTab = Appli.Get<TabPage>(f, "tab_Claviers");
            Appli.Get<ComboBox>(f, "cmb_Orientation_Clavier").SelectedIndex = orientation;
            Appli.Get<ComboBox>(f, "cmb_profil_defaut_clavier").SelectedIndex = profile;
            if (defaut) Appli.Get<Button>(f, "btn_configuration_par_defaut").PerformClick();
            return Appli.Get<DataGridView>(f, "dtg_config_touches_clavier");
        }

        /// <summary>Clicks "Enregistrer" and returns the message it shows.</summary>
        internal static string Save(frm_Main f)
        {
            Appli.Answer(DialogResult.OK);
            Appli.Get<Button>(f, "btn_enregistrer_config_clavier").PerformClick();
            return Appli.Messages.Last();
        }

        static void Click(frm_Main f, string button) { Appli.Get<Button>(f, button).PerformClick(); }

        // Each profile's grid and lists; factory profile, save, clear, reload; Zoom inversé kept.
        [Fact]
        public void Keyboard_ProfileShownSavedClearedReloaded()
        {
            Appli.Run(f =>
            {
                var g = Choose(f, 1, 3, false);
                Assert.Equal(17, g.Rows.Count - 1);
                Assert.True(Appli.Get<PictureBox>(f, "pic_Clavier_1").Visible);
                Assert.Same(Clavier_DCZ.tab_fonctions_profil_DS1005KI, ((DataGridViewComboBoxColumn)g.Columns[2]).DataSource);
                g = Choose(f, 1, 2, true);
                Assert.Equal(38, g.Rows.Count - 1);
                Assert.True(Appli.Get<PictureBox>(f, "pic_clavier").Visible);
                Assert.False(Appli.Get<PictureBox>(f, "pic_Clavier_1").Visible);
                Assert.Same(Clavier_DCZ.tab_fonctions_profil_Videotec, ((DataGridViewComboBoxColumn)g.Columns[1]).DataSource);
                Assert.Equal("AUDIO", g[1, 10].Value);
                Appli.Get<CheckBox>(f, "chk_ZoomInverse").Checked = true;
                Assert.Equal(const_str.str_Sauve_Config_Clavier_OK, Save(f));
                Click(f, "btn_vider_liste");
                Assert.All(g.Rows.Cast<DataGridViewRow>().Take(38), r => Assert.Equal("", r.Cells[1].Value));
                Click(f, "btn_charger_config_clavier");
                Assert.Equal("AUDIO", g[1, 10].Value);
            });
            Rail.rail.Zoom_Inverse = 0;
            Appli.Run(f =>
            {
                Assert.True(Appli.Get<CheckBox>(f, "chk_ZoomInverse").Checked);
                Assert.Equal("AUDIO", Choose(f, 1, 2, false)[1, 10].Value);
            });
        }

        // Verifier_Integrite_Config_Clavier: a function twice in column 1, or in column 1 and
        // anywhere in column 2, is refused naming both buttons (once when the same); column 2
        // alone and blanks (" " or "") are not checked. Edits "column,row=value" on the factory grid.
        [Theory]
        [InlineData(1, "1,0=1", "1", "Bouton 1", "Bouton 8")]
        [InlineData(1, "2,3=CAM", "CAM", "Bouton 31", "Bouton 4")]
        [InlineData(1, "2,30=CAM", "CAM", "Bouton 31", null)]
        [InlineData(1, "1,28= ;2,0=MONITOR;2,1=MONITOR;1,0=;1,1=", null, null, null)]
        [InlineData(3, "1,2=0", "0", "Bouton 1", "Bouton 3")]
        [InlineData(3, "2,5=CAM", "CAM", "Bouton 2", "Bouton 6")]
        [InlineData(3, "1,0= ;2,0=0;2,1=0", null, null, null)]
        public void Keyboard_SaveRefusesDuplicates(int profile, string edits, string fn, string b1, string b2)
        {
            string msg = null;
            Appli.Run(f =>
            {
                var g = Choose(f, 1, profile, true);
                foreach (var e in edits.Split(';').Select(s => s.Split(',', '=')))
                    g[int.Parse(e[0]), int.Parse(e[1])].Value = e[2];
                msg = Save(f);
            });
            Assert.Equal(fn == null ? const_str.str_Sauve_Config_Clavier_OK
                : const_str.str_Erreur_Fonction + fn + const_str.str_Erreur_Doublon + const_str.str_Erreur_Sur_Le + b1
                  + (b2 == null ? "" : const_str.str_Et + const_str.str_Erreur_Sur_Le + b2) + const_str.str_Sauve_Config_Clavier_KO, msg);
        }

        // xml_Ecriture_Params_Clavier_DCZ writes the offsets of the orientation (DS-1005-KI: its
        // own HID table, no VCom offsets, buttons past 17 blanked); xml_Lecture_Params_Clavier_DCZ
        // puts those of 0, CAM and the profile's three others (MONITOR/VUE/PAN,
        // MONITOR/AUDIO/RECEIVER, ARR/AV) in mapping rows 0, 10, 11, 12, 13. Offsets as "HID/VCom".
        [Theory]
        [InlineData(1, 1, "58/65 59/66 57/64 60/38 61/39", "87")]
        [InlineData(2, 2, "49/35 48/34 50/36 79/62 78/61", "82")]
        [InlineData(3, 1, "58/ 59/ 63/ 64/ /", "")]
        public void Keyboard_SavedOffsetsFillMappingRows(int profile, int orientation, string rows, string last)
        {
            Appli.Run(f =>
            {
                Choose(f, orientation, profile, true);
                Save(f);
            });
            var m = Clavier_DCZ.tab_Mappage_Boutons;
            Assert.Equal(rows, string.Join(" ", new[] { 0, 10, 11, 12, 13 }.Select(r => m[r, 0] + "/" + m[r, 1])));
            Assert.Equal(last, XDocument.Load(Program.xml_Param_Clavier_DCZ).Root.Element("Bouton_37").Element("Raw_Offset_HID").Value);
        }
    }
}
