/*
 * Plain holder for the six text values that GetSgnDatim.RenseigneUrl copies, in order, into the
 * query string of the signature request. No property checks its value, and each one starts null,
 * which puts nothing after its key in the request.
 */
using System;

namespace Quatevia.Common.ePmsiInfo
{
    public class ParamSgnDatim
    {
        #region VARIABLES
        /// <summary>
        /// Finess, Annee and Periode are plain strings, so whatever format they hold reaches the
        /// request unchanged.
        /// </summary>
        private String strFiness;
        private String strAnnee;
        private String strPeriode;
        private String strChampDuPMSI;
        private String strStatutEtab;
        private String strTypeFichier;
        #endregion VARIABLES

        #region Propriétés
        public String Finess
        {
            get { return strFiness; }
            set { strFiness = value; }
        }
        public String Annee
        {
            get { return strAnnee; }
            set { strAnnee = value; }
        }
        public String Periode
        {
            get { return strPeriode; }
            set { strPeriode = value; }
        }
        public String ChampDuPMSI
        {
            get { return strChampDuPMSI; }
            set { strChampDuPMSI = value; }
        }
        public String StatutEtablissement
        {
            get { return strStatutEtab; }
            set { strStatutEtab = value; }
        }
        public String TypeFichier
        {
            get { return strTypeFichier; }
            set { strTypeFichier = value; }
        }
        #endregion Propriétés
    }
}
