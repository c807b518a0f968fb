using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Quatevia.Commun.ParametrageRepertoire.Properties;


namespace Quatevia.Commun.ParametrageRepertoire
{
    /// <summary>
    /// Classe permettant d'accéder au paramétrage des répertoires de travail et de sauvegardes utilisés par le logiciel.
    /// </summary>
    public class ParamRepertoire
    {
        #region Delegates

        /// <summary>
        /// delegate permettant la référence à une méthode pour l'enregistrement en dehors de la classe
        /// </summary>
        public delegate void DelegEnregistrer();
        #endregion

        #region Propriétés
        /// <summary>
        /// Obtient le chemin du répertoire de travail paramétré.
        /// </summary>
        public string RepertoireTravail
        {
            get
            {
                return Settings.Default.RepertoireTravail;
            }
        }
        /// <summary>
        /// Obtient le chemin du répertoire de sauvegardes paramétré.
        /// </summary>
        public string RepertoireSauvegarde
        {
            get
            {
                return Settings.Default.RepertoireSauvegarde;
            }
        }

        /// <summary>
        /// Obtient le chemin du répertoire des logs 
        /// </summary>
        public string RepertoireLog
        {
            get
            {
                return Settings.Default.RepertoireLog;
            }
        }
        /// <summary>
        /// Booléen utilisé pour gérer la visibilité des répertoires de sauvegardes
        /// </summary>
        public static bool GererRepSauvegarde = false;
        
        /// <summary>
        /// Obtient ou définit le chemin du fichier qui doit être présent dans le dossier paramétré pour que le dossier soit considéré comme valide
        /// </summary>
        public static string FichierVerifPresence
        {
            get
            {
                return _fichierVerifPresence;
            }

            set
            {
                _fichierVerifPresence = value;
            }
        }

        /// <summary>
        /// Obtient ou définit la méthode déléguée d'enregistrement des informations lors de la sauvegarde ou la restauration
        /// </summary>
        public static DelegEnregistrer MethodeDelegEnregistrer
        {
            get
            {
                return _delegEnregistrer;
            }

            set
            {
                _delegEnregistrer = value;
            }
        }
        #endregion

        #region private variables
        /// <summary>
        /// variables privées utilisées par les propriétés pour transmettre les informations du paramétrage.
        /// </summary>
        private static string _fichierVerifPresence = "";
        private static DelegEnregistrer _delegEnregistrer;
        #endregion

        #region Constructeurs

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        public ParamRepertoire()
        {
        }

        /// <summary>
        /// Constructeur utilisé pour donner le chemin par défaut au répertoire de travail
        /// Et initialiser éventuellement le répertoire de sauvegarde
        /// </summary>
        /// <param name="repTravailDefaut">Chemin d'accès au répertoire de travail</param>
        /// <param name="fichierVerifPresence">Chemin du fichier qui doit être présent dans le dossier paramétré pour que le dossier soit considéré comme valide</param>
        /// <param name="repSauvegardeDefaut">Chemin d'accès au répertoire de sauvegarde</param>
        public ParamRepertoire(string repTravailDefaut, string fichierVerifPresence, string repSauvegardeDefaut)
        {
            _fichierVerifPresence = fichierVerifPresence;
            if (string.IsNullOrEmpty(Settings.Default.RepertoireTravail))
            {
                Settings.Default.RepertoireTravail = repTravailDefaut;
            }
            
            GererRepSauvegarde = !(string.IsNullOrEmpty(repSauvegardeDefaut));
            if (GererRepSauvegarde && string.IsNullOrEmpty(Settings.Default.RepertoireSauvegarde))
            {
                Settings.Default.RepertoireSauvegarde = repSauvegardeDefaut;  
            }

            Settings.Default.Save();
        }
        #endregion
        #region Méthodes
        /// <summary>
        /// Méthode statique utilisée pour enregistrer les paramétres du répertoire de travail, du répertoire de sauvegarde et du répertoire des logs
        /// </summary>
        /// <param name="RepertoireTravail">chemin du répertoire de travail à enregistrer. Si la valeur passée est null on enregistre rien</param>
        /// <param name="RepertoireSauvegarde">chemin du répertoire de sauvegarde à enregistrer. Si la valeur passée est null on enregistre rien</param>
        /// <param name="RepertoireLog">chemin du répertoire des logs à enregistrer. Si la valeur passée est null on enregistre rien</param>
        public static bool SaveParamRepertoire(string RepertoireTravail, string RepertoireSauvegarde,string RepertoireLog)
        {
            try
            {
                if (RepertoireTravail != null)
                {
                    Settings.Default.RepertoireTravail = RepertoireTravail;
                }
                if (RepertoireSauvegarde != null)
                {
                    Settings.Default.RepertoireSauvegarde = RepertoireSauvegarde;
                }
                if (RepertoireLog != null)
                {
                    Settings.Default.RepertoireLog = RepertoireLog;
                }
                Settings.Default.Save();
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Methode permettant de verifier si on possède les droits en lecture et ecriture sur un répertoire
        /// </summary>
        /// <param name="Repertoire">repertoire pour le quels on veut verfier les droits</param>
        /// <returns>Retourne VRAI si l'on possède les bons droits ,FAUX sinon</returns>
        public static bool VerifAuthorisationRep(string Repertoire)
        {
            bool Retour = true;
            if (Directory.Exists(Repertoire))
            {
                try
                {
                    // on essaie de créer un fichier dans le répertoire 
                    FileStream f = new FileStream(Repertoire + @"\testDroit.txt", FileMode.Create);
                    f.Close();
                    // on efface ce fichier
                    File.Delete(Repertoire + @"\testDroit.txt");
                }
                catch (UnauthorizedAccessException)
                {
                    Retour = false;
                }
            }
            else
            {
                Retour = false;
            }
            return Retour;
        }
        /// <summary>
        /// Methode permettant de copier le repertoire et son contenu vers un nouveau repertoire
        /// </summary>
        /// <param name="ancienrepertoire">ancien repertoire à copier</param>
        /// <param name="nouveaurepertoire">nouveau repertoire de destination</param>
        public static void CopierVersRepertoire(string ancienrepertoire, string nouveaurepertoire)
        {
            try
            {
                nouveaurepertoire = nouveaurepertoire.TrimEnd('\\');
                string[] Fichiers = Directory.GetFiles(ancienrepertoire);
                foreach (string f in Fichiers)
                {
                    FileInfo FichierSource = new FileInfo(f);
                    if (!File.Exists(nouveaurepertoire + @"\" + FichierSource.Name))
                    {
                        File.Copy(f, nouveaurepertoire + @"\" + FichierSource.Name);
                    }
                }
                string[] repertoires = Directory.GetDirectories(ancienrepertoire);
                foreach (string repertoire in repertoires)
                {
                    if (repertoire != nouveaurepertoire)
                    {
                        DirectoryInfo DossierSource = new DirectoryInfo(repertoire);
                        string rep = nouveaurepertoire + @"\" + DossierSource.Name;
                        if (!Directory.Exists(rep))
                        {
                            Directory.CreateDirectory(rep);
                        }
                        Fichiers = Directory.GetFiles(repertoire);
                        foreach (string f in Fichiers)
                        {
                            FileInfo FichierSource = new FileInfo(f);
                            if (!File.Exists(rep + @"\" + FichierSource.Name))
                            {
                                File.Copy(f, rep + @"\" + FichierSource.Name);
                            }
                        }
                        CopierVersRepertoire(repertoire, rep);
                    }
                }
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        /// <summary>
        /// Methode qui permet d'exporter les parametres dans un zip
        /// </summary>
        /// <param name="FichierZip">nom du fichier pour l'export</param>
        /// <param name="Logiciel">Logiciel à exporter</param>
        /// <returns>Retourne VRAI si l'export s'est bien passé , FAUX sinon</returns>
        public static bool ExporterParametre(string Logiciel, string FichierZip)
        {
            bool retour = false;
            try
            {
                string dossier = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Quatevia";
                string[] Repsociete = Directory.GetDirectories(dossier);
                foreach (string rep in Repsociete)
                {
                    DirectoryInfo DossierSource = new DirectoryInfo(rep);
                    if (DossierSource.Name.Contains(Logiciel))
                    {
                        // les sous-dossiers (un par version sous Windows) et le dossier lui-même (Mono y garde user.config)
                        List<string> Editeurutilisateur = new List<string>(Directory.GetDirectories(rep)) { rep };
                        foreach (string rep2 in Editeurutilisateur)
                        {
                            string[] Fichiers = Directory.GetFiles(rep2);
                            foreach (string f in Fichiers)
                            {
                                FileInfo FichierSource = new FileInfo(f);
                                if (FichierSource.Name == "user.config")
                                {
                                    Quatevia.Outils.ZipLib.QuateviaZipNetLib fichierZip = new Quatevia.Outils.ZipLib.QuateviaZipNetLib();
                                    fichierZip.ZipFileName = FichierZip;
                                    fichierZip.BaseDir = dossier;
                                    fichierZip.FolderToZip = rep2;
                                    fichierZip.ZipFolderWithPath();
                                    retour = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                retour = false;
            }
            return retour;
        }
      
        /// <summary>
        /// Methode qui permet d'importer les paramètres depuis un zip
        /// </summary>
        /// <param name="FichierZip">nom du fichier contenant les zip</param>
        /// <param name="RepertoireImport">repertoire dans lequel extraire le zip</param>
        /// <returns>Retourne VRAI si l'operation est réussie , FAUX sinon</returns>
        public static bool ImporterParametre(string FichierZip,string RepertoireImport)
        {
            bool ret;
            try
            {
                Quatevia.Outils.ZipLib.QuateviaZipNetLib fichierZip = new Quatevia.Outils.ZipLib.QuateviaZipNetLib();
                fichierZip.ZipFileName = FichierZip;
                fichierZip.OutputFolder = RepertoireImport;
                fichierZip.UnzipWithPath();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }


        #endregion
    }

}
