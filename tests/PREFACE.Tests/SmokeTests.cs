using System.IO;
using Xunit;

namespace PREFACE.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_ShowsYearsAndPeriods()
        {
            var oInstall = new Install();
            var lstLines = oInstall.Run("start");
            Assert.Empty(Install.Dialogs(lstLines).FindAll(d => d.Contains("Problème")));
            Assert.Contains(lstLines, l => l.StartsWith("ANNEES|2024;"));
            Assert.True(File.Exists(Path.Combine(oInstall.Work, "preface.ini")), string.Join("\n", lstLines));
        }
    }
}
