/*
 * Drives the built program through whole jobs. Each fact writes RSF-ACE files with RsfAce, then
 * hands Install.Run the full name of a scenario method and its file arguments. The scenario runs
 * inside the started program and acts on the main window's controls step by step. It prints lines
 * starting with a key and '|', and Install.Run returns them. The facts then check those lines, the
 * dialogs they show, and the logs, preface.ini and zip archives the run leaves in the working
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace PREFACE.Tests
{
    /// <summary>Jobs 2 to 5: the invoice file, the year and period, the whole run and its stops.</summary>
    public class RunTests
    {
        /// <summary>
        /// N and S are the two geographic FINESS of the sending FINESS. Param is FINESS.year.period
        /// for 2026 period 1, the choice Lance makes, so it names every log and archive of a run.
        /// </summary>
        private const string N = RsfAce.Nord, S = RsfAce.Sud, Param = "990000018.2026.1";

        #region scenarios (run inside the program)
        /// <summary>
        /// Reads a field of the main window by its name.
        /// </summary>
        private static T Ctl<T>(string sName) { return Robot.Field<T>(Robot.Window, sName); }

        /// <summary>The file chosen with "..." whose dialog is cancelled: the program then reads ztPathRsf.</summary>
        private static void Choisit(string sPath)
        {
            Ctl<TextBox>("ztPathRsf").Text = sPath;
            // The handler is called by its method name, the same way the other buttons are.
            Robot.Click("btPathRsf_Click");
        }

        /// <summary>
        /// Prints the key, the window title, the authorised establishments joined by ';' and every
        /// preface.ini line joined by ';'. The facts split on '|' and read these four fields by
        /// position.
        /// </summary>
        private static void Etat(string sCle)
        {
            // preface.ini lives in the user's roaming application data folder, not in the working
            // folder.
            string sIni = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Contoso/PREFACE/preface.ini");
            Robot.Print(sCle + "|" + Robot.Window.Text + "|" + string.Join(";", Ctl<ComboBox>("cbLstFinessAutor").Items.Cast<object>())
                + "|" + string.Join(";", File.ReadAllLines(sIni, Encoding.Default)));
        }

        /// <summary>args: known FINESS file, missing file, unknown FINESS file.</summary>
        public static void Fichier(string[] args)
        {
            // 2026 and index 0 give period M1. The known file is then chosen, and its FINESS
            // should show in the title.
            Robot.Step(() => { Ctl<ComboBox>("cbAnnee").Text = "2026"; Ctl<ComboBox>("cbPeriode").SelectedIndex = 0; Choisit(args[0]); Etat("CONNU"); });
            // Index 2 is the third month, M3, and it is checked together with the new year 2027.
            Robot.Step(() => { Ctl<ComboBox>("cbAnnee").Text = "2027"; Ctl<ComboBox>("cbPeriode").SelectedIndex = 2; Etat("M3"); });
            // Only the year changes here, and 2024 lists one more establishment.
            Robot.Step(() => { Ctl<ComboBox>("cbAnnee").Text = "2024"; Etat("A2024"); });
            // Index 12 is the last item, the test period 0.
            Robot.Step(() => { Ctl<ComboBox>("cbPeriode").SelectedIndex = 12; Etat("TEST"); });
            // The missing file raises a warning, then Clear is clicked; CHEMIN shows what is left
            // in the path box.
            Robot.Step(() => { Choisit(args[1]); Robot.Click("btClear1_Click"); Robot.Print("CHEMIN|" + Ctl<TextBox>("ztPathRsf").Text); });
            // The unknown FINESS file is refused, so the "Lancement" in the next step runs with no
            // FINESS.
            Robot.Step(() => { Choisit(args[2]); Etat("INCONNU"); });
            Robot.Step(() => Robot.Click("btLanc_Click"));
        }

        /// <summary>For each file: choose it for 2026 M1, "Lancement", then print the preliminary control's logs.</summary>
        public static void Lance(string[] args)
        {
            foreach (string sFic in args)
            {
                // Year and period are set before each file so that its logs are named after Param.
                Robot.Step(() => { Ctl<ComboBox>("cbAnnee").Text = "2026"; Ctl<ComboBox>("cbPeriode").SelectedIndex = 0; Choisit(sFic); });
                Robot.Step(() => Robot.Click("btLanc_Click"));
                Robot.Step(() =>
                {
                    // Log files are named from the program's log folder and Param. The error file
                    // is printed before the report.
                    string sLog = Ctl<configuration.OConfig>("OConfCurr").sDirLog + "\\" + Param;
                    foreach (string sLig in File.ReadAllLines(sLog + ".rsf.err.txt", Encoding.Default).Concat(File.ReadAllLines(sLog + ".rsf.log.txt", Encoding.Default)))
                        Robot.Print("LOG|" + sLig);
                });
            }
        }
        #endregion

        /// <summary>Five patients (17 records); the 3rd is a second stay of the 1st. Errors: V003 line 18, F003 lines 16 and 18, F001 line 17.</summary>
        private static List<string> Cinq()
        {
            var l = new List<string> { RsfAce.Header() };
            l.AddRange(RsfAce.Patient(N, "1800175000011", "260000101", "15031980", "05012026", "05012026", actes: new[] { "B05012026", "C05012026", "M05012026" }));
            l.AddRange(RsfAce.Patient(S, "2920269000022", "260000102", "02021992", "12012026", "14012026", "2", "69003", actes: new[] { "B12012026", "H13012026", "P14012026" }));
            // Same NIR and birth date as the first patient, but a new entry number and postcode.
            // The anonymous number is expected to be the same.
            l.AddRange(RsfAce.Patient(N, "1800175000011", "260000103", "15031980", "20012026", "21012026", sCp: "13005", actes: new[] { "C20012026", "C21012026", "L20012026/21012026" }));
            // sex given as M; a C outside the stay (F003)
            l.AddRange(RsfAce.Patient(S, "1010199000044", "260000104", "01012001", "25012026", "25012026", "M", "20000", actes: new[] { "B25012026", "C30012026" }));
            // exit before entry (F001) and its B before the entry (F003) with a non-numeric amount (V003)
            var p5 = RsfAce.Patient(N, "2770599000055", "260000105", "10051977", "28012026", "27012026", "2", "59000", actes: new[] { "B27012026" });
            // Index 95 is position 96. Seven characters are replaced and the eighth is kept, so
            // "00001750" becomes "00017A00" in the B record.
            p5[1] = p5[1].Substring(0, 95) + "00017A0" + p5[1].Substring(102);   // MONTANT_REMB_AMO (pos 96, 8) = 00017A00
            l.AddRange(p5);
            return l;
        }

        private static List<string> Logs(List<string> lstLines)
        {
            // Drops the 4-character "LOG|" prefix.
            return lstLines.Where(l => l.StartsWith("LOG|")).Select(l => l.Substring(4)).ToList();
        }

        [Fact]
        public void FileChoice_ReadsTheFinessAndKeepsYearAndPeriod()
        {
            var oInstall = new Install();
            string sConnu = RsfAce.Write(Path.Combine(oInstall.Home, "connu.rsf"), Cinq());
            string sInconnu = RsfAce.Write(Path.Combine(oInstall.Home, "inconnu.rsf"), new[] { RsfAce.Header("990000999") }
                .Concat(RsfAce.Patient(N, "1800175000011", "260000301", "15031980", "05012026", "05012026", sFin: "990000999", actes: new[] { "B05012026" })));
            // The three paths are passed in the order Fichier reads args[0], args[1] and args[2].
            var lstLines = oInstall.Run("PREFACE.Tests.RunTests.Fichier", sConnu, Path.Combine(oInstall.Home, "absent.rsf"), sInconnu);
            // Single throws if a key was printed zero times or more than once. Field 3 of the line
            // is the ini content split on ';'.
            Func<string, string[]> Etat = s => lstLines.Single(l => l.StartsWith(s + "|")).Split('|');
            Func<string, string[]> Ini = s => Etat(s)[3].Split(';');

            string[] tConnu = Etat("CONNU");
            // The title ends with FINESS, period label and year, each in brackets.
            Assert.EndsWith("[990000018]  [du 1er janvier au 31 janvier (M1)]  [2026]", tConnu[1]);
            // The geographic establishments of 990000018 in finess.ref.
            Assert.Equal("990000109 : CENTRE HOSPITALIER DE DEMONSTRATION SITE NORD;990000208 : CENTRE HOSPITALIER DE DEMONSTRATION SITE SUD", tConnu[2]);
            Assert.Contains("Finess=990000018", Ini("CONNU"));
            // year and period are written to preface.ini and shown in the title; the last period is the test period 0
            string[] tM3 = Etat("M3");
            Assert.EndsWith("[990000018]  [du 1er janvier au 31 mars (M3)]  [2027]", tM3[1]);
            // The ini must hold at least these three lines; other lines are allowed.
            Assert.Subset(new HashSet<string>(Ini("M3")), new HashSet<string> { "Annee=2027", "Periode=3", "PeriodeLib=du 1er janvier au 31 mars (M3)" });
            // another year: the establishments authorised that year (2024 also has the annex)
            Assert.Equal(tConnu[2] + ";990000505 : CENTRE HOSPITALIER DE DEMONSTRATION ANNEXE", Etat("A2024")[2]);
            Assert.Subset(new HashSet<string>(Ini("TEST")), new HashSet<string> { "Periode=0", "PeriodeLib=Période de test (M0)" });
            // missing file, then Clear
            var lstDialogs = Install.Dialogs(lstLines).Where(d => !d.StartsWith("Paramétrage") && !d.StartsWith("Nom du fichier")).ToList();
            Assert.Equal("Avertissement|Le fichier indiqué n'existe pas. Veuillez le modifier.", lstDialogs[0]);
            // An exact "CHEMIN|" line means the path box is empty after Clear.
            Assert.Contains("CHEMIN|", lstLines);
            // unknown FINESS: refused, FINESS and list cleared; "Lancement" then has no FINESS
            Assert.StartsWith("Avertissement|Le Finess d'inscription PMSI inscrit dans le fichier de RSF-ACE 990000999 est inconnu", lstDialogs[1]);
            string[] tInconnu = Etat("INCONNU");
            // No bracket left means the title lost its FINESS, period and year.
            Assert.DoesNotContain("[", tInconnu[1]);
            Assert.Equal("", tInconnu[2]);
            // An exact "Finess=" element means the FINESS was written back empty.
            Assert.Contains("Finess=", Ini("INCONNU"));
            Assert.Equal("Information|FINESS incorrect, veuillez resélectionner votre fichier d'entrée", lstDialogs[2]);
            Assert.Equal(3, lstDialogs.Count);
        }

        [Fact]
        public void Run_ChecksAnonymisesSavesAndExports()
        {
            var oInstall = new Install();
            string sRsf = RsfAce.Write(Path.Combine(oInstall.Home, "fact.rsf"), Cinq());
            var lstLines = oInstall.Run("PREFACE.Tests.RunTests.Lance", sRsf);
            Assert.Contains("Information|Traitement terminé", Install.Dialogs(lstLines));
            Assert.Contains("STATUS|Traitement terminé", lstLines);

            // the reports count what the file holds
            Assert.Contains("NB ENREGISTREMENTS LUS           :18", Logs(lstLines));
            // The 18 lines read include the header, and none of them fails the preliminary
            // control.
            Assert.Contains("NB ENREGISTREMENTS EN ERREUR     :0", Logs(lstLines));
            string sLog = Path.Combine(oInstall.Work, "log", Param);
            string[] tCtl = File.ReadAllLines(sLog + ".ctlrsf.log.txt");
            Assert.Contains("NB ENREGISTREMENTS CONTROLES      :17", tCtl);
            Assert.Contains("NB ENREGISTREMENTS EN ERREUR      :1", tCtl);
            Assert.Single(tCtl, l => l.StartsWith("   - [V003") && l.EndsWith(":1"));
            Assert.StartsWith("18;", File.ReadAllLines(sLog + ".ctlrsf.err.txt").Single());
            var lstFact = File.ReadAllLines(sLog + ".fact.log.txt", Encoding.Default).ToList();
            Assert.Contains("/ Finess de l'établissement:\t990000018", lstFact);
            Assert.Equal(new[] { "NB ERREUR NON BLOQUANTES      :3", "DONT : ", "   - [RSF-ACE A]       : 1", "   - [RSF-ACE B]       : 1", "   - [RSF-ACE C]       : 1" },
                lstFact.Skip(lstFact.IndexOf("NB ERREUR NON BLOQUANTES      :3")));
            Assert.Equal(new[] { "16;F003;RSF-ACE C", "17;F001;RSF-ACE A", "18;F003;RSF-ACE B" },
                File.ReadAllLines(sLog + ".fact.err.txt").Select(l => string.Join(";", l.Split(';').Take(3))));

            // backups in both folders; anonymous numbers: the same patient keeps his number, no NIR left
            foreach (string sDir in new[] { "sauvegarde", "SvgPREFACE" })
                Assert.Single(Directory.GetFiles(Path.Combine(oInstall.Work, sDir), Param + ".*.in.zip"));
            // The output backup is opened in SvgPREFACE; it holds files named Param followed by an
            // extension.
            using (var oZip = ZipFile.OpenRead(Directory.GetFiles(Path.Combine(oInstall.Work, "SvgPREFACE"), Param + ".*.out.zip").Single()))
            {
                Func<string, string[]> Lit = s => new StreamReader(oZip.GetEntry(Param + s).Open(), Encoding.Default).ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // One line per A record, five in all. The anonymous number is taken at offset 14
                // over 17 characters. Patients 1 and 3 share theirs, which leaves 4 distinct
                // numbers.
                string[] tNum = Lit(".ano-ace").Select(l => l.Substring(14, 17)).ToArray();
                Assert.Equal(5, tNum.Length);
                Assert.Equal(tNum[0], tNum[2]);
                Assert.Equal(4, tNum.Distinct().Count());
                string[] tRsfa = Lit(".rsfa");
                // 17 lines, one fewer than the input file. Neither tested NIR may remain in them.
                Assert.Equal(17, tRsfa.Length);
                Assert.DoesNotContain(tRsfa, l => l.Contains("1800175000011") || l.Contains("2920269000022"));
            }
            using (var oZip = ZipFile.OpenRead(Path.Combine(oInstall.Work, "export", Param + ".rsfa.zip")))
            {
                // The export holds an XML named after Param and a nested data.zip. Ordinal order
                // puts digits before lower-case letters.
                Assert.Equal(new[] { "990000018.2026.1.xml", "data.zip" }, oZip.Entries.Select(e => e.FullName).OrderBy(s => s, StringComparer.Ordinal));
                // The inner names lose their Param prefix before they are compared.
                using (var oData = new ZipArchive(oZip.GetEntry("data.zip").Open()))
                    Assert.Equal(new[] { ".ano-ace", ".ano-ace-maj", ".lamda-pec", ".rafael-ver", ".rsfa", ".rsfa-maj" },
                        oData.Entries.Select(e => e.FullName.Substring(Param.Length)).OrderBy(s => s, StringComparer.Ordinal));
            }
        }

        [Fact]
        public void Run_StopsOnFinessErrorsAndOnAllRecordsWrong()
        {
            var oInstall = new Install();
            // An A record followed by B, C, M and H at indexes 0 to 4. Each faulty line below is
            // built from one of them, and each comment gives its line number in the file.
            var p1 = RsfAce.Patient(N, "1800175000011", "260000101", "15031980", "05012026", "05012026", actes: new[] { "B05012026", "C05012026", "M05012026", "H05012026" });
            var lstCodes = new List<string>
            {
                RsfAce.Header(), p1[0], p1[1],                              // 1 header, 2-3 correct
                "Z" + p1[1].Substring(1),                                    // 4 B002 unknown type
                p1[1].Substring(0, 154),                                     // 5 B001 length
                p1[2].Substring(0, 1) + "990000307" + p1[2].Substring(10),   // 6 B004 FINESS
                p1[3].Substring(0, 120) + "*" + p1[3].Substring(121),        // 7 B006 character
                p1[4].Substring(0, 10) + "990000406" + p1[4].Substring(19),  // 8 B005 geographic FINESS (kept)
                "B990000018",                                                // 9 B001 too short
                p1[0] + " ", p1[1],                                          // 10 B001 A, 11 B003
                "A990000307" + p1[0].Substring(10), p1[2],                   // 12 B004 A, 13 B003
                p1[0].Substring(0, 200) + "*" + p1[0].Substring(201),        // 14 B006 A
                p1[0].Substring(0, 10) + "990000406" + p1[0].Substring(19),  // 15 B005 A
                p1[1],                                                       // 16 B003
            };
            var lstFaux = p1.Select(l => l.StartsWith("A") ? l + " " : l).ToList();
            var lstLines = oInstall.Run("PREFACE.Tests.RunTests.Lance",
                RsfAce.Write(Path.Combine(oInstall.Home, "codes.rsf"), lstCodes), RsfAce.Write(Path.Combine(oInstall.Home, "faux.rsf"), lstFaux));

            // Only the stop dialogs are kept: the first comes from codes.rsf, the second from
            // faux.rsf.
            var lstDialogs = Install.Dialogs(lstLines).Where(d => d.StartsWith("Traitement erroné|")).ToList();
            Assert.Contains("(erreurs B004/B005)", lstDialogs[0]);
            Assert.Contains("Tous les enregistrements de votre fichier de facture sont incorrects", lstDialogs[1]);

            // Both files' logs, each one's error file followed by its report.
            var lstLogs = Logs(lstLines);
            // The first file's logs open with the same header line, so searching from index 1
            // finds the second file's header. That splits the two files' lines.
            int iFin = lstLogs.IndexOf("[N°LIGNE];[CODE ERREUR];[TYPE RSF-ACE];[INFORMATIONS]", 1);
            Assert.Equal(new[] { "4;B002;RSF-ACE X", "5;B001;RSF-ACE B", "6;B004;RSF-ACE C", "7;B006;RSF-ACE M", "8;B005;RSF-ACE H", "9;B001;RSF-ACE B",
                    "10;B001;RSF-ACE A", "11;B003;RSF-ACE B", "12;B004;RSF-ACE A", "13;B003;RSF-ACE C", "14;B006;RSF-ACE A", "15;B005;RSF-ACE A", "16;B003;RSF-ACE B" },
                lstLogs.Take(iFin).Where(l => l != "" && char.IsDigit(l[0])).Select(l => string.Join(";", l.Split(';').Take(3))));
            // The character put at index 120 is reported as position 120. The tallies also show
            // that the 3 usable lines plus the 13 in error make the 16 lines read, header
            // included.
            Assert.Contains("7;B006;RSF-ACE M; Caractère illicite trouvé : *, Position : 120", lstLogs);
            foreach (string s in new[] { "LUS           :16", "EXPLOITABLES  :3", "EN ERREUR     :13", "B001 - Longueur incorrecte]                        :3",
                "B002 - Type inconnu]                               :1", "B003 - RSF-ACE A en erreur]                        :3", "B004 - Erreur FINESS]                              :2",
                "B005 - FINESS géographique incohérent]             :2", "B006 - Caractère illicite]                         :2" })
                Assert.Single(lstLogs.Take(iFin), l => l.EndsWith(s));
            // the all-wrong file: its A records too long, its other records follow a wrong A
            Assert.Equal(new[] { "1;B001", "2;B003", "3;B003", "4;B003", "5;B003" },
                lstLogs.Skip(iFin).Where(l => l != "" && char.IsDigit(l[0])).Select(l => string.Join(";", l.Split(';').Take(2))));
        }

        [Fact]
        public void Fides_SortsByEntryAndDropsARepeatedA()
        {
            var oInstall = new Install();
            Directory.CreateDirectory(oInstall.Work);
            // The working folder is created first so that FIDES=1 is in preface.ini before the
            // program starts.
            File.WriteAllText(Path.Combine(oInstall.Work, "preface.ini"), "[Param]\r\nFIDES=1\r\n");
            var l = new List<string> { RsfAce.Header() };
            l.AddRange(RsfAce.Patient(S, "2920269000022", "260000102", "02021992", "12012026", "14012026", "2", "69003", actes: new[] { "B12012026" }));
            // Patient 1 comes after patient 2 in the file. Its entry 260000101 appears twice, each
            // time with its own A record.
            l.AddRange(RsfAce.Patient(N, "1800175000011", "260000101", "15031980", "05012026", "05012026", actes: new[] { "B05012026" }));
            l.AddRange(RsfAce.Patient(N, "1800175000011", "260000101", "15031980", "05012026", "05012026", actes: new[] { "C05012026" }));
            var lstLines = oInstall.Run("PREFACE.Tests.RunTests.Lance", RsfAce.Write(Path.Combine(oInstall.Home, "fides.rsf"), l));
            Assert.Contains("Information|Traitement terminé", Install.Dialogs(lstLines));
            // Entries are renumbered in sorted order, and the repeated entry gets a single line.
            Assert.Equal(new[] { "[N° ENTREE ORIGINAL];[N° ENTREE PREFACE]", "260000101;000000001", "260000102;000000002" },
                File.ReadAllLines(Path.Combine(oInstall.Work, "log", Param + ".corresp.txt"), Encoding.Default));
        }
    }
}
