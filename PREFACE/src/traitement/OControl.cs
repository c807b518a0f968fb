using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using preface2008.facture;
using commun;

namespace traitement
{
    /// <summary>
    /// Classe de contrôle des factures
    /// </summary>
    public  class OControl
    {
        private string FicFactInter;
        private string FicLog;
        private string FicLogDet;
        private string FicEnt;
        private string ExtLog;
        private string ExtLogDet;


        /// <summary>
        /// Programme de contrôle du fichier source
        /// </summary>
        /// <param name="drep">le répertoire</param>
        /// <param name="ficfacture">le fichier d'entrée</param>
        /// <param name="ficfacttemp">le fichier de sortie</param>
        /// <param name="letter">le type de fichier controlé</param>
        /// <param name="mco">le champ</param>
        /// <returns>retourne un statut pour la gestion des erreurs du programme</returns>
        [DllImport("lecletc.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "leclc")]
        public static extern int leclc(
            String drep, String ficfacture, String ficfacttemp, String letter, String mco);

        public OControl()
        {
            ExtLog = ".fact.log.txt";
            ExtLogDet = ".fact.err.txt";
        }

        public void Initialise()
        {
            FicFactInter ="\\rsfa.$$$";
            FicLog = "\\fact.err";
        }
                       
        public string sFicFactInter 
        { get { return FicFactInter; } }

        /// <summary>
        /// Nom du fichier d'entrée : fichier utilisateur 
        /// </summary>
        public string sFicUtil 
        {
            get { return FicEnt; }
            set { FicEnt = value; }
        }
  
        /// <summary>
        /// le nom du fichier de sortie
        /// </summary>
        public string sFicFactLog
        {
            get { return FicLog; }
            set { FicLog = "\\" + value; }
        }

        /// <summary>
        /// le nom du fichier de sortie détaillé
        /// </summary>
        public string sFicFactLogDet
        {
            get { return FicLogDet; }
            set { FicLogDet = "\\" + value; }
        }
        public List<ErrCtrlRsfAce> LstErrRSfAce { get; set; }

        #region methode

        /// <summary>
        /// lancer la programme de contrôle
        /// </summary>
        /// <param name="sRep">repertoire</param>
        /// <param name="sFicFact">fichier temporaire d'entrée</param>
        /// <param name="sFicFactTemp">fichier de sortie</param>
        /// <param name="sLetter">type de facture contrôlee</param>
        /// <returns></returns>
        private int lance_controle(String sRep, String sFicFact, String sFicFactTemp, String sLetter)
        {
            try
            {
                return leclc(sRep, sFicFact, sFicFactTemp, sLetter, "mco");
            }
            catch (Exception Err)
            {
                throw new OException("Problème dans la génération du fichier temporaire de facture:"+Err.Message);
            }
        }

        /// <summary>
        /// le contrôle de facture
        /// </summary>
        /// <param name="sDir">où se range le fichier de sortie</param>
        public void ControlFact(string sDir)
        {
            if (lance_controle(sDir + "\\", sFicUtil, "fact.$$$", "C") != 0)
                throw new OException("Problème dans la génération du fichier temporaire de facture");
        }

        /// <summary>
        /// Création du fichier de synthèse des erreurs
        /// </summary>
        /// <param name="sFicLog">fichier des erreurs</param>
        private void CreaFichierLogGen(string sFicLog)
        {
            StreamWriter MyFileFactLogDetTemp = null;

            int nNbErr = 0;
            try
            {
                //les enregistrements à qualifier 
                if (LstErrRSfAce != null)  
                    LstErrRSfAce.Clear();

                LstErrRSfAce = File.ReadAllLines(sFicLog, Encoding.Default).Select(c => ErrCtrlRsfAce.Parse(c)).OfType<ErrCtrlRsfAce>().ToList();

                MyFileFactLogDetTemp = new StreamWriter(sFicLog, false, Encoding.Default);

                MyFileFactLogDetTemp.WriteLine("NB ERREUR NON BLOQUANTES      :{0}", LstErrRSfAce.Count.ToString("########0"));
                if (LstErrRSfAce.Count != 0)
                {
                    MyFileFactLogDetTemp.WriteLine("DONT : ");
                    
                    nNbErr = LstErrRSfAce.Count(h => h.TypeRSF == "RSF-ACE A");
                    if (nNbErr != 0)
                        MyFileFactLogDetTemp.WriteLine("   - [RSF-ACE A]       : {0}", nNbErr.ToString("########0"));

                    
                    nNbErr = LstErrRSfAce.Count(h => h.TypeRSF == "RSF-ACE B");
                    if (nNbErr != 0)
                        MyFileFactLogDetTemp.WriteLine("   - [RSF-ACE B]       : {0}", nNbErr.ToString("########0"));

                    
                    nNbErr = LstErrRSfAce.Count(h => h.TypeRSF == "RSF-ACE C");
                    if (nNbErr != 0)
                        MyFileFactLogDetTemp.WriteLine("   - [RSF-ACE C]       : {0}", nNbErr.ToString("########0"));
                }
                return;
            }

            //Capturer les erreurs
            catch (Exception Err)
            {
                throw new OException("Problème dans la création du fichier de synthèse des erreurs" + Environment.NewLine + Err.Message, Err);
            }

            finally
            {
                //Fermer les fichiers
                if (MyFileFactLogDetTemp != null)
                    MyFileFactLogDetTemp.Close();
                MyFileFactLogDetTemp = null;
            }
        }

        /// <summary>
        /// Création du fichier détaillé des erreurs
        /// </summary>
        /// <param name="sFicLog">fichier détaillé à créer</param>
        private void CreaFichierLogDet(string sFicLog)
        {
            StreamWriter MyFile = null;
            try
            {
                MyFile = new StreamWriter(sFicLog, false, Encoding.Default);
                foreach (ErrCtrlRsfAce Err in LstErrRSfAce)
                {
                    MyFile.WriteLine(Err.ToString());
                }
                    
                return;
            }

            //Capturer les erreurs
            catch (Exception Err)
            {
                throw new OException("Problème dans la création du fichier détaillé des erreurs" + Environment.NewLine + Err.Message, Err);
            }

            finally
            {
                //Fermer les fichiers
                if (MyFile != null)
                    MyFile.Close();
                MyFile = null;
            }
        }

        /// <summary>
        /// Gestion des fichiers d'erreurs issus du contrôle
        /// </summary>
        /// <param name="sDir">chemin de localisation du fichier</param>
        /// <param name="sParam">nom de base des fichiers de log</param>
        public void GestionFicFact(string sDir, string sParam)
        {
            //il y a un fichier d'erreur non bloquantes?
            string FicLog = sDir + sFicFactLog;
          
            if (File.Exists(FicLog))
            {
                //génération du fichier de synthèse
                CreaFichierLogGen(FicLog);

                //sauvegarde du fichier de log généré
                File.Copy(FicLog, sDir + "\\log\\" + sParam + ExtLog, true);
                File.Delete(FicLog);

                //génération du fichier détaillé des erreurs
                CreaFichierLogDet(sDir + "\\log\\" + sParam + ExtLogDet);

                sFicFactLog = sParam + ExtLog;
                sFicFactLogDet = sParam + ExtLogDet;
            }
        }

        /// <summary>
        /// suppresion des fichiers systèmes temporaires
        /// </summary>
        /// <param name="sDir">le chemin du fichier</param>
        public void GestionDelFic(string sDir)
        {
            File.Delete(sDir + sFicFactInter);

            //suppresssion fichiers (utilisés par le programme)
            File.Delete(sDir +"\\" + "fact.err"); //fact.err
            File.Delete(sDir +"\\lsterrfact.txt");
            File.Delete(sDir + "\\fact.$$$");
            File.Delete(sDir + "\\fact.res");
        }

        #endregion methode

        public void Dispose()
        {
            FicFactInter = null;
            FicLog = null;
            FicEnt = null;
            ExtLog = null;
        }
    }
}
