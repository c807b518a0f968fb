// STAND-IN for the e-PMSI client library (Quatevia.ePMSI.dll): the e-PMSI server and its sign-in
// are not rebuilt. TransmitBasket delivers the basket's files to the local deposit folder of the
// configuration's environment and tells the user what it delivered.
using System;
using System.IO;
using System.Windows.Forms;

namespace Quatevia.ePMSI.UI
{
    public static class ClientTransmitter
    {
        public static void TransmitBasket(Quatevia.ePMSI.Basket basket, Quatevia.ePMSI.EPOPClientConfiguration configuration)
        {
            string sDossier = configuration.DossierDepot;
            Directory.CreateDirectory(sDossier);
            basket.Export(sDossier);
            string sMsg = "Fichiers déposés sur " + configuration.Environnement + "-EPMSI (" + sDossier + ") :";
            foreach (string sFichier in basket.Fichiers)
            {
                sMsg += Environment.NewLine + ePOPArchive.NomFichier(sFichier);
            }
            MessageBox.Show(sMsg, "Transmission e-PMSI", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
