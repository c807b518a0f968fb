/*
 * Checks application startup using Robot and Install. Start is passed by name to Install.Run and
 * prints the items of the year and period combo boxes as tagged lines. The test reads those lines
 * and the dialogs, then checks the year and period saved in preface.ini. It then alters two
 * installed files one at a time, expects an installation-problem dialog, and puts the original
 * bytes back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PREFACE.Tests
{
    public class StartTests
    {
        public static void Start(string[] args)
        {
            Robot.Step(() =>
            {
                Robot.Print("ANNEES|" + string.Join(";", Robot.Field<ComboBox>(Robot.Window, "cbAnnee").Items.Cast<object>()));
                Robot.Print("PERIODES|" + string.Join(";", Robot.Field<ComboBox>(Robot.Window, "cbPeriode").Items.Cast<object>()));
            });
        }

        [Fact]
        public void Start_ChecksTheInstallationAndFillsYearsAndPeriods()
        {
            var oInstall = new Install();
            var lstLines = oInstall.Run("PREFACE.Tests.StartTests.Start");
            Assert.DoesNotContain(Install.Dialogs(lstLines), d => d.StartsWith("Problème d'installation"));
            // Expected years run from 2024 through next year: in 2025, Range(2024, 3) gives
            // 2024;2025;2026.
            Assert.Contains("ANNEES|" + string.Join(";", Enumerable.Range(2024, DateTime.Now.Year + 2 - 2024)), lstLines);
            // Substring(9) drops the nine-character "PERIODES|" prefix, so only the period labels
            // remain.
            string[] tPeriodes = lstLines.Single(l => l.StartsWith("PERIODES|")).Substring(9).Split(';');
            Assert.Equal(13, tPeriodes.Length);
            Assert.Equal("du 1er janvier au 31 mars (M3)", tPeriodes[2]);
            Assert.Equal("Période de test (M0)", tPeriodes[12]);
            // the first year and the first period are chosen and kept in preface.ini
            string sIni = File.ReadAllText(Path.Combine(oInstall.Work, "preface.ini"), System.Text.Encoding.Default);
            Assert.Contains("Annee=2024", sIni);
            Assert.Contains("Periode=1", sIni);
            Assert.Contains("PeriodeLib=du 1er janvier au 31 janvier (M1)", sIni);

            // an installed file that changes no longer matches preface.sig
            foreach (string sFic in new[] { "PREFACE.exe.config", "tables/codegeog.tab" })
            {
                string sPath = Path.Combine(oInstall.Dir, sFic);
                byte[] tAvant = File.ReadAllBytes(sPath);
                File.AppendAllText(sPath, "\r\n");
                Assert.Contains(Install.Dialogs(oInstall.Run("PREFACE.Tests.StartTests.Start")), d => d.StartsWith("Problème d'installation|"));
                // Restoring the saved bytes means the next run sees only one altered file.
                File.WriteAllBytes(sPath, tAvant);
            }
        }
    }
}
