/*
 * Gives access to the backup object's configuration and its signature strings, which are held in
 * fields declared in the other parts of this class. The class derives from QuateviaZipNetLib, so it
 * zips folders itself. OConfCurr and MajParam must both be set before sFicSIGDATIM is read,
 * because the signature path joins the configured output folder with the name that MajParam
 * builds.
 */
namespace sauvegarde
{
    using Quatevia.ePMSI;
    using Quatevia.Outils.ZipLib;
    using commun;
    using configuration;

    public partial class OSauvegarde : QuateviaZipNetLib
    {
        public OSauvegarde()
        {
        }

        public OConfig OConfCurr
        {
            get
            {
                return this.CnfCurr;
            }
            set
            {
                this.CnfCurr = value;
            }
        }

        public string sFicSIGDATIM
        {
            get
            {
                // Before MajParam runs, the name part is empty, so this returns only the folder
                // path.
                return (this.OConfCurr.sDirSauvOut + this._FicSIGDATIM);
            }
        }

        public string sSngDATIM
        {
            get
            {
                return this.SIGDATIM;
            }
            set
            {
                this.SIGDATIM = value;
            }
        }

        public string sSngCNAM
        {
            get
            {
                return this.SIGCNAM;
            }
            set
            {
                this.SIGCNAM = value;
            }
        }
    }
}
