// Stand-in for the XCoolForm third-party form library: a Form whose title bar caption is the
// window text, with a status bar of text cells drawn along the bottom and a plain XML colour theme.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace XCoolForm
{
    /// <summary>
    /// The window keeps its standard frame and title bar, and only the status bar is painted,
    /// unlike XCoolForm, which paints its own title bar.
    /// </summary>
    public class XCoolForm : Form
    {
        internal const int HauteurBarre = 24;
        private readonly XTitleBar titleBar;
        private readonly XStatusBar statusBar = new XStatusBar();

        public XCoolForm()
        {
            titleBar = new XTitleBar(this);
            ResizeRedraw = true;
            Padding = new Padding(0, 0, 0, HauteurBarre);
        }

        public XTitleBar TitleBar { get { return titleBar; } }

        public XStatusBar StatusBar { get { return statusBar; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int x = 0;
            int y = ClientSize.Height - HauteurBarre;
            using (Brush fond = new SolidBrush(statusBar.BackColor))
            using (Brush texte = new SolidBrush(statusBar.ForeColor))
            using (Pen trait = new Pen(statusBar.ForeColor))
            {
                e.Graphics.FillRectangle(fond, 0, y, ClientSize.Width, HauteurBarre);
                foreach (XStatusBar.XBarItem item in statusBar.BarItems)
                {
                    item.proprietaire = this;
                    StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                    format.Alignment = item.ItemTextAlign;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    e.Graphics.DrawString(item.BarItemText, Font, texte, new RectangleF(x + 4, y, item.Width - 8, HauteurBarre), format);
                    x += item.Width;
                    e.Graphics.DrawLine(trait, x, y + 4, x, y + HauteurBarre - 4);
                }
            }
        }
    }

    public class XTitleBar
    {
        public enum XTitleBarType { Rounded, Simple, Square }

        public enum XTitleBarFill { AdvancedRendering, Image, Solid }

        private readonly Form fenetre;

        public XTitleBar(Form fenetre)
        {
            this.fenetre = fenetre;
            TitleBarButtons = new List<XTitleBarButton> { new XTitleBarButton(), new XTitleBarButton(), new XTitleBarButton() };
        }

        public string TitleBarCaption
        {
            get { return fenetre.Text; }
            set { fenetre.Text = value; }
        }

        /// <summary>
        /// The title bar type and fill, like the button fill modes and EllipticalGlow, are only
        /// stored and change nothing that is drawn, unlike XCoolForm, which renders its bars in
        /// these styles.
        /// </summary>
        public XTitleBarType TitleBarType { get; set; }

        public XTitleBarFill TitleBarFill { get; set; }

        public List<XTitleBarButton> TitleBarButtons { get; private set; }
    }

    public class XTitleBarButton
    {
        public enum XButtonFillMode { Event, None, Square }

        public XButtonFillMode ButtonFillMode { get; set; }
    }

    public class XStatusBar
    {
        public XStatusBar()
        {
            BarItems = new List<XBarItem>();
            BackColor = SystemColors.Control;
            ForeColor = SystemColors.ControlText;
        }

        public List<XBarItem> BarItems { get; private set; }

        public bool EllipticalGlow { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public class XBarItem
        {
            internal Control proprietaire;
            private string texte;

            public XBarItem(int width, string text)
            {
                Width = width;
                texte = text;
            }

            public int Width { get; private set; }

            public StringAlignment ItemTextAlign { get; set; }

            public string BarItemText
            {
                get { return texte; }
                set
                {
                    texte = value;
                    if (proprietaire != null)
                    {
                        proprietaire.Invalidate(new Rectangle(0, proprietaire.ClientSize.Height - XCoolForm.HauteurBarre,
                                                              proprietaire.ClientSize.Width, XCoolForm.HauteurBarre));
                    }
                }
            }
        }
    }

    // Theme file: <Theme><BackColor>#RRGGBB</BackColor><ForeColor/><StatusBarBackColor/><StatusBarForeColor/></Theme>;
    // a missing element keeps the current colour.
    public class XmlThemeLoader
    {
        public XCoolForm ThemeForm { get; set; }

        public void ApplyTheme(string path)
        {
            XElement theme;
            using (Stream flux = File.OpenRead(path))
            {
                theme = XDocument.Load(flux).Root;
            }
            ThemeForm.BackColor = Couleur(theme, "BackColor", ThemeForm.BackColor);
            ThemeForm.ForeColor = Couleur(theme, "ForeColor", ThemeForm.ForeColor);
            ThemeForm.StatusBar.BackColor = Couleur(theme, "StatusBarBackColor", ThemeForm.StatusBar.BackColor);
            ThemeForm.StatusBar.ForeColor = Couleur(theme, "StatusBarForeColor", ThemeForm.StatusBar.ForeColor);
            ThemeForm.Invalidate();
        }

        private static Color Couleur(XElement theme, string nom, Color defaut)
        {
            XElement element = theme.Element(nom);
            return element == null ? defaut : ColorTranslator.FromHtml(element.Value.Trim());
        }
    }
}
