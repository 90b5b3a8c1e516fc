/*
 * Holds the program's interface text as public static string fields that start out with French
 * literals and can be replaced at run time from an XML language file. xml_Lecture_Lang first
 * checks that the file named by Program.xml_lang exists and loads it. It then reads the active
 * language code from Lang/Lang_s and copies the text of Lang/<code>/<key> into the field with the
 * same name, one field at a time. Because the fields are shared process-wide state, code that
 * reads them before the loader runs, or when the file is absent, gets the French defaults. An
 * element missing from the file stops the load part way, leaving earlier fields replaced and later
 * ones unchanged.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ObteVan.QuadaZo_funcs
{
    /// <summary>
    /// Only static members are declared, so the class works as one global table of text and never
    /// needs an instance. It has no access modifier, so it is internal to its assembly. The fields
    /// are plain mutable statics rather than constants or readonly fields, which is what lets
    /// xml_Lecture_Lang overwrite them after startup. Any code that copied a field's value before
    /// that call keeps the earlier text, because reassigning a static field does not change
    /// references already taken from it.
    /// </summary>
    class lang
    {
        #region variables lang
        /// <summary>
        /// Each literal here is the text the program shows when no language file is applied. The
        /// loader looks up an XML element whose name is exactly the field name, so renaming a field
        /// means renaming its element in every language block of the file. A new field only takes
        /// effect once it has both a declaration here and a matching read line in xml_Lecture_Lang.
        /// </summary>
        public static string joystic_inverse= "[Inverse] Joystick à gauche / Molette à droite";
        /// <summary>
        /// joystic_standard and joystic_inverse are two separate keys, and both must appear in each
        /// language block under exactly these names, including the spelling joystic, because the
        /// lookup matches names character for character.
        /// </summary>
        public static string joystic_standard = "[Standard] Molette à gauche / Joystick à droite";
        public static string action = "Actions sur rail";
        public static string active = "activé";
        public static string ip = "Adresse IP";
        public static string ip_dome = "Adresse IP Dome";
        public static string ip_rail = "Adresse IP Rail";
        public static string mac = "Adresse MAC";
        public static string mac_rail = "Adresse MAC Rail";
        public static string appel = "appeler";
        /// <summary>
        /// arret_capt, arrete and arreter are three distinct keys even though their names overlap.
        /// Each is read under its own exact name, so a language block that supplies one of them
        /// does not cover the others.
        /// </summary>
        public static string arret_capt = "Arret de la capture des paquets TCP";
        public static string arrete = "Arrêté";
        public static string arreter = "arrêter";
        public static string arreter_ecoute = "Arreter écoute TCP";
        public static string attente = "Attente";
        public static string aucun_com = "Aucun port COM routé";
        public static string aucune_virtu = "Aucune virtualisation de port valide";
        public static string axe = "Axe";
        public static string batterie = "Batterie";
        public static string bouton = "Bouton";
        public static string camera_active = "Caméra active";
        public static string capture_tcp = "Capture des paquets TCP en cours";
        public static string charger_config = "Charger Config.";
        public static string clavier_joystick = "Clavier / Joystick";
        public static string clavier_hid_com = "Claviers (HID/COM)";
        public static string clavier_tcp = "Claviers (TCP)";
        public static string communication_rail = "Communication rail";
        public static string communication_port_virtuel = "Communications ports COM virtuels";
        public static string config_enreg = "Config. enregistrée";
        public static string config_hid_com = "Configuration des claviers HID/COM";
        public static string config_tcp = "Configuration des claviers TCP";
        public static string config_rail = "Configuration Rail";
        /// <summary>
        /// The confirm_assos_1 literal ends with a space, and so does confirm_assos_2 on the next
        /// line. The XML text replaces the whole string, including that spacing, so a translation
        /// that drops or adds a trailing space changes how these fragments read when they are
        /// placed beside other text.
        /// </summary>
        public static string confirm_assos_1 = "Confirmez vous l'association du dome ";
        public static string confirm_assos_2 = "au rail ";
        /// <summary>
        /// confirm_chang_1 ends in a space, while confirm_chang_2 has no space at either end. The
        /// two fragments therefore do not carry the same spacing, and their XML counterparts need
        /// to match each literal's own spacing to keep the same result.
        /// </summary>
        public static string confirm_chang_1 = "Confirmez-vous le changement de l'adresse IP ";
        public static string confirm_chang_2 = "en";
        public static string confirm_sauv = "Confirmez-vous la sauvegarde de ces nouvelles données ?";
        public static string confirm_init = "Confirmez-vous l'initialisation du Rail ?";
        public static string connect_dome = "Connexion dome";
        public static string controle_ptz = "Controles PTZ";
        public static string cree_modif_com = "Créer/modifier ports COM virtuels";
        public static string creer_demarrer = "Créer / Démarrer";
        public static string deconnect_dome = "Déconnexion dome";
        public static string def_def = "Définir par défaut";
        public static string demande_confirm = "Demande de confirmation";
        public static string demarrage_capt_tcp = "Démarrage de la capture des paquets TCP";
        public static string demarrage_thread = "Démarrage du thread d'arrière plan";
        public static string demarrage_ecoute_tcp = "Démarrer écoute TCP";
        public static string demarrer_com_physique = "Démarrer le port COM physique automatiquement";
        public static string demarrer_com_virtuel = "Démarrer les ports COM virtuels automatiquement";
        public static string descript_interface = "Description interface";
        public static string distance = "Distance";
        public static string dome = "Dome";
        public static string ecoute = "écoute";
        public static string ecoute_com = "Ecouter port COM";
        public static string effacer = "Effacer";
        public static string emulation_joystick = "Emulation Joystick (USB-COM)";
        public static string enregistrer = "Enregistrer";
        public static string enregistrer_config = "Enregistrer config";
        public static string envoi_stop = "Envoyer stop";
        /// <summary>
        /// The affecte_doublon default starts with a lowercase word, as do appel, ecoute, gestion
        /// and sur_le. These read as pieces of a longer sentence rather than as stand-alone labels,
        /// so their translations need to fit whatever text surrounds them.
        /// </summary>
        public static string affecte_doublon = "est affectée en doublon";
        public static string etat = "Etat";
        public static string etat_hub = "Etat du HUB virtuel";
        public static string etat_port = "Etat port";
        public static string firmware = "Firmware";
        public static string fonction = "Fonction";
        public static string freinage = "Freinage";
        public static string freinage_ralenti = "Freinage ralent.";
        public static string gestion = "gestion";
        public static string gestion_prepo = "gestion des prépositions";
        public static string grande_vitesse = "Grande vitesse";
        public static string identifiant = "identifiant";
        public static string info_rail = "Info Rail";
        public static string info_dome = "Information dome";
        public static string info_capt_tcp = "Informations sur la capture des trames TCP";
        public static string interface_init = "Interface réseau initialisée";
        public static string interface_ouverte = "Interface réseau ouverte";
        public static string intervalle_tests = "Intervalle des tests d'activité des ports COM (en secondes)";
        public static string ip_loc = "IP locale";
        public static string la_fonction = "La fonction";
        /// <summary>
        /// These three long messages share the same opening words, but they are independent keys.
        /// Each is read separately, so changing the text of one in the XML file leaves the other
        /// two as they were.
        /// </summary>
        public static string sauvegarde_gestion_tcp = "La sauvegarde des informations concernant la gestion des captures de trames TCP va écraser les données actuelles.";
        public static string sauvegarde_interfaces_reseau = "La sauvegarde des informations concernant les interfaces réseau va écraser les données actuelles.";
        public static string sauvegarde_rails = "La sauvegarde des informations concernant les rails va écraser les données actuelles.";
        public static string le_port = "Le port";
        public static string ports = "Les ports";
        public static string interfaces = "Liste interfaces";
        public static string liste_rails = "Liste Rails FreeMotion";
        public static string mdp = "Mot de passe";
        /// <summary>
        /// num_cam and nom_interface are written without spaces around the equals sign. The lack of
        /// spacing has no effect, and they are ordinary keys read like all the others.
        /// </summary>
        public static string num_cam ="No cam";
        public static string nom_interface ="Nom interface";
        public static string nom_port_com = "Nom port COM virtuel";
        /// <summary>
        /// oui and non are plain text keys like the rest. Nothing in this class links them to
        /// dialog buttons or to any boolean value; they only hold whatever text the language block
        /// provides.
        /// </summary>
        public static string non = "Non";
        public static string oui = "Oui";
        public static string orientation = "Orientation du clavier";
        public static string param_com = "Paramétrage des comportements des ports com";
        public static string param_controle_clavier = "Paramétrage des controles du clavier";
        public static string param_com_virtuels = "Paramétrage des ports COM virtuels";
        public static string param_clavier = "Paramétrage du clavier";
        /// <summary>
        /// param_virtuel's line carries trailing whitespace after the semicolon in the source. That
        /// whitespace is outside the literal and has no effect on the stored text.
        /// </summary>
        public static string param_virtuel = "Paramétrage du virtuel à écouter";        
        public static string param_hub = "Paramétrage HUB virtuel";
        public static string param = "Paramètres";
        public static string pas_accel = "Pas accélération";
        /// <summary>
        /// petite_vit and grande_vitesse are separate keys whose names do not follow the same
        /// pattern. The XML elements must use these exact names, petite_vit and grande_vitesse, and
        /// not a normalised form of either.
        /// </summary>
        public static string petite_vit = "Petite vitesse";
        public static string port = "Port";
        public static string port_a_virtu = "Port COM à virtualiser";
        public static string port_dome = "Port dome";
        public static string port_ecoute = "Port écoute";
        public static string port_serie = "Ports serie";
        public static string position = "Position";
        public static string preposition = "Préposition";
        public static string profil = "Profil";
        public static string quitter = "Quitter";
        public static string rail_arr = "Rail arrière";
        public static string rail_av = "Rail avant";
        public static string rail_convert = "Rail avec convertisseur de trames TCP";
        /// <summary>
        /// rail_quadazo is the key name to use in the XML file, whatever its text says. The loader
        /// matches on the field name only, never on the content of the default.
        /// </summary>
        public static string rail_quadazo = "Rail FreeMotion";
        public static string rail_ip = "Rail IP";
        public static string rail_non_init = "Rail non initialisé";
        public static string rail_sans_convert = "Rail sans convertisseur de trames TCP";
        public static string recherche_ip = "Recherche de l'adresse IP de puis l'adresse MAC de la caméra (DESTINATION)";
        public static string recherche_j = "Recherche Joystick";
        public static string rechercher = "Rechercher";
        public static string recherche_ip_s = "Rechercher l'adresse IP depuis l'adresse MAC du clavier (SOURCE)";
        /// <summary>
        /// re_init and reinit are two different keys with different defaults. The loader reads each
        /// one under its own name, so they must stay as two separate elements in every language
        /// block.
        /// </summary>
        public static string re_init = "re-init";
        public static string reinit = "Réinitialisation du rail";
        public static string relire = "Relire";
        public static string repertoire = "Répertoire";
        public static string repertoire_virt = "Répertoire virtualisation ports COM";
        public static string routage = "routage";
        public static string route_vers = "Routé vers";
        public static string sauv_config_cl = "Sauvegarde config clavier";
        public static string sauv_info_dome = "Sauvegarde informations dome";
        public static string scan_ip_dem = "Scan IP au démarrage";
        public static string sont_virt = "Sont virtualisés";
        public static string stop_com = "Stop port COM";
        public static string supprimer = "Supprimer";
        public static string supprimer_liaison = "Supprimer liaison VCOM";
        public static string sur_le = "sur le";
        public static string test_com = "Tester le fonctionnement des Ports COM à intervalle fixe";
        public static string thread_dem = "Thread d'arrière plan démarré";
        public static string toutes_fonct_norm = "toutes fonctions normales";
        public static string transfert_rail = "Transférer vers rail";
        public static string version = "Version";
        public static string corriger_avant_enr = "Veuillez corriger cette erreur avant d'enregistrer votre configuration.";
        public static string vitesse_init = "Vitesse init.";
        public static string vitesse_rota = "Vitesse rotation";
        public static string config_sauvegardee = "Votre configuration a été correctement sauvegardée.";
        public static string zoom_inverse = "Zoom inversé";
        /// <summary>
        /// mdp_incorrect, reessayer, erreur_saisie and deverouillage_appli come after the long run
        /// of defaults above and are read in that same position near the end of the loader. If a
        /// key earlier in the block is missing, the load stops there and these keep their French
        /// text.
        /// </summary>
        public static string mdp_incorrect = "Le mot de passe que vous avez saisi est incorrect !";
        public static string reessayer = "Veuillez réessayer.";
        public static string erreur_saisie = "Erreur de Saisie";
        public static string deverouillage_appli = "Déverouillage de l'application";
        public static string valider = "Valider";
        public static string annuler = "Annuler";
        public static string erreur_com_rail = "Erreur communication Rail";
        /// <summary>
        /// le_rail and injoignable are two fragments held as separate keys. A translation has to
        /// split its wording the same way, because each fragment is looked up and replaced on its
        /// own.
        /// </summary>
        public static string le_rail = "Le rail";
        public static string injoignable = "n'est pas joignable.";
        public static string profil_def = "Profil par défaut";
        public static string gestion_comocom = "Gestion com0com";
        public static string erreur_reseau = "Erreur réseau";
        public static string aucune_interface = "Aucune interface réseau n'a été trouvée sur cette machine !";
        public static string clavier_dcz = "Clavier DCZ";
        public static string clavier_tcpip = "Clavier TCP/IP";
        /// <summary>
        /// et holds a single short word as its own key. Like every other key, it must be present in
        /// the language block, or the loader stops when it reaches it.
        /// </summary>
        public static string et = "et";
        public static string demarre = "démarré";
        public static string aucun_port = "Aucun port défini";
        public static string normal = "Normal";
        public static string inverse = "Inverse";
        public static string param_dome = "Paramétrage du dôme";
        public static string rail = "Rail";
        /// <summary>
        /// The message_change_lang text is itself replaced by the loader. This class has no
        /// separate switch for changing language: the fields change only when xml_Lecture_Lang runs
        /// again and finds a different Lang_s value in the file.
        /// </summary>
        public static string message_change_lang = "La configuration sera appliquée au prochain redémarrage du logiciel.";
        /// <summary>
        /// select_lang is the last declared field and also the last one the loader reads. A
        /// complete load is therefore marked by this field holding the language file's text.
        /// </summary>
        public static string select_lang = "Selection langue";
        #endregion

        #region Fonctions lang
        /// <summary>
        /// Lecture du fichier xml_lang
        /// </summary>
        public static void xml_Lecture_Lang()
        {
            // File.Exists returns false rather than throwing when the path is null, empty, invalid
            // or not accessible. In each of those cases the whole block is skipped, every field
            // keeps the value it had, and the method returns without any sign to the caller.
            if (System.IO.File.Exists(Program.xml_lang))
            {
                //on sélectionne la langue
                string langue_active = "fr";
                // XDocument.Load reads the whole file into memory. It throws for malformed XML,
                // and also if the file disappears or cannot be opened between the existence check
                // and this call. No exception is caught here, so any of them reaches the caller
                // with every field still unchanged.
                XDocument doc = XDocument.Load(Program.xml_lang);
                // The root element must be named Lang and must have a Lang_s child. The Lang_s
                // text is used as it stands as an element name below. For example, Lang_s holding
                // en makes every following line read from Lang/en, such as Lang/en/action. A
                // missing Lang_s, or a missing root element named Lang, throws here before any
                // field changes.
                langue_active = doc.Element("Lang").Element("Lang_s").Value;

                // Each line walks the document again from the root through the active language
                // element to the key element. XContainer.Element returns null when a name is not
                // found, so reading Value then throws NullReferenceException. A language code with
                // no matching block stops the method at this first line, so no field changes.
                joystic_inverse = doc.Element("Lang").Element(langue_active).Element("joystic_inverse").Value;
                joystic_standard = doc.Element("Lang").Element(langue_active).Element("joystic_standard").Value;
                // From here the assignments name the field through the class, as in lang.action,
                // while the two lines above use the bare name. Both forms reach the same static
                // field, so the difference has no effect on the result.
                lang.action = doc.Element("Lang").Element(langue_active).Element("action").Value;
                lang.active = doc.Element("Lang").Element(langue_active).Element("active").Value;
                lang.ip = doc.Element("Lang").Element(langue_active).Element("ip").Value;
                lang.ip_dome = doc.Element("Lang").Element(langue_active).Element("ip_dome").Value;
                lang.ip_rail = doc.Element("Lang").Element(langue_active).Element("ip_rail").Value;
                lang.mac = doc.Element("Lang").Element(langue_active).Element("mac").Value;
                lang.mac_rail = doc.Element("Lang").Element(langue_active).Element("mac_rail").Value;
                lang.appel = doc.Element("Lang").Element(langue_active).Element("appel").Value;
                lang.arret_capt = doc.Element("Lang").Element(langue_active).Element("arret_capt").Value;
                lang.arrete = doc.Element("Lang").Element(langue_active).Element("arrete").Value;
                lang.arreter = doc.Element("Lang").Element(langue_active).Element("arreter").Value;
                lang.arreter_ecoute = doc.Element("Lang").Element(langue_active).Element("arreter_ecoute").Value;
                lang.attente = doc.Element("Lang").Element(langue_active).Element("attente").Value;
                lang.aucun_com = doc.Element("Lang").Element(langue_active).Element("aucun_com").Value;
                lang.aucune_virtu = doc.Element("Lang").Element(langue_active).Element("aucune_virtu").Value;
                // XElement.Value returns the concatenated text of the element and all its
                // descendants. If a translation contains nested markup, only its text is stored,
                // without the tags.
                lang.axe = doc.Element("Lang").Element(langue_active).Element("axe").Value;
                lang.batterie = doc.Element("Lang").Element(langue_active).Element("batterie").Value;
                lang.bouton = doc.Element("Lang").Element(langue_active).Element("bouton").Value;
                lang.camera_active = doc.Element("Lang").Element(langue_active).Element("camera_active").Value;
                lang.capture_tcp = doc.Element("Lang").Element(langue_active).Element("capture_tcp").Value;
                lang.charger_config = doc.Element("Lang").Element(langue_active).Element("charger_config").Value;
                lang.clavier_joystick = doc.Element("Lang").Element(langue_active).Element("clavier_joystick").Value;
                lang.clavier_hid_com = doc.Element("Lang").Element(langue_active).Element("clavier_hid_com").Value;
                lang.clavier_tcp = doc.Element("Lang").Element(langue_active).Element("clavier_tcp").Value;
                lang.communication_rail = doc.Element("Lang").Element(langue_active).Element("communication_rail").Value;
                lang.communication_port_virtuel = doc.Element("Lang").Element(langue_active).Element("communication_port_virtuel").Value;
                lang.config_enreg = doc.Element("Lang").Element(langue_active).Element("config_enreg").Value;
                lang.config_hid_com = doc.Element("Lang").Element(langue_active).Element("config_hid_com").Value;
                lang.config_tcp = doc.Element("Lang").Element(langue_active).Element("config_tcp").Value;
                lang.config_rail = doc.Element("Lang").Element(langue_active).Element("config_rail").Value;
                lang.confirm_assos_1 = doc.Element("Lang").Element(langue_active).Element("confirm_assos_1").Value;
                lang.confirm_assos_2 = doc.Element("Lang").Element(langue_active).Element("confirm_assos_2").Value;
                lang.confirm_chang_1 = doc.Element("Lang").Element(langue_active).Element("confirm_chang_1").Value;
                lang.confirm_chang_2 = doc.Element("Lang").Element(langue_active).Element("confirm_chang_2").Value;
                lang.confirm_sauv = doc.Element("Lang").Element(langue_active).Element("confirm_sauv").Value;
                lang.confirm_init = doc.Element("Lang").Element(langue_active).Element("confirm_init").Value;
                lang.connect_dome = doc.Element("Lang").Element(langue_active).Element("connect_dome").Value;
                lang.controle_ptz = doc.Element("Lang").Element(langue_active).Element("controle_ptz").Value;
                lang.cree_modif_com = doc.Element("Lang").Element(langue_active).Element("cree_modif_com").Value;
                lang.creer_demarrer = doc.Element("Lang").Element(langue_active).Element("creer_demarrer").Value;
                lang.deconnect_dome = doc.Element("Lang").Element(langue_active).Element("deconnect_dome").Value;
                lang.def_def = doc.Element("Lang").Element(langue_active).Element("def_def").Value;
                lang.demande_confirm = doc.Element("Lang").Element(langue_active).Element("demande_confirm").Value;
                lang.demarrage_capt_tcp = doc.Element("Lang").Element(langue_active).Element("demarrage_capt_tcp").Value;
                lang.demarrage_thread = doc.Element("Lang").Element(langue_active).Element("demarrage_thread").Value;
                lang.demarrage_ecoute_tcp = doc.Element("Lang").Element(langue_active).Element("demarrage_ecoute_tcp").Value;
                lang.demarrer_com_physique = doc.Element("Lang").Element(langue_active).Element("demarrer_com_physique").Value;
                lang.demarrer_com_virtuel = doc.Element("Lang").Element(langue_active).Element("demarrer_com_virtuel").Value;
                lang.descript_interface = doc.Element("Lang").Element(langue_active).Element("descript_interface").Value;
                lang.distance = doc.Element("Lang").Element(langue_active).Element("distance").Value;
                lang.dome = doc.Element("Lang").Element(langue_active).Element("dome").Value;
                lang.ecoute = doc.Element("Lang").Element(langue_active).Element("ecoute").Value;
                lang.ecoute_com = doc.Element("Lang").Element(langue_active).Element("ecoute_com").Value;
                lang.effacer = doc.Element("Lang").Element(langue_active).Element("effacer").Value;
                lang.emulation_joystick = doc.Element("Lang").Element(langue_active).Element("emulation_joystick").Value;
                lang.enregistrer = doc.Element("Lang").Element(langue_active).Element("enregistrer").Value;
                lang.enregistrer_config = doc.Element("Lang").Element(langue_active).Element("enregistrer_config").Value;
                lang.envoi_stop = doc.Element("Lang").Element(langue_active).Element("envoi_stop").Value;
                // The per-line walk means a missing key stops the method at exactly that line.
                // Every assignment above has already taken effect, and every assignment below is
                // never reached.
                lang.affecte_doublon= doc.Element("Lang").Element(langue_active).Element("affecte_doublon").Value;
                lang.etat = doc.Element("Lang").Element(langue_active).Element("etat").Value;
                lang.etat_hub = doc.Element("Lang").Element(langue_active).Element("etat_hub").Value;
                lang.etat_port = doc.Element("Lang").Element(langue_active).Element("etat_port").Value;
                lang.firmware = doc.Element("Lang").Element(langue_active).Element("firmware").Value;
                lang.fonction = doc.Element("Lang").Element(langue_active).Element("fonction").Value;
                lang.freinage = doc.Element("Lang").Element(langue_active).Element("freinage").Value;
                lang.freinage_ralenti = doc.Element("Lang").Element(langue_active).Element("freinage_ralenti").Value;
                lang.gestion = doc.Element("Lang").Element(langue_active).Element("gestion").Value;
                lang.gestion_prepo = doc.Element("Lang").Element(langue_active).Element("gestion_prepo").Value;
                lang.grande_vitesse = doc.Element("Lang").Element(langue_active).Element("grande_vitesse").Value;
                lang.identifiant = doc.Element("Lang").Element(langue_active).Element("identifiant").Value;
                lang.info_rail = doc.Element("Lang").Element(langue_active).Element("info_rail").Value;
                lang.info_dome = doc.Element("Lang").Element(langue_active).Element("info_dome").Value;
                lang.info_capt_tcp = doc.Element("Lang").Element(langue_active).Element("info_capt_tcp").Value;
                lang.interface_init = doc.Element("Lang").Element(langue_active).Element("interface_init").Value;
                lang.interface_ouverte = doc.Element("Lang").Element(langue_active).Element("interface_ouverte").Value;
                lang.intervalle_tests = doc.Element("Lang").Element(langue_active).Element("intervalle_tests").Value;
                lang.ip_loc = doc.Element("Lang").Element(langue_active).Element("ip_loc").Value;
                lang.la_fonction = doc.Element("Lang").Element(langue_active).Element("la_fonction").Value;
                lang.sauvegarde_gestion_tcp = doc.Element("Lang").Element(langue_active).Element("sauvegarde_gestion_tcp").Value;
                lang.sauvegarde_interfaces_reseau = doc.Element("Lang").Element(langue_active).Element("sauvegarde_interfaces_reseau").Value;
                lang.sauvegarde_rails = doc.Element("Lang").Element(langue_active).Element("sauvegarde_rails").Value;
                lang.le_port = doc.Element("Lang").Element(langue_active).Element("le_port").Value;
                lang.ports = doc.Element("Lang").Element(langue_active).Element("ports").Value;
                lang.interfaces = doc.Element("Lang").Element(langue_active).Element("interfaces").Value;
                lang.liste_rails = doc.Element("Lang").Element(langue_active).Element("liste_rails").Value;
                lang.mdp = doc.Element("Lang").Element(langue_active).Element("mdp").Value;
                lang.num_cam = doc.Element("Lang").Element(langue_active).Element("num_cam").Value;
                lang.nom_interface = doc.Element("Lang").Element(langue_active).Element("nom_interface").Value;
                lang.nom_port_com = doc.Element("Lang").Element(langue_active).Element("nom_port_com").Value;
                lang.non = doc.Element("Lang").Element(langue_active).Element("non").Value;
                lang.oui = doc.Element("Lang").Element(langue_active).Element("oui").Value;
                lang.orientation = doc.Element("Lang").Element(langue_active).Element("orientation").Value;
                lang.param_com = doc.Element("Lang").Element(langue_active).Element("param_com").Value;
                lang.param_controle_clavier = doc.Element("Lang").Element(langue_active).Element("param_controle_clavier").Value;
                lang.param_com_virtuels = doc.Element("Lang").Element(langue_active).Element("param_com_virtuels").Value;
                lang.param_clavier = doc.Element("Lang").Element(langue_active).Element("param_clavier").Value;
                lang.param_virtuel = doc.Element("Lang").Element(langue_active).Element("param_virtuel").Value;
                lang.param_hub = doc.Element("Lang").Element(langue_active).Element("param_hub").Value;
                lang.param = doc.Element("Lang").Element(langue_active).Element("param").Value;
                lang.pas_accel = doc.Element("Lang").Element(langue_active).Element("pas_accel").Value;
                lang.petite_vit = doc.Element("Lang").Element(langue_active).Element("petite_vit").Value;
                // Worked case: if the active block has every element up to petite_vit but lacks
                // port, then joystic_inverse through petite_vit hold translated text. The throw
                // then occurs here, so port, port_a_virtu and every field after them keep their
                // earlier text.
                lang.port = doc.Element("Lang").Element(langue_active).Element("port").Value;
                lang.port_a_virtu = doc.Element("Lang").Element(langue_active).Element("port_a_virtu").Value;
                lang.port_dome = doc.Element("Lang").Element(langue_active).Element("port_dome").Value;
                lang.port_ecoute = doc.Element("Lang").Element(langue_active).Element("port_ecoute").Value;
                lang.port_serie = doc.Element("Lang").Element(langue_active).Element("port_serie").Value;
                lang.position = doc.Element("Lang").Element(langue_active).Element("position").Value;
                lang.preposition = doc.Element("Lang").Element(langue_active).Element("preposition").Value;
                lang.profil = doc.Element("Lang").Element(langue_active).Element("profil").Value;
                lang.quitter = doc.Element("Lang").Element(langue_active).Element("quitter").Value;
                lang.rail_arr = doc.Element("Lang").Element(langue_active).Element("rail_arr").Value;
                lang.rail_av = doc.Element("Lang").Element(langue_active).Element("rail_av").Value;
                lang.rail_convert = doc.Element("Lang").Element(langue_active).Element("rail_convert").Value;
                // The element read here is named rail_quadazo, matching the field name. Extra
                // elements in the language block that no line reads are simply ignored, so
                // misspelling a key in the file shows up as a failure at the key's own line.
                lang.rail_quadazo = doc.Element("Lang").Element(langue_active).Element("rail_quadazo").Value;
                lang.rail_ip = doc.Element("Lang").Element(langue_active).Element("rail_ip").Value;
                lang.rail_non_init = doc.Element("Lang").Element(langue_active).Element("rail_non_init").Value;
                lang.rail_sans_convert = doc.Element("Lang").Element(langue_active).Element("rail_sans_convert").Value;
                lang.recherche_ip = doc.Element("Lang").Element(langue_active).Element("recherche_ip").Value;
                lang.recherche_j = doc.Element("Lang").Element(langue_active).Element("recherche_j").Value;
                lang.rechercher = doc.Element("Lang").Element(langue_active).Element("rechercher").Value;
                lang.recherche_ip_s = doc.Element("Lang").Element(langue_active).Element("recherche_ip_s").Value;
                lang.re_init = doc.Element("Lang").Element(langue_active).Element("re_init").Value;
                lang.reinit = doc.Element("Lang").Element(langue_active).Element("reinit").Value;
                lang.relire = doc.Element("Lang").Element(langue_active).Element("relire").Value;
                lang.repertoire = doc.Element("Lang").Element(langue_active).Element("repertoire").Value;
                lang.repertoire_virt = doc.Element("Lang").Element(langue_active).Element("repertoire_virt").Value;
                lang.routage = doc.Element("Lang").Element(langue_active).Element("routage").Value;
                lang.route_vers = doc.Element("Lang").Element(langue_active).Element("route_vers").Value;
                lang.sauv_config_cl = doc.Element("Lang").Element(langue_active).Element("sauv_config_cl").Value;
                lang.sauv_info_dome = doc.Element("Lang").Element(langue_active).Element("sauv_info_dome").Value;
                lang.scan_ip_dem = doc.Element("Lang").Element(langue_active).Element("scan_ip_dem").Value;
                lang.sont_virt = doc.Element("Lang").Element(langue_active).Element("sont_virt").Value;
                lang.stop_com = doc.Element("Lang").Element(langue_active).Element("stop_com").Value;
                lang.supprimer = doc.Element("Lang").Element(langue_active).Element("supprimer").Value;
                lang.supprimer_liaison = doc.Element("Lang").Element(langue_active).Element("supprimer_liaison").Value;
                lang.sur_le = doc.Element("Lang").Element(langue_active).Element("sur_le").Value;
                lang.test_com = doc.Element("Lang").Element(langue_active).Element("test_com").Value;
                lang.thread_dem = doc.Element("Lang").Element(langue_active).Element("thread_dem").Value;
                lang.toutes_fonct_norm = doc.Element("Lang").Element(langue_active).Element("toutes_fonct_norm").Value;
                lang.transfert_rail = doc.Element("Lang").Element(langue_active).Element("transfert_rail").Value;
                lang.version = doc.Element("Lang").Element(langue_active).Element("version").Value;
                lang.corriger_avant_enr = doc.Element("Lang").Element(langue_active).Element("corriger_avant_enr").Value;
                lang.vitesse_init = doc.Element("Lang").Element(langue_active).Element("vitesse_init").Value;
                lang.vitesse_rota = doc.Element("Lang").Element(langue_active).Element("vitesse_rota").Value;
                lang.config_sauvegardee = doc.Element("Lang").Element(langue_active).Element("config_sauvegardee").Value;
                lang.zoom_inverse = doc.Element("Lang").Element(langue_active).Element("zoom_inverse").Value;
                lang.mdp_incorrect = doc.Element("Lang").Element(langue_active).Element("mdp_incorrect").Value;
                lang.reessayer = doc.Element("Lang").Element(langue_active).Element("reessayer").Value;
                lang.erreur_saisie = doc.Element("Lang").Element(langue_active).Element("erreur_saisie").Value;
                lang.deverouillage_appli = doc.Element("Lang").Element(langue_active).Element("deverouillage_appli").Value;
                lang.valider = doc.Element("Lang").Element(langue_active).Element("valider").Value;
                lang.annuler = doc.Element("Lang").Element(langue_active).Element("annuler").Value;
                lang.erreur_com_rail = doc.Element("Lang").Element(langue_active).Element("erreur_com_rail").Value;
                lang.le_rail = doc.Element("Lang").Element(langue_active).Element("le_rail").Value;
                lang.injoignable = doc.Element("Lang").Element(langue_active).Element("injoignable").Value;
                lang.profil_def = doc.Element("Lang").Element(langue_active).Element("profil_def").Value;
                lang.gestion_comocom = doc.Element("Lang").Element(langue_active).Element("gestion_comocom").Value;
                // erreur_reseau through select_lang are the last keys read. They need the same
                // exact element names under the active language block as all the others, or the
                // method stops at the first one that is missing.
                lang.erreur_reseau= doc.Element("Lang").Element(langue_active).Element("erreur_reseau").Value;
                lang.aucune_interface= doc.Element("Lang").Element(langue_active).Element("aucune_interface").Value;
                lang.clavier_dcz= doc.Element("Lang").Element(langue_active).Element("clavier_dcz").Value;
                lang.clavier_tcpip= doc.Element("Lang").Element(langue_active).Element("clavier_tcpip").Value;
                lang.et= doc.Element("Lang").Element(langue_active).Element("et").Value;
                lang.demarre= doc.Element("Lang").Element(langue_active).Element("demarre").Value;
                lang.aucun_port= doc.Element("Lang").Element(langue_active).Element("aucun_port").Value;
                // normal and inverse are standalone keys, separate from zoom_inverse and
                // joystic_inverse. Supplying the longer keys does not supply these two, and each
                // needs its own element in the file.
                lang.normal = doc.Element("Lang").Element(langue_active).Element("normal").Value;
                lang.inverse = doc.Element("Lang").Element(langue_active).Element("inverse").Value;
                lang.param_dome = doc.Element("Lang").Element(langue_active).Element("param_dome").Value;
                lang.rail = doc.Element("Lang").Element(langue_active).Element("rail").Value;
                lang.message_change_lang = doc.Element("Lang").Element(langue_active).Element("message_change_lang").Value;
                // After this read, the method returns without reporting anything. A caller can
                // only tell that every key was found because the method ended without an
                // exception. A second call re-reads the file from disk and reassigns every field
                // again.
                lang.select_lang = doc.Element("Lang").Element(langue_active).Element("select_lang").Value;   
            }
        }
        #endregion
    }
}
