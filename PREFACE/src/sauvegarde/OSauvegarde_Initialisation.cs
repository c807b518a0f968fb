/*
 * Holds the backup state. MajParam derives every archive name and the signature file name from a
 * single parameter string and a timestamp taken when it is called.
 */
namespace sauvegarde
{
    using Quatevia.ePMSI;
    using commun;
    using configuration;
    using System.Windows.Forms;

    public partial class OSauvegarde
    {
        private string sNomSauvIn;
        private string sNomSauvOut;
        private string _sDateTt = string.Empty;
        private string _sNomSauv = string.Empty;
        private string _sParametres = string.Empty;
        private string _FicSIGDATIM = string.Empty;
        private configuration.OConfig CnfCurr;
        private string SIGDATIM = string.Empty;
        private string SIGCNAM = string.Empty;
        private string ParamTrait;

        public void MajParam(string sParametres)
        {
            // The timestamp is fixed here, so the input and output archives of one run always
            // share it, even when they are zipped some time apart.
            this._sDateTt = this.CalcDateHeurTt();
            this._sParametres = sParametres;
            this._sNomSauv = this._sParametres + "." + this._sDateTt;
            // Each name starts with a backslash so callers can append it directly to a folder
            // path. The signature name has no timestamp, so every run with the same parameters
            // writes the same signature file.
            this._FicSIGDATIM = @"\" + sParametres + ".rafael-ver";
            this.sNomSauvIn = @"\" + this._sNomSauv + ".in.zip";
            this.sNomSauvOut = @"\" + this._sNomSauv + ".out.zip";
            this.ParamTrait = sParametres;
        }

        public void Initialise()
        {
        }
    }
}
