/*
 * Holds the user-facing text fragments for dialogs and the status bar, each built once from lang
 * values plus fixed spacing and punctuation. Being static initializers, they are computed when the
 * class is first used, so a later change to the lang values is not reflected here.
 */
using ObteVan.QuadaZo_funcs;

namespace ObteVan.Const_String
{
	public static class const_str
	{
		public static string str_Port= lang.port + " ";
		public static string str_Ports= lang.ports + " ";
		public static string str_Et=" et ";
		public static string str_Sont_Virtualises=" " + lang.sont_virt;
		public static string str_Aucun_Port_COM = lang.aucun_com + ".";
		public static string str_Aucune_Virtualisation = lang.aucune_virtu + "!";
		public static string str_Route_Vers=" " + lang.route_vers + " "; 

		public static string str_Etat_Hub= lang.etat_hub + " : ";
		public static string str_Etat_Port= lang.etat_port + " ";
		public static string str_Etat_Demarre= " " + lang.demarre + ".";
		public static string str_Etat_Attente= " " + lang.attente + "!";
		public static string str_Etat_Arrete= " " + lang.arrete + ".";

		public static string str_NonApplicable = "N/A";
		public static string str_Rechercher_Joystick = lang.recherche_j + "...";
		public static string str_Pourcentage=" %";
		public static string str_Millisecondes=" ms";

		public static string str_Titre_Dialog_Config_Clavier = lang.sauv_config_cl + "...";
		public static string str_Sauve_Config_Clavier_OK = lang.config_sauvegardee;
		/// <summary>
		/// Starts with two line breaks so this text sits as a separate paragraph when appended
		/// after an error list.
		/// </summary>
		public static string str_Sauve_Config_Clavier_KO = "\n\n" +lang.corriger_avant_enr;
		/// <summary>
		/// Used together with str_Erreur_Doublon and str_Erreur_Sur_Le: each fragment supplies its
		/// own brackets and spaces, so the caller inserts only the bare function and button names.
		/// </summary>
		public static string str_Erreur_Fonction = lang.la_fonction + " : [";
		public static string str_Erreur_Doublon = "] " + lang.affecte_doublon;
		public static string str_Erreur_Sur_Le = " " + lang.sur_le + " ";

		public static string str_Titre_Sauvegarde_Liste_Rails = lang.demande_confirm + " ...";
		public static string str_Sauve_Sauvegarde_Liste_Rails_Conf = lang.sauvegarde_rails + " \n\n" + lang.confirm_sauv;

		public static string str_Titre_Sauvegarde_Liste_Interfaces_Reseau = lang.demande_confirm + " ...";
		public static string str_Sauve_Sauvegarde_Liste_Interfaces_Reseau = lang.sauvegarde_interfaces_reseau + " \n\n" + lang.confirm_sauv;

		public static string str_Titre_Sauvegarde_Capture_TCP = lang.demande_confirm + " ...";
		public static string str_Sauve_Sauvegarde_Capture_TCP = lang.sauvegarde_gestion_tcp + " \n\n" + lang.confirm_sauv;

		public static string str_Titre_Sauve_IP = lang.sauv_config_cl + "...";
		/// <summary>
		/// The three parts frame two values in square brackets, with the last part closing the
		/// second value and ending the question.
		/// </summary>
		public static string str_Sauve_IP_Conf_1 = lang.confirm_chang_1 + " [";
		public static string str_Sauve_IP_Conf_2 = "] " + lang.confirm_chang_2 + " [";
		public static string str_Sauve_IP_Conf_3 = "] ?";

		public static string str_Titre_Dome = lang.sauv_info_dome + "...";
		/// <summary>
		/// Same three-part bracket pattern as the IP confirmation above, here for a dome
		/// association.
		/// </summary>
		public static string str_Dome_Partie1 = lang.confirm_assos_1 + " [";
		public static string str_Dome_Partie2 = "] " + lang.confirm_assos_2 + " [";
		public static string str_Dome_Partie3 = "] ?"; 

		public static string str_Titre_ReInit_Rail = lang.reinit + "...";
		public static string str_Sauve_ReInit_Rail = lang.confirm_init;

		public static string str_StatusBar_Cell1 = "Hub4com : ";
		public static string str_StatusBar_Cell2 = lang.routage + " USB -> COM ";
		public static string str_StatusBar_Cell3 = "Ecoute: USB ";
		public static string str_StatusBar_Cell4 = "[HID] Joystick ";
		public static string str_StatusBar_Cell5 = lang.profil + " : ";
		public static string str_StatusBar_Cell6 = lang.camera_active + " : ";
		public static string str_StatusBar_Routage = lang.routage + " : ";
		/// <summary>
		/// Fixed French text, not taken from lang, unlike most fragments around it.
		/// </summary>
		public static string str_StatusBar_Routage_KO = "Non Valide!";
		public static string str_StatusBar_Etat_OK = lang.etat + " ";
		/// <summary>
		/// Built with the no-port text already inside brackets, so it is shown as is, with no value
		/// appended.
		/// </summary>
		public static string str_StatusBar_Etat_KO = lang.etat + " [" + lang.aucun_port + "!]";
		public static string str_StatusBar_Clavier = "[Virtual COM] " + lang.clavier_dcz;
		public static string str_StatusBar_Clavier_Normal = "[" + lang.normal + "] ";
		public static string str_StatusBar_Clavier_Inverse = "[" + lang.inverse + "] ";
		/// <summary>
		/// TCP-mode counterparts of the cells above; cells 1 and 2 carry "N/A" because routing does
		/// not apply in this mode.
		/// </summary>
		public static string str_StatusBar_TCP_Cell1 = "Hub4com : N/A";
		public static string str_StatusBar_TCP_Cell2 = lang.routage + " N/A ";
		public static string str_StatusBar_TCP_Cell3 = lang.ecoute + ": TCP ";
		public static string str_StatusBar_TCP_Cell4 = "[TCP] " + lang.clavier_joystick;
		public static string str_StatusBar_TCP_Cell5 = lang.profil + " : ";
		public static string str_StatusBar_TCP_Cell6 = lang.camera_active + " : ";

	}
}
