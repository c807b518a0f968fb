/*
 * Unpacks an export archive into a temporary folder so it can be checked.
 */
namespace exportation
{
    using Quatevia.Outils.ZipLib;
    using commun;
    using System;
    using System.IO;

    public partial class OExportation
    {
        public string RenvoiSignatureArchiveExport(string sFicExport)
        {
            // This "temp" folder is created under the export folder and removed again in the
            // finally block.
            string sDestination = this.OConfCurr.sDirExp + @"\" + "temp";
            try
            {
                if (!Directory.Exists(sDestination))
                {
                    Directory.CreateDirectory(sDestination);
                }
                this.DeZipToFolder(sFicExport, sDestination);
                // Indexing the first .xml match throws if the archive holds no XML file. The
                // method always returns the empty string.
                string path = Directory.GetFiles(sDestination, "*.xml")[0];
                return string.Empty;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on success or failure, deleting the top-level files and then the folder.
                foreach (string sFichier in Directory.GetFiles(sDestination))
                {
                    File.Delete(sFichier);
                }
                Directory.Delete(sDestination);
            }
        }

        public void DeZipToFolder(string sFicZip, string sDestination)
        {
            // OExportation derives from ePOPArchive rather than the zip class, so unzipping goes
            // through a separate QuateviaZipNetLib instance.
            QuateviaZipNetLib lib = new QuateviaZipNetLib();
            try
            {
                lib.ZipFileName = sFicZip;
                lib.OutputFolder = sDestination;
                lib.Unzip();
            }
            catch (Exception exception)
            {
                // The wrapper keeps the original message but passes on only that exception's inner
                // exception.
                throw new OException("Vérification du fichier d'export" + Environment.NewLine + exception.Message, exception.InnerException);
            }
        }
    }
}
