/*
 * Turns one semicolon-separated error line into five string fields, and joins them back the same
 * way. Parse fails softly: a line with fewer than five fields, or a null line, makes it return
 * null instead of throwing.
 */
namespace   preface2008.facture
{
    public class ErrCtrlRsfAce
    {
        public string sNumLigne { get; set; }
        public string ErrCod    { get; set; }
        public string TypeRSF   { get; set; }
        public string NoEntree  { get; set; }
        public string ValeurErr { get; set; }

        public ErrCtrlRsfAce()
        { }

        /// <summary>
        /// Fields map by position, so "12;E01;A;3;X" sets sNumLigne "12", ErrCod "E01", TypeRSF
        /// "A", NoEntree "3", ValeurErr "X". Any fields past the fifth are dropped, so ToString
        /// does not give them back.
        /// </summary>
        public static ErrCtrlRsfAce Parse(string sLigne)
        {
            ErrCtrlRsfAce oRet = null;
            string[] aData = null;
            try
            {
                oRet = new ErrCtrlRsfAce();
                aData = sLigne.Split(';');
                oRet.sNumLigne  = aData[0];
                oRet.ErrCod     = aData[1];
                oRet.TypeRSF    = aData[2];
                oRet.NoEntree   = aData[3];
                oRet.ValeurErr  = aData[4];
            }
            catch
            {
                oRet = null;
            }
            finally 
            {
                aData = null;
            }
            return oRet;
        }

        public override string ToString()
        {
            string sRes = string.Empty;
            try
            {
                // A null property is joined as an empty string, so the result always has four
                // separators.
                sRes = this.sNumLigne + ";" + 
                       this.ErrCod +  ";" +
                       this.TypeRSF + ";" +
                       this.NoEntree + ";" +
                       this.ValeurErr;
            }
            catch
            { }
            return sRes;
        }
    }
}
