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
        public void Start_ShowsYearsAndPeriods()
        {
            var oInstall = new Install();
            var lstLines = oInstall.Run("PREFACE.Tests.StartTests.Start");
            Assert.Empty(Install.Dialogs(lstLines).FindAll(d => d.Contains("Problème")));
            Assert.Contains(lstLines, l => l.StartsWith("ANNEES|2024;"));
            Assert.True(File.Exists(Path.Combine(oInstall.Work, "preface.ini")), string.Join("\n", lstLines));
        }
    }
}
