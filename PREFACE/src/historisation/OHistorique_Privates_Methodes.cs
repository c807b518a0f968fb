/*
 * Converts between the compact date and time digits stored in archive names and their displayed
 * forms, and parses an archive name into a label and a DateTime. Each helper rethrows with its own
 * name prefixed to the message, but passes on the original's inner exception.
 */
namespace historisation
{
    using commun;
    using System;

    public partial class OHistorique
    {
        private string RenvoieDate8(string date10)
        {
            string str;
            try
            {
                // Only slashes are removed, so "dd/mm/yyyy" becomes "ddmmyyyy". Other separators
                // are kept.
                str = date10.Replace("/", string.Empty);
            }
            catch (Exception exception)
            {
                throw new Exception("OHistorique > RenvoieDate8()" + Environment.NewLine + exception.Message, exception.InnerException);
            }
            return str;
        }

        private string RenvoieDate10(string date8)
        {
            string str;
            try
            {
                // Digit positions are read as day 0–1, month 2–3 and year 4–7. A day or month out
                // of range, non-digits or a string shorter than eight characters throws.
                DateTime time = new DateTime(int.Parse(date8.Substring(4, 4)), int.Parse(date8.Substring(2, 2)), int.Parse(date8.Substring(0, 2)));
                // The result is shown in the current culture's short-date format, not in the order
                // of the input digits.
                str = time.ToShortDateString();
            }
            catch (Exception exception)
            {
                throw new Exception("OHistorique > RenvoieDate10()" + Environment.NewLine + exception.Message, exception.InnerException);
            }
            return str;
        }

        private string RenvoieHeurePonct(string heureNonPonct)
        {
            string str;
            try
            {
                // Needs at least six digits. For example, "143005" becomes "14:30:05", and any
                // characters after the sixth are dropped.
                str = (heureNonPonct.Substring(0, 2) + ":" + heureNonPonct.Substring(2, 2) + ":") + heureNonPonct.Substring(4, 2);
            }
            catch (Exception exception)
            {
                throw new Exception("OHistorique > RenvoieHeurePonct()" + Environment.NewLine + exception.Message, exception.InnerException);
            }
            return str;
        }

        private string RenvoieHeureNonPonct(string heurePonct)
        {
            string str;
            try
            {
                // This reverses RenvoieHeurePonct, so "14:30:05" becomes "143005".
                str = heurePonct.Replace(":", string.Empty);
            }
            catch (Exception exception)
            {
                throw new Exception("OHistorique > RenvoieHeureNonPonct()" + Environment.NewLine + exception.Message, exception.InnerException);
            }
            return str;
        }

        private string RenvoieLibelle(string NomArchive)
        {
            string str;
            try
            {
                char[] separator = new char[] { '.' };
                string[] strArray = NomArchive.Split(separator);
                // A name whose last part is "fusion" gets the merged-run wording. Both branches
                // read the date from the first eight digits of the fourth part and the time from
                // the next six.
                if (NomArchive.EndsWith("fusion"))
                {
                    str = "Traitement LAMDA issu d'une fusion avec le FINESS :" + strArray[0] + "  effectué le " + this.RenvoieDate10(strArray[3].Substring(0, 8)) + " à " + this.RenvoieHeurePonct(strArray[3].Substring(8, 6));
                }
                else
                {
                    str = "Traitement LAMDA avec le FINESS :" + strArray[0] + "  effectué le " + this.RenvoieDate10(strArray[3].Substring(0, 8)) + " à " + this.RenvoieHeurePonct(strArray[3].Substring(8, 6));
                }
            }
            catch (Exception exception)
            {
                throw new Exception("OHistorique > RenvoieLibelle()" + Environment.NewLine + exception.Message, exception.InnerException);
            }
            return str;
        }

        private System.DateTime RenvoieDateTt(string NomArchive)
        {
            System.DateTime time;
            try
            {
                char[] separator = new char[] { '.' };
                string[] strArray = NomArchive.Split(separator);
                // Uses the same positions as RenvoieDate10, plus hour 8–9, minute 10–11 and second
                // 12–13. For example, a timestamp part ending in "103015" gives 10:30:15. A name
                // with fewer than four dot parts or a timestamp shorter than 14 digits throws.
                time = new System.DateTime(int.Parse(strArray[3].Substring(4, 4)), int.Parse(strArray[3].Substring(2, 2)), int.Parse(strArray[3].Substring(0, 2)), int.Parse(strArray[3].Substring(8, 2)), int.Parse(strArray[3].Substring(10, 2)), int.Parse(strArray[3].Substring(12, 2)));
            }
            catch (Exception exception)
            {
                throw new Exception("OHistorique > RenvoieDateTt()" + Environment.NewLine + exception.Message, exception.InnerException);
            }
            return time;
        }
    }
}
