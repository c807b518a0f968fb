using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quatevia.Magiclib;
using System.IO;
using Quatevia.Outils.Crypto;
using Quatevia.Commun.ParametrageRepertoire;
using commun;
using commun.facture;

namespace traitement
{
    /// <summary>
    /// Classe anonymisation
    /// </summary>
    public class OAnonymisation
    {
        public class OFmtANO_INT
        {
            #region constante

            #region Position

            const int POS_CRSecu = 19;
            const int POS_CRDateN = 20;
            const int POS_CRSex = 21;
            const int POS_CRAdmin = 22;
            const int POS_NUMANO = 23;
            const int POS_NUMANO_IND = 60;
            const int POS_NUMADMIN = 40;

            #endregion Position

            #region Lg
            const int LG_CR = 1;
            const int LG_NUMANO = 17;
            const int LG_NUMADMIN = 20;

            #endregion Lg
            #endregion constante

            #region property lecture

            private string sEngtSsrhab = string.Empty;

            public string sCRSec { get { return sEngtSsrhab.Substring(POS_CRSecu, LG_CR); } }
            public string sCRDatnais { get { return sEngtSsrhab.Substring(POS_CRDateN, LG_CR); } }
            public string sCRSex { get { return sEngtSsrhab.Substring(POS_CRSex, LG_CR); } }
            public string sCRAdm { get { return sEngtSsrhab.Substring(POS_CRAdmin, LG_CR); } }
            public string sNumANO { get { return sEngtSsrhab.Substring(POS_NUMANO, LG_NUMANO); } }
            public string sNumANO_IND { get { return sEngtSsrhab.Substring(POS_NUMANO_IND, LG_NUMANO); } }
            public string sNumAdmin { get { return sEngtSsrhab.Substring(POS_NUMADMIN, LG_NUMADMIN).Trim(); } }

            #endregion property lecture

            #region methode

            public void Init(string sEnrgt)
            {
                sEngtSsrhab = sEnrgt;
            }

            public void Dispose()
            {
                sEngtSsrhab = null;
            }

            #endregion methode
        }

        #region variable

        //Fichier de configuration
        private configuration.OConfig MyConfig;

        // Fichier des Retours avec identifiés
        private string FicEnt;

        //Fichier de sortie avec IPP anonymisés : Nouvelle identification du patient
        //Fichier définitif
        private string FicAnoDef;
        private string FicAno;

        //declaration de l'objet de type ORSFType
        private ORSFType ORSFCurr;

        //Buffer intermediaire
        private StringBuilder sbInter;

        // Numéro de séjour Chiffré
        private string sSignCurr;

        //declaration de l'objet de type Magic
        private Magic OMagic;

        #endregion variable

        #region constructeur

        /// <summary>
        /// Constructeur sans paramètre
        /// </summary>
        public OAnonymisation()
        {
            ORSFCurr = new ORSFType();
            sbInter = new StringBuilder(255);
            OMagic = new Magic();
        }

        #endregion constructeur

        #region Property

        /// <summary>
        /// Fichier de configuration
        /// </summary>
        public configuration.OConfig OCnfCurr
        {
            get { return MyConfig; }
            set { MyConfig = value; }
        }

        /// <summary>
        /// Fichier des Retours avec identifiés
        /// </summary>
        public string sFicUtil //prop = propriété public de FicEnt
        {
            get { return FicEnt; }
            set { FicEnt = value; }
        }

        //nom du fichier  de delaidroitdebase
        public string sFicDelai { get; set; }

        /// <summary>
        /// Nom du fichier intermédiaire d'anonymisation
        /// </summary>
        public string sFicAnoTemp
        {
            // le nom du fichier temporaire  anohosp.int.txt
            get { return OCnfCurr.sDirWks + "\\anohosp.int.txt"; }
        }

        /// <summary>
        /// Nom du fichier intermédiaire de decryptage
        /// </summary>
        public string sFicVidHosp
        {
            // nom du fichier temporaire vidhosp.int.txt
            get { return OCnfCurr.sDirWks + "\\vidhosp.int.txt"; }
        }

        /// <summary>
        /// Fichier de sortie avec IPP anonymisés : Nouvelle identification du patient
        /// </summary>
        public string sFicAnoDef
        {
            get { return FicAnoDef; }
            set { FicAnoDef = "\\" + value + ".rsfa"; }
        }

        ///<summary>
        /// Fichier de sortie des IPP chiffré-non chiffré
        ///</summary>
        public string sFicAno
        {
            get { return FicAno; }
            set { FicAno = "\\" + value + ".ano-ace"; }
        }

        // Table de concordance
        public Dictionary<string, string> MyDico { get; set; }

        #endregion Property

        #region Methode

        /// <summary>
        /// Mise à jour des paramètes à sauvegarder (nom du fichier, ...)
        /// </summary>
        /// <param name="sParametres">Valeur du paramétrage</param>
        public void MajParam(string sParametres)
        {
            sFicAnoDef = sParametres;
            sFicAno = sParametres;
        }

        private string RecupVidHosp(string sEnrgt)
        {
            //efface tous les caractères de sbInter
            sbInter.Remove(0, sbInter.Length);

            //NUMSECU
            sbInter.Append(sEnrgt.Substring(OFmtRSFACE_A_2017.POS_NUM_SECU, OFmtRSF_A2008.LG_NUM_SECU));

            //CLEFSECU
            sbInter.Append(sEnrgt.Substring(OFmtRSFACE_A_2017.POS_CLE_NUM_SECU, OFmtRSF_A2008.LG_CLE_NUM_SECU));

            //zone non renseignée
            sbInter.Append(string.Empty.PadLeft(4, ' '));

            //DATENAIS
            sbInter.Append(sEnrgt.Substring(OFmtRSFACE_A_2017.POS_DAT_NAIS, OFmtRSF_A2008.LG_DATE));

            //SEXE
            sbInter.Append(sEnrgt.Substring(OFmtRSFACE_A_2017.POS_SEXE, OFmtRSF_A2008.LG_SEXE));

            //IDENTIF
            sbInter.Append("00000000000000000000");

            //VERSION
            sbInter.Append("V011");

            sbInter.Append(string.Empty.PadLeft(9, ' '));

            //NUMSECU IND
            sbInter.Append(sEnrgt.Substring(OFmtRSFACE_A_2017.POS_NUM_SECU_IND, OFmtRSF_A2008.LG_NUM_SECU));

            //CLEFSECU IND
            sbInter.Append(sEnrgt.Substring(OFmtRSFACE_A_2017.POS_CLE_NUM_SECU_IND, OFmtRSF_A2008.LG_CLE_NUM_SECU));

            //FILLER
            sbInter.Append(string.Empty.PadLeft(214, ' '));

            return sbInter.ToString();
        }

        /// <summary>
        /// Chainage intermédiaire : fichier temporaire
        /// </summary>
        public void CreaAnoInter()
        {
            //recupère le fichier utilisateur
            System.IO.StreamReader MyFileExtract = new System.IO.StreamReader(sFicUtil, Encoding.Default);

            //la variable FicAnoTemp = c'est le fichier anohosp.int.txt (ouvert dans le try)
            System.IO.StreamWriter MyFileEntAno = null;

            //chaine de caractères pour lire les enrgt du fichier par defaut
            string enrgt = string.Empty;

            //objet OFmtANO_INT
            OFmtANO_INT FmtObjIdCurrent = new OFmtANO_INT();

            //Signature de l'IPP NON anonymisé
            string sSign = string.Empty;

            //declaration  la variable sSession de type string
            string sSession = string.Empty;

            //declaration de la variable sDateEnt de type string
            string sDateEnt = string.Empty;

            //declaration de la variable sDateSor de type string
            string sDateSor = string.Empty;

            string sRgNaissance = string.Empty;
            string sRgBeneficiaire = string.Empty;
            string sNatOperation = string.Empty;
            string sFiness = string.Empty;
            string sFinessGeo = string.Empty;

            try
            {
                MyFileEntAno = new System.IO.StreamWriter(sFicAnoTemp, false, Encoding.Default);
                OMagic.Init();

                //première ligne
                if ((enrgt = MyFileExtract.ReadLine()) != null)
                {
                    //transforme la ligne en enrgt
                    ORSFCurr.Typage(enrgt.Substring(0, 1));

                    //si le type est 'A' (une ligne X n'est pas traitée)
                    if (ORSFCurr.sFmt == "A")
                    {
                        //val present dans l'enrgt
                        sSession = enrgt.Substring(OFmtRSFACE_A_2017.POS_NUM_SEQUENTIEL + 1, OFmtRSFACE_A_2017.LG_NUM_SEQUENTIEL);
                        sDateEnt = enrgt.Substring(OFmtRSFACE_A_2017.POS_DATE_ENT, OFmtRSF_A2008.LG_DATE);
                        sDateSor = enrgt.Substring(OFmtRSFACE_A_2017.POS_DATE_SOR, OFmtRSF_A2008.LG_DATE);
                        sNatOperation = enrgt.Substring(OFmtRSFACE_A_2017.POS_NATOPERATION, OFmtRSFACE_A_2017.LG_NATOPERATION);
                        sRgNaissance = enrgt.Substring(OFmtRSFACE_A_2017.POS_RGNAISSANCE, OFmtRSFACE_A_2017.LG_RGNAISSANCE);
                        sRgBeneficiaire = enrgt.Substring(OFmtRSFACE_A_2017.POS_RGBENEFICIAIRE, OFmtRSFACE_A_2017.LG_RGBENEFICIAIRE);
                        sFiness = enrgt.Substring(OFmtRSF_A2008.POS_FINESS, OFmtRSF_A2008.LG_FINESS);
                        sFinessGeo = enrgt.Substring(OFmtRSFACE_A_2017.POS_FINESSGEO, OFmtRSF_A2008.LG_FINESS);

                        AnoEnrgt(RecupVidHosp(enrgt));

                        FmtObjIdCurrent.Init(sSignCurr);
                        sSign = CalcIdSej(FmtObjIdCurrent.sNumANO, sDateEnt);

                        /*nouveau fichier anohosp.int.txt dans WKS*/
                        MyFileEntAno.WriteLine("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}", FmtObjIdCurrent.sCRSec, FmtObjIdCurrent.sCRDatnais, FmtObjIdCurrent.sCRSex, FmtObjIdCurrent.sCRAdm, sSign.Substring(5, 1), FmtObjIdCurrent.sNumANO, sSign.Substring(0, 5), sSession, FmtObjIdCurrent.sNumANO_IND, sDateEnt, sDateSor, sRgBeneficiaire, sRgNaissance, MagicSign.MagicSign_32(MyDico[sSession] + sDateEnt + sDateSor + sFiness + sFinessGeo + sNatOperation), string.Empty.PadLeft(9, ' '));
                    }
                }

                while ((enrgt = MyFileExtract.ReadLine()) != null)//tant qu'il y a des lignes
                {
                    //transforme la ligne en enrgt valide
                    ORSFCurr.Typage(enrgt.Substring(0, 1));

                    //si le type est 'A'
                    if (string.Compare(ORSFCurr.sFmt, 0, "A", 0, 1) == 0)
                    {
                        sSession = enrgt.Substring(OFmtRSFACE_A_2017.POS_NUM_SEQUENTIEL + 1, OFmtRSFACE_A_2017.LG_NUM_SEQUENTIEL);
                        sDateEnt = enrgt.Substring(OFmtRSFACE_A_2017.POS_DATE_ENT, OFmtRSF_A2008.LG_DATE);
                        sDateSor = enrgt.Substring(OFmtRSFACE_A_2017.POS_DATE_SOR, OFmtRSF_A2008.LG_DATE);
                        sNatOperation = enrgt.Substring(OFmtRSFACE_A_2017.POS_NATOPERATION, OFmtRSFACE_A_2017.LG_NATOPERATION);
                        sRgNaissance = enrgt.Substring(OFmtRSFACE_A_2017.POS_RGNAISSANCE, OFmtRSFACE_A_2017.LG_RGNAISSANCE);
                        sRgBeneficiaire = enrgt.Substring(OFmtRSFACE_A_2017.POS_RGBENEFICIAIRE, OFmtRSFACE_A_2017.LG_RGBENEFICIAIRE);
                        sFiness = enrgt.Substring(OFmtRSF_A2008.POS_FINESS, OFmtRSF_A2008.LG_FINESS);
                        sFinessGeo = enrgt.Substring(OFmtRSFACE_A_2017.POS_FINESSGEO, OFmtRSF_A2008.LG_FINESS);
                        AnoEnrgt(RecupVidHosp(enrgt));

                        FmtObjIdCurrent.Init(sSignCurr);
                        sSign = CalcIdSej(FmtObjIdCurrent.sNumANO, sDateEnt);

                        /*nouveau fichier anohosp.int.txt dans WKS*/
                        MyFileEntAno.WriteLine("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}", FmtObjIdCurrent.sCRSec, FmtObjIdCurrent.sCRDatnais, FmtObjIdCurrent.sCRSex, FmtObjIdCurrent.sCRAdm, sSign.Substring(5, 1), FmtObjIdCurrent.sNumANO, sSign.Substring(0, 5), sSession, FmtObjIdCurrent.sNumANO_IND, sDateEnt, sDateSor, sRgBeneficiaire, sRgNaissance, MagicSign.MagicSign_32(MyDico[sSession] + sDateEnt + sDateSor + sFiness + sFinessGeo + sNatOperation), string.Empty.PadLeft(9, ' '));
                    }
                }
                return;
            }

            catch (OException Err) //Capturer les erreurs
            {
                throw new OException("ANONYMISATION: " + Err.Message);
            }

            finally
            {
                // fermeture de anohosp.int.txt
                if (MyFileEntAno != null)
                    MyFileEntAno.Close();

                //fermer le fichier utilisateur
                MyFileExtract.Close();

                enrgt = null;
                sSign = null;
                FmtObjIdCurrent.Dispose();
                FmtObjIdCurrent = null;
                sDateEnt = null;
                sDateSor = null;
                sSession = null;
                OMagic.Cleanup();
            }
        }

        public void CreaAnoInterVidHosp()
        {
            CreaVidHosp();
            CreaAnohosp();
        }

        /// <summary>
        /// Génération du fichier temporaire d'anonymisation à partir des données d'identification saisi
        /// </summary>
        private void CreaVidHosp()//fichier temporaire = vidhosp.int.txt
        {
            System.IO.StreamReader MyFileExtract = new System.IO.StreamReader(sFicUtil, Encoding.Default);

            System.IO.StreamWriter MyFileVidHosp = new System.IO.StreamWriter(sFicVidHosp, false, Encoding.Default);

            //enrgt = enregistrement
            //déclaration var de chaines vides
            string enrgt = string.Empty, enrgtVidHosp = "";

            try
            {
                //première ligne
                if ((enrgt = MyFileExtract.ReadLine()) != null)
                {
                    // le typage transforme la ligne en un type precis
                    ORSFCurr.Typage(enrgt.Substring(0, 1));

                    // une ligne X de 59 caractères n'est pas reprise
                    if (!(enrgt.Length == ORSF.ENTETE && ORSFCurr.sFmt == "X"))
                    {
                        //Si le type de l'enrgt saisi est egal à "A"
                        if (ORSFCurr.sFmt == "A")
                        {
                            // extrait l'enrgt et le transforme en VIDHOSP
                            enrgtVidHosp = RecupVidHosp(enrgt);
                        }

                        // puis il insére dans le fichier vidhosp.int.txt
                        MyFileVidHosp.WriteLine(enrgtVidHosp);
                    }
                }

                while ((enrgt = MyFileExtract.ReadLine()) != null)
                {
                    ORSFCurr.Typage(enrgt.Substring(0, 1));

                    if (string.Compare(ORSFCurr.sFmt, 0, "A", 0, 1) == 0)
                        enrgtVidHosp = RecupVidHosp(enrgt);

                    MyFileVidHosp.WriteLine(enrgtVidHosp);
                }

                return;
            }

            catch (OException Err) //Capturer les erreurs
            {
                throw new OException("ANONYMISATION: " + Err.Message);
            }

            finally
            {
                //Fermer les fichiers
                MyFileVidHosp.Close();//--> vidhosp.int.txt
                MyFileExtract.Close();
            }
        }

        /// <summary>
        /// Génération du fichier temporaire d'anonymisation à partir du vidhosp
        /// </summary>
        private void CreaAnohosp()
        {
            //lecture du fichier temporaire vidhosp.int.txt
            System.IO.StreamReader MyFileVidHosp = new System.IO.StreamReader(sFicVidHosp, Encoding.Default);

            //creation du fichier anohosp.int.txt
            System.IO.StreamWriter MyFileEntAno = new System.IO.StreamWriter(sFicAnoTemp, false, Encoding.Default);
            string enrgt = string.Empty;

            try
            {
                while ((enrgt = MyFileVidHosp.ReadLine()) != null)
                {
                    // envoie la ligne pour etre signée
                    AnoEnrgt(enrgt);

                    MyFileEntAno.WriteLine(sSignCurr);//insére dans le fichier temporaire--> anohosp.int.txt
                }

                return;
            }

            catch (OException Err) //Capturer les erreurs
            {
                throw new OException("ANONYMISATION: " + Err.Message);
            }

            finally
            {
                //Fermer les fichiers
                MyFileEntAno.Close();//anohosp.int.txt
                MyFileVidHosp.Close();//vidhosp.int.txt
            }
        }

        /// <summary>
        /// Mise à jour des fichiers finaux avec les IPP anonymisés
        /// </summary>
        public void CreaAno(string sDirSauvOut)
        {
            //Lecture du fichier standard
            System.IO.StreamReader MyFileExtract = new System.IO.StreamReader(sFicUtil, Encoding.Default);

            //Lecture du fichier d'IPP anonymisé, fichier des délais, fichier définitif et
            //fichier des numéros anonymisés : ouverts dans le try
            System.IO.StreamReader MyFileEntAno = null;
            System.IO.StreamReader MyFileDelai = null;
            System.IO.StreamWriter MyFileEntAnoSortant = null;
            System.IO.StreamWriter MyFileEntRAFAELA = null;

            //declaration de l'objet ORafaella
            OFmt_RAFAELA ORafaella = new OFmt_RAFAELA();

            //declaration de l'objet CodeGeoLocal de type CodeGeo
            Quatevia.PIVOINE.SERVICE.CodeGeo CodeGeoLocal = new Quatevia.PIVOINE.SERVICE.CodeGeo();

            string sEntreeExtract = string.Empty, sEntreeAnoGf = string.Empty, enrgtDelai = string.Empty, enrgtfmt = string.Empty, sFiness = string.Empty, sCodeGeoLocal = string.Empty;

            string sTypeEnrgt = string.Empty;

            try
            {
                //ouverture du fichier anohosp.int.txt en lecture
                MyFileEntAno = new System.IO.StreamReader(sFicAnoTemp, Encoding.Default);
                MyFileDelai = new System.IO.StreamReader(sFicDelai, Encoding.Default);
                MyFileEntAnoSortant = new System.IO.StreamWriter(sDirSauvOut + sFicAnoDef, false, Encoding.Default);
                MyFileEntRAFAELA = new System.IO.StreamWriter(sDirSauvOut + sFicAno, false, Encoding.Default);

                while ((sEntreeExtract = MyFileExtract.ReadLine()) != null)
                {
                    //la première car de la ligne est ignorée
                    enrgtfmt = sEntreeExtract.Substring(1);
                    ORafaella.Init(enrgtfmt);

                    sTypeEnrgt = ORafaella.sTYPE_ENRGT;

                    if (sTypeEnrgt == "A")
                    {
                        //calcul du code géographique à partir du code postal
                        sCodeGeoLocal = CodeGeoLocal.CodePost2CodeGeo(ORafaella.sCODEPOST, OCnfCurr.sDirTab + "\\codegeog.tab");

                        sFiness = ORafaella.sFINESS;

                        enrgtDelai = MyFileDelai.ReadLine();

                        string sDebut = ORafaella.sNUMSEQ + string.Empty.PadLeft(2, ' ') + ORafaella.sDEB_FMT + enrgtDelai + ORafaella.sSexe;

                        MyFileEntAnoSortant.WriteLine("{0}{1}{2}{3}{4}", sDebut, sCodeGeoLocal, ORafaella.scodeCiv_CodeGestion_FMT, string.Empty.PadLeft(32, ' '), ORafaella.sFIN_FMT);
                    }
                    else if ((sTypeEnrgt == "B") || (sTypeEnrgt == "C") || (sTypeEnrgt == "M") || (sTypeEnrgt == "H") || (sTypeEnrgt == "P"))
                    {
                        enrgtDelai = MyFileDelai.ReadLine();

                        MyFileEntAnoSortant.WriteLine("{0}{1}{2}{3}{4}", enrgtfmt.Substring(0, 8), string.Empty.PadLeft(2, ' '), enrgtfmt.Substring(8, 29), enrgtDelai, enrgtfmt.Substring(42));
                    }
                    else if ((sTypeEnrgt == "L"))
                    {
                        enrgtDelai = MyFileDelai.ReadLine();

                        MyFileEntAnoSortant.WriteLine("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}", enrgtfmt.Substring(0, 8), string.Empty.PadLeft(2, ' '), enrgtfmt.Substring(8, 37), enrgtDelai.Substring(0, 5), enrgtfmt.Substring(50, 16), enrgtDelai.Substring(5, 5), enrgtfmt.Substring(71, 16), enrgtDelai.Substring(10, 5), enrgtfmt.Substring(92, 16), enrgtDelai.Substring(15, 5), enrgtfmt.Substring(113, 16), enrgtDelai.Substring(20, 5), enrgtfmt.Substring(134));
                    }
                }

                // tant que le fichier IPP n'est pas vide on boucle
                while ((sEntreeAnoGf = MyFileEntAno.ReadLine()) != null)
                {
                    MyFileEntRAFAELA.WriteLine("{0}{1}", sFiness, sEntreeAnoGf);
                }

                return;
            }

            catch (Exception Err) //Capturer les erreurs
            {
                throw new OException("Problème dans la création du fichier de RSFA et ANO définitif" + Environment.NewLine + Err.Message, Err.InnerException);
            }

            finally
            {
                //fichier définitif
                if (MyFileEntAnoSortant != null) MyFileEntAnoSortant.Close();

                //fichier utilisateur
                MyFileExtract.Close();

                //fichier temporaire anohosp.int.txt
                if (MyFileEntAno != null) MyFileEntAno.Close();

                //fichier des numéros anonymisés
                if (MyFileEntRAFAELA != null) MyFileEntRAFAELA.Close();

                //fichier des délais
                if (MyFileDelai != null) MyFileDelai.Close();

                CodeGeoLocal.LibFlux();

                ORafaella.Dispose();
                ORafaella = null;

                sEntreeExtract = null;
                enrgtfmt = null;
                sFiness = null;
                sEntreeAnoGf = null;
                sCodeGeoLocal = null;
            }
        }

        /// <summary>
        /// Anonymisation d'un enregistrement
        /// </summary>
        /// <param name="sEnrgt">Ligne à anonymiser</param>
        private void AnoEnrgt(string sEnrgt)
        {
            try
            {
                OMagic.VidHosp = sEnrgt;
                OMagic.Process();

                sSignCurr = OMagic.AnoHosp;
            }

            //Capturer les erreurs
            catch (OException Err)
            {
                sSignCurr = string.Empty;
                throw new OException("Disquette Image FOIN: " + Err.Message);
            }
        }
        public static string CalcIdSej(string IPP, string DateRef)
        {
            try
            {
                DateTime Dat1;

                Dat1 = DateTime.Parse(DateRef.Substring(0, 2) + "/" + DateRef.Substring(2, 2) + "/" + DateRef.Substring(4, 4));
                if (Dat1.Year < 1940)
                    return "XXXXX2";//problème sur la date de référence

                int i, j1, j2, j3;
                DateTime Dat2;
                TimeSpan Delta;

                i = 0;
                for (int j = 0; j < 17; j++)
                {
                    i += IPP[j];
                }

                j1 = i % 27 + 1;
                j2 = i % 11 + 1;
                j3 = 1940 + i % 11;

                Dat2 = DateTime.Parse(j1.ToString().PadLeft(2, '0') + "/" + j2.ToString().PadLeft(2, '0') + "/" + j3.ToString().PadLeft(4, '0'));
                Delta = Dat1.Subtract(Dat2);

                return Delta.Duration().TotalDays.ToString().PadLeft(5, '0') + "0";
            }

            catch
            {
                return "XXXXX1";
            }
        }

        /// <summary>
        /// Destructeur
        /// </summary>
        public void Dispose()
        {
            FicEnt = null;
            FicAnoDef = null;
            ORSFCurr = null;
            sbInter = null;
            sSignCurr = null;

            if (OCnfCurr != null)
            {
                File.Delete(sFicAnoTemp);//supprime le fichier anohosp.int
                File.Delete(sFicVidHosp);//supprime le fichier vidhosp.int
            }
        }
        #endregion Methode
    }
}
