/*
 * Does the backup work. It zips the input and output folders into two archives named by MajParam,
 * and it can unzip an archive to a folder. It copies extra files into the input folder. It also
 * computes the DATIM signature over the backed-up files and writes that signature, the CNAM
 * signature and the backup name to the signature file. OConfCurr and MajParam must be set first,
 * and Dispose deletes the signature file.
 */
namespace sauvegarde
{
    using Quatevia.ePMSI;
    using commun;
    using System;
    using System.Collections;
    using System.IO;
    using System.Windows.Forms;

    public partial class OSauvegarde
    {
        public void CreaSauvegarde(string sDirSauvegarde, string sDirIn, string sDirOut)
        {
            try
            {
                // Both archives reuse the same base properties, so each folder and file-name pair
                // must be set just before its own ZipFolder call.
                base.FolderToZip = sDirIn;
                base.ZipFileName = sDirSauvegarde + this.sNomSauvIn;
                base.ZipFolder();
                base.FolderToZip = sDirOut;
                base.ZipFileName = sDirSauvegarde + this.sNomSauvOut;
                base.ZipFolder();
            }
            catch (Exception exception)
            {
                // The wrapper keeps the original message text, but it passes on that exception's
                // inner exception rather than the exception itself.
                throw new OException("Problème dans la création des fichiers de sauvegarde" + Environment.NewLine + exception.Message, exception.InnerException);
            }
        }

        public void DeZipToFolder(string sFicZip, string sDestination)
        {
            try
            {
                base.ZipFileName = sFicZip;
                base.OutputFolder = sDestination;
                base.Unzip();
            }
            catch (Exception exception)
            {
                throw new OException("Problème dans la création des fichiers de sauvegarde(1)" + Environment.NewLine + exception.Message, exception.InnerException);
            }
        }

        public void AjoutSauvegarde(string sDirIn, string sFicAAj)
        {
            FileInfo info = new FileInfo(sFicAAj);
            // The file keeps its own name and overwrites any file of that name already in sDirIn.
            File.Copy(info.FullName, sDirIn + @"\" + info.Name, true);
        }

        public void CreaFicSignDatim(string[] sZipSauvIn, string[] sZipSauvOut)
        {
            ArrayList resultFiles = new ArrayList();
            // This temp2 folder under the work directory holds copies of the files being signed.
            string zipTempFolder = this.OConfCurr.sDirWks + @"\" + "temp2";
            resultFiles.AddRange(sZipSauvIn);
            resultFiles.AddRange(sZipSauvOut);
            if (!Directory.Exists(zipTempFolder))
            {
                Directory.CreateDirectory(zipTempFolder);
            }
            try
            {
                Quatevia.Common.ePmsiInfo.FichierVer ver;
                for (int i = 0; i < resultFiles.Count; i++)
                {
                    string[] aChemin = resultFiles[i].ToString().Split(new char[] { '\\', '/' });
                    string destFileName = aChemin[aChemin.Length - 1];
                    // Error, difference and log text files are left out, so they never affect the
                    // signature.
                    if ((!destFileName.EndsWith(".err.txt") && !destFileName.EndsWith(".dif.txt")) && !destFileName.EndsWith(".log.txt"))
                    {
                        // Overwrite is off, so two input paths with the same file name make this
                        // copy throw.
                        File.Copy(resultFiles[i].ToString(), zipTempFolder + @"\" + destFileName);
                    }
                }
                string[] files = Directory.GetFiles(zipTempFolder);
                // The names are sorted so the signature does not depend on the order in which the
                // two lists were given.
                Array.Sort<string>(files);
                this.sSngDATIM = new Quatevia.Common.ePmsiInfo.Signature().CalculVersion(files);
                ver = new Quatevia.Common.ePmsiInfo.FichierVer(this.sSngDATIM, this.sSngCNAM, this._sNomSauv);
                ver.AjouterLigne("VERSION_PREFACE", this.CnfCurr.sVersion);
                ver.Generer(new FileInfo(this.sFicSIGDATIM));
            }
            catch (Exception exception)
            {
                throw new OException("Problème dans le calcul de la signature DATIM " + Environment.NewLine + exception.Message, exception.InnerException);
            }
            finally
            {
                // Runs on success or failure, so the next call starts with an empty folder. Only
                // top-level files are deleted before the folder is removed.
                DirectoryInfo oDossier = new DirectoryInfo(zipTempFolder);
                foreach (FileInfo oFichier in oDossier.GetFiles("*.*"))
                {
                    oFichier.Delete();
                }
                Directory.Delete(zipTempFolder);
            }
        }

        public void Dispose()
        {
            this.sNomSauvIn = null;
            this.sNomSauvOut = null;
            // The signature path depends on the configuration and on MajParam's name, so the file
            // is deleted only when both are set.
            if (this.OConfCurr != null && !string.IsNullOrEmpty(this._FicSIGDATIM))
            {
                File.Delete(this.sFicSIGDATIM);
            }
        }
    }
}
