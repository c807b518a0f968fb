/*
 * Lists the runs saved for an establishment and period, reloading the list from the backup folder
 * on every query, and returns the most recent one.
 */
namespace historisation
{
    using commun;
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class OHistorisation : List<OHistorique>
    {
        public OHistorisation()
        {
        }

        public OHistorique RenvoieDernierLamda(string sDossierSauvegarde, string FINESS, string annee, string periode)
        {
            OHistorique item = new OHistorique();
            try
            {
                // The list is cleared first, so results from an earlier query never mix with this
                // one.
                this.Clear();
                // The pattern needs two more dot parts between the period and ".out.zip": the
                // timestamp and a final marker such as "fusion".
                string[] files = Directory.GetFiles(sDossierSauvegarde, string.Format("{0}.{1}.{2}.*.*.out.zip", FINESS, annee, periode));
                foreach (string str in files)
                {
                    OHistorique historique = new OHistorique(str);
                    base.Add(historique);
                }
                base.Sort(new Comparison<OHistorique>(OHistorique.ComparaisonHistoChronoAsc));
                if (this.Count != 0)
                {
                    item = base[this.Count - 1];
                }
            }
            catch
            {
                // No match, or any failure while parsing a name, gives the "no run" object, so
                // callers never receive null.
                item = new OHistorique();
            }
            return item;
        }
    }
}
