// STAND-IN for the e-PMSI client library (Quatevia.ePMSI.dll): ePOPArchive builds the archive to
// send. The archive (a zip at ArchiveFilePath) holds the data file DatafileName (a zip of the files
// added) and an XML description made of the archive's properties. It signs and encrypts nothing.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Quatevia.ePMSI
{
    public class ePOPArchive
    {
        private List<string> lstFichiers = new List<string>();

        public string Annee { get; set; }
        public string Finess { get; set; }
        public string Periode { get; set; }
        public string ArchiveFilePath { get; set; }
        public string ApplicationCible { get; set; }
        public string ChampPMSI { get; set; }
        public string TypeArchive { get; set; }
        public string Statut { get; set; }
        public string ApplicationGeneratrice { get; set; }
        public string SignatureApplicationGeneratrice { get; set; }
        public string ArchiveID { get; set; }
        public string NbPartiesArchive { get; set; }
        public string NumeroArchive { get; set; }
        public string DatafileName { get; set; }
        /// <summary>
        /// Dossier de travail, terminé par un séparateur (le fichier de données et la description y sont écrits)
        /// </summary>
        public string RepertoireTemporaire { get; set; }

        public void ajoutFichier(string sFichier)
        {
            this.lstFichiers.Add(sFichier);
        }

        /// <summary>
        /// Construit l'archive avec les fichiers ajoutés depuis la construction précédente.
        /// </summary>
        public void construitArchive()
        {
            string sFicData = this.RepertoireTemporaire + this.DatafileName;
            string sNomXml = this.Finess + "." + this.Annee + "." + this.Periode + ".xml";
            string sFicXml = this.RepertoireTemporaire + sNomXml;
            try
            {
                using (ZipArchive zipData = ZipFile.Open(sFicData, ZipArchiveMode.Create))
                {
                    foreach (string sFichier in this.lstFichiers)
                    {
                        zipData.CreateEntryFromFile(sFichier, NomFichier(sFichier));
                    }
                }
                XmlWriterSettings xmlParam = new XmlWriterSettings();
                xmlParam.Indent = true;
                using (XmlWriter xml = XmlWriter.Create(sFicXml, xmlParam))
                {
                    xml.WriteStartElement("archive");
                    xml.WriteElementString("Finess", this.Finess);
                    xml.WriteElementString("Annee", this.Annee);
                    xml.WriteElementString("Periode", this.Periode);
                    xml.WriteElementString("ApplicationCible", this.ApplicationCible);
                    xml.WriteElementString("ChampPMSI", this.ChampPMSI);
                    xml.WriteElementString("TypeArchive", this.TypeArchive);
                    xml.WriteElementString("Statut", this.Statut);
                    xml.WriteElementString("ApplicationGeneratrice", this.ApplicationGeneratrice);
                    xml.WriteElementString("SignatureApplicationGeneratrice", this.SignatureApplicationGeneratrice);
                    xml.WriteElementString("ArchiveID", this.ArchiveID);
                    xml.WriteElementString("NbPartiesArchive", this.NbPartiesArchive);
                    xml.WriteElementString("NumeroArchive", this.NumeroArchive);
                    xml.WriteElementString("DatafileName", this.DatafileName);
                    xml.WriteEndElement();
                }
                using (ZipArchive zipArchive = ZipFile.Open(this.ArchiveFilePath, ZipArchiveMode.Create))
                {
                    zipArchive.CreateEntryFromFile(sFicData, this.DatafileName);
                    zipArchive.CreateEntryFromFile(sFicXml, sNomXml);
                }
            }
            finally
            {
                this.lstFichiers.Clear();
                File.Delete(sFicData);
                File.Delete(sFicXml);
            }
        }

        /// <summary>
        /// Nom du fichier, que son chemin soit joint par '\' ou par '/'
        /// </summary>
        internal static string NomFichier(string sChemin)
        {
            return sChemin.Substring(sChemin.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }
    }
}
