/*
 * Cuts one fixed-width billing record into named fields by zero-based offsets. Init stores the
 * line and each getter slices its field with Substring, so Init must come before any getter; a
 * line shorter than a field's end makes that getter throw.
 */
using System;


namespace commun.facture
{
    public class OFmt_RAFAELA
    {

        // Position 1 - commune a tous les rafaela 
        private const int POS_TYPE = 8;
        private const int POS_FINESS = 13;
        private const int LG_TYPE = 1;
        private const int LG_FINESS = 9;
        private const int LG_CODEGEO = 5;  // Code Post+ interieur
        private const int LG_SEJFACT = 1;
        private const int LG_NUMSEQ = 8;
        private const int POS_CODEGEO = 41;
        // Ensemble du Debut
        private const int LG_typenr_FinessGEo = 29;

        private const int POS_sexe = 40;
        private const int LG_sexe = 1;

        private const int POS_code_civ = 46;
        /// <summary>
        /// Covers offsets 46 through 131 and ends just before POS_numOrgComp, so this block and
        /// sFIN_FMT meet without a gap.
        /// </summary>
        private const int LG_code_civ_codegestion = 86;

        private const int POS_numOrgComp = 132;

        private string sEngtSsrhab = String.Empty;

        public OFmt_RAFAELA()
        {

        }

        public string sNUMSEQ
        {
            get { return sEngtSsrhab.Substring(0, LG_NUMSEQ); }
        }
        public string sTYPE_ENRGT
        {
            get
            {
                // The type sits right after the eight-character sequence, at offset 8, which
                // equals POS_TYPE.
                return sEngtSsrhab.Substring(LG_NUMSEQ, LG_TYPE);
            }
        }
        public string sFINESS
        {
            get
            {
                return sEngtSsrhab.Substring(POS_FINESS, LG_FINESS);
            }
        }

        public string sSexe
        {
            get { return sEngtSsrhab.Substring(POS_sexe, LG_sexe); }

        }

        public string sDEB_FMT
        {
            get { return (sEngtSsrhab.Substring(LG_NUMSEQ, LG_typenr_FinessGEo)); }
        }

        public string scodeCiv_CodeGestion_FMT
        {
            get { return sEngtSsrhab.Substring(POS_code_civ, LG_code_civ_codegestion); }
        }

        public string sCODEPOST
        {
            get { return sEngtSsrhab.Substring(POS_CODEGEO, LG_CODEGEO); }

        }

        public string sFIN_FMT
        {
            // Takes everything from offset 132 to the end, so its length follows the record's
            // length.
            get { return sEngtSsrhab.Substring(POS_numOrgComp); }
        }

        public void Init(string sEnrgt)
        {
            sEngtSsrhab = sEnrgt;
        }
        public void Dispose()
        {
            // Every getter throws from here until Init is called again.
            sEngtSsrhab = null;
        }
    }
}
