using System.Windows.Forms;


namespace Quatevia.Common.ePmsiInfo
{
    public class CstEPmsiInfo
    {

		#region sous-classe publique
		/// <summary>
		/// Sous classe de déclaration des constante de l'URL de reccueil des informations sur l'epmsi
		/// </summary>
		public class paramUrl
		{
			public const string adress = "https://www.epmsi.example/findFileData.do?";
			public const string finess = "finess=" ;
			public const string champPmsi = "&champ=";
			public const string statutEtab = "&statut=";
			public const string annee = "&year=";
			public const string periode = "&period=";
			public const string typeFichier = "&fileType=";
		}
		#endregion
    }
}
