using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace PREFACE.Tests
{
    /// <summary>
    /// The rules the jobs rest on: dates and ages of the delay file, the geographic code, the latest LAMDA run,
    /// the period number and labels, the export name, the ini file and the invoice error summary.
    /// </summary>
    public class RuleTests : IDisposable
    {
        private readonly string sTmp = Path.Combine(Path.GetTempPath(), "preface-rules-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public RuleTests()
        {
            Directory.CreateDirectory(sTmp);
        }

        public void Dispose()
        {
            Directory.Delete(sTmp, true);
        }

        // NbJoursEntre2Dates(entry, other date): days from the first date to the second, on 5 characters, bounded to -9999..99999, blank when a date is not ddMMyyyy.
        [Theory]
        [InlineData("15062026", "15062026", "    0")]
        [InlineData("28022024", "01032024", "    2")]   // leap year
        [InlineData("28022026", "01032026", "    1")]
        [InlineData("10012026", "01012026", "   -9")]   // second date earlier
        [InlineData("01012026", "01011990", "-9999")]
        [InlineData("01010001", "31129999", "99999")]
        [InlineData("30022026", "01032026", "     ")]   // invalid day
        [InlineData("15062026", "        ", "     ")]   // date not given (blank rubrique)
        public void NbJoursEntre2Dates_CountsBoundsAndBlanks(string sDate1, string sDate2, string sAttendu)
        {
            Assert.Equal(sAttendu, traitement.OTtPrel.NbJoursEntre2Dates(sDate1, sDate2));
        }

        // CalculAge(entry date, birth date): age in whole years on 3 digits, 999 at most, blank when negative or invalid.
        [Theory]
        [InlineData("15062026", "15062000", "026")]   // birthday on the entry day
        [InlineData("14062026", "15062000", "025")]   // birthday not yet reached
        [InlineData("15062026", "15062026", "000")]   // born that day
        [InlineData("28022001", "29022000", "000")]   // leap day: one year is reached on 1 March
        [InlineData("01032001", "29022000", "001")]
        [InlineData("29022004", "29022000", "004")]
        [InlineData("01012026", "01010001", "999")]
        [InlineData("01012020", "02012020", "   ")]   // born after the entry
        [InlineData("01012026", "31022000", "   ")]   // invalid birth date
        [InlineData("01012026", "        ", "   ")]   // birth date not given
        public void CalculAge_CountsWholeYears(string sDatEnt, string sDatNais, string sAttendu)
        {
            MethodInfo oCalcul = typeof(traitement.OTtPrel).GetMethod("CalculAge", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(sAttendu, oCalcul.Invoke(null, new object[] { sDatEnt, sDatNais }));
        }

        // CodePost2CodeGeo on a copy of the shipped table, as the program reads it (OConfig.sDirTab copies it; CodeGeo opens it read-write).
        // Table entries: 01000 01090 13001 13008 20000 20200 2A000 33000 38160 59000 69003 75001 75015 97100 97400 98800.
        [Theory]
        [InlineData("75001", "75001")]
        [InlineData("01090", "01C01")]   // letter in the third place
        [InlineData("20000", "2A004")]   // Corsica by its numeric postcode
        [InlineData("20200", "2B033")]
        [InlineData("2a000", "2A004")]   // Corsica written 2A, lower case
        [InlineData("97100", "9A105")]   // overseas
        [InlineData("98800", "9J800")]
        [InlineData("75099", "75999")]   // department listed, code not
        [InlineData("20190", "2A999")]   // Corsica not listed
        [InlineData("20600", "2B999")]
        [InlineData("2B100", "2B999")]
        [InlineData("20500", "99999")]
        [InlineData("97290", "9B999")]   // overseas not listed
        [InlineData("45000", "45999")]   // department not in the table
        [InlineData("99134", "99134")]   // foreign, listed
        [InlineData("99115", "99999")]   // foreign, not listed
        [InlineData("96100", "99999")]
        [InlineData("ABCDE", "99999")]
        public void CodeGeo_FromShippedTable(string sCodePost, string sAttendu)
        {
            File.Copy(Install.BuildDir + "/tables/codegeog.tab", Path.Combine(sTmp, "codegeog.tab"));
            var oCodeGeo = new Quatevia.PIVOINE.SERVICE.CodeGeo();
            try
            {
                Assert.Equal(sAttendu, oCodeGeo.CodePost2CodeGeo(sCodePost, sTmp + "\\codegeog.tab"));
            }
            finally
            {
                oCodeGeo.LibFlux();
            }
        }

        [Fact]
        public void CodeGeo_ASecondInstanceClosesTheTableOfTheFirst()
        {
            string sTable = Path.Combine(sTmp, "codegeog.tab");
            File.Copy(Install.BuildDir + "/tables/codegeog.tab", sTable);
            new Quatevia.PIVOINE.SERVICE.CodeGeo().CodePost2CodeGeo("75001", sTable);
            var oSecond = new Quatevia.PIVOINE.SERVICE.CodeGeo();
            Assert.Equal("75001", oSecond.CodePost2CodeGeo("75001", sTable));
            oSecond.LibFlux();
            // no handle is left open on the table
            File.Open(sTable, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        [Fact]
        public void CodeGeo_MissingTable()
        {
            var oCodeGeo = new Quatevia.PIVOINE.SERVICE.CodeGeo();
            var oErr = Assert.Throws<Exception>(() => oCodeGeo.CodePost2CodeGeo("75001", sTmp + "\\codegeog.tab"));
            Assert.Equal("La tables indiquée n'existe pas", oErr.Message);
            // a foreign code needs no table
            Assert.Equal("99134", oCodeGeo.CodePost2CodeGeo("99134", sTmp + "\\codegeog.tab"));
        }

        // The latest LAMDA run of a FINESS/year/period, from the archive names in the backup folder (joined as ClassPp does).
        [Fact]
        public void RenvoieDernierLamda_LatestRunOfThePeriod()
        {
            Directory.CreateDirectory(Path.Combine(sTmp, "LAMDA", "sauvegarde"));
            foreach (string sNom in new[] { "990000018.2026.1.31122025235959.lamda", "990000018.2026.1.01012026080000.fusion", "990000018.2026.12.05012026091510.lamda", "990000109.2026.1.02012026080000.lamda" })
                File.WriteAllText(Path.Combine(sTmp, "LAMDA", "sauvegarde", sNom + ".out.zip"), "");
            string sDossier = sTmp + @"\LAMDA\sauvegarde";
            var oHisto = new historisation.OHistorisation();

            // by run time, not by name; other periods and FINESS left out
            historisation.OHistorique oDernier = oHisto.RenvoieDernierLamda(sDossier, "990000018", "2026", "1");
            Assert.Equal("990000018.2026.1.01012026080000.fusion", oDernier.sNomArchive);
            Assert.Equal(new DateTime(2026, 1, 1, 8, 0, 0), oDernier.DateTt);
            Assert.Equal("Traitement LAMDA issu d'une fusion avec le FINESS :990000018  effectué le 01/01/2026 à 08:00:00", oDernier.sLibelle);
            Assert.Equal(2, oHisto.Count);

            Assert.Equal("Traitement LAMDA avec le FINESS :990000018  effectué le 05/01/2026 à 09:15:10", oHisto.RenvoieDernierLamda(sDossier, "990000018", "2026", "12").sLibelle);
            Assert.Single(oHisto);

            const string sAucun = "Pas de traitement LAMDA effectué pour cette période";
            Assert.Equal(sAucun, oHisto.RenvoieDernierLamda(sDossier, "990000018", "2027", "1").sLibelle);
            Assert.Empty(oHisto);
            // first start: no LAMDA folder yet
            Assert.Equal(sAucun, oHisto.RenvoieDernierLamda(sTmp + @"\SANS\sauvegarde", "990000018", "2026", "1").sLibelle);
        }

        // backup names carry the day, month and year of the run (read back by OHistorique), whatever the machine's culture
        [Theory]
        [InlineData("en-US")]   // month first
        [InlineData("de-DE")]   // dots
        public void OSauvegarde_NamesTheBackupByDayMonthYear(string sCulture)
        {
            var oCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(sCulture);
            try
            {
                var oSauv = new sauvegarde.OSauvegarde();
                oSauv.MajParam("990000018.2026.1");
                Assert.Matches(@"^\\990000018\.2026\.1\." + DateTime.Now.ToString("ddMMyyyy") + @"\d{6}\.in\.zip$", Robot.Field<string>(oSauv, "sNomSauvIn"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = oCulture;
            }
        }

        // the message names each step that failed, outermost first
        [Theory]
        [InlineData("990000018.2026.1.out.zip", "RenvoieLibelle()")]                                   // no timestamp part
        [InlineData("990000018.2026.1.32012026080000.lamda.out.zip", "RenvoieLibelle()|RenvoieDate10()")] // day 32
        [InlineData("990000018.2026.1.01012026250000.lamda.out.zip", "RenvoieDateTt()")]               // hour 25
        public void OHistorique_BadArchiveName(string sNom, string sEtapes)
        {
            var oErr = Assert.Throws<Exception>(() => new historisation.OHistorique(Path.Combine(sTmp, sNom)));
            Assert.StartsWith("OHistorique > " + sEtapes.Replace("|", Environment.NewLine + "OHistorique > ") + Environment.NewLine, oErr.Message);
        }

        [Fact]
        public void IniFile_ReadsAndWritesBySection()
        {
            var oIni = new commun.IniFile(sTmp + "\\preface.ini");
            Assert.Equal("", oIni.IniReadValue("Param", "Annee"));   // no file

            oIni.IniWriteValue("Param", "Annee", "2026");
            oIni.IniWriteValue("Lamda", "Annee", "2017");
            oIni.IniWriteValue("Param", "PeriodeLib", "du 1er janvier au 31 janvier (M1)");   // into its own section, before the next one
            oIni.IniWriteValue("param", "ANNEE", "2027");                                      // replaces, whatever the case

            Assert.Equal(new[] { "[Param]", "ANNEE=2027", "PeriodeLib=du 1er janvier au 31 janvier (M1)", "[Lamda]", "Annee=2017" },
                         File.ReadAllLines(Path.Combine(sTmp, "preface.ini"), Encoding.Default));
            Assert.Equal("2027", oIni.IniReadValue("Param", "Annee"));
            Assert.Equal("2017", oIni.IniReadValue("Lamda", "Annee"));
            Assert.Equal("du 1er janvier au 31 janvier (M1)", oIni.IniReadValue("Param", "PeriodeLib"));
            Assert.Equal("", oIni.IniReadValue("Param", "Finess"));
            Assert.Equal("", oIni.IniReadValue("Autre", "Annee"));
        }

        // fact.err (written by lecletc) → log\<param>.fact.log.txt (counts per record type) and log\<param>.fact.err.txt (the readable lines).
        [Fact]
        public void GestionFicFact_SummarisesInvoiceErrors()
        {
            Directory.CreateDirectory(Path.Combine(sTmp, "log"));
            string[] aErr = { "3;F001;RSF-ACE A;000000001;01012026", "7;F002;RSF-ACE A;000000002;15061990", "8;F003;RSF-ACE B;000000002;20260101", "9;F003;RSF-ACE H;000000003;20260102" };
            File.WriteAllLines(Path.Combine(sTmp, "fact.err"), aErr.Concat(new[] { "12;F001;RSF-ACE A;000000004", "" }).ToArray(), Encoding.Default);

            var oCtl = new traitement.OControl();
            oCtl.Initialise();
            oCtl.GestionFicFact(sTmp, "990000018.2026.1");

            Assert.False(File.Exists(Path.Combine(sTmp, "fact.err")));
            Assert.Equal(@"\990000018.2026.1.fact.log.txt", oCtl.sFicFactLog);
            Assert.Equal(new[] { "NB ERREUR NON BLOQUANTES      :4", "DONT : ", "   - [RSF-ACE A]       : 2", "   - [RSF-ACE B]       : 1" },
                         File.ReadAllLines(Path.Combine(sTmp, "log", "990000018.2026.1.fact.log.txt"), Encoding.Default));
            Assert.Equal(aErr, File.ReadAllLines(Path.Combine(sTmp, "log", "990000018.2026.1.fact.err.txt"), Encoding.Default));
        }

        // Rules reading the program's appSettings (periode) and working folder: played inside a started program.
        public static void Periodes(string[] args)
        {
            Robot.Step(() =>
            {
                var oGst = new configuration.OGestionInterface();
                foreach (string sAnnee in new[] { "2026", "2024" })
                {
                    var cbAnnee = new ComboBox();
                    cbAnnee.Items.AddRange(new object[] { "2023", sAnnee });
                    cbAnnee.SelectedIndex = 1;
                    var cbPer = new ComboBox();
                    oGst.CreaPeriode(cbPer, cbAnnee);
                    Robot.Print("LIB" + sAnnee + "|" + string.Join(";", cbPer.Items.Cast<object>()));
                }
                // the window's period combo: its handler stores RenvoiPer / RenvoiPerLib in preface.ini
                var cbPeriode = Robot.Field<ComboBox>(Robot.Window, "cbPeriode");
                var oGstW = Robot.Field<configuration.OGestionInterface>(Robot.Window, "OGstCurr");
                foreach (int iInd in new[] { 2, 12, 11, 0 })
                {
                    cbPeriode.SelectedIndex = iInd;
                    Robot.Print("PER" + iInd + "|" + oGstW.RenvoiVariableIni("Periode") + "|" + oGstW.RenvoiVariableIni("PeriodeLib"));
                }
                cbPeriode.SelectedIndex = 2;
                cbPeriode.Text = "mars";
                Robot.Print("LIBRE|" + oGst.RenvoiPer(cbPeriode) + "|" + oGst.RenvoiPerLib(cbPeriode));

                var oExp = new exportation.OExportation { OConfCurr = Robot.Field<configuration.OConfig>(Robot.Window, "OConfCurr") };
                Robot.Print("DIREXP|" + oExp.OConfCurr.sDirExp);
                foreach (string sParam in new[] { "990000018.2026.1", "", null, "990000109.2027.12.fusion" })
                {
                    oExp.MajParam(sParam);
                    Robot.Print("EXP|" + oExp.sNomExp);
                }
            });
        }

        [Fact]
        public void Periodes_NumberLabelsAndExportName()
        {
            var oInstall = new Install();
            List<string> lstLines = oInstall.Run("PREFACE.Tests.RuleTests.Periodes");
            Func<string, string> Val = sCle => lstLines.FirstOrDefault(l => l.StartsWith(sCle + "|"))?.Substring(sCle.Length + 1) ?? string.Join("\n", lstLines);

            // monthly periods (appSettings periode=1), cumulated from January, then the test period
            string[] aLib = Val("LIB2026").Split(';');
            Assert.Equal(13, aLib.Length);
            Assert.Equal("du 1er janvier au 31 janvier (M1)", aLib[0]);
            Assert.Equal("du 1er janvier au 28 février (M2)", aLib[1]);
            Assert.Equal("du 1er janvier au 31 décembre (M12)", aLib[11]);
            Assert.Equal("Période de test (M0)", aLib[12]);
            Assert.Equal("du 1er janvier au 29 février (M2)", Val("LIB2024").Split(';')[1]);

            // index → period number; the last item → 0
            Assert.Equal("3|du 1er janvier au 31 mars (M3)", Val("PER2"));
            Assert.Equal("0|Période de test (M0)", Val("PER12"));
            Assert.Equal("12|du 1er janvier au 31 décembre (M12)", Val("PER11"));
            Assert.Equal("1|du 1er janvier au 31 janvier (M1)", Val("PER0"));
            // free text over a selected period keeps that period
            Assert.Equal("3|du 1er janvier au 31 mars (M3)", Val("LIBRE"));

            string sDirExp = Val("DIREXP");
            Assert.Equal(sDirExp + @"\990000018.2026.1.rsfa.zip", Val("EXP"));
            // an empty or null parameter keeps the previous name; parts after the period are left out
            Assert.Equal(new[] { "990000018.2026.1", "990000018.2026.1", "990000018.2026.1", "990000109.2027.12" }.Select(s => "EXP|" + sDirExp + @"\" + s + ".rsfa.zip"),
                         lstLines.Where(l => l.StartsWith("EXP|")));

            // a periode setting other than 1, 3 or 6 gives monthly periods, labels and numbers alike
            var oAutre = new Install();
            string sConfig = Path.Combine(oAutre.Dir, "PREFACE.Tests.exe.config");
            File.WriteAllText(sConfig, File.ReadAllText(sConfig).Replace("key=\"periode\" value=\"1\"", "key=\"periode\" value=\"2\""));
            lstLines = oAutre.Run("PREFACE.Tests.RuleTests.Periodes");
            Assert.Equal("du 1er janvier au 31 mars (M3)", Val("LIB2026").Split(';')[2]);
            Assert.Equal("3|du 1er janvier au 31 mars (M3)", Val("PER2"));
        }
    }
}
