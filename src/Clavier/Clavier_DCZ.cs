/*
 * Static configuration tables for a 38-button keyboard and a 17-button DS-1005-KI variant. They
 * hold the raw offset strings per button for two input paths in normal and reversed orientation,
 * the default profile grids, the per-button function arrays and a 14-row button map. Nothing here
 * fills the profile grids or function arrays, so they start empty.
 */
using System.Windows.Forms;
using System.Drawing;


namespace ObteVan.Clavier
{
	public static class Clavier_DCZ
	{
		/// <summary>
		/// Must stay declared before the arrays sized from it, because static initializers run in
		/// text order; placed below them, those arrays would be built with length 0.
		/// </summary>
		public static int Nb_Boutons_Clavier=38;
		public static int Nb_Boutons_Clavier_DS1005KI=17;
		public static string Nom_Bouton="Bouton_";
		public static int Orientation_Clavier=0;
		public static int Profil_Clavier=0;
		public static int Charger_Profil_Par_Defaut=0;

		/// <summary>
		/// Index 0 is an empty placeholder, so the two named orientations sit at indices 1 and 2.
		/// </summary>
		public static string[] orientations_claviers = new string[] {"", QuadaZo_funcs.lang.joystic_standard, QuadaZo_funcs.lang.joystic_inverse};
		/// <summary>
		/// Same layout: index 0 is empty and the three default profile names sit at 1 to 3.
		/// </summary>
		public static string[] profil_defaut_clavier = new string[] {"", "DCZ Stanley", "DCZ Videotec", "DS-1005-KI"};

		/// <summary>
		/// Holds exactly Nb_Boutons_Clavier (38) entries, one per button position.
		/// </summary>
		public static string[] tab_Raw_Offset_VCom_Normal = new string[] {"13", "14", "15", "16", "17", "31", "32",
			"34", "35", "36", "38", "39", "41", "42", "44", "45", "46", "48", "49", "51",
			"52", "54", "55", "56", "58", "59", "61", "62", "64", "65", "66", "68", "69",
			"83", "84", "85", "86", "87"};

		/// <summary>
		/// The Normal table in reverse: entry 0 here equals entry 37 there, entry 1 equals entry
		/// 36, and so on.
		/// </summary>
		public static string[] tab_Raw_Offset_VCom_Inverse = new string[] {"87", "86", "85", "84", "83", "69", "68",
			"66", "65", "64", "62", "61", "59", "58", "56", "55", "54", "52", "51", "49",
			"48", "46", "45", "44", "42", "41", "39", "38", "36", "35", "34", "32", "31",
			"17", "16", "15", "14", "13"};

		/// <summary>
		/// 38 entries; the HID Inverse table below is this one in reverse order.
		/// </summary>
		public static string[] tab_Raw_Offset_HID_Normal = new string[] {"82", "83", "84", "85", "86", "72", "73",
			"48", "49", "50", "60", "61", "74", "75", "51", "52", "53", "62", "63", "76",
			"77", "54", "55", "56", "64", "65", "78", "79", "57", "58", "59", "66", "67",
			"68", "69", "70", "71", "87"};

		public static string[] tab_Raw_Offset_HID_Inverse = new string[] {"87", "71", "70", "69", "68", "67", "66",
			"59", "58", "57", "79", "78", "65", "64", "56", "55", "54", "77", "76", "63",
			"62", "53", "52", "51", "75", "74", "61", "60", "50", "49", "48", "73", "72",
			"86", "85", "84", "83", "82"};

		/// <summary>
		/// 17 entries to match Nb_Boutons_Clavier_DS1005KI; no reversed table exists for this
		/// variant.
		/// </summary>
		public static string[] tab_Raw_Offset_HID_Normal_DS1005KI = new string[] {"58", "59", "48", "49", "50", "51", "52", "53", "54", "55",
			"56", "63", "57", "64", "60", "61", "62"};

		/// <summary>
		/// One row per button with two string columns; every cell starts null.
		/// </summary>
		public static string[,] tab_profil_defaut_Stanley=new string[Nb_Boutons_Clavier,2];
		public static string[,] tab_profil_defaut_Videotec=new string[Nb_Boutons_Clavier,2];
		public static string[,] tab_profil_defaut_DS1005KI=new string[Nb_Boutons_Clavier_DS1005KI,2];

		public static string[] tab_fonctions1_clavier=new string[Nb_Boutons_Clavier];
		public static string[] tab_fonctions2_clavier=new string[Nb_Boutons_Clavier];

		public static string[] tab_fonctions1_clavier_DS1005KI=new string[Nb_Boutons_Clavier_DS1005KI];
		public static string[] tab_fonctions2_clavier_DS1005KI=new string[Nb_Boutons_Clavier_DS1005KI];

		/// <summary>
		/// No initializer, so these stay null until assigned.
		/// </summary>
		public static string[] tab_fonctions_profil_Stanley;
		public static string[] tab_fonctions_profil_Videotec;
		public static string[] tab_fonctions_profil_DS1005KI;

		/// <summary>
		/// Fixed at 14 rows of two columns; rows 11 and 12 are the ones named by bouton_joystick.
		/// </summary>
		public static string[,] tab_Mappage_Boutons=new string[14,2];

		/// <summary>
		/// Rows of tab_Mappage_Boutons held by the DS-1005-KI rail buttons: ARR (11) and AV (12).
		/// </summary>
		public enum bouton_joystick { mag_gauche = 11, mag_droite = 12 }

		/// <summary>
		/// Color fields hold Color.Empty until assigned.
		/// </summary>
		public static Color LignePaire;
		public static Color LigneImpaire;

	}
}
