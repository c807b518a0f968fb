/*
 * Supplies the comparison that orders runs oldest first by their run time.
 */
namespace historisation
{
    using commun;
    using System;

    public partial class OHistorique
    {
        public static int ComparaisonHistoChronoAsc(OHistorique Histo1, OHistorique Histo2)
        {
            int num;
            try
            {
                System.DateTime dateTt = Histo1.DateTt;
                // Returns a negative, zero or positive value by DateTt, so an ascending sort puts
                // the latest run last. A null argument ends up in the wrapped exception.
                num = dateTt.CompareTo(Histo2.DateTt);
            }
            catch (Exception exception)
            {
                throw new Exception("ComparaisonHistoChronoAsc" + Environment.NewLine + exception.Message, exception.InnerException);
            }
            return num;
        }
    }
}
