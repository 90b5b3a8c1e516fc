/*
 * Starts the application and checks the main window's tab order, its six non-blank status bar
 * cells and the rail tab's caption, then checks that the settings file exists.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ObteVan.Tests
{
    public class StartTests
    {
        // Settings read (defaults written), main window with six tabs, six status cells filled.
        [Fact]
        public void Start_OpensMainWindowWithTabsAndStatusBar()
        {
            Appli.Reset();
            Appli.Run(f =>
            {
                var tabs = Appli.Get<TabControl>(f, "tab_FreeMtion");
                // Assert.Equal compares the arrays element by element, so a reordered tab also
                // fails.
                Assert.Equal(new[] { "tab_Rail", "tab_PortsSerie", "tab_Claviers", "tab_Claviers_TCP", "tab_Param", "tab_PTZ" },
                             tabs.TabPages.Cast<TabPage>().Select(p => p.Name).ToArray());
                Assert.Equal(6, f.StatusBar.BarItems.Count);
                Assert.All(f.StatusBar.BarItems, i => Assert.False(string.IsNullOrWhiteSpace(i.BarItemText)));
                Assert.Equal(QuadaZo_funcs.lang.rail_quadazo, Appli.Get<TabPage>(f, "tab_Rail").Text);
            });
            // Checked after Run returns, so the settings file must outlast the window.
            Assert.True(System.IO.File.Exists(Program.xml_Param_FreeMotion));
        }
    }
}
