/*
 * Wraps the ControlRSF record checker and holds the names of the log and error files it writes.
 * MajParam sets both names from one parameter string.
 */
namespace traitement
{
    using QUATEVIA.API.PP.MCO.AGRAF;
    using Quatevia.ePMSI;
    using commun;
    using System.Windows.Forms;

    internal partial class OCtlRSF_ACE : ControlRSF
    {
        private string FicLog = string.Empty;
        private string FicErr = string.Empty;

        public string sFicLog
        {
            get
            {
                return this.FicLog;
            }
            set
            {
                // The setter decorates its input, so "P" becomes "\P.ctlrsf.log.txt". Writing the
                // getter's value back would decorate it twice.
                this.FicLog = @"\" + value + ".ctlrsf.log.txt";
            }
        }

        public string sFicErr
        {
            get
            {
                return this.FicErr;
            }
            set
            {
                // Same rule as sFicLog, with the ".ctlrsf.err.txt" suffix.
                this.FicErr = @"\" + value + ".ctlrsf.err.txt";
            }
        }

        public void MajParam(string sParametres)
        {
            this.sFicLog = sParametres;
            this.sFicErr = sParametres;
        }
    }
}
