/*
 * Fills the period and year combo boxes and turns the user's selection back into the period and
 * year values used for processing. The period length (1, 3 or 6 months), the reference year and
 * the background colour come from appSettings, while named values are read from and written to the
 * "Param" section of the ini file that OConfCurr locates. CreaAnnee must fill the year list before
 * CreaPeriode runs, because each period label takes its last day from the selected year.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace configuration
{
	public class OGestionInterface
	{
		//************************************** Variables privées ***********************************
		#region variables privees
		private OConfig ConfCurr;
		private commun.IniFile OIni = null;
		#endregion //fin variables privees
		#region fonctions publiques
		public OGestionInterface()
		{}
		public OConfig OConfCurr
		{
			get
			{
				return ConfCurr;
			}
			set
			{
				ConfCurr = value;
			}
		}
		//Méthode de remplissage de la liste déroulante périodes
		public void CreaPeriode(ComboBox OPeriode, ComboBox OAnnee )
		{
			string sPer = string.Empty;
			string sSymb = string.Empty;
			int iInc = 0;
			
			try
			{
				sPer = RecupPer();
				sSymb = RecupSymb( sPer );
				iInc = Convert.ToInt32( sPer );

				// Steps through the months by the period length. Each label runs from the first
				// month to the end month, with the last day taken from DaysInMonth for the chosen
				// year. For example, with period "3" and a twelve-entry Mois, the end months are
				// 3, 6, 9 and 12, labelled T1 to T4. A final test-period entry numbered 0 is added
				// after them.
				for( int iInd = 0; iInd < format.OFmtInterface.Mois.Length; iInd = iInd + iInc )
					OPeriode.Items.Add( "du 1er " + format.OFmtInterface.Mois[ 0 ] + " au " + DateTime.DaysInMonth( Convert.ToInt32( RenvoiAnnee( OAnnee ) ), iInd + iInc ) + " " + format.OFmtInterface.Mois[ iInd + iInc - 1 ] + " (" + sSymb + Convert.ToString( ( iInd + iInc ) / iInc ) + ")" );
				OPeriode.Items.Add( "Période de test (" + sSymb + "0)" );
			}
			catch( Exception e )
			{
				throw new commun.OException( "Initialisation des périodes de traitement interrompue" + Environment.NewLine + e.Message, e.InnerException );
			}
		}
		//Méthode de remplissage de la liste déroulante années
		public void CreaAnnee( ComboBox OAnnee )
		{
			try
			{
				int iInc = Convert.ToInt32(RecupAnRef());
					
				// Adds one entry per year from annee_ref up to the year after the current one,
				// inclusive; a reference two years back gives four entries.
				while( iInc <= DateTime.Now.Year + 1 )	// année actuelle
				{
					OAnnee.Items.Add( iInc.ToString() );
					iInc ++;
				}
			}
			catch( Exception e )
			{
				throw new commun.OException( "Initialisation de l'année de traitement interrompue" + Environment.NewLine + e.Message, e.InnerException);
			}
		}
				
		public string Recuplamda()
		{
			return RecupVariableSetting("lamda");
		}
		#endregion //fin fonctions publiques
		//********************************** fonctions privees *****************************************
		#region fonctions privees
		private string RecupPer()
		{			
			string sPer = RecupVariableSetting("periode");
			// Any value other than "1", "3" or "6", including a missing setting, is treated as
			// monthly.
			if(sPer != "6" && sPer != "3" && sPer != "1" )		// si autre chose que mois, trimestre ou semestre retenu, alors prise en compte du mois
				sPer = "1";
			return sPer;
		}
		private string RecupAnRef()
		{
			return RecupVariableSetting("annee_ref");
		}
		private string RecupSymb(string sPeriode)
		{
			string sSymb = string.Empty;
			switch( sPeriode )
			{
				case "3":
					sSymb = "T";
					break;
				case "6":
					sSymb = "S";
					break;
				case "1":
					sSymb = "M";
					break;
				default:
					sSymb = "M";
					break;
			}
			return sSymb;
		}
		#endregion //fin fonctions privees
			
		public string RenvoiAnnee(ComboBox OAnnee)
		{
			return RenvoiLib(OAnnee);
		}
			
		public string RenvoiPer(ComboBox OPeriode)
		{
			string sPeriode = OPeriode.Text;
			int iValeur;
			if(sPeriode.Trim() != string.Empty && OPeriode.Items.Contains(sPeriode))
			{
				// Position times period length gives the end month: with period "3", the third
				// entry gives (2+1)*3 = 9. Matching the typed text takes precedence over
				// SelectedIndex.
				iValeur = (OPeriode.Items.IndexOf(sPeriode) + 1) * Convert.ToInt32(RecupPer());
			}
			else
				iValeur = (OPeriode.SelectedIndex + 1) * Convert.ToInt32(RecupPer());
			
			if(iValeur < 0)
				iValeur = 1;

			// si dernier élément retenu alors période de test
			if( OPeriode.SelectedIndex == OPeriode.Items.Count - 1 )
				iValeur = 0;

			return iValeur.ToString();
		}

		public string RenvoiPerLib(ComboBox OPeriode)
		{
			return RenvoiLib(OPeriode);
		}
			
		//Méthode de lecture de variable du fichier ini				
		public string RenvoiVariableIni( string sParametre )
		{
			// The IniFile is created lazily on the first read or write, so OConfCurr must be set
			// before the first call. The same instance is then reused until Dispose.
			if(OIni == null)
				OIni = new commun.IniFile(OConfCurr.sFicIni);
			return OIni.IniReadValue( "Param", sParametre );
		}
				
		public void EcritVariableIni( string sParametre, string sValeur )
		{
			if(OIni == null)
				OIni = new commun.IniFile(OConfCurr.sFicIni);
			OIni.IniWriteValue( "Param", sParametre, sValeur );
		}
		
		private string RenvoiLib(ComboBox OCombo)
		{
			// Returns the entry that matches the typed text when there is one. Otherwise it
			// returns the selected entry, or the first entry when nothing is selected.
			string sValeur = OCombo.Text;
			int iValeur = OCombo.SelectedIndex;
			if(sValeur.Trim() != string.Empty && OCombo.Items.Contains(sValeur))
				sValeur = OCombo.Items[ OCombo.Items.IndexOf(sValeur) ].ToString();
			else if(iValeur < 0)
                sValeur = OCombo.Items[0].ToString();
			else
				sValeur = OCombo.Items[ OCombo.SelectedIndex].ToString();
			return sValeur;
		}
		
		//Fonction de récupération de variable dans le fichier de conf
		

		public Color RecupBackGrdCfg()
		{
			Color oColor = Color.FromKnownColor(KnownColor.Control);
			try
			{
				// Expects "R,G,B" with each part 0–255. A missing setting, too few parts or an
				// out-of-range value is caught and leaves the Control system colour.
				string[] oArray = RecupVariableSetting("background").Split(new char[]{','});
				oColor = Color.FromArgb(Convert.ToByte(oArray[0]), Convert.ToByte(oArray[1]), Convert.ToByte(oArray[2]));
			}
			catch{}
			return oColor;
		}
		public string RecupVariableSetting(string sBalise)
		{
			return System.Configuration.ConfigurationSettings.AppSettings[ sBalise ];
		}
		public void Dispose()
		{
            OIni = null;
		}
	}
}
