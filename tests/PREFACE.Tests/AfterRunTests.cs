/*
 * Checks what the program does after a run by starting a copy of it with a scenario method from
 * this class and asserting on the lines it prints and the files it writes. Scenario methods run
 * inside the program. They queue steps with Robot.Step and register dialog answers with
 * Robot.Answer before the dialog appears; unanswered message boxes get their first button and
 * other dialogs are closed. The constructor runs Apres and then Reprise once on a shared install
 * and keeps their printed lines and opened files in static fields for most facts. The
 * folder-settings fact uses its own install.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PREFACE.Tests
{
    /// <summary>Jobs 6 to 13: after a run (reports, export, e-PMSI sending), then the other buttons and menus.</summary>
    public class AfterRunTests
    {
        #region scenarios (run inside the program)
        /// <summary>
        /// Reads a field of the main window by reflection, so it only works inside a step, once a
        /// tick has set Robot.Window.
        /// </summary>
        private static T Ctl<T>(string sName) { return Robot.Field<T>(Robot.Window, sName); }

        /// <summary>An invoice file of one stay with one act (FINESS 990000018, January 2026).</summary>
        public static string Facture(Install oInstall)
        {
            // The header line followed by the patient lines, written under Home; the returned path
            // is what Traite types into the file box.
            return RsfAce.Write(Path.Combine(oInstall.Home, "fact.rsf"), new[] { RsfAce.Header() }
                .Concat(RsfAce.Patient(RsfAce.Nord, "1800175000011", "260000101", "15031980", "05012026", "05012026", actes: new[] { "B05012026" })));
        }

        /// <summary>A whole run of the file for 2026 M1 ("..." with its dialog cancelled, then "Lancement").</summary>
        public static void Traite(string sFic)
        {
            // The first step sets year 2026, period index 0, the file path, then clicks "..."; its
            // file dialog has no answer, so the robot closes it and the typed path stays.
            Robot.Step(() =>
            {
                Ctl<ComboBox>("cbAnnee").Text = "2026";
                Ctl<ComboBox>("cbPeriode").SelectedIndex = 0;
                Ctl<TextBox>("ztPathRsf").Text = sFic;
                Robot.Click("btPathRsf_Click");
            });
            // Launching is its own step, so it starts only after the file dialog's modal loop has
            // ended.
            Robot.Step(() => Robot.Click("btLanc_Click"));
        }

        /// <summary>
        /// Prints the key and the status bar panel text, which the facts read as lines such as
        /// "EXPORT|Exportation terminée".
        /// </summary>
        private static void Statut(string sCle)
        {
            Robot.Print(sCle + "|" + Ctl<StatusBarPanel>("sbEtap").Text);
        }

        private static void Lecteur()
        {
            // Prints what A: is mapped to; the facts expect a folder while the window is open and
            // an empty value after it closes.
            Robot.Print("A|" + MapFolder.VolumeFunctions.DriveIsMappedTo("A:"));
        }

        /// <summary>The report window shown after the run: its first link is clicked.</summary>
        private static bool Lien(Form f)
        {
            // Returning false leaves this answer in the list, so it waits for the report window
            // instead of taking an earlier dialog.
            if (f.Text != "Rapport d'erreur du logiciel PREFACE")
                return false;
            // First link in the depth-first order of Robot.All.
            LinkLabel oLien = Robot.All(f).OfType<LinkLabel>().First();
            // The private link handler is called directly with the link as sender and null event
            // args; it hands the error report to xdg-open, the first file the visualisation fact
            // expects.
            f.GetType().GetMethod("lnkFicErr_LinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(f, new object[] { oLien, null });
            // Closing ends the report window's modal loop so the next step can run.
            f.Close();
            return true;
        }

        /// <summary>args: invoice file, export folder.</summary>
        public static void Apres(string[] args)
        {
            // Before any run the synthesis report has no file, which gives the "n'a pas été
            // généré" message that the facts expect before "Traitement terminé".
            Robot.Step(() => Robot.Click("rapportSynthèseToolStripMenuItem_Click"));
            // Registered now but taken only by the report window that the run opens, since Lien
            // refuses every other dialog.
            Robot.Answer(Lien);
            Traite(args[0]);
            // Opens the run's correspondence file, the second file handed to xdg-open.
            Robot.Step(() => Robot.Click("mniFicCorresp_Click"));
            Robot.Step(() =>
            {
                // The path is set before export opens the folder dialog, and the OK answer keeps
                // it, so the archive is copied to the "exp" folder.
                Ctl<FolderBrowserDialog>("fbdSvExp").SelectedPath = args[1];
                Robot.Answer(Robot.Press("Browse For Folder", "OK"));
                Robot.Click("btExp_Click");
                Statut("EXPORT");
            });
            // The same export answered with Cancel, which gives the "Exportation annulée" warning
            // and status.
            Robot.Step(() =>
            {
                Robot.Answer(Robot.Press("Browse For Folder", "Cancel"));
                Robot.Click("btExp_Click");
                Statut("ANNULE");
            });
            // The e-PMSI sending, which deposits the archive in the deposit folder under the
            // working folder.
            Robot.Step(() => Robot.Click("btExpPan_Click"));
            // Prints the A: mapping, closes the main window, then prints it again, so the pair
            // shows that closing unmaps A.
            Robot.Step(() => { Lecteur(); Robot.Window.Close(); Lecteur(); });
        }

        /// <summary>The next start: the previous run's reports, help, manual, about, quit.</summary>
        public static void Reprise(string[] args)
        {
            // Second start on the same install: the previous run's text report, then its synthesis
            // report window, help, the manual, about and quit; each of their dialogs gets the
            // default answer.
            Robot.Step(() => Robot.Click("mniRapportGeneral_Click"));
            Robot.Step(() => Robot.Click("rapportSynthèseToolStripMenuItem_Click"));
            Robot.Step(() => Robot.Click("btAide_Click"));
            Robot.Step(() => Robot.Click("mniManuel_Click"));
            Robot.Step(() => Robot.Click("mniApropos_Click"));
            Robot.Step(() => Robot.Click("btQuit_Click"));
        }

        /// <summary>The folder settings dialog: enters the folder, saves, closes it if it stayed open (posted: saving opens message boxes).</summary>
        private static Func<Form, bool> Dossier(string sDossier)
        {
            return f =>
            {
                // Any other dialog is refused, so the answer stays for the settings dialog.
                if (f.Text != "Paramétrage des dossiers")
                    return false;
                // Posted rather than run inside the tick: Mono does not tick again during a tick,
                // so the message boxes that saving opens are answered only if the tick has already
                // returned.
                f.BeginInvoke(new Action(() =>
                {
                    Robot.All(f).OfType<TextBox>().Single(t => t.Name == "txtRepTravail").Text = sDossier;
                    Robot.PressButton(f, "Enregistrer");
                    // Prints whether the dialog is still open after saving; a refused or declined
                    // folder keeps it open.
                    Robot.Print("OUVERT|" + f.Visible);
                    f.Close();
                }));
                return true;
            };
        }

        private static void Parametres()
        {
            var oRep = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default;
            // Prints the "show the settings dialog" flag and the working and backup folders as
            // stored in the settings.
            Robot.Print("PARAM|" + preface2008.Properties.Settings.Default.AffichParam + "|" + oRep.RepertoireTravail + "|" + oRep.RepertoireSauvegarde);
        }

        /// <summary>First start: a refused folder, then (menu) a D:\ folder whose creation is declined, then (menu) the existing D:\travail.</summary>
        public static void Dossiers(string[] args)
        {
            // Answers the settings dialog that the first start shows before any step; C:\travail
            // is refused and the dialog stays open.
            Robot.Answer(Dossier(@"C:\travail"));
            Robot.Step(() =>
            {
                Parametres();
                Robot.Answer(Dossier(@"D:\absent"));
                // Only the creation question, titled exactly "Paramétrage", gets "No"; the Dossier
                // answer takes only the folder dialog, so the two answers do not compete.
                Robot.Answer(f => f.Text == "Paramétrage" && Robot.PressButton(f, "No"));
                Robot.Click("mniParamDir_Click");
            });
            Robot.Step(() =>
            {
                Parametres();
                // D:\travail exists and holds preface.ini, so this save is accepted.
                Robot.Answer(Dossier(@"D:\travail"));
                Robot.Click("mniParamDir_Click");
            });
            // A last step prints the settings after the accepted save.
            Robot.Step(Parametres);
        }

        /// <summary>
        /// No steps: the robot prints the title and status and closes the window, which shows
        /// whether a start asks for the folders again.
        /// </summary>
        public static void Rien(string[] args)
        {
        }
        #endregion

        /// <summary>
        /// Static because xUnit builds a new instance for each fact; the costly runs happen once
        /// and every fact reads their results.
        /// </summary>
        private static Install Installe;
        private static List<string> LignesApres, LignesReprise;
        private static string[] OuvertsApres, OuvertsReprise;

        /// <summary>One install for jobs 6 to 9 and 11 to 13: a run and what follows it, then the next start.</summary>
        public AfterRunTests()
        {
            // Later instances find the install already made and reuse it.
            if (Installe != null)
                return;
            Installe = new Install();
            // The export folder must exist before the folder dialog is given it as a path.
            Directory.CreateDirectory(Path.Combine(Installe.Home, "exp"));
            LignesApres = Installe.Run("PREFACE.Tests.AfterRunTests.Apres", Facture(Installe), Path.Combine(Installe.Home, "exp"));
            // OpenedFiles also deletes the record, so the list taken after Reprise holds only that
            // start's files.
            OuvertsApres = Installe.OpenedFiles();
            LignesReprise = Installe.Run("PREFACE.Tests.AfterRunTests.Reprise");
            OuvertsReprise = Installe.OpenedFiles();
        }

        /// <summary>The working folder as the program names it.</summary>
        private static string Travail(Install oInstall)
        {
            // Same folder as Install.Work, but with backslashes after .config, as the program
            // writes it in its messages and settings.
            return oInstall.Home + "/.config\\Contoso\\PREFACE";
        }

        private static string Archive(string sDossier)
        {
            // The archive name for FINESS 990000018, year 2026, period 1.
            return Path.Combine(sDossier, "990000018.2026.1.rsfa.zip");
        }

        [Fact]
        public void Visualisation_ShowsTheReportOfTheRunAndOfThePreviousOne()
        {
            var lstApres = Install.Dialogs(LignesApres);
            var lstReprise = Install.Dialogs(LignesReprise);
            int iAucun = lstApres.IndexOf("Information|Ce fichier n'a pas été généré ou n'existe pas");
            // The "no file" message must appear, and before the end of the run; if "Traitement
            // terminé" is missing, the upper bound is -1 and the check fails.
            Assert.InRange(iAucun, 0, lstApres.IndexOf("Information|Traitement terminé"));
            string sRapport = lstApres.Single(d => d.StartsWith("Rapport d'erreur du logiciel PREFACE|"));
            string sPrecedent = lstReprise.Single(d => d.StartsWith("Rapport d'erreur du logiciel PREFACE du précédent traitement|"));
            foreach (string sSection in new[] { "Contrôle des enregistrements des factures / ", "Contrôle des variables RSF-ACE / ", "Erreurs de factures / ", "Fichier de correspondance / " })
            {
                Assert.Contains(sSection, sRapport);
                Assert.Contains(sSection, sPrecedent);
            }
            // The run's report lists the invoice 260000101 from Facture.
            Assert.Contains("260000101;000000001", sRapport);
            // handed to xdg-open: the report window's first link and the correspondence file of the run, then the previous run's text report
            string sLog = Installe.Work + "/log/990000018.2026.1.";
            // Order matters: the report window's link first, then the correspondence file.
            Assert.Equal(new[] { sLog + "rsf.err.txt", sLog + "corresp.txt" }, OuvertsApres);
            Assert.Contains("DIALOG|Rapport du traitement précédent|Vous allez visualiser le rapport du traitement précédent", LignesReprise);
            // The text report is the first file of the second start; the manual fact reads the
            // rest.
            Assert.Equal(sLog + "rsf.log.txt", OuvertsReprise.First());
            Assert.DoesNotContain(LignesApres.Concat(LignesReprise), l => l.StartsWith("EXCEPTION|"));
        }

        [Fact]
        public void Export_CopiesTheArchiveIntoTheChosenFolder_OrIsCancelled()
        {
            string sExp = Archive(Path.Combine(Installe.Home, "exp"));
            // The exported archive must match, byte for byte, the one the run left in the export
            // folder.
            Assert.Equal(File.ReadAllBytes(Archive(Path.Combine(Installe.Work, "export"))), File.ReadAllBytes(sExp));
            Assert.Contains("EXPORT|Exportation terminée", LignesApres);
            // Newlines in dialog text appear as "\n" because Robot.Print escapes them.
            Assert.Contains("Avertissement|EXPORTATION\\nExportation annulée", Install.Dialogs(LignesApres));
            Assert.Contains("ANNULE|Exportation annulée", LignesApres);
        }

        [Fact]
        public void EnvoiEPmsi_DeliversTheArchiveToTheDepositFolder()
        {
            string sDepot = Path.Combine(Installe.Work, "depot-epmsi/PROD");
            Assert.Equal(File.ReadAllBytes(Archive(Path.Combine(Installe.Work, "export"))), File.ReadAllBytes(Archive(sDepot)));
            // The dialog names the deposit folder with the program's backslash spelling, so
            // Travail builds the same text.
            Assert.Contains("Transmission e-PMSI|Fichiers déposés sur PROD-EPMSI (" + Travail(Installe) + "\\depot-epmsi\\PROD) :\\n990000018.2026.1.rsfa.zip", Install.Dialogs(LignesApres));
        }

        [Fact]
        public void Aide_ExplainsExportAndSending()
        {
            Assert.Contains(Install.Dialogs(LignesReprise), d => d.StartsWith("Aide à l'exportation|Pour effectuer l'export de vos fichiers : \\nTransmettez directement vos données en cliquant sur le bouton [Envoi e-PMSI]"));
        }

        [Fact]
        public void Manuel_OpensThePdf()
        {
            // After the text report, the manual from the install folder is the only file opened.
            Assert.Equal(new[] { Installe.Dir + "/doc/preface.pdf" }, OuvertsReprise.Skip(1));
        }

        [Fact]
        public void APropos_ShowsTheVersionAndBothSignatures()
        {
            // The application signature is the second ';' field of the first line of preface.sig.
            string sSignature = File.ReadAllLines(Path.Combine(Installe.Dir, "preface.sig"))[0].Split(';')[1];
            string sAPropos = Install.Dialogs(LignesReprise).Single(d => d.StartsWith("A propos|"));
            // The ePop signature is only checked for shape: 32 characters in the base-32 alphabet.
            Assert.Matches("^A propos\\|PREFACE / Version 1\\.0\\.0\\.0 / Signature de l'application : " + sSignature + " / Signature ePop : [0-9A-V]{32}$", sAPropos);
        }

        [Fact]
        public void Quit_AndClose_EndTheProgram_CloseUnmapsA()
        {
            Assert.Equal(new[] { "A|" + Installe.Home + "/.config\\QUATEVIA\\PREFACE\\foin", "A|" }, LignesApres.Where(l => l.StartsWith("A|")));
            // Run splits on '\n', so trailing empty lines are skipped to find END.
            Assert.Equal("END", LignesReprise.Last(l => l != ""));
            // Quitting ends the program before the robot runs out of steps, which is when it would
            // print TITLE.
            Assert.DoesNotContain(LignesReprise, l => l.StartsWith("TITLE|"));
        }

        [Fact]
        public void ParametrageDesDossiers_RefusesOtherDrives_SavesAnAcceptedOneAndIsNotAskedAgain()
        {
            // Its own install, since this fact changes the stored settings.
            var oInstall = new Install();
            // D:\travail, relative to the program's folder, as Mono's Directory.Exists and File.Exists (literal name) and its file streams (D:/travail) see it,
            // holding the working folder's marker file preface.ini
            Process.Start("sh", "-c \"cd '" + oInstall.Dir + "' && mkdir -p D:/travail 'D:\\travail\\' && touch 'D:\\travail\\preface.ini'\"").WaitForExit();
            var lstLignes = oInstall.Run("PREFACE.Tests.AfterRunTests.Dossiers");
            var lstDialogs = Install.Dialogs(lstLignes);
            // Before any accepted save: the dialog is shown at start, the working folder is the
            // default and the backup folder is sauvegarde inside it.
            string sTravail = Travail(oInstall), sAvant = "PARAM|True|" + sTravail + "|" + sTravail + "\\sauvegarde";
            // refused, then creation of D:\absent declined: the dialog stays open, nothing saved
            Assert.Contains("Paramétrage|Répertoire non autorisé, Veuillez vérifier ce paramétrage.", lstDialogs);
            Assert.Contains("Paramétrage|Répertoire inexistant, Voulez vous le créer ?", lstDialogs);
            // Three saves: C:\travail refused and D:\absent declined both leave the dialog open,
            // D:\travail closes it.
            Assert.Equal(new[] { "OUVERT|True", "OUVERT|True", "OUVERT|False" }, lstLignes.Where(l => l.StartsWith("OUVERT|")));
            // accepted (D:\travail holds preface.ini: taken as it is): both folders saved, the dialog closes, not shown at the next start
            Assert.Equal(2, lstDialogs.Count(d => d.StartsWith("Paramétrage|") && d.Contains("Enregistrement correcte")));
            Assert.Contains(lstDialogs, d => d.StartsWith("Paramétrage|") && d.Contains("Enregistrement correcte") && d.Contains("Répertoires de sauvegardes mis à jour"));
            // After the accepted save the flag is False, and both stored folders end with a
            // backslash.
            Assert.Equal(new[] { sAvant, sAvant, "PARAM|False|D:\\travail\\|" + sTravail + "\\sauvegarde\\" }, lstLignes.Where(l => l.StartsWith("PARAM|")));
            // A further start of the same install shows no folder dialog.
            Assert.DoesNotContain(Install.Dialogs(oInstall.Run("PREFACE.Tests.AfterRunTests.Rien")), d => d.StartsWith("Paramétrage des dossiers|"));
        }
    }
}
