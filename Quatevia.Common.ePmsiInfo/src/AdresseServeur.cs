using System.Configuration;

namespace Quatevia.Common.ePmsiInfo
{
    /// <summary>
    /// Adresse des serveurs interrogés. La clé appSettings "serveur_epmsi" du programme appelant
    /// (par exemple "http://127.0.0.1:8731/") remplace le protocole, le serveur et le port de
    /// l'adresse donnée ; le chemin et la requête sont gardés. Sans la clé, l'adresse donnée est gardée.
    /// </summary>
    internal class AdresseServeur
    {
        public static string Renseigne(string sAdresse)
        {
            string sServeur = ConfigurationManager.AppSettings["serveur_epmsi"];
            if (string.IsNullOrEmpty(sServeur))
            {
                return sAdresse;
            }
            return sServeur + sAdresse.Substring(sAdresse.IndexOf('/', sAdresse.IndexOf("//") + 2) + 1);
        }
    }
}
