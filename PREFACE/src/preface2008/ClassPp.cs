/*
 * Main window of the PREFACE application: the user picks an invoice file, a year and a period,
 * runs processing, reads the reports, then exports or transmits the result. The constructor and
 * the Load handler build the shared configuration objects, check the install signature and restore
 * the last FINESS, year, period and file path from the ini file. Each run of btLanc_Click creates
 * a fresh OTraitement, processes the file and builds the archives and export file. It then copies
 * the log paths into fields that the report menu handlers read. Those handlers, and the export and
 * send buttons, fall back to the first matching file in the log or export folder when no run
 * happened in this session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml.XPath;
using MapFolder;
using System.Security.Principal;
using System.Reflection;

namespace preface2008
{
    /// <summary>
    /// The form works through three collaborators: OConfCurr for folders and the ini path, OGstCurr
    /// for ini variables and combo contents, and OTraitCurr for the processing run. OGstCurr is
    /// given the same OConfCurr instance, so both see the same folders.
    /// </summary>
    public class ClassPp : Form
    {
        /// <summary>
        /// Replaced by a new instance at Load and at each run, and disposed at the end of each run
        /// in btLanc_Click.
        /// </summary>
        private global::traitement.OTraitement OTraitCurr;
        private configuration.OConfig OConfCurr;
        private configuration.OGestionInterface OGstCurr;
        private historisation.OHistorique OHistoCurr;

        /// <summary>
        /// Second semicolon-separated field of the first line of preface.sig; compared at load with
        /// the value computed by CalcCtlVersion and shown in the About dialog.
        /// </summary>
        private String sSignature = String.Empty;

        private String sFiness = String.Empty;
        private String sParam = String.Empty;
        private String sTrimestre;
        private String sAnnee;
        private String sFicExp = String.Empty;

        /// <summary>
        /// Target e-PMSI environment: empty for production, "VALID" or "DEVEL". Only btExpPan_Click
        /// sets it, so it is still empty when the Load handler tests it.
        /// </summary>
        private String envEPmsi = String.Empty;

        private String sLibTrimestre;
        /// <summary>
        /// Authorised establishments for sFiness in the selected reference year. RechParamFiness
        /// sets it to null when the file's FINESS is rejected; cbAnnee_SelectedIndexChanged reloads
        /// it only while it is non-null.
        /// </summary>
        private System.Collections.Generic.List<Quatevia.ControlFiness.CtrlFiness> lstFINESSOK;

        private bool EtatTraitement;

        /// <summary>
        /// Each path below is copied from OTraitCurr after a run. While one is still empty, its
        /// menu handler opens the first matching file left in the log folder by an earlier run.
        /// </summary>
        private String sLogFact = String.Empty;

        private String sLogFactDet = String.Empty;
        private String sFicCorresp = String.Empty;
        private String sLogPreTt = String.Empty;
        private String sLogPreTtErr = String.Empty;
        private String sLogXML = String.Empty;
        private String sLogCtlRSF = String.Empty;
        private String sErrCtlRSF = String.Empty;

        /// <summary>
        /// Set to true only after both processing and export file creation succeed; passed to
        /// GestionFic so it can tell a complete run from an interrupted one.
        /// </summary>
        private bool EtatTraitementPREFACE = false;

        /// <summary>
        /// True when OGstCurr.Recuplamda() returns "1"; it tints the background and fixes the
        /// reference year used to filter FINESS entries at "2017".
        /// </summary>
        private bool SiModeLamda = false;

        /// <summary>
        /// Created empty here; LoadFromFile runs only in mniParamDir_Click or when btExpPan_Click
        /// finds the field null.
        /// </summary>
        private Quatevia.ePMSI.EPOPClientConfiguration _OCnfEpmsi;

        /// <summary>
        /// Any failure while building the configuration or the controls shows the message with its
        /// stack trace and exits the application.
        /// </summary>
        public ClassPp()
        {
            try
            {
                // The configuration is rooted at the executable path; OGstCurr receives the same
                // instance so ini reads and writes go to the file this object locates.
                OConfCurr = new configuration.OConfig(System.Windows.Forms.Application.ExecutablePath);
                string DirAp = OConfCurr.sDirApp;
                OGstCurr = new configuration.OGestionInterface();
                OGstCurr.OConfCurr = OConfCurr;
                //### ePMSI 2018 ###
                _OCnfEpmsi = new Quatevia.ePMSI.EPOPClientConfiguration();
                //##################
                EtatTraitementPREFACE = false;
                InitializeComponent();
                sbEtap.Text = String.Empty;
            }
            catch (System.Exception excep)
            {
                System.Windows.Forms.MessageBox.Show("CONSTRUCTEUR APPLICATION" + Environment.NewLine + excep.Message + Environment.NewLine + "(" + excep.StackTrace + ")", "Avertissement", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// Startup sequence. Later steps rely on earlier ones: Initialise and RenvoiParametres load
        /// sFiness, sAnnee and sTrimestre from the ini, and RecupDerniereArchive needs those values
        /// to find the last archive.
        /// </summary>
        private void ClassPp_Load(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Upgrade() on ApplicationSettingsBase copies user settings from a previous
                // install; the flag is cleared so this is done once.
                if (global::preface2008.Properties.Settings.Default.UpdateRequired == true)
                {
                    global::Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.Upgrade();
                    global::preface2008.Properties.Settings.Default.Upgrade();
                    global::preface2008.Properties.Settings.Default.UpdateRequired = false;
                }
                OTraitCurr = new global::traitement.OTraitement();
                OTraitCurr.OConf = OConfCurr;
                OConfCurr.VerifDossiers();
                this.BackColor = OGstCurr.RecupBackGrdCfg();
                InitialisationModeLamda();
                Initialise();
                // Accounts whose upper-cased name starts with a fixed prefix see the environment
                // group with DEVEL preselected. All other accounts are forced to PROD with the
                // group hidden, so transmissions go to production.
                if (!WindowsIdentity.GetCurrent().Name.ToUpper().StartsWith("QUATEVIA"))
                {
                    rbEnvirPROD.Checked = true;
                    gbParamEnvPMSI.Visible = false;
                }
                else
                {
                    gbParamEnvPMSI.Visible = true;
                    rbEnvirDEVEL.Checked = true;
                }
                this.Text = RenvoiParametres();
                InitialisePeriode();
                OHistoCurr = RecupDerniereArchive();
                lHistoriqueLAMDA.Text = OHistoCurr.sLibelle;
                // When the stored signature differs from CalcCtlVersion, a warning is shown and
                // the handler returns. The virtual disk, the window icon, the optional parameter
                // dialog and the save-folder label are then left unset.
                if (string.IsNullOrEmpty(envEPmsi))
                {
                    using (StreamReader SRSig = new StreamReader(System.Windows.Forms.Application.StartupPath + @"\preface.sig", Encoding.Default))
                    {
                        string sLigne = SRSig.ReadLine();
                        if (sLigne.Contains("signature"))
                        {
                            sSignature = sLigne.Split(';')[1];
                        }
                        if (sSignature != OTraitCurr.CalcCtlVersion(OConfCurr, envEPmsi))
                        {
                            MessageBox.Show("Le logiciel a détecté que les fichiers installés ne sont pas correctement mis à jour." +
                                "\n\nNous vous préconisons de désinstaller la version actuelle et de refaire son installation en vous assurant d'avoir les droits nécessaires pour effectuer l'installation sur votre poste."
                                + "\n\nRappel, il est préconisé d'installer le logiciel en local et non en réseau."
                                , "Problème d'installation", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }
                // Unmounting before mounting handles a disk still mounted by an earlier session.
                // ClassPp_Closing unmounts it again if drive A: is mapped.
                global::traitement.VirtualFoin OMontageVirtFoin = new global::traitement.VirtualFoin();
                OMontageVirtFoin.UnMountDiskFoin();
                OMontageVirtFoin.MountDiskFoin();
                Assembly asm = Assembly.GetExecutingAssembly();
                Stream imgStream = asm.GetManifestResourceStream("preface2008.ressources.wgenrsa.ico");
                Icon = new Icon(imgStream);

                // With AffichParam set, the folder parameter dialog opens at startup, which also
                // loads the ePMSI configuration from file.
                if (preface2008.Properties.Settings.Default.AffichParam == true)
                {
                    mniParamDir.PerformClick();
                }
                //Affiche le chemin du dossier de sauvegarde
                labDossSauv.Text = "Rappel du dossier de sauvegarde : " + OConfCurr.sDirSauv;
            }
            catch (System.Exception excep)
            {
                System.Windows.Forms.MessageBox.Show("CHARGEMENT APPLICATION" + Environment.NewLine + excep.Message, "Avertissement", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// Only reads the mode flag and tints the background. Both LAMDA controls are hidden in
        /// every mode, so they stay hidden unless some other code shows them again.
        /// </summary>
        private void InitialisationModeLamda()
        {
            //couleur de fond
            Color ColFond = new Color();
            try
            {
                SiModeLamda = OGstCurr.Recuplamda() == "1";
                if (SiModeLamda)
                {
                    // Each channel is raised by a fixed amount and capped at 255. Example:
                    // BackColor (100, 200, 245) gives R 150, G 220, B 260 capped to 255. FromArgb
                    // with three values gives an opaque colour.
                    ColFond = Color.FromArgb
                        (
                        (this.BackColor.R + 50) > 255 ? 255 : (this.BackColor.R + 50),
                        (this.BackColor.G + 20) > 255 ? 255 : (this.BackColor.G + 20),
                        (this.BackColor.B + 15) > 255 ? 255 : (this.BackColor.B + 15)
                        );
                    this.BackColor = ColFond;
                }
                gbLAMDA.Visible = false;
                cbLAMDA.Visible = false;
            }
            catch
            {
                // Rethrows without wrapping so the Load handler's message box reports the original
                // error.
                throw;
            }

        }

        /// <summary>
        /// Writes the current FINESS, year, period, label and folders to LAMDA\Lamda.ini under
        /// sDirApp. bLAMDA_Click runs this before it starts Lamda.exe.
        /// </summary>
        private void InitialisationLAMDA()
        {
            try
            {
                String DirLamda = this.OConfCurr.sDirApp + @"\LAMDA";
                if (!Directory.Exists(DirLamda))
                {
                    Directory.CreateDirectory(DirLamda);
                }
                commun.IniFile FicIni = new commun.IniFile(DirLamda + "\\Lamda.ini");
                FicIni.IniWriteValue("Param", "Finess", sFiness);
                FicIni.IniWriteValue("Param", "Annee", sAnnee);
                FicIni.IniWriteValue("Param", "Periode", sTrimestre);
                FicIni.IniWriteValue("Param", "IntitulePeriode", sLibTrimestre);
                FicIni.IniWriteValue("Param", "RepSauvegarde", OConfCurr.sDirSauv);
                FicIni.IniWriteValue("Param", "RepTravail", OConfCurr.sDirApp);
                FicIni.IniWriteValue("Param", "AppliConcernee", "PREFACE");

            }
            catch (Exception ex)
            {
                // The new exception's message is prefixed with the method name; its inner
                // exception is the caught exception's InnerException, not the caught exception.
                throw new Exception("InitialisationLAMDA()" + Environment.NewLine + ex.Message, ex.InnerException);
            }

        }

        /// <summary>
        /// Looks under the save folder's LAMDA\sauvegarde for the latest archive matching the
        /// current FINESS, year and period. Callers display its sLibelle, so those three fields
        /// must be current before the call.
        /// </summary>
        private historisation.OHistorique RecupDerniereArchive()
        {
            try
            {
                historisation.OHistorisation OHisto = new historisation.OHistorisation();
                return OHisto.RenvoieDernierLamda(OConfCurr.sDirSauv + @"\LAMDA\sauvegarde",this.sFiness, this.sAnnee, this.sTrimestre);
            }
            catch (Exception ex)
            {
                throw new Exception("RecupDerniereArchive()" + Environment.NewLine + ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// A cancelled dialog leaves the text box as it was, and the path in the box is validated
        /// either way. Errors are shown as information, and the archive label is refreshed
        /// afterwards even if the FINESS was rejected.
        /// </summary>
        private void btPathRsf_Click(System.Object sender, System.EventArgs e)
        {
            String sPathRsf = String.Empty;
            ofdFicFact.Title = this.lbPathRsf.Text;
            this.ofdFicFact.Filter = "All files (*.*)|*.*";

            if (this.ofdFicFact.ShowDialog() == DialogResult.OK)
            {
                sPathRsf = ofdFicFact.FileName;
                sbEtap.Text = String.Empty;
            }

            // sPathRsf is empty when the dialog was cancelled, so typed or restored text is kept.
            if (sPathRsf != String.Empty)
            {
                ztPathRsf.Text = sPathRsf;
            }

            try
            {
                if (File.Exists(ztPathRsf.Text.Trim()))
                {
                    sbEtap.Text = "Définition des paramètres...";
                    RechParamFiness(ztPathRsf.Text);
                }
                else
                {
                    // Raised inside the try so the catch below shows it like any parse error.
                    throw new commun.OException("Le fichier indiqué n'existe pas. Veuillez le modifier.");
                }
                sbEtap.Text = String.Empty;
            }
            catch (System.Exception excep)
            {
                System.Windows.Forms.MessageBox.Show(excep.Message, "Avertissement", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            OHistoCurr = RecupDerniereArchive();
            lHistoriqueLAMDA.Text = OHistoCurr.sLibelle;
        }

        private void btClear1_Click(System.Object sender, System.EventArgs e)
        {
            ztPathRsf.Text = String.Empty;
        }

        /// <summary>
        /// Full processing run. Validation, then processing and archive/export creation, then log
        /// collection and the general report. Cleanup runs whether or not the earlier steps
        /// succeeded. Elapsed seconds are written to the ini as tempTotal, including when
        /// validation failed.
        /// </summary>
        private void btLanc_Click(System.Object sender, System.EventArgs e)
        {
            commun.IniFile IniParam = new commun.IniFile(OConfCurr.sFicIni);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // A new instance is needed because the previous one is disposed at the end of each
            // run.
            OTraitCurr = new global::traitement.OTraitement();
            OTraitCurr.OConf = OConfCurr;
            OTraitCurr.sFicEnt = ztPathRsf.Text;
            OTraitCurr.lstFINESS = lstFINESSOK;
            OTraitCurr.ModeLamda = SiModeLamda;
            EtatTraitementPREFACE = false;
            sbEtap.Text = "Traitement en cours... Cette étape peut durer quelques minutes. Veuillez patienter..";
            // Resets working folders before processing; DeleteDossiers in the final block removes
            // them again.
            this.OConfCurr.RefreshDossiers();
            // sFiness is empty when RechParamFiness rejected the file, so processing cannot start
            // with an unvalidated FINESS.
            if (ztPathRsf.Text == String.Empty || sFiness == String.Empty)
            {
                MessageBox.Show("FINESS incorrect, veuillez resélectionner votre fichier d'entrée", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                try
                {
                    // The path is saved before processing, so Initialise restores it at the next
                    // start even if this run fails.
                    OGstCurr.EcritVariableIni("FichierRSF", ztPathRsf.Text);
                    this.Cursor = Cursors.WaitCursor;
                    OTraitCurr.TraitFacture(sFiness, sTrimestre, sAnnee);
                    CreationFicExportSvg();
                    // Reached only when both TraitFacture and CreationFicExportSvg return; any
                    // exception leaves the flag false.
                    EtatTraitementPREFACE = true;
                    sbEtap.Text = "Traitement terminé";
                    this.Cursor = Cursors.Default;
                    MessageBox.Show(sbEtap.Text, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (System.Exception excep)
                {
                    MessageBox.Show(excep.Message, "Traitement erroné", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    sbEtap.Text = "Traitement interrompu";
                    this.Cursor = Cursors.Default;
                }
                finally
                {
                    try
                    {
                        // Runs for both success and failure. The log paths are copied after
                        // GestionFic, so the menu handlers open this run's reports instead of
                        // falling back to older files.
                        OTraitCurr.GestionFic(EtatTraitementPREFACE);
                        sLogPreTt = OTraitCurr.sLogPreTt;
                        sLogPreTtErr = OTraitCurr.sLogPreTtErr;
                        sLogFact = OTraitCurr.sLogFact;
                        sLogFactDet = OTraitCurr.sLogFactDet;
                        sFicCorresp = OTraitCurr.sFicCorresp;
                        sLogCtlRSF = OTraitCurr.sLogCtlRSF;
                        sErrCtlRSF = OTraitCurr.sErrCtlRSF;
                        sLogXML = OTraitCurr.sLogCurrXML;
                        OTraitCurr.GestionLog();
                        OTraitCurr.CopieLog();
                        // Opens the XML general report through the same handler the menu uses.
                        mniRapportGeneral.PerformClick();

                    }
                    catch (System.Exception excep)
                    {
                        // If report generation fails, every .txt log in the log folder is opened
                        // so the user still sees the results.
                        MessageBox.Show(excep.Message, "Erreur dans la génération du rapport HTML", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        // En cas de dysfonctionnement,
                        // On affiche tous les rapports
                        AfficheLog();
                    }
                    finally
                    {
                        // Always runs, even when report handling throws: removes temporary files
                        // and working folders and disposes the processing object.
                        OTraitCurr.GestionSupprFic();
                        OConfCurr.DeleteDossiers();
                        OTraitCurr.Dispose();
                    }
                }
            }
            IniParam.IniWriteValue("Param", "tempTotal", sw.Elapsed.TotalSeconds.ToString());
        }

        private void mniLogFact_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the user manual only when the file exists; there is no message when it is missing.
        /// </summary>
        private void mniManuel_Click(object sender, EventArgs e)
        {
            try
            {
                if (File.Exists(OConfCurr.sFicDoc))
                {
                    commun.ODocument.Ouvrir(OConfCurr.sFicDoc);
                }
            }
            catch (System.Exception excep)
            {
                MessageBox.Show(excep.Message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Passes the signature read at load, plus a signature computed by the ePMSI library, to
        /// the About dialog.
        /// </summary>
        private void mniApropos_Click(object sender, EventArgs e)
        {
            try
            {
                configuration.frmAPropos OIHM = new configuration.frmAPropos();
                OIHM.SignatureApplication = this.sSignature;
                //### ePMSI ###
                OIHM.SignatureEPop = Quatevia.ePMSI.Basket.CalculateEpopSigning();
                //#############
                OIHM.ShowDialog(this);
            }
            catch (System.Exception excep)
            {
                MessageBox.Show("Problème lors du chargement de l'A propos" + Environment.NewLine + excep.Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Same lookup order as the other report handlers: while no run happened in this session,
        /// the first *.corresp.txt in the log folder is opened with a notice; otherwise the file
        /// from the last run is opened if it exists.
        /// </summary>
        private void mniFicCorresp_Click(object sender, EventArgs e)
        {
            String[] lstFichierLog;
            //recherche de log dans le dossier de log
            lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog, @"*.corresp.txt");
            if (this.sFicCorresp == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
            {
                MessageBox.Show("Vous allez visualiser le rapport du traitement précédent", "Rapport du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                commun.ODocument.Ouvrir(lstFichierLog[0]);
                return;
            }
            if (File.Exists(sFicCorresp))
            {
                commun.ODocument.Ouvrir(sFicCorresp);
                return;
            }
            MessageBox.Show("Ce fichier n'a pas été généré ou n'existe pas", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Releases configuration and sending resources before exiting. OTraitCurr is the instance
        /// created at load or by the last run.
        /// </summary>
        private void btQuit_Click(object sender, System.EventArgs e)
        {
            OConfCurr.Dispose();
            OTraitCurr.DisposeEnvoi();
            this.Dispose(false);
            Application.Exit();
        }

        /// <summary>
        /// Copies the export zip into a folder the user chooses. A successful export is also
        /// reported by throwing OException, so both outcomes go through the same catch: one message
        /// box, and the status text set to the message.
        /// </summary>
        private void btExp_Click(object sender, System.EventArgs e)
        {
            this.fbdSvExp.Description = "Enregistrement du fichier d'export";
            string Rapport = string.Empty;
            try
            {
                //Verification de la présence de fichier chargé par le traitement précédent
                String[] lstFichierLog;
                lstFichierLog = Directory.GetFiles(OConfCurr.sDirExp, @"*.zip");
                // With no export from this session, the first *.zip in the export folder is used,
                // after a notice that it comes from an earlier run.
                if (this.sFicExp == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
                {
                    MessageBox.Show("Vous allez exporter les données du traitement précédent", "Export du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.sFicExp = lstFichierLog[0];
                }

                System.IO.FileInfo FileEchange = new FileInfo(sFicExp);
                this.fbdSvExp.Description = "Sauvegarde du fichier d'export";
                DialogResult res = fbdSvExp.ShowDialog(this);
                if (res == DialogResult.Cancel)
                {
                    Rapport = "Exportation annulée";
                    throw new commun.OException("Exportation annulée");
                }
                else if (res == DialogResult.OK)
                {
                    // The basket holds only the single export file and writes it to the selected
                    // folder.
                    Quatevia.ePMSI.Basket currentBasket = new Quatevia.ePMSI.Basket("");
                    currentBasket.AddFile(this.sFicExp);
                    currentBasket.Export(fbdSvExp.SelectedPath);

                    Rapport = "Exportation terminée";
                    throw new commun.OException("Exportation terminée");
                }
                Rapport = "Exportation terminée";
            }
            catch (System.Exception excep)
            {
                MessageBox.Show("EXPORTATION" + Environment.NewLine + excep.Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Rapport = excep.Message;
            }
            sbEtap.Text = Rapport;
        }

        /// <summary>
        /// Runs after TraitFacture in btLanc_Click. The base name joins FINESS, year and period
        /// with dots: "123456789", "2018", "3" gives "123456789.2018.3". sFicExp is set last, so it
        /// stays at its old value if a step fails.
        /// </summary>
        private void CreationFicExportSvg()
        {
            String ficearch = sFiness + '.' + sAnnee + '.' + sTrimestre;
            try
            {
                sbEtap.Text = "Création des fichiers de sauvegarde.";
                OConfCurr.RefreshDossiersSauvegarde();
                OTraitCurr.ParametrageEnvoi(ficearch);
                // Archives under the base name, together with the last LAMDA archive name; the
                // checkbox state is passed through.
                OTraitCurr.SauvegardeArchives(ficearch, this.OHistoCurr.sNomArchive, cbLAMDA.Checked);
                sbEtap.Text = "Création des fichiers d'exportation...";
                //----  export ePMSI 2018
                OTraitCurr.Exportation();
                this.sFicExp = OTraitCurr.sFicExp;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the export file through the ePMSI client. The environment comes from the radio
        /// buttons; for VALID and DEVEL the user must confirm first, and Cancel returns before any
        /// sending. The finally block re-enables and refocuses the form whatever the outcome.
        /// </summary>
        private void btExpPan_Click(object sender, System.EventArgs e)
        {
            try
            {
                //Verification de la présence de fichier chargé par le traitement précédent
                String[] lstFichierLog;
                lstFichierLog = Directory.GetFiles(OConfCurr.sDirExp, @"*.zip");
                if (this.sFicExp == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
                {
                    MessageBox.Show("Vous allez transmettre les données du traitement précédent", "Transmission du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.sFicExp = lstFichierLog[0];
                }

                try
                {
                    // Only one radio can be checked. PROD maps to the empty string, which skips
                    // the confirmation and clears the URL below.
                    if (rbEnvirPROD.Checked) { envEPmsi = ""; }
                    else if (rbEnvirVALID.Checked) { envEPmsi = "VALID"; }
                    else if (rbEnvirDEVEL.Checked) { envEPmsi = "DEVEL"; }

                    if (!string.IsNullOrEmpty(envEPmsi))
                        if (MessageBox.Show("Continuez ?", "Transmission sur " + envEPmsi.ToUpper() + "-EPMSI", MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;

                    //--------- ePmsi 2018
                    if (_OCnfEpmsi == null)
                    {
                        _OCnfEpmsi = new Quatevia.ePMSI.EPOPClientConfiguration();
                        _OCnfEpmsi.LoadFromFile();
                    }
                    // Same single-file basket as the local export, built from sFicExp or the
                    // fallback zip chosen above.
                    Quatevia.ePMSI.Basket currentBasket = new Quatevia.ePMSI.Basket("");
                    currentBasket.AddFile(this.sFicExp);
                    if (envEPmsi.ToUpper() == "DEVEL") { _OCnfEpmsi.EpmsiURL = "https://devel-epmsi.example/"; }
                    else if (envEPmsi.ToUpper() == "VALID") { _OCnfEpmsi.EpmsiURL = "https://valid-epmsi.example/"; }
                    else { _OCnfEpmsi.EpmsiURL = ""; }
                    Quatevia.ePMSI.UI.ClientTransmitter.TransmitBasket(currentBasket, _OCnfEpmsi);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    this.Enabled = true;
                    this.Cursor = Cursors.Default;
                    this.Focus();
                    this.BringToFront();
                }
            }
            catch (System.Exception excep)
            {
                MessageBox.Show("ENVOI e-PMSI" + Environment.NewLine + excep.Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Shows fixed help text about choosing between direct transmission and local export.
        /// </summary>
        private void btAide_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show("Pour effectuer l'export de vos fichiers : \nTransmettez directement vos données en cliquant sur le bouton [Envoi e-PMSI], et renseignez vos identifiant et mot de passe\n N'utilisez le bouton [Export] que dans le cas où vous ne disposez pas d'accès Internet.", "Aide à l'exportation", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Finds the first record longer than TAILLEMIN, takes the FINESS at its fixed position,
        /// and keeps the authorised entries for the reference year. On any error the FINESS and
        /// list are cleared before rethrowing. The finally block always closes the file, saves the
        /// FINESS (empty on error) to the ini, and refreshes the title and combo.
        /// </summary>
        private void RechParamFiness(String sPathFicRsf)
        {
            System.IO.StreamReader FicRsf = new System.IO.StreamReader(sPathFicRsf, Encoding.Default);
            String ligne = FicRsf.ReadLine();
            try
            {
                // Short or blank lines are skipped. Reaching end of file without a longer line
                // means there is no record.
                while (ligne != null && ligne.Trim().Length <= commun.facture.ORSF.TAILLEMIN)
                {
                    ligne = FicRsf.ReadLine();
                }
                if (ligne == null)
                    throw new commun.OException("Le fichier indiqué ne contient aucun enregistrement RSF-ACE. Veuillez le modifier.");
                sFiness = ligne.Substring(commun.facture.OFmtRSF_A2008.POS_FINESS, commun.facture.OFmtRSF_A2008.LG_FINESS);
                Quatevia.ControlFiness.CtrlFinessSrv OCtrlFiness = new Quatevia.ControlFiness.CtrlFinessSrv(this.OConfCurr.sDirRef + @"\finess.ref");
                // In LAMDA mode the reference year is fixed at "2017"; otherwise it is the
                // selected year.
                String sAnneeRef = "2017";

                if (!SiModeLamda)
                {
                    sAnneeRef = this.sAnnee;
                }
                // Only entries flagged "O" in Mco_Ace for the reference year are kept. An empty
                // result throws below, so a non-null list leaving this method is never empty.
                lstFINESSOK = OCtrlFiness.RechListFinessParCol(Quatevia.ControlFiness.NomColonne.NoFinessEtablissement, sFiness).Where(el => el.Mco_Ace == "O" && el.Annee == sAnneeRef).ToList();
                if (lstFINESSOK.Count() == 0)
                {
                    throw new System.Exception("Le Finess d'inscription PMSI inscrit dans le fichier de RSF-ACE " + sFiness + " est inconnu ou ne dispose pas d'autorisation MCO dans ARHGOS, veuillez vous renseigner.");
                }
            }
            catch (System.Exception excThr)
            {
                sFiness = String.Empty;
                lstFINESSOK = null;
                throw excThr;
            }
            finally
            {
                FicRsf.Close();
                OGstCurr.EcritVariableIni("Finess", sFiness);
                this.Text = RenvoiParametres();//Remplir le form
                this.cbLstFinessAutor.Items.Clear();
                if (lstFINESSOK != null)
                {
                    // One entry per establishment number, shown as "number : name". Index 0 exists
                    // here because the list is non-null only when it has at least one element.
                    lstFINESSOK.GroupBy(h => h.NoFinessEta).Select(x => x.FirstOrDefault()).ToList().ForEach(j => this.cbLstFinessAutor.Items.Add(j.NoFinessEta + " : " + j.RaiSocEt));
                    this.cbLstFinessAutor.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Returns false when PeriodeLib is empty or starts with "T", true otherwise. The ini value
        /// is read twice.
        /// </summary>
        private Boolean RechParamPeriode()
        {
            commun.IniFile IniParam = new commun.IniFile(OConfCurr.sFicIni);
            Boolean blnRetour = true;
            if (IniParam.IniReadValue("Param", "PeriodeLib") == "" || IniParam.IniReadValue("Param", "PeriodeLib").StartsWith("T"))
            {
                blnRetour = false;
            }
            return blnRetour;
        }

        //fonction d'affichage de tous les logs
        private void AfficheLog()
        {
            String[] lstFichierLog;
            try
            {
                lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog);
                foreach (String ficLog in lstFichierLog)
                {
                    if (ficLog.EndsWith(".txt"))
                    {
                        commun.ODocument.Ouvrir(ficLog);
                    }
                }
            }
            catch
            {
            }
        }

        private void ClassPp_Closing(object sender, CancelEventArgs e)
        {
            if (VolumeFunctions.DriveIsMappedTo("A:") != "")
            {
                global::traitement.VirtualFoin OMontageVirtFoin = new global::traitement.VirtualFoin();
                OMontageVirtFoin.UnMountDiskFoin();
            }
        }

        /// <summary>
        /// Stores the chosen period and label, then refreshes. RenvoiParametres reloads sTrimestre
        /// and sAnnee from the ini, so it must run before RecupDerniereArchive uses them.
        /// </summary>
        private void cbPeriode_SelectedIndexChanged(object sender, EventArgs e)
        {
            OGstCurr.EcritVariableIni("Periode", OGstCurr.RenvoiPer(cbPeriode));
            OGstCurr.EcritVariableIni("PeriodeLib", OGstCurr.RenvoiPerLib(cbPeriode));
            this.Text = RenvoiParametres();//recharge le form
            OHistoCurr = RecupDerniereArchive();
            lHistoriqueLAMDA.Text = OHistoCurr.sLibelle;
        }

        /// <summary>
        /// Same refresh as the period change, then rebuilds the FINESS list for the new year. The
        /// list is rebuilt only if a FINESS was accepted before, since RechParamFiness sets it to
        /// null on rejection.
        /// </summary>
        private void cbAnnee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OGstCurr.EcritVariableIni("Annee", OGstCurr.RenvoiAnnee(cbAnnee));
            this.Text = RenvoiParametres();//recharge le form
            OHistoCurr = RecupDerniereArchive();
            lHistoriqueLAMDA.Text = OHistoCurr.sLibelle;
            //Recharge des finess autorisés
            this.cbLstFinessAutor.Items.Clear();
            if (lstFINESSOK != null)
            {
                // Uses the same year rule as RechParamFiness: "2017" in LAMDA mode, otherwise the
                // newly chosen year. An empty result leaves the combo empty; the index check below
                // guards that case.
                lstFINESSOK = new Quatevia.ControlFiness.CtrlFinessSrv(OConfCurr.sDirRef + @"\finess.ref").RechListFinessParCol(Quatevia.ControlFiness.NomColonne.NoFinessEtablissement, sFiness).Where(el => el.Mco_Ace == "O" && el.Annee == (SiModeLamda ? "2017" : sAnnee)).ToList();
                lstFINESSOK.GroupBy(h => h.NoFinessEta).Select(x => x.FirstOrDefault()).ToList().ForEach(j => this.cbLstFinessAutor.Items.Add(j.NoFinessEta + " : " + j.RaiSocEt));
            }
            if (this.cbLstFinessAutor.Items.Count > 0)
            {
                this.cbLstFinessAutor.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Besides building the window title, this reloads sFiness, sLibTrimestre, sTrimestre and
        /// sAnnee from the ini, so callers use it to resync those fields after an ini write.
        /// </summary>
        private String RenvoiParametres()
        {
            sFiness = OGstCurr.RenvoiVariableIni("Finess");
            sLibTrimestre = OGstCurr.RenvoiVariableIni("PeriodeLib");
            sTrimestre = OGstCurr.RenvoiVariableIni("Periode");
            sAnnee = OGstCurr.RenvoiVariableIni("Annee");
            
            sParam = " " + OConfCurr.sAppli + " " + OConfCurr.sVersion;
            
            // The bracketed part is added only when FINESS, period label and year are all
            // non-empty, e.g. "123456789", "T1", "2018" gives "  [123456789]  [T1]  [2018]".
            // sTrimestre is not checked.
            if (sFiness != "" && sLibTrimestre != "" && sAnnee != "")
            {
                sParam = sParam + "  [" + sFiness + "]  [" + sLibTrimestre + "]  [" + sAnnee + "]";
            }

            return sParam;
        }

        /// <summary>
        /// Restores the saved state at startup: year, period, FINESS, authorised establishments and
        /// input file path. Unlike RechParamFiness, an empty list here raises no error and leaves
        /// the combo empty.
        /// </summary>
        private void Initialise()
        {
            sAnnee = OGstCurr.RenvoiVariableIni("Annee");
            sTrimestre = OGstCurr.RenvoiVariableIni("Periode");
            sLibTrimestre = OGstCurr.RenvoiVariableIni("PeriodeLib");
            sFiness = OGstCurr.RenvoiVariableIni("Finess");
            // A stored year of "2017" is moved to "2018" and written back, so the year combo and
            // later reads start from the new value.
            if (sAnnee == "2017")
            {
                sAnnee = "2018";
                OGstCurr.EcritVariableIni("Annee", sAnnee);
            }
            Quatevia.ControlFiness.CtrlFinessSrv OCtrlFiness = new Quatevia.ControlFiness.CtrlFinessSrv(OConfCurr.sDirRef + @"\finess.ref");
            String sAnneeRef = "2017";
            if (!SiModeLamda)
            {
                sAnneeRef = sAnnee;
            }
            lstFINESSOK = OCtrlFiness.RechListFinessParCol(Quatevia.ControlFiness.NomColonne.NoFinessEtablissement, sFiness).Where(el => el.Mco_Ace == "O" && el.Annee == sAnneeRef).ToList();

            ztPathRsf.Text = OGstCurr.RenvoiVariableIni("FichierRSF");

            lstFINESSOK.GroupBy(h => h.NoFinessEta).Select(x => x.FirstOrDefault()).ToList().ForEach(j => this.cbLstFinessAutor.Items.Add(j.NoFinessEta + " : " + j.RaiSocEt));
            if (this.cbLstFinessAutor.Items.Count > 0)
            {
                this.cbLstFinessAutor.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fills both combos, then selects the stored year and period label. When a stored value is
        /// empty, the first entry is used.
        /// </summary>
        private void InitialisePeriode()
        {
            OGstCurr.CreaAnnee(cbAnnee);
            OGstCurr.CreaPeriode(cbPeriode, cbAnnee);
            cbAnnee.Text = OGstCurr.RenvoiVariableIni("Annee");
            cbPeriode.Text = OGstCurr.RenvoiVariableIni("PeriodeLib");

            if (cbAnnee.Text == String.Empty)
            {
                cbAnnee.SelectedIndex = 0;
            }
            if (cbPeriode.Text == String.Empty)
            {
                cbPeriode.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Opens the folder settings dialog on the shared configuration. Afterwards the ePMSI
        /// client configuration is reloaded from file, creating the object first if the field is
        /// null.
        /// </summary>
        private void mniParamDir_Click(object sender, System.EventArgs e)
        {
            try
            {
                configuration.OParamOpt frmOpt = new configuration.OParamOpt();
                frmOpt.OCnf = this.OConfCurr;
                //Appel de la form
                frmOpt.ShowDialog(this);
                frmOpt.Close();
                //### ePMSI ###
                if (_OCnfEpmsi == null)
                {
                    _OCnfEpmsi = new Quatevia.ePMSI.EPOPClientConfiguration();
                    _OCnfEpmsi.LoadFromFile();
                }
                else
                {
                    _OCnfEpmsi.LoadFromFile();
                }
                //##############
            }
            catch (System.Exception excep)
            {
                System.Windows.Forms.MessageBox.Show("PARAMETRAGE" + Environment.NewLine + excep.Message, "Avertissement", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Shows the XML general report in a viewer. When no run happened in this session, the
        /// first *.xml in the log folder is used and the title says it is the previous run. If the
        /// viewer fails, all text logs are opened instead.
        /// </summary>
        private void mniRapportGeneral_Click(object sender, EventArgs e)
        {
            String sNomlog = "Rapport d'erreur du logiciel PREFACE";
            String[] lstFichierLog;
            //recherche de log dans le dossier de log
            lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog, @"*.xml");
            if (this.sLogXML == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
            {
                sNomlog = sNomlog + " du précédent traitement";
                this.sLogXML = lstFichierLog[0];
            }
            traitement.rapport.OFrmLog frmView = new traitement.rapport.OFrmLog(sNomlog);
            try
            {
                frmView.ViewLog(sLogXML);
                frmView.ShowDialog(this);
                frmView.Close();
            }
            catch
            {
                frmView.Close();
                AfficheLog();
            }
        }

        /// <summary>
        /// Synthesis of the record checks (*.rsf.log.txt). It uses the same fallback as the other
        /// handlers, and asks before opening a file over 50 MB (52,428,800 bytes).
        /// </summary>
        private void rapportSynthèseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String[] lstFichierLog;
            //recherche de log dans le dossier de log
            lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog, @"*.rsf.log.txt");

            if (this.sLogPreTt == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
            {
                MessageBox.Show("Vous allez visualiser le rapport du traitement précédent", "Rapport du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                commun.ODocument.Ouvrir(lstFichierLog[0]);
                return;
            }
            if (File.Exists(sLogPreTt))
            {
                FileInfo info = new FileInfo(sLogPreTt);
                if (info.Length > 50 * 1024 * 1024)  // 50 Mb	
                {
                    if (MessageBox.Show("Le fichier de rapport 'Contrôle des enregistrements de facture' est volumineux (plus de 50 Mo).\r\nVoulez-vous le consulter maintenant ?", "Avertissement", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        commun.ODocument.Ouvrir(sLogPreTt);
                    }
                }
                else
                {
                    commun.ODocument.Ouvrir(sLogPreTt);
                }
                return;
            }
            MessageBox.Show("Ce fichier n'a pas été généré ou n'existe pas", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Detailed errors of the record checks (*.rsf.err.txt); there is no size prompt in this
        /// handler.
        /// </summary>
        private void lignesEnErreurToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String[] lstFichierLog;
            //recherche de log dans le dossier de log
            lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog, @"*.rsf.err.txt");
            if (this.sLogPreTtErr == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
            {
                MessageBox.Show("Vous allez visualiser le rapport du traitement précédent", "Rapport du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                commun.ODocument.Ouvrir(lstFichierLog[0]);
                return;
            }
            if (File.Exists(this.sLogPreTtErr))
            {
                commun.ODocument.Ouvrir(this.sLogPreTtErr);
                return;
            }
            MessageBox.Show("Ce fichier n'a pas été généré ou n'existe pas", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Synthesis of the RSF-ACE variable checks (*.ctlrsf.log.txt), with the same fallback and
        /// 50 MB prompt.
        /// </summary>
        private void rapportSynthèseToolStripMenuItem1_Click(object sender, EventArgs e)
        {

            String[] lstFichierLog;
            //recherche de log dans le dossier de log
            lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog, @"*.ctlrsf.log.txt");
            if (this.sLogCtlRSF == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
            {
                MessageBox.Show("Vous allez visualiser le rapport du traitement précédent", "Rapport du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                commun.ODocument.Ouvrir(lstFichierLog[0]);
                return;
            }
            if (File.Exists(sLogCtlRSF))
            {
                FileInfo info = new FileInfo(sLogCtlRSF);
                if (info.Length > 50 * 1024 * 1024)  // 50 Mb	
                {
                    if (MessageBox.Show("Le fichier de rapport 'Contrôle des enregistrements de facture' est volumineux (plus de 50 Mo).\r\nVoulez-vous le consulter maintenant ?", "Avertissement", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        commun.ODocument.Ouvrir(sLogCtlRSF);
                    }
                }
                else
                {
                    commun.ODocument.Ouvrir(sLogCtlRSF);
                }
                return;
            }
            MessageBox.Show("Ce fichier n'a pas été généré ou n'existe pas", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Lines in error from the RSF-ACE variable checks (*.ctlrsf.err.txt), with the same
        /// fallback and 50 MB prompt.
        /// </summary>
        private void lignesEnErreursToolStripMenuItem_Click(object sender, EventArgs e)
        {

            String[] lstFichierLog;
            //recherche de log dans le dossier de log
            lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog, @"*.ctlrsf.err.txt");
            if (this.sErrCtlRSF == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
            {
                MessageBox.Show("Vous allez visualiser le rapport du traitement précédent", "Rapport du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                commun.ODocument.Ouvrir(lstFichierLog[0]);
                return;
            }
            if (File.Exists(this.sErrCtlRSF))
            {
                FileInfo info = new FileInfo(sErrCtlRSF);
                if (info.Length > 50 * 1024 * 1024)  // 50 Mb	
                {
                    if (MessageBox.Show("Le fichier de rapport 'Contrôle des enregistrements de facture' est volumineux (plus de 50 Mo).\r\nVoulez-vous le consulter maintenant ?", "Avertissement", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        commun.ODocument.Ouvrir(sErrCtlRSF);
                    }
                }
                else
                {
                    commun.ODocument.Ouvrir(sErrCtlRSF);
                }
                return;
            }
            MessageBox.Show("Ce fichier n'a pas été généré ou n'existe pas", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        private void mniControlesRSFACE_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Detailed invoice errors (*.fact.err.txt); this is the path stored in sLogFactDet after a
        /// run.
        /// </summary>
        private void rapportDétailléToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String[] lstFichierLog;
            //recherche de log dans le dossier de log
            lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog, @"*.fact.err.txt");

            if (this.sLogFactDet == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
            {
                MessageBox.Show("Vous allez visualiser le rapport du traitement précédent", "Rapport du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                commun.ODocument.Ouvrir(lstFichierLog[0]);
                return;
            }
            if (File.Exists(sLogFactDet))
            {
                FileInfo info = new FileInfo(sLogFactDet);
                if (info.Length > 50 * 1024 * 1024)  // 50 Mb	
                {
                    if (MessageBox.Show("Le fichier de rapport 'Erreurs sur factures' est volumineux (plus de 50 Mo).\r\nVoulez-vous le consulter maintenant ?", "Avertissement", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        commun.ODocument.Ouvrir(sLogFactDet);
                    }
                }
                else
                {
                    commun.ODocument.Ouvrir(sLogFactDet);
                }
                return;
            }
            MessageBox.Show("Ce fichier n'a pas été généré ou n'existe pas", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Invoice check synthesis (*.fact.log.txt), read from sLogFact after a run.
        /// </summary>
        private void rapportDeSynthèseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String[] lstFichierLog;
            //recherche de log dans le dossier de log
            lstFichierLog = Directory.GetFiles(OConfCurr.sDirLog, @"*.fact.log.txt");
            if (this.sLogFact == string.Empty && lstFichierLog.Length > 0 && lstFichierLog[0] != string.Empty)
            {
                MessageBox.Show("Vous allez visualiser le rapport du traitement précédent", "Rapport du traitement précédent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                commun.ODocument.Ouvrir(lstFichierLog[0]);
                return;
            }
            if (File.Exists(sLogFact))
            {
                FileInfo info = new FileInfo(sLogFact);
                if (info.Length > 50 * 1024 * 1024)  // 50 Mb	
                {
                    if (MessageBox.Show("Le fichier de rapport 'Erreurs sur factures' est volumineux (plus de 50 Mo).\r\nVoulez-vous le consulter maintenant ?", "Avertissement", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        commun.ODocument.Ouvrir(sLogFact);
                    }
                }
                else
                {
                    commun.ODocument.Ouvrir(sLogFact);
                }
                return;
            }
            MessageBox.Show("Ce fichier n'a pas été généré ou n'existe pas", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The LAMDA group is enabled only while the checkbox is checked; it starts disabled in the
        /// designer.
        /// </summary>
        private void cbLAMDA_CheckedChanged(object sender, EventArgs e)
        {
            if (cbLAMDA.Checked)
            {
                gbLAMDA.Enabled = true;
            }
            else
            {
                gbLAMDA.Enabled = false;
            }
        }

        /// <summary>
        /// Writes Lamda.ini first, so the external program reads the current FINESS, period and
        /// folders. It then starts LAMDA\Lamda.exe under sPathApp with sDirApp in quotes as its
        /// argument and blocks until it exits. The archive label is refreshed afterwards even if
        /// the launch failed.
        /// </summary>
        private void bLAMDA_Click(object sender, EventArgs e)
        {
            this.InitialisationLAMDA();
            try
            {
                ProcessStartInfo infosProc = new ProcessStartInfo();
                infosProc.Arguments = "\"" + OConfCurr.sDirApp + "\"";
                infosProc.FileName = OConfCurr.sPathApp + "\\LAMDA\\Lamda.exe";
                Process proc = new Process();
                proc.StartInfo = infosProc;
                proc.Start();
                proc.WaitForExit();
                proc.Close();
            }
            catch (System.Exception excep)
            {
                MessageBox.Show(excep.Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            OHistoCurr = RecupDerniereArchive();
            lHistoriqueLAMDA.Text =OHistoCurr.sLibelle;
        }

        /// <summary>
        /// Disposes the designer container (which owns the tooltip) only when called with disposing
        /// true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Container for designer components that need disposal; the tooltip is registered in it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btClear1;
        private System.Windows.Forms.Label lbPathRsf;
        private System.Windows.Forms.TextBox ztPathRsf;
        private System.Windows.Forms.Button btPathRsf;
        private System.Windows.Forms.Button btLanc;
        private System.Windows.Forms.Button btExpPan;
        private System.Windows.Forms.Button btAide;
        private System.Windows.Forms.Button btExp;
        private System.Windows.Forms.Button btQuit;
        private System.Windows.Forms.OpenFileDialog ofdFicFact;
        private System.Windows.Forms.StatusBar sbProgression;
        /// <summary>
        /// Status bar panel used as the single status line for progress and results.
        /// </summary>
        private System.Windows.Forms.StatusBarPanel sbEtap;
        private System.Windows.Forms.FolderBrowserDialog fbdSvExp;
        private System.Windows.Forms.ComboBox cbAnnee;
        private System.Windows.Forms.ComboBox cbPeriode;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mniVisualisation;
        private System.Windows.Forms.ToolStripMenuItem mniLogTtPrel;
        private System.Windows.Forms.ToolStripMenuItem mniLogFact;
        private System.Windows.Forms.ToolStripMenuItem paramétrageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mniParamDir;
        private System.Windows.Forms.ToolStripMenuItem mniAide;
        private System.Windows.Forms.ToolStripMenuItem mniManuel;
        private System.Windows.Forms.ToolStripMenuItem mniApropos;
        private System.Windows.Forms.ToolStripMenuItem mniFicCorresp;
        private System.Windows.Forms.ToolStripMenuItem mniRapportGeneral;
        private System.Windows.Forms.ToolStripMenuItem rapportSynthèseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lignesEnErreurToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mniControlesRSFACE;
        private System.Windows.Forms.ToolStripMenuItem rapportSynthèseToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem lignesEnErreursToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rapportDeSynthèseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rapportDétailléToolStripMenuItem;
        private System.Windows.Forms.Button bLAMDA;
        private System.Windows.Forms.CheckBox cbLAMDA;
        private System.Windows.Forms.Label lHistoriqueLAMDA;
        private System.Windows.Forms.GroupBox gbLAMDA;
        private System.Windows.Forms.ToolTip ttFrmPp;
        private System.Windows.Forms.Label lAide;
        private System.Windows.Forms.ComboBox cbLstFinessAutor;
        private System.Windows.Forms.Label lbLstFinessAutor;
        /// <summary>
        /// Hidden by default; the Load handler shows it only for accounts with the fixed name
        /// prefix.
        /// </summary>
        private System.Windows.Forms.GroupBox gbParamEnvPMSI;
        private System.Windows.Forms.RadioButton rbEnvirDEVEL;
        private System.Windows.Forms.RadioButton rbEnvirVALID;
        private System.Windows.Forms.RadioButton rbEnvirPROD;
        private System.Windows.Forms.Label labDossSauv;

        /// <summary>
        /// Designer-generated layout. Every button and menu handler is wired here, and Load and
        /// Closing are attached last. The LAMDA group starts disabled and the environment group
        /// hidden; the Load handler may change both.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassPp));
            this.btClear1 = new System.Windows.Forms.Button();
            this.lbPathRsf = new System.Windows.Forms.Label();
            this.ztPathRsf = new System.Windows.Forms.TextBox();
            this.btPathRsf = new System.Windows.Forms.Button();
            this.btLanc = new System.Windows.Forms.Button();
            this.btExpPan = new System.Windows.Forms.Button();
            this.btAide = new System.Windows.Forms.Button();
            this.btExp = new System.Windows.Forms.Button();
            this.btQuit = new System.Windows.Forms.Button();
            this.ofdFicFact = new System.Windows.Forms.OpenFileDialog();
            this.sbProgression = new System.Windows.Forms.StatusBar();
            this.sbEtap = new System.Windows.Forms.StatusBarPanel();
            this.fbdSvExp = new System.Windows.Forms.FolderBrowserDialog();
            this.cbAnnee = new System.Windows.Forms.ComboBox();
            this.cbPeriode = new System.Windows.Forms.ComboBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mniVisualisation = new System.Windows.Forms.ToolStripMenuItem();
            this.mniRapportGeneral = new System.Windows.Forms.ToolStripMenuItem();
            this.mniLogTtPrel = new System.Windows.Forms.ToolStripMenuItem();
            this.rapportSynthèseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lignesEnErreurToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mniControlesRSFACE = new System.Windows.Forms.ToolStripMenuItem();
            this.rapportSynthèseToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.lignesEnErreursToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mniLogFact = new System.Windows.Forms.ToolStripMenuItem();
            this.rapportDeSynthèseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rapportDétailléToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mniFicCorresp = new System.Windows.Forms.ToolStripMenuItem();
            this.paramétrageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mniParamDir = new System.Windows.Forms.ToolStripMenuItem();
            this.mniAide = new System.Windows.Forms.ToolStripMenuItem();
            this.mniManuel = new System.Windows.Forms.ToolStripMenuItem();
            this.mniApropos = new System.Windows.Forms.ToolStripMenuItem();
            this.bLAMDA = new System.Windows.Forms.Button();
            this.cbLAMDA = new System.Windows.Forms.CheckBox();
            this.lHistoriqueLAMDA = new System.Windows.Forms.Label();
            this.gbLAMDA = new System.Windows.Forms.GroupBox();
            this.ttFrmPp = new System.Windows.Forms.ToolTip(this.components);
            this.lAide = new System.Windows.Forms.Label();
            this.cbLstFinessAutor = new System.Windows.Forms.ComboBox();
            this.lbLstFinessAutor = new System.Windows.Forms.Label();
            this.gbParamEnvPMSI = new System.Windows.Forms.GroupBox();
            this.rbEnvirDEVEL = new System.Windows.Forms.RadioButton();
            this.rbEnvirVALID = new System.Windows.Forms.RadioButton();
            this.rbEnvirPROD = new System.Windows.Forms.RadioButton();
            this.labDossSauv = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.sbEtap)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.gbLAMDA.SuspendLayout();
            this.gbParamEnvPMSI.SuspendLayout();
            this.SuspendLayout();
            // 
            // btClear1
            // 
            this.btClear1.BackColor = System.Drawing.Color.Transparent;
            this.btClear1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btClear1.Image = ((System.Drawing.Image)(resources.GetObject("btClear1.Image")));
            this.btClear1.Location = new System.Drawing.Point(530, 273);
            this.btClear1.Name = "btClear1";
            this.btClear1.Size = new System.Drawing.Size(24, 24);
            this.btClear1.TabIndex = 7;
            this.btClear1.UseVisualStyleBackColor = false;
            this.btClear1.Click += new System.EventHandler(this.btClear1_Click);
            // 
            // lbPathRsf
            // 
            this.lbPathRsf.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPathRsf.Location = new System.Drawing.Point(36, 249);
            this.lbPathRsf.Name = "lbPathRsf";
            this.lbPathRsf.Size = new System.Drawing.Size(336, 23);
            this.lbPathRsf.TabIndex = 8;
            this.lbPathRsf.Text = "Nom du fichier de facture :";
            // 
            // ztPathRsf
            // 
            this.ztPathRsf.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ztPathRsf.Location = new System.Drawing.Point(35, 273);
            this.ztPathRsf.Name = "ztPathRsf";
            this.ztPathRsf.Size = new System.Drawing.Size(457, 24);
            this.ztPathRsf.TabIndex = 0;
            // 
            // btPathRsf
            // 
            this.btPathRsf.BackColor = System.Drawing.Color.Transparent;
            this.btPathRsf.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btPathRsf.Image = ((System.Drawing.Image)(resources.GetObject("btPathRsf.Image")));
            this.btPathRsf.Location = new System.Drawing.Point(498, 273);
            this.btPathRsf.Name = "btPathRsf";
            this.btPathRsf.Size = new System.Drawing.Size(24, 23);
            this.btPathRsf.TabIndex = 1;
            this.btPathRsf.UseVisualStyleBackColor = false;
            this.btPathRsf.Click += new System.EventHandler(this.btPathRsf_Click);
            // 
            // btLanc
            // 
            this.btLanc.BackColor = System.Drawing.Color.Transparent;
            this.btLanc.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btLanc.Location = new System.Drawing.Point(22, 327);
            this.btLanc.Name = "btLanc";
            this.btLanc.Size = new System.Drawing.Size(104, 31);
            this.btLanc.TabIndex = 2;
            this.btLanc.Text = "Lancement";
            this.btLanc.UseVisualStyleBackColor = false;
            this.btLanc.Click += new System.EventHandler(this.btLanc_Click);
            // 
            // btExpPan
            // 
            this.btExpPan.BackColor = System.Drawing.Color.Transparent;
            this.btExpPan.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btExpPan.Location = new System.Drawing.Point(211, 361);
            this.btExpPan.Name = "btExpPan";
            this.btExpPan.Size = new System.Drawing.Size(173, 31);
            this.btExpPan.TabIndex = 4;
            this.btExpPan.Text = "Envoi  e-PMSI";
            this.btExpPan.UseVisualStyleBackColor = false;
            this.btExpPan.Click += new System.EventHandler(this.btExpPan_Click);
            // 
            // btAide
            // 
            this.btAide.BackColor = System.Drawing.Color.Transparent;
            this.btAide.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAide.Image = ((System.Drawing.Image)(resources.GetObject("btAide.Image")));
            this.btAide.Location = new System.Drawing.Point(348, 327);
            this.btAide.Name = "btAide";
            this.btAide.Size = new System.Drawing.Size(24, 24);
            this.btAide.TabIndex = 5;
            this.btAide.UseVisualStyleBackColor = false;
            this.btAide.Click += new System.EventHandler(this.btAide_Click);
            // 
            // btExp
            // 
            this.btExp.BackColor = System.Drawing.Color.Transparent;
            this.btExp.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btExp.Location = new System.Drawing.Point(266, 327);
            this.btExp.Name = "btExp";
            this.btExp.Size = new System.Drawing.Size(68, 31);
            this.btExp.TabIndex = 3;
            this.btExp.Text = "Export";
            this.btExp.UseVisualStyleBackColor = false;
            this.btExp.Click += new System.EventHandler(this.btExp_Click);
            // 
            // btQuit
            // 
            this.btQuit.BackColor = System.Drawing.Color.Transparent;
            this.btQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btQuit.Location = new System.Drawing.Point(498, 327);
            this.btQuit.Name = "btQuit";
            this.btQuit.Size = new System.Drawing.Size(73, 31);
            this.btQuit.TabIndex = 6;
            this.btQuit.Text = "Quitter";
            this.btQuit.UseVisualStyleBackColor = false;
            this.btQuit.Click += new System.EventHandler(this.btQuit_Click);
            // 
            // sbProgression
            // 
            this.sbProgression.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sbProgression.Location = new System.Drawing.Point(0, 418);
            this.sbProgression.Name = "sbProgression";
            this.sbProgression.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sbEtap});
            this.sbProgression.ShowPanels = true;
            this.sbProgression.Size = new System.Drawing.Size(599, 22);
            this.sbProgression.TabIndex = 70;
            // 
            // sbEtap
            // 
            this.sbEtap.Name = "sbEtap";
            this.sbEtap.Width = 568;
            // 
            // cbAnnee
            // 
            this.cbAnnee.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAnnee.Location = new System.Drawing.Point(416, 40);
            this.cbAnnee.Name = "cbAnnee";
            this.cbAnnee.Size = new System.Drawing.Size(63, 26);
            this.cbAnnee.TabIndex = 72;
            this.cbAnnee.SelectedIndexChanged += new System.EventHandler(this.cbAnnee_SelectedIndexChanged);
            // 
            // cbPeriode
            // 
            this.cbPeriode.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbPeriode.Location = new System.Drawing.Point(107, 40);
            this.cbPeriode.Name = "cbPeriode";
            this.cbPeriode.Size = new System.Drawing.Size(292, 26);
            this.cbPeriode.TabIndex = 71;
            this.cbPeriode.SelectedIndexChanged += new System.EventHandler(this.cbPeriode_SelectedIndexChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniVisualisation,
            this.paramétrageToolStripMenuItem,
            this.mniAide});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(599, 24);
            this.menuStrip1.TabIndex = 73;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // mniVisualisation
            // 
            this.mniVisualisation.Checked = true;
            this.mniVisualisation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mniVisualisation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniRapportGeneral,
            this.mniLogTtPrel,
            this.mniControlesRSFACE,
            this.mniLogFact,
            this.mniFicCorresp});
            this.mniVisualisation.Name = "mniVisualisation";
            this.mniVisualisation.Size = new System.Drawing.Size(85, 20);
            this.mniVisualisation.Text = "Visualisation";
            // 
            // mniRapportGeneral
            // 
            this.mniRapportGeneral.Name = "mniRapportGeneral";
            this.mniRapportGeneral.Size = new System.Drawing.Size(295, 22);
            this.mniRapportGeneral.Text = "Rapport général";
            this.mniRapportGeneral.Click += new System.EventHandler(this.mniRapportGeneral_Click);
            // 
            // mniLogTtPrel
            // 
            this.mniLogTtPrel.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rapportSynthèseToolStripMenuItem,
            this.lignesEnErreurToolStripMenuItem});
            this.mniLogTtPrel.Name = "mniLogTtPrel";
            this.mniLogTtPrel.Size = new System.Drawing.Size(295, 22);
            this.mniLogTtPrel.Text = "Contrôle des enregistrements des factures";
            // 
            // rapportSynthèseToolStripMenuItem
            // 
            this.rapportSynthèseToolStripMenuItem.Name = "rapportSynthèseToolStripMenuItem";
            this.rapportSynthèseToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.rapportSynthèseToolStripMenuItem.Text = "Rapport synthèse";
            this.rapportSynthèseToolStripMenuItem.Click += new System.EventHandler(this.rapportSynthèseToolStripMenuItem_Click);
            // 
            // lignesEnErreurToolStripMenuItem
            // 
            this.lignesEnErreurToolStripMenuItem.Name = "lignesEnErreurToolStripMenuItem";
            this.lignesEnErreurToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.lignesEnErreurToolStripMenuItem.Text = "Rapport détaillé";
            this.lignesEnErreurToolStripMenuItem.Click += new System.EventHandler(this.lignesEnErreurToolStripMenuItem_Click);
            // 
            // mniControlesRSFACE
            // 
            this.mniControlesRSFACE.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rapportSynthèseToolStripMenuItem1,
            this.lignesEnErreursToolStripMenuItem});
            this.mniControlesRSFACE.Name = "mniControlesRSFACE";
            this.mniControlesRSFACE.Size = new System.Drawing.Size(295, 22);
            this.mniControlesRSFACE.Text = "Contrôles des variables RSF-ACE";
            this.mniControlesRSFACE.Click += new System.EventHandler(this.mniControlesRSFACE_Click);
            // 
            // rapportSynthèseToolStripMenuItem1
            // 
            this.rapportSynthèseToolStripMenuItem1.Name = "rapportSynthèseToolStripMenuItem1";
            this.rapportSynthèseToolStripMenuItem1.Size = new System.Drawing.Size(165, 22);
            this.rapportSynthèseToolStripMenuItem1.Text = "Rapport synthèse";
            this.rapportSynthèseToolStripMenuItem1.Click += new System.EventHandler(this.rapportSynthèseToolStripMenuItem1_Click);
            // 
            // lignesEnErreursToolStripMenuItem
            // 
            this.lignesEnErreursToolStripMenuItem.Name = "lignesEnErreursToolStripMenuItem";
            this.lignesEnErreursToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.lignesEnErreursToolStripMenuItem.Text = "Lignes en erreur";
            this.lignesEnErreursToolStripMenuItem.Click += new System.EventHandler(this.lignesEnErreursToolStripMenuItem_Click);
            // 
            // mniLogFact
            // 
            this.mniLogFact.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rapportDeSynthèseToolStripMenuItem,
            this.rapportDétailléToolStripMenuItem});
            this.mniLogFact.Name = "mniLogFact";
            this.mniLogFact.Size = new System.Drawing.Size(295, 22);
            this.mniLogFact.Text = "Controle sur facture";
            this.mniLogFact.Click += new System.EventHandler(this.mniLogFact_Click);
            // 
            // rapportDeSynthèseToolStripMenuItem
            // 
            this.rapportDeSynthèseToolStripMenuItem.Name = "rapportDeSynthèseToolStripMenuItem";
            this.rapportDeSynthèseToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.rapportDeSynthèseToolStripMenuItem.Text = "Rapport de synthèse";
            this.rapportDeSynthèseToolStripMenuItem.Click += new System.EventHandler(this.rapportDeSynthèseToolStripMenuItem_Click);
            // 
            // rapportDétailléToolStripMenuItem
            // 
            this.rapportDétailléToolStripMenuItem.Name = "rapportDétailléToolStripMenuItem";
            this.rapportDétailléToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
            this.rapportDétailléToolStripMenuItem.Text = "Rapport détaillé";
            this.rapportDétailléToolStripMenuItem.Click += new System.EventHandler(this.rapportDétailléToolStripMenuItem_Click);
            // 
            // mniFicCorresp
            // 
            this.mniFicCorresp.Name = "mniFicCorresp";
            this.mniFicCorresp.Size = new System.Drawing.Size(295, 22);
            this.mniFicCorresp.Text = "Fichier de correspondance";
            this.mniFicCorresp.Click += new System.EventHandler(this.mniFicCorresp_Click);
            // 
            // paramétrageToolStripMenuItem
            // 
            this.paramétrageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniParamDir});
            this.paramétrageToolStripMenuItem.Name = "paramétrageToolStripMenuItem";
            this.paramétrageToolStripMenuItem.Size = new System.Drawing.Size(86, 20);
            this.paramétrageToolStripMenuItem.Text = "Paramétrage";
            // 
            // mniParamDir
            // 
            this.mniParamDir.Name = "mniParamDir";
            this.mniParamDir.Size = new System.Drawing.Size(207, 22);
            this.mniParamDir.Text = "Paramétrage des dossiers";
            this.mniParamDir.Click += new System.EventHandler(this.mniParamDir_Click);
            // 
            // mniAide
            // 
            this.mniAide.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniManuel,
            this.mniApropos});
            this.mniAide.Name = "mniAide";
            this.mniAide.Size = new System.Drawing.Size(24, 20);
            this.mniAide.Text = "?";
            // 
            // mniManuel
            // 
            this.mniManuel.Name = "mniManuel";
            this.mniManuel.Size = new System.Drawing.Size(179, 22);
            this.mniManuel.Text = "Manuel d'utilisation";
            this.mniManuel.Click += new System.EventHandler(this.mniManuel_Click);
            // 
            // mniApropos
            // 
            this.mniApropos.Name = "mniApropos";
            this.mniApropos.Size = new System.Drawing.Size(179, 22);
            this.mniApropos.Text = "A propos";
            this.mniApropos.Click += new System.EventHandler(this.mniApropos_Click);
            // 
            // bLAMDA
            // 
            this.bLAMDA.BackColor = System.Drawing.SystemColors.Control;
            this.bLAMDA.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bLAMDA.Location = new System.Drawing.Point(12, 45);
            this.bLAMDA.Name = "bLAMDA";
            this.bLAMDA.Size = new System.Drawing.Size(514, 31);
            this.bLAMDA.TabIndex = 74;
            this.bLAMDA.Text = "Traitement LAMDA données 2016";
            this.bLAMDA.UseVisualStyleBackColor = false;
            this.bLAMDA.Click += new System.EventHandler(this.bLAMDA_Click);
            // 
            // cbLAMDA
            // 
            this.cbLAMDA.AutoSize = true;
            this.cbLAMDA.Location = new System.Drawing.Point(12, 85);
            this.cbLAMDA.Name = "cbLAMDA";
            this.cbLAMDA.Size = new System.Drawing.Size(15, 14);
            this.cbLAMDA.TabIndex = 75;
            this.cbLAMDA.UseVisualStyleBackColor = true;
            this.cbLAMDA.CheckedChanged += new System.EventHandler(this.cbLAMDA_CheckedChanged);
            // 
            // lHistoriqueLAMDA
            // 
            this.lHistoriqueLAMDA.AutoSize = true;
            this.lHistoriqueLAMDA.Location = new System.Drawing.Point(33, 25);
            this.lHistoriqueLAMDA.Name = "lHistoriqueLAMDA";
            this.lHistoriqueLAMDA.Size = new System.Drawing.Size(260, 13);
            this.lHistoriqueLAMDA.TabIndex = 76;
            this.lHistoriqueLAMDA.Text = "Pas de traitement LAMDA effectué pour cette période";
            this.lHistoriqueLAMDA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gbLAMDA
            // 
            this.gbLAMDA.Controls.Add(this.lHistoriqueLAMDA);
            this.gbLAMDA.Controls.Add(this.bLAMDA);
            this.gbLAMDA.Enabled = false;
            this.gbLAMDA.Location = new System.Drawing.Point(29, 85);
            this.gbLAMDA.Name = "gbLAMDA";
            this.gbLAMDA.Size = new System.Drawing.Size(542, 89);
            this.gbLAMDA.TabIndex = 77;
            this.gbLAMDA.TabStop = false;
            this.gbLAMDA.Text = "Transmission données LAMDA  pour cette période";
            // 
            // lAide
            // 
            this.lAide.Image = ((System.Drawing.Image)(resources.GetObject("lAide.Image")));
            this.lAide.Location = new System.Drawing.Point(116, 189);
            this.lAide.Name = "lAide";
            this.lAide.Size = new System.Drawing.Size(21, 19);
            this.lAide.TabIndex = 80;
            // 
            // cbLstFinessAutor
            // 
            this.cbLstFinessAutor.FormattingEnabled = true;
            this.cbLstFinessAutor.Location = new System.Drawing.Point(119, 212);
            this.cbLstFinessAutor.Name = "cbLstFinessAutor";
            this.cbLstFinessAutor.Size = new System.Drawing.Size(368, 21);
            this.cbLstFinessAutor.TabIndex = 79;
            // 
            // lbLstFinessAutor
            // 
            this.lbLstFinessAutor.AutoSize = true;
            this.lbLstFinessAutor.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLstFinessAutor.Location = new System.Drawing.Point(137, 194);
            this.lbLstFinessAutor.Name = "lbLstFinessAutor";
            this.lbLstFinessAutor.Size = new System.Drawing.Size(235, 15);
            this.lbLstFinessAutor.TabIndex = 78;
            this.lbLstFinessAutor.Text = "Liste des FINESS géographiques affiliés : ";
            // 
            // gbParamEnvPMSI
            // 
            this.gbParamEnvPMSI.Controls.Add(this.rbEnvirDEVEL);
            this.gbParamEnvPMSI.Controls.Add(this.rbEnvirVALID);
            this.gbParamEnvPMSI.Controls.Add(this.rbEnvirPROD);
            this.gbParamEnvPMSI.Location = new System.Drawing.Point(7, 361);
            this.gbParamEnvPMSI.Name = "gbParamEnvPMSI";
            this.gbParamEnvPMSI.Size = new System.Drawing.Size(198, 53);
            this.gbParamEnvPMSI.TabIndex = 81;
            this.gbParamEnvPMSI.TabStop = false;
            this.gbParamEnvPMSI.Text = "Environnement PMSI (visible si QUATEVIA)";
            this.gbParamEnvPMSI.Visible = false;
            // 
            // rbEnvirDEVEL
            // 
            this.rbEnvirDEVEL.AutoSize = true;
            this.rbEnvirDEVEL.Location = new System.Drawing.Point(119, 26);
            this.rbEnvirDEVEL.Name = "rbEnvirDEVEL";
            this.rbEnvirDEVEL.Size = new System.Drawing.Size(60, 17);
            this.rbEnvirDEVEL.TabIndex = 2;
            this.rbEnvirDEVEL.TabStop = true;
            this.rbEnvirDEVEL.Text = "DEVEL";
            this.rbEnvirDEVEL.UseVisualStyleBackColor = true;
            // 
            // rbEnvirVALID
            // 
            this.rbEnvirVALID.AutoSize = true;
            this.rbEnvirVALID.Location = new System.Drawing.Point(59, 26);
            this.rbEnvirVALID.Name = "rbEnvirVALID";
            this.rbEnvirVALID.Size = new System.Drawing.Size(56, 17);
            this.rbEnvirVALID.TabIndex = 1;
            this.rbEnvirVALID.TabStop = true;
            this.rbEnvirVALID.Text = "VALID";
            this.rbEnvirVALID.UseVisualStyleBackColor = true;
            // 
            // rbEnvirPROD
            // 
            this.rbEnvirPROD.AutoSize = true;
            this.rbEnvirPROD.Location = new System.Drawing.Point(6, 26);
            this.rbEnvirPROD.Name = "rbEnvirPROD";
            this.rbEnvirPROD.Size = new System.Drawing.Size(56, 17);
            this.rbEnvirPROD.TabIndex = 0;
            this.rbEnvirPROD.TabStop = true;
            this.rbEnvirPROD.Text = "PROD";
            this.rbEnvirPROD.UseVisualStyleBackColor = true;
            // 
            // labDossSauv
            // 
            this.labDossSauv.AutoSize = true;
            this.labDossSauv.Location = new System.Drawing.Point(26, 300);
            this.labDossSauv.Name = "labDossSauv";
            this.labDossSauv.Size = new System.Drawing.Size(0, 13);
            this.labDossSauv.TabIndex = 82;
            // 
            // ClassPp
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(599, 440);
            this.Controls.Add(this.labDossSauv);
            this.Controls.Add(this.gbParamEnvPMSI);
            this.Controls.Add(this.lAide);
            this.Controls.Add(this.cbLstFinessAutor);
            this.Controls.Add(this.lbLstFinessAutor);
            this.Controls.Add(this.gbLAMDA);
            this.Controls.Add(this.cbLAMDA);
            this.Controls.Add(this.cbAnnee);
            this.Controls.Add(this.cbPeriode);
            this.Controls.Add(this.sbProgression);
            this.Controls.Add(this.btAide);
            this.Controls.Add(this.btExp);
            this.Controls.Add(this.btQuit);
            this.Controls.Add(this.btLanc);
            this.Controls.Add(this.btExpPan);
            this.Controls.Add(this.btClear1);
            this.Controls.Add(this.lbPathRsf);
            this.Controls.Add(this.ztPathRsf);
            this.Controls.Add(this.btPathRsf);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClassPp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ClassPp_Closing);
            this.Load += new System.EventHandler(this.ClassPp_Load);
            ((System.ComponentModel.ISupportInitialize)(this.sbEtap)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.gbLAMDA.ResumeLayout(false);
            this.gbLAMDA.PerformLayout();
            this.gbParamEnvPMSI.ResumeLayout(false);
            this.gbParamEnvPMSI.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
