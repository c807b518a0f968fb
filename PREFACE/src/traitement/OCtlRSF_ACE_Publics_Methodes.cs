/*
 * Runs the record check and then collects its logs into the caller's folder.
 */
namespace traitement
{
    using QUATEVIA.API.PP.MCO.AGRAF;
    using Quatevia.ePMSI;
    using commun;
    using System;
    using System.IO;
    using System.Windows.Forms;

    internal partial class OCtlRSF_ACE
    {
        public void ControlerRSF_ACE()
        {
        }

        public void Traitement(string sDir)
        {
            try
            {
                // The checker's output and temporary folders are created if missing, before
                // VerifierRSF runs.
                if (!Directory.Exists(base.OutputDir))
                {
                    Directory.CreateDirectory(base.OutputDir);
                }
                if (!Directory.Exists(base.TemporyDir))
                {
                    Directory.CreateDirectory(base.TemporyDir);
                }
                base.VerifierRSF();
                // Must follow VerifierRSF, because it reads the log files the checker writes.
                this.GestionLog(sDir);
            }
            catch (Exception exception)
            {
                throw new Exception("ControlerRSF_ACE" + Environment.NewLine + exception.Message, exception.InnerException);
            }
        }
    }
}
