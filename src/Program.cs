/*
 * Starts a Windows Forms application that allows one instance at a time: a named mutex is tried
 * without waiting, and a later launch only shows a message. The first instance calls the
 * funcs_QuadaZo loaders and then runs the main form until it closes.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using ObteVan.QuadaZo_funcs;

namespace ObteVan
{
	static class Program
	{
		/// <summary>
		/// Built from Application.StartupPath, so each path points beside the executable whatever
		/// the working directory is.
		/// </summary>
		public static string xml_Param_FreeMotion = Application.StartupPath + @"\quadazo_param.xml";
		public static string xml_Param_Rails = Application.StartupPath + @"\rails_param.xml";
		public static string xml_Param_Clavier_DCZ = Application.StartupPath + @"\clavier_param.xml";
		public static string xml_fonctions_claviers = Application.StartupPath + @"\fonctions_clavier.xml";
		public static string xml_profil_defaut_stanley = Application.StartupPath + @"\profil_defaut_stanley.xml";
		public static string xml_profil_defaut_videotec = Application.StartupPath + @"\profil_defaut_videotec.xml";
		public static string xml_profil_defaut_DS1005KI = Application.StartupPath + @"\profil_defaut_DS1005KI.xml";
		public static string xml_interfaces_reseau = Application.StartupPath + @"\interfaces_reseau.xml";
		public static string xml_profil_capture_tcp = Application.StartupPath + @"\profil_capture_tcp.xml";
		public static string xml_lang = Application.StartupPath + @"\lang.xml";

		/// <summary>
		/// Point d'entrée principal de l'application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Passing false means the mutex is not owned at creation; only the WaitOne call below
			// can take ownership.
			Mutex mutex = new Mutex(false, "ObteVan_Mutex");
			try
			{
				// A timeout of 0 returns at once, so false means another process already holds the
				// mutex.
				if (mutex.WaitOne(0, false))
				{
					funcs_QuadaZo.xml_Lecture_Params_FreeMotion();
					funcs_QuadaZo.xml_Lecture_Params_Rails();
					funcs_QuadaZo.xml_Lecture_Params_Clavier_DCZ();

					funcs_QuadaZo.xml_Lecture_Fonctions_Clavier_Defaut("Stanley");
					funcs_QuadaZo.xml_Lecture_Fonctions_Clavier_Defaut("Videotec");
					funcs_QuadaZo.xml_Lecture_Fonctions_Clavier_Defaut("DS1005KI");

					funcs_QuadaZo.xml_Lecture_Profil_Clavier_Defaut( "Stanley");
					funcs_QuadaZo.xml_Lecture_Profil_Clavier_Defaut("Videotec");
					funcs_QuadaZo.xml_Lecture_Profil_Clavier_Defaut("DS1005KI");


					funcs_QuadaZo.xml_Lecture_Params_Interfaces_Reseau();
					funcs_QuadaZo.xml_Lecture_Params_CaptureTCP();
					
					// These must run before any window is created, or
					// SetCompatibleTextRenderingDefault throws.
					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(false);
					Application.Run(new frm_Main());
				}
				else
					MessageBox.Show("L'application ObteVan est déjà en cours d'utilisation! \nVeuillez ouvrir l'application depuis la zone de notification.");
			}
			finally
			{
				// The finally block also runs if a loader throws, so the handle is closed on every
				// path out of Main.
				if (mutex != null)
				{
					mutex.Close();
					mutex = null;
				}
			}
		}
	}
}
