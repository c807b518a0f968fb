/*
 * Holds the export settings: a parameter string split into FINESS, year and period, the
 * application and DATIM signatures, and the export type. It also derives the export archive path
 * inside the configured export folder. MajParam and OConfCurr must be set before sNomExp is read.
 */
namespace exportation
{
    using Quatevia.ePMSI;
    using commun;
    using configuration;
    using System;
    using System.Windows.Forms;

    public partial class OExportation : ePOPArchive
    {
        private configuration.OConfig MyConfig;
        /// <summary>
        /// Starts with three empty entries so the private getters return empty strings before
        /// MajParam has run.
        /// </summary>
        private string[] Param = new string[] { string.Empty, string.Empty, string.Empty };
        private string NomExp = string.Empty;
        private string SgnApp = string.Empty;
        private string SgnDAT = string.Empty;

        public OExportation()
        {
        }

        public configuration.OConfig OConfCurr
        {
            get
            {
                return this.MyConfig;
            }
            set
            {
                this.MyConfig = value;
            }
        }

        private string sFiness
        {
            get
            {
                return this.Param[0];
            }
        }

        private string sPeriode
        {
            get
            {
                // The parameter order is FINESS, year, period: the period is index 2 and the year
                // is index 1.
                return this.Param[2];
            }
        }

        private string sAnnee
        {
            get
            {
                return this.Param[1];
            }
        }

        public string sNomExp
        {
            get
            {
                // For example, parameters "F.A.P" give "<sDirExp>\F.A.P.rsfa.zip".
                return (this.OConfCurr.sDirExp + @"\" + this.NomExp + ".rsfa.zip");
            }
        }

        public string sSgnAppli
        {
            get
            {
                return this.SgnApp;
            }
            set
            {
                this.SgnApp = value;
            }
        }

        public string sSgnDATIM
        {
            get
            {
                return this.SgnDAT;
            }
            set
            {
                this.SgnDAT = value;
            }
        }

        public string sTypeExport { get; set; }

        public void MajParam(string sParametres)
        {
            // A null or empty string leaves the earlier parameters and name unchanged.
            if ((sParametres != string.Empty) && (sParametres != null))
            {
                // The string must have at least three dot-separated parts for the getters to work.
                // Any parts after the third are ignored by the export name.
                this.Param = sParametres.Split(new char[] { '.' });
                this.NomExp = (this.sFiness + "." + this.sAnnee) + "." + this.sPeriode;
            }
        }
    }
}
