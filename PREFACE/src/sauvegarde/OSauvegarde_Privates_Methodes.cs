/*
 * Builds the 14-digit timestamp used in backup names from the current clock.
 */
namespace sauvegarde
{
    using commun;
    using System;

    public partial class OSauvegarde
    {
        private string CalcDateHeurTt()
        {
            char[] separator = new char[] { '/', ':' };
            DateTime periodArg = DateTime.Now;
            // The date is written day/month/year whatever the machine's culture, then split on '/'
            // or ':'. OHistorique later reads these digits back as day, month, year, hour,
            // minute, second.
            string[] strArray = periodArg.Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Split(separator);
            return (((strArray[0].PadLeft(2, '0') + strArray[1].PadLeft(2, '0')) + strArray[2].PadLeft(4, '0')) + periodArg.Hour.ToString().PadLeft(2, '0') + periodArg.Minute.ToString().PadLeft(2, '0') + periodArg.Second.ToString().PadLeft(2, '0'));
        }
    }
}
