/*
 * Runs invoice processing for one establishment and period, then prepares the results to be sent.
 * TraitFacture stores the identifiers and builds the key "finess.annee.periode". Parametrage
 * passes that key to every helper and copies the input file. Traitement then chains preliminary
 * control, RSF-ACE variable control, invoice control and anonymisation, and Sauvegarde archives
 * the result with an encrypted version signature. The send path is ParametrageEnvoi, then
 * VerificationTraitment, SauvegardeArchives and Exportation: it checks that the last archive
 * matches the period and the current signature, rebuilds the archive and packages the export. The
 * signature fields are filled by earlier calls and read by later ones, so this call order matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Quatevia.ControlFiness;
using Quatevia.Outils.Crypto;
using commun;
using configuration;
using exportation;
using preface2008.traitement.rapport;
using sauvegarde;

namespace traitement
{
    public class OTraitement
    {
        /// <summary>
        /// Backing field for OConf. The constructor never creates it, so callers must assign OConf
        /// before parametrage, processing, log or send methods, which all dereference it.
        /// </summary>
        private OConfig Config;
        public bool bExpGrs;

        /// <summary>
        /// Same key for encrypting the application signature in Sauvegarde and decrypting it in
        /// VerificationTraitment. Changing it makes every sauvegarde.ver already archived fail that
        /// check.
        /// </summary>
        private const string CleSignature = "<encryption-key>";

        #region variables

        /// <summary>
        /// Input file path. MajParam replaces it with the path of its copy in sDirSauvIn, so after
        /// Parametrage it no longer names the caller's file.
        /// </summary>
        private string FicEnt = String.Empty;
        private string FicSor = String.Empty;
        private string FicExp = String.Empty;
        private string LogControl = String.Empty;
        private string LogPreTt = String.Empty;
        private string LogPreTtErr = String.Empty;
        private string FicCorresp = String.Empty;
        private string LogCtlRSF = String.Empty;
        private string ErrCtlRSF = String.Empty;
        private string Finess = String.Empty;
        private string Periode = String.Empty;
        private string Annee = String.Empty;
        /// <summary>
        /// sSgnAPP and sSgnCNAM are filled by ParametrageEnvoi; sSgnDATIM is filled by
        /// SauvegardeArchives and read by Exportation.
        /// </summary>
        private string sSgnAPP = String.Empty;
        private string sSgnCNAM = String.Empty;
        private string sSgnDATIM = String.Empty;
        private string sSgnFINESS = String.Empty;
        /// <summary>
        /// Set in Traitement just before invoice control and formatted by sDateHeure. Until then it
        /// holds the default DateTime.
        /// </summary>
        private DateTime dtTt;
        #endregion

        #region Instanciation des objets
        /// <summary>
        /// Helpers are created once in the constructor and reused on every call; Parametrage pushes
        /// the same key into each of them.
        /// </summary>
        private OAnonymisation OAno;
        private OSauvegarde OSauv;
        private OTtPrel OTtFic;
        private OControl OCtr;
        private OExportation OExp;
        private OCtlRSF_ACE OControlRSF_ACE;
        private OLog OLogCurr;


        /// <summary>
        /// Not created here. It stays null unless the caller assigns lstFINESS, and Traitement
        /// hands it unchanged to the preliminary control.
        /// </summary>
        private List<CtrlFiness> _lstFINESS;

        /// <summary>
        /// Builds every helper but leaves the configuration unset; OConf must still be assigned.
        /// </summary>
        public OTraitement()
        {
            OTtFic = new OTtPrel();
            OAno = new OAnonymisation();
            OCtr = new OControl();
            OSauv = new OSauvegarde();
            OExp = new OExportation();
            OLogCurr = new OLog();

            OControlRSF_ACE = new OCtlRSF_ACE();
        }
        #endregion

        #region Liste des propriétés

        /// <summary>
        /// objet regroupant les informations de configuration
        /// </summary>
        public OConfig OConf
        {
            get { return Config; }
            set { Config = value; }
        }

        /// <summary>
        /// fichier en entrée
        /// </summary>
        public string sFicEnt
        {
            get { return FicEnt; }
            set { FicEnt = value; }
        }

        /// <summary>
        /// fichier en sortie
        /// </summary>
        public string sFicSor
        {
            get { return FicSor; }
            set { FicSor = value; }
        }

        /// <summary>
        /// fichier d'exportation
        /// </summary>
        public string sFicExp
        {
            get { return FicExp; }
            set { FicExp = value; }
        }

        /// <summary>
        /// fichier de log
        /// </summary>
        public string sLogFact
        {
            get { return LogControl; }
            set { LogControl = value; }
        }

        /// <summary>
        /// Filled by GestionFic with the detailed invoice-error log, which GestionLog shows as the
        /// "Voir détails" link.
        /// </summary>
        public string sLogFactDet { get; set; }

        /// <summary>
        /// fichier de log
        /// </summary>
        public string sLogPreTt
        {
            get { return LogPreTt; }
            set { LogPreTt = value; }
        }

        /// <summary>
        /// fichier de log
        /// </summary>
        public string sLogPreTtErr
        {
            get { return LogPreTtErr; }
            set { LogPreTtErr = value; }
        }

        public string sFicCorresp
        {
            get { return FicCorresp; }
            set { FicCorresp = value; }
        }

        public string sLogCtlRSF
        {
            get { return LogCtlRSF; }
            set { LogCtlRSF = value; }
        }

        public string sErrCtlRSF
        {
            get { return ErrCtlRSF; }
            set { ErrCtlRSF = value; }
        }

        /// <summary>
        /// Read-only; exposes the log object's sLogTraitXML rather than a field of this class.
        /// </summary>
        public string sLogCurrXML
        {
            get { return OLogCurr.sLogTraitXML; }
        }

        /// <summary>
        /// Finess de l'établissement
        /// </summary>
        public string sFiness
        {
            get { return Finess; }
            set { Finess = value; }
        }

        /// <summary>
        /// Récupération de la liste des FINESS pour contrôle
        /// </summary>
        public List<CtrlFiness> lstFINESS
        {
            get { return _lstFINESS; }
            set { _lstFINESS = value; }
        }

        /// <summary>
        /// période de traitement
        /// </summary>
        public string sPeriode
        {
            get { return Periode; }
            set { Periode = value; }
        }

        /// <summary>
        /// libellé de la période
        /// </summary>
        public string sLibPeriode
        {
            get
            {
                // Opens the ini file named by OConf.sFicIni on every read and returns key
                // "Periode" of section "Param", so each access reads the file again.
                IniFile MonIni;
                MonIni = new IniFile(OConf.sFicIni);
                return MonIni.IniReadValue("Param", "Periode");
            }
        }

        /// <summary>
        /// année de traitement
        /// </summary>
        public string sAnnee
        {
            get { return Annee; }
            set { Annee = value; }
        }

        /// <summary>
        /// Date et heure du jour
        /// </summary>
        public string sDateHeure
        {
            // Uses the current culture's short date and short time, joined by one space.
            get { return dtTt.ToShortDateString() + " " + dtTt.ToShortTimeString(); }
        }

        /// <summary>
        /// Chooses the export type in Exportation: "rafael-lamda" when true, "rafael" otherwise.
        /// </summary>
        public bool ModeLamda { get; set; }
        #endregion

        #region Méthodes

        /// <summary>
        /// Méthode qui met à jour les chemins des opérations unitaires
        /// </summary>
        /// <param name="sParam">sParamètre servant au traitement</param>
        private void Parametrage(string sParam)
        {
            // ParametrageEnvoi runs first so the save and export helpers and both signatures are
            // ready. MajParam runs last and moves sFicEnt onto the copy that Traitement later
            // hands to the preliminary control.
            ParametrageEnvoi(sParam);
            OAno.MajParam(sParam);
            OTtFic.MajParam(sParam);
            OControlRSF_ACE.MajParam(sParam);
            MajParam(sParam);
        }

        /// <summary>
        /// Méthode qui met à jour les chemins des opérations unitaires
        /// </summary>
        /// <param name="sParam">sParamètre servant au traitement</param>
        public void ParametrageEnvoi(string sParam)
        {
            // Public so the send path can be configured without processing. It updates only the
            // save and export helpers and recomputes the application and CNAM-named signatures.
            OSauv.MajParam(sParam);
            OExp.MajParam(sParam);

            // With no environment string, CalcCtlVersion hashes its file list, so sSgnAPP changes
            // whenever any listed file changes.
            sSgnAPP = CalcCtlVersion(OConf);
            sSgnCNAM= CalcCtlCNAM(OConf);
        }


        /// <summary>
        /// Méthode qui copie le fichier
        /// </summary>
        /// <param name="sParam">Param</param>
        private void MajParam(string sParam)
        {
            // Example: sDirSauvIn "D:\in" and sParam "1.2.3" give "D:\in\1.2.3.rsf.ini.txt".
            var sFicOut = OConf.sDirSauvIn + @"\" + sParam + ".rsf.ini.txt";
            // Overwrite is allowed, so a new run with the same key replaces the earlier copy. A
            // missing input file makes File.Copy throw before sFicEnt changes.
            File.Copy(sFicEnt, sFicOut, true);
            sFicEnt = sFicOut;
        }

        /// <summary>
        /// Méthode de traitement du fichier
        /// </summary>
        private void Traitement()
        {
            try
            {
                var sDirWks = OConf.sDirWks;
                var sAppDir = OConf.sDirApp;

                //---initialisation des objets
                OCtr.Initialise();

                //---liaison de configuration
                OExp.OConfCurr = OConf;
                OLogCurr.OCnfCurr = OConf;
                OTtFic.OCnfCurr = OConf;

                // The preliminary control gets the input copy, the FINESS and the FINESS list. The
                // ArretTt, bTtOk, sFicGen, sFicDelai and dicNumSeqNumEntree values read below come
                // from this object.
                OTtFic.sFicUtil = sFicEnt;
                OTtFic.sFiness = sFiness;
                OTtFic.OlstFiness = lstFINESS;
                OTtFic.ControlPrel2014(sAppDir);

                //Traitement interrompu
                if (OTtFic.ArretTt)
                {
                    // ArretTt is tested before bTtOk, so a FINESS inconsistency aborts the run
                    // even when some records are valid. The exception leaves TraitFacture before
                    // any save.
                    throw new OException("CONTROLE PRELIMINAIRE: \n" +
                                         "Vous avez des incohérences dans la déclaration des FINESS des enregistrements" + " (erreurs B004/B005)" +
                                         "\n\n" +
                                         "Le(s) FINESS présent(s) dans les RSF-ACE doit(vent) correspondre au FINESS de transmission et/ou aux FINESS géographiques cohérents, veuillez corriger.");
                }

                //Aucun enregistrement correct après contrôle préliminaire
                if (!OTtFic.bTtOk)
                {
                    // Reached when no record passed the preliminary control; nothing is left to
                    // control or anonymise.
                    throw new OException("CONTROLE PRELIMINAIRE: Tous les enregistrements de votre fichier de facture sont incorrects.\n" +
                                        "Veuillez consulter le rapport \"Contrôle des enregistrements de factures\" pour plus de renseignements.");
                }
                                

                // Log and work folders for the RSF-ACE control sit under the workspace.
                OControlRSF_ACE.OutputDir = OConf.sDirWks + @"\ctrlrsflog";
                OControlRSF_ACE.TemporyDir = OConf.sDirWks + @"\ctrlrsfwks";
                OControlRSF_ACE.ReferenceDir = OConf.sDirRef;
                OControlRSF_ACE.FormatDescDir = OConf.sDirFmt;
                // sFicGen is appended without a separator, so the folder value or sFicGen must
                // supply it. The control reads the generated file from the workspace and writes
                // its result under the same name in sDirSauvIn.
                OControlRSF_ACE.FileToControl = OConf.sDirWks + OTtFic.sFicGen;
                OControlRSF_ACE.ResultFile = OConf.sDirSauvIn + OTtFic.sFicGen;
                OControlRSF_ACE.Traitement(sAppDir);

                //Reprogger dans le fichier d'entrée
                OCtr.sFicUtil = OConf.sDirSauvIn + OTtFic.sFicGen;

                //Date et heure du traitement
                dtTt = DateTime.Now;

                // Invoice control reads the RSF-ACE result assigned just above, so it must follow
                // OControlRSF_ACE.Traitement. dtTt was set just before for the report header.
                OCtr.ControlFact(sAppDir);

                // The anonymiser receives the sequence-number map built by the preliminary control
                // and first works on the RSF-ACE result file.
                OAno.MyDico = OTtFic.dicNumSeqNumEntree;
                OAno.OCnfCurr = OConf;
                OAno.sFicUtil = OConf.sDirSauvIn + OTtFic.sFicGen;

                //---anonymisation de l'intermédiaire
                OAno.CreaAnoInter();
                // Reassigned only after CreaAnoInter has run. The second pass reads the
                // intermediate invoice file produced by invoice control, plus the delay file, and
                // writes into sDirSauvOut.
                OAno.sFicUtil = sAppDir + OCtr.sFicFactInter;
                OAno.sFicDelai = OConf.sDirWks + OTtFic.sFicDelai;

                //---anonymisation du fichier
                OAno.CreaAno(OConf.sDirSauvOut);
            }
            catch (Exception e)
            {
                // Any failure stops the remaining steps; files written by earlier steps are left
                // where they are.
                throw e;
            }
        }
        #endregion


        /// <summary>
        /// Méthode de traitement des factures au format RSF
        /// </summary>
        /// <param name="sFin">Finess de l'établissement</param>
        /// <param name="sTrim">Période de traitement</param>
        /// <param name="sAn">Année de traitement</param>
        public void TraitFacture(string sFin, string sTrim, string sAn)
        {
            OPaddFichiers oPadd = new OPaddFichiers();
            oPadd.OConf = OConf;

            try
            {
                // Stores the three identifiers that make up the key and the report headers.
                Initialise(sFin, sTrim, sAn);

                string sParam = string.Empty;
                try
                {
                    // Example: FINESS "A", year "B", period "C" give the key "A.B.C", used for
                    // file names and archive lookups.
                    sParam = sFiness + "." + sAnnee + "." + sPeriode;
                }
                catch (FormatException)
                {
                    MessageBox.Show("Problème dans la récupération de la période", "Avertissement",
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    sParam = string.Empty;
                }

                //---création du fichier de paramètre
                Parametrage(sParam);

                // Runs every control and anonymisation step; an exception here skips both calls
                // below.
                Traitement();

                // Reached only after Traitement succeeded. Sauvegarde then archives sDirSauvIn and
                // sDirSauvOut.
                OCtr.GestionFicFact(OConf.sDirApp, sParam);

                //---le fichier est le fichier de sauvegarde déclaré ci-dessus
                Sauvegarde(sParam);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sets the identifiers without any check; the send path can call it without processing.
        /// </summary>
        public void Initialise(string sFin, string sTrim, string sAn)
        {
            sFiness = sFin;
            sPeriode = sTrim;
            sAnnee = sAn;
        }

        /// <summary>
        /// Méthode permettant de récupérer les fichiers de sortie de la facturation
        /// </summary>
        /// <param name="EtatTraitement">Etat du traitement</param>
        public void GestionFic(bool EtatTraitement)
        {
            // Report paths are sDirLog concatenated directly with each helper's file name.
            string sDirLog = OConf.sDirLog;
            string sDirExp = OConf.sDirExp;

            if (EtatTraitement == true)
            {
                // Headers are added only after a successful run. The invoice log gets no time
                // line; the preliminary log gets one.
                AjoutEnteteLog(sDirLog + OCtr.sFicFactLog, false);
                AjoutEnteteLog(sDirLog + OTtFic.sFicLog, true);
            }

            // Paths are assigned whatever the state, so GestionLog can list reports from a failed
            // run as well.
            sLogFact = sDirLog + OCtr.sFicFactLog;

            sLogFactDet = sDirLog + OCtr.sFicFactLogDet;

            sLogPreTt = sDirLog + OTtFic.sFicLog;
            sLogPreTtErr = sDirLog + OTtFic.sFicErr;
            sFicCorresp = sDirLog + OTtFic.sFicCorr;

            sLogCtlRSF = sDirLog + OControlRSF_ACE.sFicLog;
            sErrCtlRSF = sDirLog + OControlRSF_ACE.sFicErr;
        }

        /// <summary>
        /// Méthode gérant l'affichage des logs
        /// </summary>
        public void GestionLog()
        {
            // Rebuilds the log view from scratch in a fixed order. Only the invoice-error section
            // depends on its file existing; the other sections are always added.
            OLogCurr.Clear();
            //Log de traitement
            var oLogFacture = new OLogDetail("Contrôle des enregistrements des factures", sLogPreTt);
            oLogFacture.Add(new OLogLien("Voir détails", sLogPreTtErr));

            var oLogCtrlRSFACE = new OLogDetail("Contrôle des variables RSF-ACE", sLogCtlRSF);
            oLogCtrlRSFACE.Add(new OLogLien("Voir détails", sErrCtlRSF));

            var oLog = new OLogDetail("Erreurs de factures", sLogFact);
            oLog.Add(new OLogLien("Voir détails", sLogFactDet));

            var oLogFicCorr = new OLogDetail("Fichier de correspondance", sFicCorresp);
            // The correspondence section links to the same file it describes.
            oLogFicCorr.Add(new OLogLien("Fichier seul", sFicCorresp));


            OLogCurr.Add(oLogFacture);
            OLogCurr.Add(oLogCtrlRSFACE);
            if (File.Exists(sLogFact)) OLogCurr.Add(oLog);
            OLogCurr.Add(oLogFicCorr);

            OLogCurr.GenereLog();
        }

        /// <summary>
        /// Méthode copiant les rapports dans le répertoire de copie
        /// </summary>
        public void CopieLog()
        {
            try
            {
                // Plain string comparison: the same folder written with different case or a
                // trailing backslash still triggers a copy.
                if (OConf.sDirLog != OConf.sDirLogCopy)
                {
                    // Only top-level files are copied, each overwriting any file of the same name
                    // in sDirLogCopy.
                    foreach (var sLogFile in Directory.GetFiles(OConf.sDirLog))
                    {
                        var srcFileInfo = new FileInfo(sLogFile);
                        var dstFileInfo = new DirectoryInfo(OConf.sDirLogCopy);

                        File.Copy(srcFileInfo.FullName, dstFileInfo.FullName + @"\" + srcFileInfo.Name, true);
                    }
                }
            }
            catch (Exception objExce)
            {
                // The new exception carries the message and stack trace as text; the caught
                // exception is not attached as inner.
                throw new Exception("Copie des rapports" + Environment.NewLine + objExce.Message +
                                    "(" + objExce.StackTrace + ")");
            }
        }

        /// <summary>
        /// Méthode gérant la suppression des fichiers temporaires
        /// </summary>
        public void GestionSupprFic()
        {
            OCtr.GestionDelFic(OConf.sDirApp);
        }

        /// <summary>
        /// Méthode ajoutant un en-tête dans le fichier de log
        /// </summary>
        /// <param name="sLogVoulu">Log a modifier</param>
        /// <param name="HeureLog">Heure a mettre</param>
        private void AjoutEnteteLog(string sLogVoulu, bool HeureLog)
        {
            //Ouverture du fichier de log
            StreamReader sLogReader = new StreamReader(sLogVoulu, System.Text.Encoding.Default);
            // The header and the old content go into sLogVoulu + ".def.txt", which then replaces
            // the original. If the writer cannot be created, the reader is closed and the error
            // rethrown.
            StreamWriter sLogWriter;
            try { sLogWriter = new StreamWriter(sLogVoulu + ".def.txt", false, System.Text.Encoding.Default); }
            catch { sLogReader.Close(); throw; }
            string sReadLigne = String.Empty;

            try
            {
                sLogWriter.WriteLine(
                    "/****************************************************************************/");
                sLogWriter.WriteLine("/ RAPPORT GENERE PAR LE LOGICIEL {0}:", OConf.sAppli + " " + OConf.sVersion);
                sLogWriter.WriteLine("/");
                sLogWriter.WriteLine("/ Finess de l'établissement:\t{0}", sFiness);
                // Reading sLibPeriode opens the ini file at this point.
                sLogWriter.WriteLine("/ Période traitée:\t\t{0} de l'année {1}", sLibPeriode, sAnnee);

                if (HeureLog == true)
                {
                    sLogWriter.WriteLine("/ Date et heure du traitement:\t{0}", sDateHeure);
                }
                sLogWriter.WriteLine(
                    "/****************************************************************************/");
                sLogWriter.WriteLine();

                while ((sReadLigne = sLogReader.ReadLine()) != null)
                {
                    sLogWriter.WriteLine(sReadLigne);
                }

                //Fermeture des flux
                sLogWriter.Close();
                // Both streams are closed first because the reader still holds the original file,
                // which is deleted next.
                sLogReader.Close();

                // Replacement order is delete original, copy temp over it, delete temp. Errors
                // after this point are caught below and not rethrown.
                if (File.Exists(sLogVoulu + ".def.txt") == true)
                {
                    File.Delete(sLogVoulu);
                    File.Copy(sLogVoulu + ".def.txt", sLogVoulu);
                    File.Delete(sLogVoulu + ".def.txt");
                }
            }
            catch
            {
                sLogWriter.Close();
                sLogReader.Close();
                // le rapport n'est gardé que dans la copie si l'original est déjà supprimé
                if (File.Exists(sLogVoulu))
                    File.Delete(sLogVoulu + ".def.txt");
            }
        }

        /// <summary>
        /// Méthode pour sauvegarder les données dans l'archive des factures
        /// </summary>
        public void SauvegardeArchives(string sParam, string sNomArchiveLAMDA, bool bLamda)
        {
            // Send-path save. It expects ParametrageEnvoi to have set sSgnCNAM, and it leaves
            // sSgnDATIM for Exportation.
            try
            { 
            OSauv.OConfCurr = OConf;
            // Writes marker file sParam + ".lamda-pec" in sDirSauvOut, containing "0" without
            // LAMDA data and "1" with it.
            using (StreamWriter sw = new StreamWriter(OConf.sDirSauvOut + @"\" + sParam + ".lamda-pec"))
            {
                if (bLamda == false)
                {
                    // Empty .rsfa-maj and .ano-ace-maj files are created here; Exportation looks
                    // for both patterns.
                    File.Create(OConf.sDirSauvOut + @"\" + sParam + ".rsfa-maj").Close();
                    File.Create(OConf.sDirSauvOut + @"\" + sParam + ".ano-ace-maj").Close();
                    sw.WriteLine("0");
                }
                else
                {
                    // Looks in sDirSauv\LAMDA\sauvegarde for archives whose names start with
                    // sNomArchiveLAMDA followed by two dot-separated parts.
                    List<string> lstFichierLamda = new List<string>(Directory.GetFiles(OConf.sDirSauv + @"\LAMDA\sauvegarde", string.Format("{0}.*.*", sNomArchiveLAMDA)));// {sNomEtablissement}.{sAnnee}.{sMois}.out.zip

                    // With no matching archive nothing is unzipped, but the marker still gets "1".
                    if (lstFichierLamda.Count > 0)
                    {
                        OSauv.DeZipToFolder(lstFichierLamda.Find(g => g.EndsWith("in.zip")), OConf.sDirSauvIn);
                        OSauv.DeZipToFolder(lstFichierLamda.Find(g => g.EndsWith("out.zip")), OConf.sDirSauvOut);
                    }

                    sw.WriteLine("1");
                }
            }
            // Looks in sDirSvgPREFACE, where Sauvegarde writes its archives, for those named after
            // sParam. The in and out archives restore the two work folders.
            List<string> lstFichier = new List<string>(Directory.GetFiles(OConf.sDirSvgPREFACE, string.Format("{0}.*.*.*", sParam))); // {sParam}.out.zip

            if (lstFichier.Count > 0)
            {
                OSauv.DeZipToFolder(lstFichier.Find(g => g.EndsWith("in.zip")), OConf.sDirSauvIn);
                OSauv.DeZipToFolder(lstFichier.Find(g => g.EndsWith("out.zip")), OConf.sDirSauvOut);

                // The sauvegarde.ver restored from the archive is removed before the new archive
                // is built.
                File.Delete(OConf.sDirSauvOut + @"\sauvegarde.ver");
            }

            // Archives the restored folders into sDirSauv, not into sDirSvgPREFACE as Sauvegarde
            // does.
            OSauv.CreaSauvegarde(OConf.sDirSauv, OConf.sDirSauvIn, OConf.sDirSauvOut);


            // The CNAM-named signature must be set before CreaFicSignDatim; the DATIM signature it
            // produces is kept for Exportation.
            OSauv.sSngCNAM = sSgnCNAM;
            OSauv.CreaFicSignDatim(Directory.GetFiles(OConf.sDirSauvIn), Directory.GetFiles(OConf.sDirSauvOut));
            sSgnDATIM = OSauv.sSngDATIM;
            }
            catch (Exception Ex)
            {
                // Adds a "SAUVEGARDE" prefix and passes on the caught exception's inner exception,
                // not the caught exception itself.
                throw new OException("SAUVEGARDE" + Environment.NewLine + Ex.Message, Ex.InnerException);
            }
        }

        /// <summary>
        /// Fonction pour vérifier la cohérence des sauvegardes faites avec celles à envoyées
        /// </summary>
        /// <param name="sParam"></param>
        public void VerificationTraitment(string sParam, string sNomArchiveLAMDA, bool bLamda)
        {
            // Checks run in order: LAMDA archive present when requested, an archive for sParam,
            // exactly one .ver file, then a matching signature. The first failure throws.
            try
            {
                if (bLamda == true)
                {
                    List<string> lstLamda = new List<string>(Directory.GetFiles(OConf.sDirSauv + @"\LAMDA\sauvegarde", string.Format("{0}.*.*", sNomArchiveLAMDA)));
                    if (lstLamda.Count == 0)
                        throw new Exception("Vous voulez transmettre des données LAMDA mais aucun traitement n'a été trouvé pour la période" + Environment.NewLine +
                                            "Décochez la case ou faites un traitement LAMDA correspondant à la période");
                }

                // At least one archive named after sParam must exist, or the last processing is
                // for another period.
                List<string> lstFichierPREFACE = new List<string>(Directory.GetFiles(OConf.sDirSvgPREFACE, string.Format("{0}.*.*.*", sParam)));

                if( lstFichierPREFACE.Count == 0)
                    throw new Exception("Le dernier traitement PREFACE ne correspond pas à la période de transmission, veuillez le refaire");

                
                //--- Suppression du dossier temporaire
                string sDirTemp = OConf.sDirSvgPREFACE + @"\tmp";

                // The tmp folder is always recreated empty, so files left by an earlier check
                // cannot count.
                if(Directory.Exists(sDirTemp) == false)
                {
                    Directory.CreateDirectory(sDirTemp);
                }
                else
                {
                    Directory.Delete(sDirTemp, true);
                    Directory.CreateDirectory(sDirTemp);
                }
                
                // Unzips the first archive whose name contains ".out.", the one holding
                // sauvegarde.ver.
                OSauv.DeZipToFolder(lstFichierPREFACE.Find(x => x.Contains(".out.")), sDirTemp);

                List<string> lstVerification = new List<string>(Directory.GetFiles(sDirTemp, @"*.ver"));

                if(lstVerification.Count != 1)
                {
                    throw new Exception("La sauvegarde du dernier traitement PREFACE a été corrompu, veuillez le refaire");
                }

                string sSgnApp = String.Empty;
                string sSgnBin = String.Empty;

                using (StreamReader sr = new StreamReader(lstVerification[0], System.Text.Encoding.Default))
                {
                    //On lit toutes les informations
                    sSgnBin = sr.ReadToEnd();                    
                }

                RijndaelSimple crypterStringRS = new RijndaelSimple();
                // The decrypted text is compared with a fresh CalcCtlVersion result, so changing
                // any of its 18 files after processing rejects the archive.
                sSgnApp = crypterStringRS.decrypterChaine(CleSignature, sSgnBin);

                if (sSgnApp != CalcCtlVersion(OConf))
                    throw new Exception("Le dernier traitement n'a pas été effectué par l'actuelle version, veuillez le refaire");

            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs whether the checks pass or throw, so the tmp folder never outlives the
                // call.
                if (Directory.Exists(OConf.sDirSvgPREFACE + @"\tmp"))
                {
                    Directory.Delete(OConf.sDirSvgPREFACE + @"\tmp", true);
                }
            }
        }

        
        /// <summary>
        /// Fonction pour réaliser une sauvegarde des résultats
        /// </summary>
        /// <param name="sParam"></param>
        private void Sauvegarde(string sParam)
        {
            // Processing-side save: adds every .txt report to the out archive, writes the
            // encrypted sSgnAPP to sauvegarde.ver, then archives everything into sDirSvgPREFACE.
            try
            {
                OSauv.OConfCurr = OConf;
                //---Ajout du log dans la sortie saa
                foreach (var sFile in Directory.GetFiles(OConf.sDirLog, @"*.txt"))
                {
                    OSauv.AjoutSauvegarde(OConf.sDirSauvOut, sFile);
                }

                string fichierSauvegardeVersion = OConf.sDirSvgPREFACE + @"\sauvegarde.ver";

                RijndaelSimple crypterStringRS = new RijndaelSimple();
                string signatureApp = sSgnAPP;
                string signatureBin = String.Empty;

                // sSgnAPP was computed by ParametrageEnvoi during Parametrage;
                // VerificationTraitment decrypts this text later.
                signatureBin = crypterStringRS.crypterChaine(CleSignature, signatureApp);
                using (StreamWriter sw = new StreamWriter(fichierSauvegardeVersion))
                {
                    sw.Write(signatureBin);
                }

                OSauv.AjoutSauvegarde(OConf.sDirSauvOut, fichierSauvegardeVersion);

                OSauv.CreaSauvegarde(OConf.sDirSvgPREFACE, OConf.sDirSauvIn, OConf.sDirSauvOut);
            }
            catch (Exception Ex)
            {
                throw new OException("SAUVEGARDE" + Environment.NewLine + Ex.Message, Ex.InnerException);
            }
            finally
            {
            }
        }
        

        /// <summary>
        /// Fonction pour exporter les fichiers
        /// </summary>
        public void Exportation()
        {
            // Files that may be exported. For each pattern only the first match in sDirSauvOut is
            // used, and patterns with no match are skipped.
            string[] sExpFichier = {"*.rsfa", "*.ano-ace", "*.rsfa-maj", "*.ano-ace-maj", "*.rsfa-fusion", "*.lamda-pec"};

            try
            {
                OExp.OConfCurr = OConf;
                OExp.sSgnDATIM = sSgnDATIM;
                OExp.sSgnAppli = sSgnAPP;
                OExp.sTypeExport = ModeLamda == true ? "rafael-lamda" : "rafael";
                //---ajout des fichiers d'exportation
                foreach (string sExpFic in sExpFichier)
                {
                    string[] lstFichiers = Directory.GetFiles(OConf.sDirSauvOut, sExpFic);

                    if (lstFichiers.Length != 0)
                    {
                        OExp.AjoutExport(lstFichiers[0]);
                    }
                }

                // The DATIM signature file is always added, so SauvegardeArchives must have
                // produced it on this instance.
                OExp.AjoutExport(OSauv.sFicSIGDATIM);

                OExp.GenereExport();
                // Exposes the generated package name through sFicExp.
                sFicExp = OExp.sNomExp;
            }
            catch (Exception Ex)
            {
                throw new OException("EXPORTATION" + Environment.NewLine + Ex.Message, Ex.InnerException);
            }
        }

        /// <summary>Calcul du checksum</summary>
        /// <returns></returns>
        public string CalcCtlVersion(OConfig OCnfTt, string environnementPMSI = "")
        {
            // A non-empty environnementPMSI bypasses hashing and is returned upper-cased, e.g.
            // "test" gives "TEST". Otherwise 18 paths are hashed: 15 under sPathApp, plus one each
            // in sDirTab, sDirRef and sDirFmt.
            string result;
            string[] ListeFic = new string[18];
            try
            {
                if (!String.IsNullOrEmpty(environnementPMSI))
                {
                    result = environnementPMSI.ToUpper();
                }
                else
                {
                    int iF = 0;
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\ANO1.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\Quatevia.ControlFinessv40.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\Quatevia.ePMSI.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\Quatevia.Magiclib.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\Quatevia.Outils.Crypto.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\Quatevia.Outils.ParamRep.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\Quatevia.Outils.ZipLib.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\CtlRSFACE.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\lecletc.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\PREFACE.exe";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\PREFACE.exe.config";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\sortsol.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\trific.dll";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\ZipForge2003.dll";
                    ListeFic[iF++] = OCnfTt.sDirTab + @"\codegeog.tab";
                    ListeFic[iF++] = OCnfTt.sDirRef + @"\nabm.ref";
                    ListeFic[iF++] = OCnfTt.sDirFmt + @"\rsf_l.fmt";
                    ListeFic[iF++] = OCnfTt.sPathApp + @"\LAMDA\sys\lamda.sig";
                    result = new Quatevia.Common.ePmsiInfo.Signature().CalculVersion(ListeFic);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Passes on only the inner exception of the hashing error, after the message.
                throw new OException("Signature de l'application erronée" + Environment.NewLine + ex.Message,                                     ex.InnerException);
            }
            finally
            {
                ListeFic = null;
            }
        }

        /// <summary>Calcul du checksum</summary>
        /// <returns>Checksum PREFACE2014</returns>
        private string CalcCtlCNAM(OConfig OCnfTt)
        {
            // Hashes only the two DLLs listed, so sSgnCNAM ignores changes to the other
            // application files.
            string[] ListeFic = new string[2];
            int iF = 0;
            ListeFic[iF++] = OCnfTt.sPathApp + @"\lecletc.dll";
            ListeFic[iF++] = OCnfTt.sPathApp + @"\Quatevia.MagicLib.dll";

            try
            {
                return new Quatevia.Common.ePmsiInfo.Signature().CalculVersion(ListeFic);
            }
            catch (Exception ex)
            {
                throw new OException("Signature CNAM erronée" + Environment.NewLine + ex.Message, ex.InnerException);
            }
            finally
            {
                ListeFic = null;
            }
        }

        /// <summary>Calcul du checksum</summary>
        /// <returns>Checksum PREFACE2014</returns>
        public string CalcCtlFINESS_ref(OConfig OCnfCurr)
        {
            // Signature of finess.ref alone, in the reference folder.
            string[] ListeFic = new string[1];
            int iF = 0;
            ListeFic[iF++] = OCnfCurr.sDirRef + @"\finess.ref";

            try
            {
                return new Quatevia.Common.ePmsiInfo.Signature().CalculVersion(ListeFic);
            }
            catch (Exception ex)
            {
                throw new OException("Signature référentiel FINESS erronée" + Environment.NewLine + ex.Message, ex.InnerException);
            }
            finally
            {
                ListeFic = null;
            }
        }

        /// <summary>
        /// Releases the processing helpers and clears the path fields. OSauv and OExp are left for
        /// DisposeEnvoi.
        /// </summary>
        public void Dispose()
        {
            OAno.Dispose();
            OTtFic.Dispose();
            OCtr.Dispose();
            OLogCurr.Dispose();

            FicEnt = null;
            FicSor = null;
            FicExp = null;
            LogControl = null;
            LogPreTt = null;
        }

        /// <summary>
        /// Releases only the save and export helpers used by the send path.
        /// </summary>
        public void DisposeEnvoi()
        {
            OSauv.Dispose();
            OExp.Dispose();
        }
    }
}
