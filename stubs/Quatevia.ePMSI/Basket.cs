// STAND-IN for the e-PMSI client library (Quatevia.ePMSI.dll): Basket holds the files to hand on;
// Export copies them into a folder; CalculateEpopSigning gives the signature of this library's own
// file (Signature.CalculVersion of 002).
using System.Collections.Generic;
using System.IO;
using Quatevia.Common.ePmsiInfo;

namespace Quatevia.ePMSI
{
    public class Basket
    {
        private List<string> lstFichiers = new List<string>();

        /// <summary>
        /// sNom : nom du panier (non utilisé ici)
        /// </summary>
        public Basket(string sNom)
        {
        }

        internal List<string> Fichiers
        {
            get { return this.lstFichiers; }
        }

        public void AddFile(string sFichier)
        {
            this.lstFichiers.Add(sFichier);
        }

        /// <summary>
        /// Copie les fichiers du panier dans le dossier (un fichier du même nom est remplacé)
        /// </summary>
        public void Export(string sDossier)
        {
            foreach (string sFichier in this.lstFichiers)
            {
                File.Copy(sFichier, Path.Combine(sDossier, ePOPArchive.NomFichier(sFichier)), true);
            }
        }

        public static string CalculateEpopSigning()
        {
            return new Signature().CalculVersion(new string[] { typeof(Basket).Assembly.Location });
        }
    }
}
