/*
 * Builds the transmission archive. It fills the ePOPArchive base properties from the parameters,
 * the configuration and the two signatures, then calls construitArchive. Files are added through
 * AjoutExport, and Dispose clears the parameters.
 */
namespace exportation
{
    using Quatevia.ePMSI;
    using Quatevia.Outils.ZipLib;
    using commun;
    using System;
    using System.IO;
    using System.Windows.Forms;

    public partial class OExportation
    {
        public void GenereExport()
        {
            // Removes any earlier archive at the same path. This runs outside the try block, so
            // its errors are not wrapped.
            File.Delete(this.sNomExp);
            try
            {
                base.Annee = this.sAnnee;
                base.Finess = this.sFiness;
                base.Periode = this.sPeriode;
                base.ArchiveFilePath = this.sNomExp;
                // The target application, field, status and single-part numbering are fixed
                // values. Only the export type comes from the caller.
                base.ApplicationCible = "mat2a";
                base.ChampPMSI = "mco";
                base.TypeArchive = this.sTypeExport;
                base.Statut = "dgf";
                base.ApplicationGeneratrice = this.OConfCurr.sAppli + " " + this.OConfCurr.sVersion;
                base.SignatureApplicationGeneratrice = this.sSgnAppli;
                // The DATIM signature doubles as the archive identifier, so sSgnDATIM must be set
                // before this call.
                base.ArchiveID = this.sSgnDATIM;
                base.NbPartiesArchive = "1";
                base.NumeroArchive = "0";
                base.DatafileName = "data.zip";
                // A trailing backslash is added to the work folder path.
                base.RepertoireTemporaire = this.OConfCurr.sDirWks + @"\";
                base.construitArchive();
            }
            catch (Exception exception)
            {
                throw new OException("Création de l'archive" + Environment.NewLine + exception.Message, exception.InnerException);
            }
        }

        public void AjoutExport(string sFichier)
        {
            // Adds the file to the base archive's list of files.
            base.ajoutFichier(sFichier);
        }

        public void Dispose()
        {
            this.Param = null;
            // NomExp is cleared only when a configuration is set. Param is always cleared, so
            // sNomExp and the parameter getters cannot be used after this.
            if (this.OConfCurr != null)
            {
                this.NomExp = null;
            }
        }
    }
}
