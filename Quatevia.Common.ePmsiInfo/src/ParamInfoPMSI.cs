/*
 * Holds the search parameters that GetInfoPMSI checks and turns into the query string of its
 * request; each property reads and writes its field with no checks of its own.
 */
using System;
using System.Windows.Forms;


namespace Quatevia.Common.ePmsiInfo
{
    /// <summary>
    /// Passage des paramètres nécessaire à la recherche dans l'epmsi
    /// </summary>
    public class ParamInfoPMSI
    {
        #region attributs mébres
        private string  strFiness;
        private int intAnnee;
        private int intPeriode; 
        private EnumParamEpmsi.ChampPMSI Champ;
        private EnumParamEpmsi.StatutEtab Statut;
        private EnumParamEpmsi.TypeFichier Type;
        #endregion

        #region constructeur
        /// <summary>
        /// constructeur de la classe
        /// </summary>
        public ParamInfoPMSI()
        {
            // Only Finess gets an explicit start value. Annee and Periode start at 0, so
            // GetInfoPMSI rejects a new instance until Annee is set above 0, while Periode 0 is
            // accepted.
            strFiness = string.Empty;
        }
        #endregion

        #region propriétés (accesseurs)
        /// <summary>
        /// An empty Finess passes GetInfoPMSI's null check and is sent as an empty finess
        /// parameter.
        /// </summary>
        public string Finess
        {
            get
            {
                return strFiness;
            }
            set
            {
                strFiness = value;
            }
        }

        public int Annee
        {
            get
            {
                return intAnnee;
            }
            set
            {
                intAnnee = value;
            }
        }

        public int Periode
        {
            get
            {
                return intPeriode;
            }
            set
            {
                intPeriode = value;
            }
        }

        public EnumParamEpmsi.ChampPMSI ChampDuPMSI
        {
            get
            {
                return Champ;
            }
            set
            {
                Champ = value;
            }
        }

        public EnumParamEpmsi.StatutEtab StatutEtablissement
        {
            get
            {
                return Statut;
            }
            set
            {
                Statut = value;
            }
        }

        /// <summary>
        /// Sent as the fileType parameter; unlike the other values, GetInfoPMSI does not check it
        /// before use.
        /// </summary>
        public EnumParamEpmsi.TypeFichier TypeFichier
        {
            get
            {
                return Type;
            }
            set
            {
                Type = value;
            }
        }
        #endregion
    }							   
}
