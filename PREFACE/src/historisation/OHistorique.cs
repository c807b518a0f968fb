/*
 * Describes one saved run from the file name of its output archive. The name is split on dots, and
 * its fourth part holds the 14-digit timestamp from which a readable label and the run time are
 * built. The default constructor stands for "no run found".
 */
namespace historisation
{
    using Quatevia.Outils.ZipLib;
    using commun;
    using configuration;
    using System;
    using System.IO;

    public partial class OHistorique : QuateviaZipNetLib
    {
        public OHistorique()
        {
            // DateTt keeps its default value here, so this object sorts before any real run.
            this.sLibelle = "Pas de traitement LAMDA effectué pour cette période";
        }

        public OHistorique(string NomDeArchive)
        {
            FileInfo info = new FileInfo(NomDeArchive);
            // The archive name is kept without ".out.zip", so its last dot part is the marker just
            // before that extension.
            this.sNomArchive = info.Name.Replace(".out.zip", string.Empty);
            this.sLibelle = this.RenvoieLibelle(this.sNomArchive);
            this.DateTt = this.RenvoieDateTt(this.sNomArchive);
        }

        public string FINESS { get; set; }

        public string PERIODE { get; set; }

        public System.DateTime DateTt { get; set; }

        public string sNomArchive { get; set; }

        public string sLibelle { get; set; }
    }
}
