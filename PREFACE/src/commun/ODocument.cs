using System;
using System.Diagnostics;

namespace commun
{
    /// <summary>
    /// Ouverture d'un document dans le programme qui lui est associé
    /// </summary>
    public static class ODocument
    {
        /// <summary>
        /// Sous .NET, Process.Start du fichier ; sous Mono, qui ne passe plus la main à xdg-open pour un document, xdg-open du fichier
        /// </summary>
        public static void Ouvrir(string sFichier)
        {
            if (Type.GetType("Mono.Runtime") == null)
                Process.Start(sFichier);
            else
                Process.Start("xdg-open", "\"" + sFichier.Replace('\\', '/') + "\"");
        }
    }
}
