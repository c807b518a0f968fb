/*
 * Describes fixed-width RSF records as tables of field positions and lengths, with one class per
 * record letter and format year; the A record has the most detailed tables. The OFmtRSF_* classes
 * hold only static int values and their constructors do nothing, so callers read each value
 * through a class name. ORSF holds the settings a reader needs for one record type: the letter,
 * the expected length, an alternate length, the insured-number position and up to five date
 * positions. Each ORSFType* subclass fills these from a record letter in its Typage method, for
 * one format year. Until Typage runs, sFmt is null and the other settings are 0, except the two
 * FINESS positions. ORSFType2012 takes some positions from the 2008 MCO tables, and ORSFType2016
 * and ORSFType2017 take some from the OFmtRSFACE_A_2016 and OFmtRSFACE_A_2017 tables.
 */
namespace commun.facture
{
    //--------------------------------
    //           FORMAT RSF A 2008 
    //-------------------------------

    public class OFmtRSF_A2008
    {
        public OFmtRSF_A2008()
        { }
        
        /// <summary>
        /// The values read as 1-based positions: FINESS starts at 1 and runs LG_FINESS 9 characters
        /// to position 9, and ORSF places the geographic FINESS right after it, at 10. Being static
        /// and not readonly, each value is one shared slot for the whole process.
        /// </summary>
        public static int POS_FINESS = 1;
        /// <summary>
        /// OFmtRSFACE_A_2016 and OFmtRSFACE_A_2017 declare their own POS_NUM_ENTREE of 39. That
        /// hides this 30 only when read through those class names; through this class or the other
        /// subclasses it stays 30.
        /// </summary>
        public static int POS_NUM_ENTREE = 30;
        public static int LG_NUMADMINSEJ = 20;
        public static int LG_NUM_SECU = 13;
        public static int LG_CLE_NUM_SECU = 2;
        public static int LG_FINESS = 9;
        public static int LG_DATE = 8;
        public static int LG_SEXE = 1;
        public static int LG_CODCIV = 1;
        public static int LG_CODGESTION = 2;
    }
    //SSR
    public class OFmtRSF_A_SSR2008 : OFmtRSF_A2008
    {
        public OFmtRSF_A_SSR2008()
        { }
        /// <summary>
        /// NUMADMINSEJ at 9 with LG_NUMADMINSEJ 20 spans 9 to 28, and the inherited POS_NUM_ENTREE
        /// 30 with this length 9 spans 30 to 38.
        /// </summary>
        public static int LG_NUM_ENTREE = 9;
        public static int POS_NUMADMINSEJ = 9;
        public static int POS_NUM_SECU = 21;
        public static int POS_DAT_NAIS = 53;
        public static int POS_SEXE = 19;
    }

    /// <summary>
    /// MCO A layout traced: NUM_SECU spans 12 to 24 (LG_NUM_SECU 13), NUM_SEQUENTIEL 30 to 37,
    /// birth date 47 to 54, entry 56 to 63 and exit 64 to 71, each date being LG_DATE 8 long.
    /// </summary>
    public class OFmtRSF_A_MCO2008 : OFmtRSF_A2008
    {
        public OFmtRSF_A_MCO2008()
        { }
        public static int LG_NUM_ENTREE = 9;
        public static int POS_NUM_SECU = 12;
        public static int POS_DAT_NAIS = 47;
        public static int POS_SEXE = 10;
        public static int LG_NUM_SEQUENTIEL = 8;
        public static int POS_NUM_SEQUENTIEL = 30;
        public static int POS_DATE_ENT = 56;
        public static int POS_DATE_SOR = 64;

    }

    /// <summary>
    /// Same as the MCO 2008 A layout except for CODCIV at 11 and the key at 25, right after
    /// NUM_SECU ends at 24. The birth, entry and exit dates each start one place later (47→48,
    /// 56→57, 64→65).
    /// </summary>
    public class OFmtRSFACE_A_2009 : OFmtRSF_A2008
    {
        public OFmtRSFACE_A_2009()
        { }
        public static int LG_NUM_ENTREE = 9;
        public static int POS_NUM_SECU = 12;
        public static int POS_CLE_NUM_SECU = 25;
        public static int POS_DAT_NAIS = 48;
        public static int POS_SEXE = 10;
        public static int POS_CODCIV = 11;
        public static int LG_NUM_SEQUENTIEL = 8;
        public static int POS_NUM_SEQUENTIEL = 30;
        public static int POS_DATE_ENT = 57;
        public static int POS_DATE_SOR = 65;

    }

    //RSF 2014
    public class OFmtRSFACE_A_2014 : OFmtRSF_A2008
    {
        public OFmtRSFACE_A_2014()
        { }
        /// <summary>
        /// Every position matches OFmtRSFACE_A_2009 field for field; CODGESTION and GDREGIME are
        /// the additions. Each trailing number is the value minus one.
        /// </summary>
        public static int LG_NUM_ENTREE = 9;
        public static int POS_NUM_SECU = 12;          //11
        public static int POS_CLE_NUM_SECU = 25;      //24
        public static int POS_DAT_NAIS = 48;          //47
        public static int POS_SEXE = 10;              //9
        public static int POS_CODCIV = 11;            //10
        
        public static int LG_NUM_SEQUENTIEL = 8;
        
        public static int POS_NUM_SEQUENTIEL = 30;    //29
        public static int POS_DATE_ENT = 57;          //56
        public static int POS_DATE_SOR = 65;          //64


        public static int POS_CODGESTION = 144;       //143
        public static int POS_GDREGIME = 46;          //45

    }

    //RSF 2016
    public class OFmtRSFACE_A_2016 : OFmtRSF_A2008
    {
        public OFmtRSFACE_A_2016()
        { }
        /// <summary>
        /// Every A field shared with 2014 sits 9 places further on (NUM_SECU 12→21, DAT_NAIS 48→57,
        /// DATE_ENT 57→66, CODGESTION 144→153, GDREGIME 46→55). That matches a 9-character field at
        /// POS_FINESSGEO 10, right after the FINESS at 1 to 9.
        /// </summary>
        public static int LG_NUM_ENTREE = 9;
        /// <summary>
        /// Shares start 39 with POS_NUM_SEQUENTIEL, although LG_NUM_ENTREE is 9 and
        /// LG_NUM_SEQUENTIEL is 8.
        /// </summary>
        public static int POS_NUM_ENTREE = 39;        //38
        public static int POS_FINESSGEO = 10;         //10
        /// <summary>
        /// Traced: NUM_SECU spans 21 to 33, its key 34 to 35 and RGBENEFICIAIRE 36 to 38, so
        /// NUM_ENTREE begins at 39.
        /// </summary>
        public static int POS_NUM_SECU = 21;          //20
        public static int POS_CLE_NUM_SECU = 34;      //33
        public static int POS_DAT_NAIS = 57;          //56
        public static int POS_SEXE = 19;              //18
        public static int POS_CODCIV = 20;            //19

        public static int LG_NUM_SEQUENTIEL = 8;
        
        public static int POS_NUM_SEQUENTIEL = 39;           //38
        /// <summary>
        /// These are alternatives to the start at 39 for CBMH and RSF PL records; nothing in this
        /// class selects among the three.
        /// </summary>
        public static int POS_NUM_SEQUENTIEL_RSF_CBMH = 37;  //36: CBMH
        public static int POS_NUM_SEQUENTIEL_RSF_PL = 19;    //18: RSF PL
        
        public static int POS_DATE_ENT = 66;          //65
        public static int POS_DATE_SOR = 74;          //73


        public static int POS_CODGESTION = 153;       //152
        public static int POS_GDREGIME = 55;          //54

        /// <summary>
        /// The birth date spans 57 to 64 and is followed by this one-character field at 65. The
        /// entry date then spans 66 to 73 and the exit date 74 to 81.
        /// </summary>
        public static int LG_RGNAISSANCE = 1;
        public static int POS_RGNAISSANCE = 65;       //64

        public static int LG_RGBENEFICIAIRE = 3;
        public static int POS_RGBENEFICIAIRE = 36;    //35

    }

    //RSF 2017
    public class OFmtRSFACE_A_2017 : OFmtRSF_A2008
    {
        public OFmtRSFACE_A_2017()
        { }

        /// <summary>
        /// Compared with 2016, fields from the birth date on move 18 places (57→75, 66→84, 55→73,
        /// 65→83) and CODGESTION moves 19 (153→172). Every position up to 39 is unchanged.
        /// </summary>
        public static int LG_NUM_ENTREE = 9;
        public static int POS_NUM_ENTREE = 39;        //38
        public static int POS_FINESSGEO = 10;         //10
        public static int POS_NUM_SECU = 21;          //20
        public static int POS_CLE_NUM_SECU = 34;      //33

        /// <summary>
        /// A second insured number spans 48 to 60 with LG_NUM_SECU 13, followed by its key at 61 to
        /// 62. It starts right after NUM_ENTREE, which spans 39 to 47.
        /// </summary>
        public static int POS_NUM_SECU_IND = 48;      //47
        public static int POS_CLE_NUM_SECU_IND = 61;  //60


        /// <summary>
        /// Birth date 75 to 82, RGNAISSANCE at 83, entry date 84 to 91, exit date 92 to 99.
        /// </summary>
        public static int POS_DAT_NAIS = 75;          //74
        public static int POS_SEXE = 19;              //18
        public static int POS_CODCIV = 20;            //19

        public static int LG_NUM_SEQUENTIEL = 8;
        
        public static int POS_NUM_SEQUENTIEL = 39;           //38
        /// <summary>
        /// A single alternate start replaces the separate 2016 CBMH and PL positions; the 2016 PL
        /// start of 19 has no counterpart here.
        /// </summary>
        public static int POS_NUM_SEQUENTIEL_RSF_CBMHPL = 37;  //36: CBMH ou RSF PL
        
        public static int POS_DATE_ENT = 84;          //83
        public static int POS_DATE_SOR = 92;          //91


        public static int POS_CODGESTION = 172;       //171
        public static int POS_GDREGIME = 73;          //72

        public static int LG_RGNAISSANCE = 1;
        public static int POS_RGNAISSANCE = 83;       //82

        public static int LG_RGBENEFICIAIRE = 3;
        public static int POS_RGBENEFICIAIRE = 36;    //35

        public static int LG_NATOPERATION = 1;
        public static int POS_NATOPERATION = 64;      //63
    }


    //--------------------------------
    //           FORMAT RSF B 2008 
    //-------------------------------
    public class OFmtRSF_B2008
    {
        public OFmtRSF_B2008()
        { }
        public static int LG_DATE = 8;
    }

    //SSR
    public class OFmtRSF_B_SSR2008 : OFmtRSF_B2008
    {
        public OFmtRSF_B_SSR2008()
        { }
        
        /// <summary>
        /// The end date starts right where the entry date stops: 40 + LG_DATE 8 = 48.
        /// </summary>
        public static int POS_DAT_ENT = 40;
        public static int POS_DAT_FIN = 48;
    }


    //--------------------------------
    //           FORMAT RSF I 2008 
    //-------------------------------
    public class OFmtRSF_I2008
    {
        public OFmtRSF_I2008()
        { }
        public static int LG_DATE = 8;
    }

    //SSR
    public class OFmtRSF_I_SSR2008 : OFmtRSF_I2008
    {
        public OFmtRSF_I_SSR2008()
        { }

        /// <summary>
        /// As in the B table, 35 + LG_DATE 8 = 43, so the two dates are contiguous.
        /// </summary>
        public static int POS_DAT_ENT = 35;
        public static int POS_DAT_FIN = 43;
    }


    //--------------------------------
    //           FORMAT RSF P 2008 
    //-------------------------------
    public class OFmtRSF_P2008
    {
        public OFmtRSF_P2008()
        { }
        public static int LG_DATE = 8;
    }

    //SSR
    public class OFmtRSF_P_SSR2008 : OFmtRSF_P2008
    {
        public OFmtRSF_P_SSR2008()
        { }
 
        public static int POS_DAT_ACT = 35;
    }


    //--------------------------------
    //           FORMAT RSF H 2008 
    //-------------------------------
    public class OFmtRSF_H2008
    {
        public OFmtRSF_H2008()
        { }
        public static int LG_DATE = 8;
    }

    //SSR
    public class OFmtRSF_H_SSR2008 : OFmtRSF_H2008
    {
        public OFmtRSF_H_SSR2008()
        { }

        public static int POS_DAT_ACT = 35;
    }


    //--------------------------------
    //           FORMAT RSF C 2008 
    //-------------------------------
    public class OFmtRSF_C2008
    {
        public OFmtRSF_C2008()
        { }
        public static int LG_DATE = 8;
        public static int LG_MT_RMBT_AMC = 7;
    }

    //SSR
    public class OFmtRSF_C_SSR2008 : OFmtRSF_C2008
    {
        public OFmtRSF_C_SSR2008()
        { }

        public static int POS_DAT_ACT = 41;
    }

    //MCO
    public class OFmtRSF_C_MCO2008 : OFmtRSF_C2008
    {
        public OFmtRSF_C_MCO2008()
        { }

        public static int POS_DAT_ACT = 45;
        /// <summary>
        /// With LG_MT_RMBT_AMC 7 the amount spans 103 to 109.
        /// </summary>
        public static int POS_MT_RMBT_AMC = 103;
    }


    //--------------------------------
    //           FORMAT RSF M 2008 
    //-------------------------------
    public class OFmtRSF_M2008
    {
        public OFmtRSF_M2008()
        { }
        public static int LG_DATE = 8;
        public static int LG_DENT = 2;
    }

    //SSR
    public class OFmtRSF_M_SSR2008 : OFmtRSF_M2008
    {
        public OFmtRSF_M_SSR2008()
        { }

        public static int POS_DAT_ACT = 40;
    }

    //MCO
    public class OFmtRSF_M_MCO2008 : OFmtRSF_M2008
    {
        public OFmtRSF_M_MCO2008()
        { }

        public static int POS_DAT_ACT = 42;
        /// <summary>
        /// One LG_DENT field of 2 characters, spanning 72 to 73.
        /// </summary>
        public static int POS_DENT_1 = 72;
    }

    /// <summary>
    /// Holds the settings for one record type, which the Typage methods of the subclasses fill in.
    /// Apart from the constants, the class itself sets only the two FINESS positions.
    /// </summary>
    public class ORSF
    {
        // Position du N°FINESS dans chaque enregistrement
        private int PosFiness = 1;
        /// <summary>
        /// 10 = PosFiness 1 + TAILLE_FINESS 9, the first position after the FINESS. It has no
        /// setter, so callers cannot change it.
        /// </summary>
        private int PosFinessGeo = 10;

        private string Type;
        /// <summary>
        /// Expected record length. Every Typage method maps an unknown letter to sFmt "X" with this
        /// length at 0.
        /// </summary>
        private int Longueur;
        /// <summary>
        /// Alternate length. ORSFType sets it 2 above iLong, ORSFType2012 sets it below iLong for
        /// A, B and C, from ORSFType2015 on it equals iLong, and ORSFType2009 never sets it.
        /// </summary>
        private int LongueurSus;
        // Position du N°Sécu dans chaque enregistrement ( saisi dans les processus )
        private int PosNumAss;
        // Gestion de l'offset pour les lignes d'injection rsfi
        private int OffSet;

        public const int ENTETE = 59;
        public const int TAILLEMIN = 104;
        public const int TAILLE_FINESS = 9;

        public ORSF()
        { }
        public string sFmt
        {
            get { return Type; }
            set { Type = value; }
        }
        public int iLong
        {
            get { return Longueur; }
            set { Longueur = value; }
        }
        public int iLongSus
        {
            get { return LongueurSus; }
            set { LongueurSus = value; }
        }
        public int iOffset
        {
            get { return OffSet; }
            set { OffSet = value; }
        }
        public int iPosNumAss
        {
            get { return PosNumAss; }
            set { PosNumAss = value; }
        }

        public int iPosDat1 { get; set; }
        public int iPosDat2 { get; set; }
        public int iPosDat3 { get; set; }
        public int iPosDat4 { get; set; }
        public int iPosDat5 { get; set; }

        public int iPosFiness
        {
            get { return PosFiness; }
        }
        public int iPosFinessGeo
        {
            get { return PosFinessGeo; }
        }
    }
    /// <summary>
    /// 2008 lengths: for every known letter iLongSus is iLong + 2 (for example 140/142 for A, 64/66
    /// for I). Only sFmt and the two lengths are written, so the position properties keep whatever
    /// the object already held.
    /// </summary>
    public class ORSFType : ORSF
    {
        // remarque : 
        // entête de taile fixe, valant 59
        // enregistrement A valant 140, sinon 142 ( CMUC )
        // enregistrement B valant 130, sinon 132 ( CMUC )
        // enregistrement C valant 110, sinon 112
        // enregistrement I valant 64, sinon 66
        // enregistrement M valant 100, sinon 102
        // enregistrement P valant 99, sinon 101
        // enregistrement H valant 80, sinon 82 
        // N'EST PAS POSE COMME REGLE DANS TOUS LES CAS

        public ORSFType()
        { }
        public void Typage( string sType)
        {

            // ToUpper makes "a" and "A" equivalent. A null sType throws NullReferenceException
            // before any field changes.
            switch ( sType.ToUpper())
            {
                case "A":
                    this.sFmt = "A";
                    this.iLong = 140;
                    this.iLongSus = 142;
                    break;
                case "B":
                    this.sFmt = "B";
                    this.iLong = 130;
                    this.iLongSus = 132;
                    break;
                case "C":
                    this.sFmt = "C";
                    this.iLong = 110;
                    this.iLongSus = 112;
                    break;
                case "I":
                    this.sFmt = "I";
                    this.iLong = 64;
                    this.iLongSus = 66;
                    break;
                case "M":
                    this.sFmt = "M";
                    this.iLong = 100;
                    this.iLongSus = 102;
                    break;
                case "P":
                    this.sFmt = "P";
                    this.iLong = 99;
                    this.iLongSus = 101;
                    break;
                case "H":
                    this.sFmt = "H";
                    this.iLong = 80;
                    this.iLongSus = 82;
                    break;
                // Both lengths become 0, so iLong 0 with sFmt "X" marks an unrecognised letter.
                default:
                    this.sFmt = "X";
                    this.iLong = 0;
                    this.iLongSus = this.iLong;
                    break;
            }
        }
    }

    /// <summary>
    /// Sets only sFmt and iLong. iLongSus is never assigned here, so it stays 0 on a new object or
    /// keeps a value set earlier.
    /// </summary>
    public class ORSFType2009 : ORSF
    {
        // remarque : 
        // entête de taile fixe, valant 59
        // enregistrement A valant 142
        // enregistrement B valant 110
        // enregistrement C valant 110
        // enregistrement I valant 999: pas de taille fixe
        // enregistrement M valant 104
        // enregistrement P valant 95
        // enregistrement H valant 88        
        public ORSFType2009()
        { }
        public void Typage(string sType)
        {

            switch (sType.ToUpper())
            {
                case "A":
                    this.sFmt = "A";
                    this.iLong = 142;
                    break;
                case "B":
                    this.sFmt = "B";
                    this.iLong = 110;
                    break;
                case "C":
                    this.sFmt = "C";
                    this.iLong = 110; 
                    break;
                case "I":
                    this.sFmt = "I";
                    this.iLong = 999;
                    break;
                case "M":
                    this.sFmt = "M";
                    this.iLong = 104;
                    break;
                case "P":
                    this.sFmt = "P";
                    this.iLong = 95; 
                    break;
                case "H":
                    this.sFmt = "H";
                    this.iLong = 88; 
                    break;
                default:
                    this.sFmt = "X";
                    this.iLong = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// The first year whose Typage also sets positions. A gets the insured number at 12, entry at
    /// 57 and birth at 48, the same values as POS_NUM_SECU, POS_DATE_ENT and POS_DAT_NAIS in the
    /// 2009 and 2014 A tables.
    /// </summary>
    public class ORSFType2012 : ORSF
    {
        // remarque : 
        // entête de taile fixe, valant 59
        // enregistrement A valant 146
        // enregistrement B valant 115
        // enregistrement C valant 117
        // enregistrement I valant 999: pas de taille fixe
        // enregistrement M valant 104
        // enregistrement P valant 95
        // enregistrement H valant 88        
        public ORSFType2012()
        { }
        public void Typage(string sType)
        {

            // Each case writes only the fields it lists. On a reused object, a call with "B" after
            // "A" leaves iPosDat2 at 48 and iPosNumAss at 12. The default clears the lengths and
            // all five dates, but not iPosNumAss.
            switch (sType.ToUpper())
            {
                case "A":
                    this.sFmt = "A";
                    this.iLong = 146;
                    this.iLongSus = 144;
                    this.iPosNumAss = 12;
                    this.iPosDat1 = 57;
                    this.iPosDat2 = 48;
                    break;
                case "B":
                    this.sFmt = "B";
                    this.iLong = 115;
                    this.iLongSus = 110;
                    this.iPosDat1 = 45;
                    break;
                case "C":
                    this.sFmt = "C";
                    this.iLong = 117;
                    this.iLongSus = 110;
                    // Reads 45 from the 2008 MCO C table; M reads 42 the same way from the MCO M
                    // table. ORSFType2015 writes these same numbers as literals.
                    this.iPosDat1 = OFmtRSF_C_MCO2008.POS_DAT_ACT;
                    break;
                case "I":
                    this.sFmt = "I";
                    this.iLong = 999;
                    this.iLongSus = 999;
                    this.iPosDat1 = 0;
                    break;
                case "M":
                    this.sFmt = "M";
                    this.iLong = 104;
                    this.iLongSus = 104;
                    this.iPosDat1 = OFmtRSF_M_MCO2008.POS_DAT_ACT;
                    break;
                case "P":
                    this.sFmt = "P";
                    this.iLong = 95;
                    this.iLongSus = 95;
                    this.iPosDat1 = 37;
                    break;
                case "H":
                    this.sFmt = "H";
                    this.iLong = 88;
                    this.iLongSus = 88;
                    this.iPosDat1 = 37;
                    break;


                // L starts with this version: five dates 18 apart at 42, 60, 78, 96 and 114. The
                // last one ends at 121 with LG_DATE 8, inside the 132 length.
                case "L":
                    this.sFmt = "L";
                    this.iLong = 132;
                    this.iLongSus = 132;
                    this.iPosDat1 = 42;
                    this.iPosDat2 = 60;
                    this.iPosDat3 = 78;
                    this.iPosDat4 = 96;
                    this.iPosDat5 = 114;
                    break;

                default:
                    this.sFmt = "X";
                    this.iLong = 0;
                    this.iLongSus = 0;
                    this.iPosDat1 = 0;
                    this.iPosDat2 = 0;
                    this.iPosDat3 = 0;
                    this.iPosDat4 = 0;
                    this.iPosDat5 = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// Positions are identical to ORSFType2012. A grows from 146 to 165, and every iLongSus now
    /// equals iLong.
    /// </summary>
    public class ORSFType2015 : ORSF
    {
        // remarque : 
        // entête de taile fixe, valant 59
        // enregistrement A valant 165
        // enregistrement B valant 115
        // enregistrement C valant 117
        // enregistrement I valant 999: pas de taille fixe
        // enregistrement M valant 104
        // enregistrement P valant 95
        // enregistrement H valant 88        
        public ORSFType2015()
        { }
        public void Typage(string sType)
        {

            switch (sType.ToUpper())
            {
                case "A":
                    this.sFmt = "A";
                    this.iLong = 165;
                    this.iLongSus = 165;
                    this.iPosNumAss = 12;
                    this.iPosDat1 = 57;
                    this.iPosDat2 = 48;
                    break;
                case "B":
                    this.sFmt = "B";
                    this.iLong = 115;
                    this.iLongSus = 115;
                    this.iPosDat1 = 45;
                    break;
                case "C":
                    this.sFmt = "C";
                    this.iLong = 117;
                    this.iLongSus = 117;
                    this.iPosDat1 = 45;
                    break;
                case "I":
                    this.sFmt = "I";
                    this.iLong = 999;
                    this.iLongSus = 999;
                    this.iPosDat1 = 0;
                    break;
                case "M":
                    this.sFmt = "M";
                    this.iLong = 104;
                    this.iLongSus = 104;
                    this.iPosDat1 = 42;
                    break;
                case "P":
                    this.sFmt = "P";
                    this.iLong = 95;
                    this.iLongSus = 95;
                    this.iPosDat1 = 37;
                    break;
                case "H":
                    this.sFmt = "H";
                    this.iLong = 88;
                    this.iLongSus = 88;
                    this.iPosDat1 = 37;
                    break;


                case "L":
                    this.sFmt = "L";
                    this.iLong = 132;
                    this.iLongSus = 132;
                    this.iPosDat1 = 42;
                    this.iPosDat2 = 60;
                    this.iPosDat3 = 78;
                    this.iPosDat4 = 96;
                    this.iPosDat5 = 114;
                    break;

                default:
                    this.sFmt = "X";
                    this.iLong = 0;
                    this.iLongSus = 0;
                    this.iPosDat1 = 0;
                    this.iPosDat2 = 0;
                    this.iPosDat3 = 0;
                    this.iPosDat4 = 0;
                    this.iPosDat5 = 0;
                    break;
            }
        }
    }

    public class ORSFType2016 : ORSF
    {
        // remarque : 
        // entête de taile fixe, valant 59
        // enregistrement A valant 174
        // enregistrement B valant 124
        // enregistrement C valant 126
        // enregistrement I valant 999: pas de taille fixe
        // enregistrement M valant 113
        // enregistrement P valant 104
        // enregistrement H valant 97        
        public ORSFType2016()
        { }
        public void Typage(string sType)
        {

            switch (sType.ToUpper())
            {
                case "A":
                    this.sFmt = "A";
                    this.iLong = 174;
                    this.iLongSus = 174;
                    // Pulls 21, 66 and 57 from OFmtRSFACE_A_2016, so editing that table changes
                    // what this case sets.
                    this.iPosNumAss = OFmtRSFACE_A_2016.POS_NUM_SECU;
                    this.iPosDat1 = OFmtRSFACE_A_2016.POS_DATE_ENT;
                    this.iPosDat2 = OFmtRSFACE_A_2016.POS_DAT_NAIS;
                    break;
                case "B":
                    this.sFmt = "B";
                    this.iLong = 124;
                    this.iLongSus = 124;
                    this.iPosDat1 = 54;
                    break;
                case "C":
                    this.sFmt = "C";
                    this.iLong = 126;
                    this.iLongSus = 126;
                    this.iPosDat1 = 54;
                    break;
                case "I":
                    this.sFmt = "I";
                    this.iLong = 999;
                    this.iLongSus = 999;
                    this.iPosDat1 = 0;
                    break;
                case "M":
                    this.sFmt = "M";
                    this.iLong = 113;
                    this.iLongSus = 113;
                    this.iPosDat1 = 51;
                    break;
                case "P":
                    this.sFmt = "P";
                    this.iLong = 104;
                    this.iLongSus = 104;
                    this.iPosDat1 = 46;
                    break;
                case "H":
                    this.sFmt = "H";
                    this.iLong = 97;
                    this.iLongSus = 97;
                    this.iPosDat1 = 46;
                    break;


                // Dates at 51, 69, 87, 105 and 123, still 18 apart; the last ends at 130, inside
                // the 141 length.
                case "L":
                    this.sFmt = "L";
                    this.iLong = 141;
                    this.iLongSus = 141;
                    this.iPosDat1 = 51;
                    this.iPosDat2 = 69;
                    this.iPosDat3 = 87;
                    this.iPosDat4 = 105;
                    this.iPosDat5 = 123;
                    break;

                default:
                    this.sFmt = "X";
                    this.iLong = 0;
                    this.iLongSus = 0;
                    this.iPosDat1 = 0;
                    this.iPosDat2 = 0;
                    this.iPosDat3 = 0;
                    this.iPosDat4 = 0;
                    this.iPosDat5 = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// Compared with ORSFType2016, the date positions for B, C, M, P, H and L move 15 places
    /// (54→69, 51→66, 46→61). The lengths of M, P, H and L also grow by 15, while A, B and C grow
    /// by 28, 31 and 26.
    /// </summary>
    public class ORSFType2017 : ORSF
    {
        // remarque : 
        // entête de taile fixe, valant 59
        // enregistrement A valant 202
        // enregistrement B valant 155
        // enregistrement C valant 152
        // enregistrement I valant 999: pas de taille fixe
        // enregistrement M valant 128
        // enregistrement P valant 119
        // enregistrement H valant 112        
        public ORSFType2017()
        { }
        public void Typage(string sType)
        {

            switch (sType.ToUpper())
            {
                case "A":
                    this.sFmt = "A";
                    this.iLong = 202;
                    this.iLongSus = 202;
                    // iPosNumAss reads the 2016 table, which gives 21, the same as
                    // OFmtRSFACE_A_2017.POS_NUM_SECU. The two dates come from the 2017 table:
                    // entry at 84 and birth at 75.
                    this.iPosNumAss = OFmtRSFACE_A_2016.POS_NUM_SECU;
                    this.iPosDat1 = OFmtRSFACE_A_2017.POS_DATE_ENT;
                    this.iPosDat2 = OFmtRSFACE_A_2017.POS_DAT_NAIS;
                    break;
                case "B":
                    this.sFmt = "B";
                    this.iLong = 155;
                    this.iLongSus = 155;
                    this.iPosDat1 = 69;
                    break;
                case "C":
                    this.sFmt = "C";
                    this.iLong = 152;
                    this.iLongSus = 152;
                    this.iPosDat1 = 69;
                    break;
                case "I":
                    this.sFmt = "I";
                    this.iLong = 999;
                    this.iLongSus = 999;
                    this.iPosDat1 = 0;
                    break;
                case "M":
                    this.sFmt = "M";
                    this.iLong = 128;
                    this.iLongSus = 128;
                    this.iPosDat1 = 66;
                    break;
                case "P":
                    this.sFmt = "P";
                    this.iLong = 119;
                    this.iLongSus = 119;
                    this.iPosDat1 = 61;
                    break;
                case "H":
                    this.sFmt = "H";
                    this.iLong = 112;
                    this.iLongSus = 112;
                    this.iPosDat1 = 61;
                    break;


                // Dates at 66, 84, 102, 120 and 138; with LG_DATE 8 the last ends at 145, inside
                // the 156 length.
                case "L":
                    this.sFmt = "L";
                    this.iLong = 156;
                    this.iLongSus = 156;
                    this.iPosDat1 = 66;
                    this.iPosDat2 = 84;
                    this.iPosDat3 = 102;
                    this.iPosDat4 = 120;
                    this.iPosDat5 = 138;
                    break;

                default:
                    this.sFmt = "X";
                    this.iLong = 0;
                    this.iLongSus = 0;
                    this.iPosDat1 = 0;
                    this.iPosDat2 = 0;
                    this.iPosDat3 = 0;
                    this.iPosDat4 = 0;
                    this.iPosDat5 = 0;
                    break;
            }
        }
    }
}
