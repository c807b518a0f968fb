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
            DateTime dtMaintenant = DateTime.Now;
            // The date is written day/month/year whatever the machine's culture, then split on '/'
            // or ':'. OHistorique later reads these digits back as day, month, year, hour,
            // minute, second.
            string[] strArray = dtMaintenant.Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Split(separator);
            return (((strArray[0].PadLeft(2, '0') + strArray[1].PadLeft(2, '0')) + strArray[2].PadLeft(4, '0')) + dtMaintenant.Hour.ToString().PadLeft(2, '0') + dtMaintenant.Minute.ToString().PadLeft(2, '0') + dtMaintenant.Second.ToString().PadLeft(2, '0'));
        }
    }
}
