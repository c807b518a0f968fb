using Xunit;

namespace PREFACE.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void IniFile_RoundTrip()
        {
            string sPath = System.IO.Path.GetTempFileName();
            var oIni = new commun.IniFile(sPath);
            oIni.IniWriteValue("Param", "Annee", "2024");
            Assert.Equal("2024", oIni.IniReadValue("Param", "Annee"));
        }
    }
}
