using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.CodeDom.Compiler;


namespace Quatevia.Common.ePmsiInfo
{
    /// <summary>
    /// Permet de recup la signature des fichiers provenant de l'epmsi
    /// </summary>
    /// 
    public class Signature
    {

        #region variables
        private char[] saCar = {'0','1','2','3','4','5','6','7','8','9',
								'A','B','C','D','E','F','G','H','I','J',
								'K','L','M','N','O','P','Q','R','S','T',
								'U','V'};
        #endregion

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        public Signature()
        {
			
        }

        #region Méthodes publiques

        public bool VerifSignature(string sNomFic, string sNomFicSignRef)
        {
            if ( sNomFic == null )
            {
                throw new ArgumentNullException(sNomFic, "Le nom du fichier " + sNomFic + " n'est pas renseigné.");
            }
            if ( sNomFicSignRef == null )
            {
                throw new ArgumentNullException(sNomFicSignRef, "Le nom du fichier " + sNomFicSignRef + " n'est pas renseigné.");
            }

            StreamReader objSr = new StreamReader(sNomFicSignRef, Encoding.Default);
            string s = objSr.ReadLine();
            objSr.Close();

            return (s == this.CalculSignature(sNomFic));
        }

        public bool VerifSignList(string[] sListFic, string sNomSignRef)
        {
            if ( sListFic == null )
            {
                throw new ArgumentNullException("Le tableau de chaîne n'est pas renseigné.");
            }
            if ( sNomSignRef == null || sNomSignRef.Length != 32 )
            {
                throw new ArgumentNullException(sNomSignRef, "Le nom du fichier n'est pas renseigné correctement.");
            }

            string sVersion = CalculVersion(sListFic);

            return (sNomSignRef == sVersion);
        }

        public string RecupFileInDir(string sDossier, string sNomFic)
        {
            string[] saFichiers;
            string sReturn = null;

            if ( sDossier == null )
            {
                throw new ArgumentNullException(sDossier, "Le dossier " + sDossier + " n' est pas renseigné.");
            }

            saFichiers = Directory.GetFiles(sDossier);

            for ( int i = 0; i < saFichiers.Length; i++ )
            {
                if ( saFichiers[i].Equals(sDossier + sNomFic) )
                {
                    sReturn = saFichiers[i];
                }
            }

            if ( sReturn == null )
            {
                throw new NullReferenceException("Le fichier " + sDossier + sNomFic + " ne se trouve pas dans le dossier.");
            }

            return (sReturn);
        }

        /// <summary>
        /// Permet aussi de tester la valeur de retour de la signature ePMSI (cas du http:TESTFLUX)
        /// </summary>
        private string CalculSignature(string sNomFic)
        {
            string sVersion = "";
            if ( sNomFic == null )
            {
                throw new ArgumentNullException(sNomFic, "Le fichier " + sNomFic + " n'est pas renseigné.");
            }

            FileStream f = new FileStream(sNomFic, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            MD5 md5 = new MD5CryptoServiceProvider();
			
            byte[] tabRes = md5.ComputeHash(f);
            f.Close();

            for ( int i = 0; i < tabRes.Length; i++ )
            {
                sVersion = sVersion + EcrireArbB32(Convertir(Convert.ToInt32(tabRes[i]), 10));
            }
			
            return sVersion;
        }

        /// <summary>
        /// méthode de calcul de la signature selon la méthode utilisé par l'epmsi (liste de chaînes en entrée)
        /// </summary>
        /// <param name="saLstFic"></param>
        /// <returns></returns>
        public string CalculVersion(string[] saLstFic)
        {
            string sVersion = "";
            TempFileCollection tempColFic = new TempFileCollection();
            tempColFic.AddFile(tempColFic.BasePath + "_THESAUS.txt", false);
            using ( StreamWriter objSw = new StreamWriter(tempColFic.BasePath + "_THESAUS.txt", false, Encoding.UTF8) )
            {
                for ( int p = 0; p < saLstFic.Length; p++ )
                {
                    objSw.WriteLine(CalculSignature(saLstFic[p]));
                }
            }
            sVersion = CalculSignature(tempColFic.BasePath + "_THESAUS.txt");
            tempColFic.Delete();
            return sVersion;
        }
        #endregion

        #region fonctions privées
        /// <summary>
        /// Converti un nombre décimal en nombre binaire
        /// </summary>
        /// <param name="nombre">nombre à convertir</param>
        /// <param name="nBits">nb de bits pour l'écriture du résultat</param>
        private string Convertir(int nombre, int nBits)
        {
            //nombre peut être positif ou nul
            if ( nombre < 0 )
            {
                throw new ArgumentOutOfRangeException(nombre.ToString());
            }
            //si c'est une division de 2 on travaille sur les restes
            if ( nombre / 2 == 0 )
            {
                return Convert.ToString(nombre % 2).PadLeft(nBits, '0');
            }
            //réapplique la fonction récursive tant que N n'est pas divisible par 2.
            return Convertir(nombre / 2, nBits - 1) + Convert.ToString(nombre % 2);

        }

        /// <summary>
        /// converti un nb binaire (de 5 bits) en nb décimal
        /// </summary>
        private int ConvertirBinDec(string s)
        {
            int result = 0;
            //contrôle du format binaire (0 ou 1)
            for ( int j = 0; j < s.Length; j++ )
            {
                if ( !s.Substring(j, 1).Equals("0") && !s.Substring(j, 1).Equals("1") )
                {
                    throw new ArgumentException("Format binaire des bits non conforme", s);
                }
                result = Convert.ToInt32(s.Substring(j, 1)) + 2 * result;
            }

            if ( result < 0 )
            {
                throw new ArgumentOutOfRangeException(s);
            }

            return result;
        }

        /// <summary>
        /// Ecriture en base 32 d'un nombre binaire
        /// </summary>
        private string EcrireArbB32(string bNombre)
        {
            string sResult = "";
            int taille;
            int i;
            string sNombre = "";

            taille = bNombre.Length;
            if ( taille % 5 != 0 )
            {
                taille = ((taille / 5) + 1) * 5;
            }

            sNombre = bNombre.PadLeft(taille, '0');

            for ( i = 0; i < taille / 5; i++ )
            {
                sResult = sResult + saCar[ConvertirBinDec(sNombre.Substring(5 * i, 5))];
            }
            return sResult;

        }

        #endregion
	

    }
}
