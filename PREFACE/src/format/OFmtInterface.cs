namespace format
{
    /// <summary>
    /// Libellés utilisés par l'interface
    /// </summary>
    public class OFmtInterface
    {
        public static readonly string[] Mois = { "janvier", "février", "mars", "avril", "mai", "juin", "juillet", "août", "septembre", "octobre", "novembre", "décembre" };
    }
}
