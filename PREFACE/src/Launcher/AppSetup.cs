using System;
using System.Windows.Forms;
using Quatevia.Commun.ParametrageRepertoire;

namespace Launcher
{
    /// <summary>
    /// Paramétrage des dossiers de l'application avant l'ouverture de la fenêtre principale
    /// </summary>
    static class AppSetup
    {
        public static void Initialize()
        {
            string sDirDefaut = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Contoso\\" + Application.ProductName.ToUpper();
            new ParamRepertoire(sDirDefaut, Application.ProductName.ToLower() + ".ini", sDirDefaut + "\\sauvegarde");
        }
    }
}
