/*
 * Gathers the checker's output logs into two files under a folder chosen by the caller. Error
 * lines from the per-type logs are joined into one file, and the overall verification log is
 * copied into another.
 */
namespace traitement
{
    using QUATEVIA.API.PP.MCO.AGRAF;
    using Quatevia.ePMSI;
    using commun;
    using System;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    internal partial class OCtlRSF_ACE
    {
        private void GestionLog(string sDir)
        {
            // The per-type logs are joined in this array order. A type whose log file is absent is
            // skipped by ConcatFic.
            string[] tabTypesRSF = new string[] { "rsfinconnu", "rsfa", "rsfb", "rsfc", "rsfh", "rsfi", "rsfm", "rsfp", "rsfl" };
            StreamWriter swErr = null;
            StreamWriter swLog = null;
            StreamReader srVerif = null;
            try
            {
                // The path becomes sDir\log\<param>.ctlrsf.err.txt, so the log subfolder must
                // already exist. Any existing file is overwritten.
                swErr = new StreamWriter(sDir + @"\log" + this.FicErr, false);
                foreach (string sType in tabTypesRSF)
                {
                    this.ConcatFic(base.OutputDir + @"\" + sType + ".log.txt", swErr);
                }
                // Unlike the per-type logs, this file must exist or the method throws.
                srVerif = new StreamReader(base.OutputDir + @"\verifrsf.log.txt", Encoding.Default);
                swLog = new StreamWriter(sDir + @"\log" + this.FicLog, false);
                swLog.Write(srVerif.ReadToEnd());
            }
            catch (Exception exception)
            {
                // The wrapper adds the original message and keeps the original exception as its
                // inner exception.
                throw new Exception("ControlerRSF_ACE " + Environment.NewLine + "GestionLog" + Environment.NewLine + exception.Message, exception);
            }
            finally
            {
                // Every stream is closed on success or failure. Null checks cover streams that
                // were never opened.
                if (swErr != null)
                {
                    swErr.Close();
                }
                if (swLog != null)
                {
                    swLog.Close();
                }
                if (srVerif != null)
                {
                    srVerif.Close();
                }
            }
        }

        private void ConcatFic(string sNomFic, StreamWriter swFic)
        {
            string str = string.Empty;
            if (File.Exists(sNomFic))
            {
                // Reads in the system default encoding. The writer uses StreamWriter's default
                // UTF-8, so the lines are re-encoded when copied.
                StreamReader reader = new StreamReader(sNomFic, Encoding.Default);
                while ((str = reader.ReadLine()) != null)
                {
                    swFic.WriteLine(str);
                }
                reader.Close();
            }
        }
    }
}
