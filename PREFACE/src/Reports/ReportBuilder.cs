/*
 * Builds a report by joining a fixed series of text files from the base class's OutputDir into one
 * alias file under a caller-given directory, and by copying one more file whole into a report file
 * there. SetReportName and SetReportAlias, or ApplyNames for both, set the two target file names
 * and must run before BuildReport. BuildReport makes sure the output and temporary directories
 * exist, runs base.VerifierRSF, then writes both files.
 */
using ZipLib = QuateviaZipNetLib;
using QUATEVIA.API.PP.MCO.AGRAF;
using DirectorySettings = Quatevia.Commun.ParametrageRepertoire;
using System;

namespace Reports
{
    internal class ReportBuilder:ControlRSF
    {
		/// <summary>
		/// Target name for the whole-file copy. It is empty after construction, null after
		/// ClearNames, and rebuilt by SetReportName.
		/// </summary>
		private string reportFileName;

        /// <summary>
        /// Target name for the joined file, kept the same way through SetReportAlias.
        /// </summary>
        private string aliasFileName;

        public string ReportName()
        {
            return this.reportFileName;
        }

        public void SetReportName(string sParametres)
        {
            // Callers pass only the middle part, which is wrapped between two fixed strings from
            // BjPjZ3KYN.
            this.reportFileName = DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(22850) + sParametres + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(22856);
        }

        public string ReportAlias()
        {
            return this.aliasFileName;
        }

        public void SetReportAlias(string sParametres)
        {
            this.aliasFileName = DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(22890) + sParametres + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(22896);
        }

        /// <summary>
        /// Gives both targets the same parameter. WriteReportFiles uses both names, so call this or
        /// both setters before BuildReport.
        /// </summary>
        public void ApplyNames(string sParametres)
        {
            this.SetReportName(sParametres);
            this.SetReportAlias(sParametres);
        }

        public void Placeholder()
        {
        }

        /// <summary>
        /// Any failure, including one from VerifierRSF, is rethrown as a new exception whose
        /// message is a fixed text, a newline and the caught message.
        /// </summary>
        public void BuildReport(string sDir)
        {
            try
            {
                if (!System.IO.Directory.Exists(base.OutputDir))
                {
                    System.IO.Directory.CreateDirectory(base.OutputDir);
                }
                if (!System.IO.Directory.Exists(base.TemporyDir))
                {
                    System.IO.Directory.CreateDirectory(base.TemporyDir);
                }
                base.VerifierRSF();
                this.WriteReportFiles(sDir);
            }
            catch (System.Exception exception)
            {
                throw new System.Exception(DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(22930) + System.Environment.NewLine + exception.Message, exception.InnerException);
            }
        }

        /// <summary>
        /// The order of the nine AppendFileLines calls sets the order of content in the alias file.
        /// Any missing source is skipped, but the source read at the end must exist or the open
        /// throws.
        /// </summary>
        private void WriteReportFiles(string sDir)
        {
            System.IO.StreamWriter streamWriter = null;
            System.IO.StreamWriter streamWriter2 = null;
            System.IO.StreamReader streamReader = null;
            try
            {
                // The false argument overwrites an existing alias file rather than appending to
                // it.
                streamWriter = new System.IO.StreamWriter(sDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(22966) + this.aliasFileName, false);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(22978), streamWriter);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23020), streamWriter);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23050), streamWriter);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23080), streamWriter);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23110), streamWriter);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23140), streamWriter);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23170), streamWriter);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23200), streamWriter);
                this.AppendFileLines(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23230), streamWriter);
                streamReader = new System.IO.StreamReader(base.OutputDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23260), System.Text.Encoding.Default);
                streamWriter2 = new System.IO.StreamWriter(sDir + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23298) + this.reportFileName, false);
                streamWriter2.Write(streamReader.ReadToEnd());
            }
            catch (System.Exception exception)
            {
                // The caught exception is kept as the inner exception, so its details survive the
                // wrap.
                throw new System.Exception(DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23310) + System.Environment.NewLine + DirectorySettings.cT61Z2rBypEaTf0pFg.BjPjZ3KYN(23348), exception);
            }
            finally
            {
                // Each stream is closed whether writing succeeded or not. The null checks cover
                // streams that were never opened because an earlier step failed.
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
                if (streamWriter2 != null)
                {
                    streamWriter2.Close();
                }
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
        }

        /// <summary>
        /// Copies lines one by one, so each written line ends with the writer's newline. A last
        /// source line with no line break still gets one. A missing file adds nothing.
        /// </summary>
        private void AppendFileLines(string sNomFic, System.IO.StreamWriter swFic)
        {
            string text = string.Empty;
            if (System.IO.File.Exists(sNomFic))
            {
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(sNomFic, System.Text.Encoding.Default))
                {
                    while ((text = streamReader.ReadLine()) != null)
                    {
                        swFic.WriteLine(text);
                    }
                }
            }
        }
        public void ClearNames()
        {
            this.reportFileName =  null;
            this.aliasFileName = null;
        }
        /// <summary>
        /// Calls ZipLib.KOvPU4AMAyfPZme1lF.kEJsydozX9rTR() first, then starts both names as empty
        /// strings.
        /// </summary>
        public ReportBuilder()
        {
            ZipLib.KOvPU4AMAyfPZme1lF.kEJsydozX9rTR();
            this.reportFileName = string.Empty;
            this.aliasFileName = string.Empty;
        }
    }
}
