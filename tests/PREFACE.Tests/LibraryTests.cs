/*
 * Tests the folder-settings library and the e-PMSI helpers. Some facts call the library directly
 * in the test process. The settings and server facts start the program on an install and read its
 * printed lines through Valeur, since the settings file and the server URL come from that
 * program's own HOME and config. The server fact deposits an archive through a full run and then
 * queries a local server started on a free port.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Quatevia.Common.ePmsiInfo;
using Quatevia.Commun.ParametrageRepertoire;
using Xunit;

namespace PREFACE.Tests
{
    /// <summary>Jobs 14 to 16: the folder-settings library and the e-PMSI helpers.</summary>
    public class LibraryTests
    {
        #region scenarios (run inside the program: its own HOME, its own settings, its config)
        /// <summary>args: a folder for the zip and the import. Saves the folders, exports the settings, imports them.</summary>
        public static void Parametres(string[] args)
        {
            Robot.Step(() =>
            {
                var oSettings = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default;
                // Kept so the SETTINGS line can show that saving with a null backup folder leaves
                // the stored one unchanged.
                string sSauvegarde = oSettings.RepertoireSauvegarde;
                Robot.Print("SAVE|" + ParamRepertoire.SaveParamRepertoire(args[0] + "/travail", null, args[0] + "/log"));
                // Reload reads back what was stored, not the values held in memory.
                oSettings.Reload();
                Robot.Print("SETTINGS|" + oSettings.RepertoireTravail + "|" + (oSettings.RepertoireSauvegarde == sSauvegarde) + "|" + oSettings.RepertoireLog);
                // the settings file as Mono leaves it: LocalApplicationData/Quatevia/<program>_Url_<hash>/user.config (no version folder)
                string sQuatevia = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Quatevia/";
                // Single: exactly one user.config must exist; its path relative to that folder is
                // printed and compared with the zip entry name.
                Robot.Print("CONFIG|" + Directory.GetFiles(sQuatevia, "user.config", SearchOption.AllDirectories).Single().Substring(sQuatevia.Length));
                // The fact expects "True|False": exporting works for "PREFACE" and fails for the
                // other program name.
                Robot.Print("EXPORT|" + ParamRepertoire.ExporterParametre("PREFACE", args[0] + "/param.zip") + "|" + ParamRepertoire.ExporterParametre("AUTRE", args[0] + "/autre.zip"));
                // Importing the two zips into the same folder; the second one, never written
                // because its export failed, gives False.
                Robot.Print("IMPORT|" + ParamRepertoire.ImporterParametre(args[0] + "/param.zip", args[0] + "/import") + "|" + ParamRepertoire.ImporterParametre(args[0] + "/autre.zip", args[0] + "/import"));
            });
        }

        /// <summary>args: invoice file, server exe, deposit folder, port. A run sent to e-PMSI, then the queries without and with the server.</summary>
        public static void Serveur(string[] args)
        {
            // A full run of the invoice, then its e-PMSI sending, so an archive exists in the
            // deposit folder before any query.
            AfterRunTests.Traite(args[0]);
            Robot.Step(() => Robot.Click("btExpPan_Click"));
            Robot.Step(() =>
            {
                // Builds a query for period p with the fixed FINESS, year and fields; period 1 has
                // an archive, period 2 has none.
                Func<int, GetInfoPMSI> Info = p => new GetInfoPMSI(new ParamInfoPMSI { Finess = "990000018", Annee = 2026, Periode = p, ChampDuPMSI = EnumParamEpmsi.ChampPMSI.mco, StatutEtablissement = EnumParamEpmsi.StatutEtab.dgf, TypeFichier = EnumParamEpmsi.TypeFichier.ver });
                Func<string, ParamSgnDatim> PDatim = p => new ParamSgnDatim { Finess = "990000018", Annee = "2026", Periode = p, ChampDuPMSI = "mco", StatutEtablissement = "dgf", TypeFichier = "ver" };
                Func<string, GetSgnDatim> Datim = p => new GetSgnDatim(PDatim(p));
                // Asked before the server is started, so the fact expects False here and True at
                // the end.
                Robot.Print("CONNEXION|" + Info(1).TesterConnexionPMSI());
                // The server gets the deposit folder and the port that the fact wrote into the
                // config.
                var oServeur = Process.Start(new ProcessStartInfo("mono", "\"" + args[1] + "\" \"" + args[2] + "\" " + args[3]) { UseShellExecute = false, RedirectStandardOutput = true });
                // a query that fails shows its message box from its own thread while this one waits for it: end the program
                var oGarde = new System.Threading.Timer(o => { oServeur.Kill(); Robot.Print("BLOQUE"); Environment.Exit(3); }, null, 30000, -1);
                try
                {
                    // The first line the server prints is taken as the sign that it is ready.
                    oServeur.StandardOutput.ReadLine();
                    GetInfoPMSI oInfo = Info(1);
                    Hashtable hInfos = oInfo.InfosPMSI;
                    // The keys are sorted so the line has a fixed order that the fact's pattern
                    // can match.
                    Robot.Print("INFO|" + oInfo.SignatureArchive + "|" + string.Join("|", hInfos.Keys.Cast<string>().OrderBy(k => k).Select(k => k + "=" + hInfos[k])));
                    GetInfoPMSI oAucune = Info(2);
                    // Period 2 has no deposited archive: the signature holds a message and the
                    // infos are null.
                    Robot.Print("AUCUNE|" + oAucune.SignatureArchive + "|" + (oAucune.InfosPMSI == null));
                    Robot.Print("DATIM|" + Datim("1").SignatureDatim + "|" + Datim("2").SignatureDatim);
                    // parameterless constructor, parameters set a moment later
                    var oDatim = new GetSgnDatim();
                    System.Threading.Thread.Sleep(500);
                    oDatim.ParametresSignature = PDatim("1");
                    Robot.Print("DATIMPARAM|" + oDatim.SignatureDatim);
                    // With the server running the connection test succeeds.
                    Robot.Print("CONNEXION|" + Info(1).TesterConnexionPMSI());
                }
                finally
                {
                    // The watchdog is disposed first, so it cannot fire while the server is being
                    // killed.
                    oGarde.Dispose();
                    oServeur.Kill();
                }
            });
        }
        #endregion

        private static string Valeur(System.Collections.Generic.List<string> lstLignes, string sCle)
        {
            // Exactly one line must start with the key; for "SAVE|True" with key "SAVE" this
            // returns "True".
            return lstLignes.Single(l => l.StartsWith(sCle + "|")).Substring(sCle.Length + 1);
        }

        [Fact]
        public void ParamRepertoire_ChecksAndCopiesFolders()
        {
            string sRoot = Path.Combine(Path.GetTempPath(), "preface-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string sSource = Path.Combine(sRoot, "source"), sCible = Path.Combine(sSource, "cible");
            Directory.CreateDirectory(Path.Combine(sSource, "sous/sous2"));
            Directory.CreateDirectory(sCible);
            File.WriteAllText(Path.Combine(sSource, "a.txt"), "nouveau");
            File.WriteAllText(Path.Combine(sSource, "sous/b.txt"), "b");
            File.WriteAllText(Path.Combine(sSource, "sous/sous2/c.txt"), "c");
            File.WriteAllText(Path.Combine(sCible, "a.txt"), "ancien");
            // A writable folder passes and keeps no testDroit.txt behind; a missing folder fails.
            Assert.True(ParamRepertoire.VerifAuthorisationRep(sSource));
            Assert.False(File.Exists(Path.Combine(sSource, "testDroit.txt")));
            Assert.False(ParamRepertoire.VerifAuthorisationRep(Path.Combine(sRoot, "absent")));

            // into a folder below the source: the files and subfolders, an existing file kept, the target itself not copied
            ParamRepertoire.CopierVersRepertoire(sSource, sCible + "\\");
            Assert.Equal("ancien", File.ReadAllText(Path.Combine(sCible, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(sCible, "sous/b.txt")));
            Assert.Equal("c", File.ReadAllText(Path.Combine(sCible, "sous/sous2/c.txt")));
            // The target lies inside the source, yet no "cible" folder is copied into itself.
            Assert.False(Directory.Exists(Path.Combine(sCible, "cible")));
            Directory.Delete(sRoot, true);
        }

        [Fact]
        public void ParamRepertoire_SavesTheFolders_ExportsAndImportsTheSettings()
        {
            var oInstall = new Install();
            // The program gets Home as its work folder for saving, zipping and importing.
            var lstLignes = oInstall.Run("PREFACE.Tests.LibraryTests.Parametres", oInstall.Home);
            Assert.Equal("True", Valeur(lstLignes, "SAVE"));
            // The saved working and log folders read back, and the unchanged backup folder shows
            // as True.
            Assert.Equal(oInstall.Home + "/travail|True|" + oInstall.Home + "/log", Valeur(lstLignes, "SETTINGS"));
            Assert.Equal("True|False", Valeur(lstLignes, "EXPORT"));
            string sConfig = Valeur(lstLignes, "CONFIG");
            // The settings file is named after the running assembly, PREFACE.Tests.exe, not
            // PREFACE.exe.
            Assert.Matches("^PREFACE\\.Tests\\.exe_Url_\\w+/user\\.config$", sConfig);
            // The export zip holds only that file, under the same relative path.
            Assert.Equal(sConfig, ZipFile.OpenRead(Path.Combine(oInstall.Home, "param.zip")).Entries.Single().FullName);
            Assert.Equal("True|False", Valeur(lstLignes, "IMPORT"));
            // LocalApplicationData lies under the XDG_DATA_HOME that Install.Run sets, so the
            // stored file is compared byte for byte with its imported copy.
            Assert.Equal(File.ReadAllBytes(Path.Combine(oInstall.Home, ".local/share/Quatevia", sConfig)), File.ReadAllBytes(Path.Combine(oInstall.Home, "import", sConfig)));
            Assert.Contains("<value>" + oInstall.Home + "/travail</value>", File.ReadAllText(Path.Combine(oInstall.Home, "import", sConfig)));
        }

        /// <summary>MD5 in base 32 as e-PMSI writes it: each byte as two characters 0-9A-V (its upper 3 bits, its lower 5 bits).</summary>
        private static string B32(byte[] tOctets)
        {
            const string sCar = "0123456789ABCDEFGHIJKLMNOPQRSTUV";
            // 16 MD5 bytes give 32 characters; for example 0xA7 = 167 gives 167 >> 5 = 5 and 167 &
            // 31 = 7, so "57", and 0xFF gives "7V".
            return string.Concat(MD5.Create().ComputeHash(tOctets).Select(b => sCar[b >> 5] + "" + sCar[b & 31]));
        }

        [Fact]
        public void Signature_ComputesAndChecksSignatures()
        {
            string sDir = Path.Combine(Path.GetTempPath(), "preface-test-" + Guid.NewGuid().ToString("N").Substring(0, 8)) + "/";
            Directory.CreateDirectory(sDir);
            string sF1 = sDir + "f1.txt", sF2 = sDir + "f2.txt", sRef = sDir + "ref.txt";
            File.WriteAllText(sF1, "premier");
            File.WriteAllText(sF2, "second");
            string sSig1 = B32(File.ReadAllBytes(sF1)), sSig2 = B32(File.ReadAllBytes(sF2));
            var oSign = new Signature();

            // a list: the signature of the UTF-8 text made of each file's signature, one a line, in the list's order
            string sListe = oSign.CalculVersion(new[] { sF1, sF2 });
            // The signed text starts with the UTF-8 preamble and ends each signature with
            // Environment.NewLine.
            Assert.Equal(B32(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(sSig1 + Environment.NewLine + sSig2 + Environment.NewLine)).ToArray()), sListe);
            Assert.True(oSign.VerifSignList(new[] { sF1, sF2 }, sListe));
            // The same files in the other order do not match.
            Assert.False(oSign.VerifSignList(new[] { sF2, sF1 }, sListe));
            Assert.Throws<ArgumentNullException>(() => oSign.VerifSignList(null, sListe));
            Assert.Throws<ArgumentNullException>(() => oSign.VerifSignList(new[] { sF1 }, null));
            // A signature one character short is rejected with ArgumentNullException, like a null
            // one.
            Assert.Throws<ArgumentNullException>(() => oSign.VerifSignList(new[] { sF1 }, sListe.Substring(1)));

            // Only the first line of the reference file is the signature; the line after it must
            // not matter.
            File.WriteAllText(sRef, sSig1 + "\r\nautre ligne\r\n");
            Assert.True(oSign.VerifSignature(sF1, sRef));
            Assert.False(oSign.VerifSignature(sF2, sRef));
            Assert.Throws<ArgumentNullException>(() => oSign.VerifSignature(null, sRef));
            Assert.Throws<ArgumentNullException>(() => oSign.VerifSignature(sF1, null));

            Assert.Equal(sF2, oSign.RecupFileInDir(sDir, "f2.txt"));
            // A missing file raises NullReferenceException with a message naming its full path.
            Assert.Equal("Le fichier " + sDir + "f3.txt ne se trouve pas dans le dossier.", Assert.Throws<NullReferenceException>(() => oSign.RecupFileInDir(sDir, "f3.txt")).Message);
            Assert.Throws<ArgumentNullException>(() => oSign.RecupFileInDir(null, "f1.txt"));
            Directory.Delete(sDir, true);
        }

        /// <summary>
        /// Two 32-character values in the 0-9A-V alphabet, used as the archive and CNAM signatures.
        /// </summary>
        private const string SignA = "2I1N0P4I7S3N1B5T5D3N41424T4C3V0U", SignC = "3P2O6A1E3K0G2L174J240O276P4I5O5K";

        /// <summary>
        /// Each name differs from the accepted form (nine digits, four-digit year, period 1 to 12,
        /// a 14-digit part) in one way: empty, no last part, a .zip suffix, eight digits, two-digit
        /// year, period 101 or 13, or a 12-digit last part.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("990000018.2026.1")]
        [InlineData("990000018.2026.1.18122026115501.zip")]
        [InlineData("99000001.2026.1.18122026115501")]
        [InlineData("990000018.26.1.18122026115501")]
        [InlineData("990000018.2026.101.18122026115501")]
        [InlineData("990000018.2026.13.18122026115501")]
        [InlineData("990000018.2026.1.181220261155")]
        public void FichierVer_RejectsABadArchiveName(string sNom)
        {
            Assert.Equal("Le nom de l'archive n'a pas été renseigné ou est incorrect", Assert.Throws<Exception>(() => new FichierVer(SignA, SignC, sNom)).Message);
        }

        [Fact]
        public void FichierVer_WritesTheVerFile()
        {
            // One character short is taken as no signature at all.
            Assert.Equal("La signature de l'archive n'a pas été renseignée.", Assert.Throws<Exception>(() => new FichierVer(SignA.Substring(1), SignC, "990000018.2026.1.18122026115501")).Message);
            // Spaces around the signature are trimmed, and period 12 is accepted.
            var oVer = new FichierVer(" " + SignA + " ", SignC, "990000018.2026.12.18122026115501");
            oVer.AjouterLigne("VERSION_PREFACE", "1.0.0.0 ");
            // SIGN_CNAM comes from the constructor, so adding it again throws with its current
            // value.
            Assert.Equal("La dernière signature calculée est : SIGN_CNAM Valeur = " + SignC, Assert.Throws<Exception>(() => oVer.AjouterLigne(GetInfoPMSI.enumValeurCle.SIGN_CNAM, "X")).Message);
            string sFic = Path.Combine(Path.GetTempPath(), "preface-test-" + Guid.NewGuid().ToString("N").Substring(0, 8), "sous", "a.ver");
            // The missing "sous" folder is created by Generer.
            oVer.Generer(new FileInfo(sFic));
            // The constructor's three lines come first in a fixed order, then the added ones; the
            // value's trailing space is gone.
            Assert.Equal(new[] { "SIGN_ARCHIVE=" + SignA, "SIGN_CNAM=" + SignC, "NOM_ARCHIVE=990000018.2026.12.18122026115501", "VERSION_PREFACE=1.0.0.0" }, File.ReadAllLines(sFic));
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(sFic)), true);
        }

        [Fact]
        public void GetInfoPMSI_GetSgnDatim_AnswerFromTheDepositedArchive()
        {
            var oInstall = new Install();
            // Binding port 0 and stopping lets the system pick a free port for the server.
            var oEcoute = new TcpListener(IPAddress.Loopback, 0);
            oEcoute.Start();
            int iPort = ((IPEndPoint)oEcoute.LocalEndpoint).Port;
            oEcoute.Stop();
            // the program's config (a copy of PREFACE.exe.config) names the server
            string sConfig = Path.Combine(oInstall.Dir, "PREFACE.Tests.exe.config");
            // The copied config still holds the default URL, so only its port is replaced.
            File.WriteAllText(sConfig, File.ReadAllText(sConfig).Replace("http://127.0.0.1:8731/", "http://127.0.0.1:" + iPort + "/"));
            string sDepot = Path.Combine(oInstall.Work, "depot-epmsi/PROD");
            var lstLignes = oInstall.Run("PREFACE.Tests.LibraryTests.Serveur", AfterRunTests.Facture(oInstall),
                Path.GetFullPath(Install.BuildDir + "/../stubs/EpmsiServer/bin/Debug/net48/EpmsiServer.exe"), sDepot, iPort.ToString());

            var oDescription = new XmlDocument();
            using (ZipArchive oArchive = ZipFile.OpenRead(Path.Combine(sDepot, "990000018.2026.1.rsfa.zip")))
            using (Stream oFlux = oArchive.GetEntry("990000018.2026.1.xml").Open())
                oDescription.Load(oFlux);
            // The archive's XML description holds the signature that the server must report back.
            string sSignArchive = oDescription.DocumentElement["ArchiveID"].InnerText;
            // The name of the .in.zip that the run left in sauvegarde is the expected NOM_ARCHIVE.
            string sNom = Path.GetFileName(Directory.GetFiles(Path.Combine(oInstall.Work, "sauvegarde"), "*.in.zip").Single()).Replace(".in.zip", "");
            Assert.Equal(new[] { "CONNEXION|False", "CONNEXION|True" }, lstLignes.Where(l => l.StartsWith("CONNEXION|")));
            Assert.Matches("^" + sSignArchive + "\\|NOM_ARCHIVE=" + sNom + "\\|SIGN_ARCHIVE=" + sSignArchive + "\\|SIGN_CNAM=[0-9A-V]{32}$", Valeur(lstLignes, "INFO"));
            Assert.Equal("pas de fichier signature|True", Valeur(lstLignes, "AUCUNE"));
            // Period 2 gets the server's "indisponible" message instead of a signature.
            Assert.Equal(sSignArchive + "|Signature indiponible sur le serveur du cnAm", Valeur(lstLignes, "DATIM"));
            // Parameters set after construction still give period 1's signature.
            Assert.Equal(sSignArchive, Valeur(lstLignes, "DATIMPARAM"));
        }
    }
}
