/*
 * Turns a postal code into a five-character geographic code by looking it up in a binary table
 * file. CodePost2CodeGeo first screens the code by format and by prefix, then reads the index
 * entry for the code's first three characters and the block of four-byte records it points to. It
 * scans that block for the last two digits: a hit is turned into text by recodeg, and a miss gets
 * a default code from CodeGeoNonTrouve. The table stream and reader are static, so every instance
 * shares them. They are opened on the first lookup and closed by LibFlux, and the constructor
 * resets them to null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Quatevia.PIVOINE.SERVICE
{
    /// <summary>
    /// Ensemble des méthodes de codage géographique
    /// </summary>
    public class CodeGeo
    {
        /// <summary>
        /// on crée un variable global pour transmettre le flux lu dans le fichier
        /// </summary>
        public static FileStream fs;
        /// <summary>
        /// Reader over fs used for every table read. It is created on the first lookup from
        /// whatever stream fs holds. Only raw bytes are read, so the encoding passed to it does not
        /// change results.
        /// </summary>
        public static BinaryReader br;
       
        /// <summary>
        /// constructeur
        /// </summary>
        public CodeGeo()
        {
            // le flux ouvert par une instance précédente est fermé avant d'être oublié
            if (fs != null)
                fs.Close();
            // Clearing both static fields makes the next lookup reopen the table file from the
            // path it is given.
            fs = null;
            br = null;
        }

        /// <summary>
        /// methode utilisée pour la constitution du code geographique à partir du code en base de 256 et notation en blocs de 5 caractères
        /// </summary>
        /// <param name="trCP">code sur fichier</param>
        /// <returns>code geo</returns>
        private string recodeg(long trCP)
        {
            // Converts the 24-bit value into five characters by mixed-radix division. The weights
            // are 25289 (19 × 1331), 11³, 11², 11 and 1, so the second position uses 19 symbols
            // and the last three use 11. Example: 30000 gives 1 (rem 4711), 3 (rem 718), 5 (rem
            // 113), 10 → 'A' (rem 3), then 3, i.e. "135A3".
            string recodagepc;
            recodagepc = string.Empty;
            long varr=trCP;
            long[] tab50 = new long[5] {25289, 1331, 121, 11, 1};            
           
            string[] tab51= new string[5];
            tab51[0]="0123456789        ";
            tab51[1]="0123456789ABCDEFGHJ";
            tab51[2]="0123456789C      ";
            tab51[3]="0123456789A       ";
            tab51[4]="0123456789A       ";
           

            for (int jj = 0; jj < 5; jj++)
            {
                // The quotient picks one character from this position's symbol table. The
                // remainder is carried on to the next, smaller weight.
                recodagepc += tab51[jj].Substring(Convert.ToInt32((varr / tab50[jj])), 1);
                varr %= tab50[jj];
            }

            return (recodagepc);
        }
        
        /// <summary>
        ///  pour les codes pour passer à chaque fois sur le moteur de recherche avec valeur par défaut et garder ainsi en mémoire le taux de CP non trouvés 
        /// </summary>
        /// <param name="codePost"></param>
        /// <returns></returns>
        private string CodeGeoNonTrouve(string codePost)
        {
            // Default for codes with no table entry. Checks run top to bottom and the first
            // matching prefix wins, so the three-digit prefixes must stay ahead of the broader
            // "20", "97" and "98" tests.
            if (codePost.StartsWith("200") || codePost.StartsWith("201"))
                return "2A999";
            if (codePost.StartsWith("202") || codePost.StartsWith("206"))
                return "2B999";
            if (codePost.StartsWith("971"))
                return "9A999";
            if (codePost.StartsWith("972"))
                return "9B999";
            if (codePost.StartsWith("973"))
                return "9C999";
            if (codePost.StartsWith("974"))
                return "9D999";
            if (codePost.StartsWith("975"))
                return "9E999";
            if (codePost.StartsWith("976"))
                return "9F999";
            if (codePost.StartsWith("986"))
                return "9G999";
            if (codePost.StartsWith("987"))
                return "9H999";
            if (codePost.StartsWith("988"))
                return "9J999";
            if (codePost.StartsWith("20"))
                return "99999";
            if (codePost.StartsWith("97"))
                return "99999";
            if (codePost.StartsWith("98"))
                return "99999";

            // Any other code keeps its first two characters, e.g. "13xxx" gives "13999" and
            // "2Axxx" gives "2A999". The input has already passed the five-character format check.
            return codePost.Substring(0, 2) + "999";
        }

        /// <summary>
        /// Méthode principale du codage géographique
        /// </summary>
        /// <param name="CodePost">Code postal</param>
        /// <param name="TabBin">Table</param>
        /// <returns>Code Géo</returns>
        public string CodePost2CodeGeo(string CodePost, string TabBin)
        {
            // Upper-casing lets lower-case "2a"/"2b" pass the format check and the comparisons
            // below.
            string cp = CodePost.ToUpper();

            // cedex dans les autres pays
            string[] tabCP = new string[] { "99100", "99101", "99102", "99103", "99104",
                                            "99105", "99106", "99107", "99108", "99109",
                                            "99110", "99111", "99112", "99113", "99114",
                                            "99116", "99117", "99118", "99119", "99120",
                                            "99121", "99122", "99123", "99125", "99126",
                                            "99127", "99128", "99129", "99130", "99131",
                                            "99132", "99133", "99134", "99135", "99136",
                                            "99137", "99138", "99139", "99140", "99144",
                                            "99145", "99148", "99151", "99155", "99156",
                                            "99157", "99201", "99203", "99204", "99205",
                                            "99206", "99207", "99208", "99212", "99213",
                                            "99214", "99215", "99216", "99217", "99219",
                                            "99220", "99222", "99223", "99224", "99225",
                                            "99226", "99227", "99229", "99231", "99234",
                                            "99235", "99236", "99238", "99239", "99240",
                                            "99241", "99242", "99243", "99246", "99247",
                                            "99248", "99249", "99250", "99251", "99252",
                                            "99253", "99254", "99255", "99256", "99257",
                                            "99258", "99259", "99260", "99261", "99262",
                                            "99301", "99302", "99303", "99304", "99306",
                                            "99308", "99309", "99310", "99311", "99312",
                                            "99313", "99314", "99315", "99316", "99317",
                                            "99318", "99319", "99321", "99322", "99323",
                                            "99324", "99326", "99327", "99328", "99329",
                                            "99330", "99331", "99332", "99333", "99334",
                                            "99335", "99336", "99337", "99338", "99339",
                                            "99340", "99341", "99342", "99343", "99344",
                                            "99345", "99346", "99347", "99348", "99349",
                                            "99350", "99351", "99352", "99389", "99390",
                                            "99391", "99392", "99393", "99394", "99395",
                                            "99396", "99397", "99398", "99399", "99401",
                                            "99404", "99405", "99406", "99407", "99408",
                                            "99409", "99410", "99411", "99412", "99413",
                                            "99414", "99415", "99416", "99417", "99418",
                                            "99419", "99420", "99421", "99422", "99423",
                                            "99424", "99425", "99426", "99427", "99428",
                                            "99429", "99430", "99432", "99433", "99434",
                                            "99435", "99436", "99437", "99438", "99439",
                                            "99440", "99441", "99442", "99443", "99444",
                                            "99445", "99501", "99502", "99503", "99505",
                                            "99506", "99507", "99508", "99509", "99510",
                                            "99511", "99512", "99513", "99514", "99515",
                                            "99516", "99517", "99999" };

            

            // The pattern accepts two digits or "2A"/"2B" followed by three digits, e.g. "75008"
            // or "2A004", and anything else gives "99999". These early exits return without
            // touching the table file. Codes starting with "99" come back unchanged only when
            // listed in tabCP.
            try
            {
                // on sort si le code postal n'est pas constitué de 5 chiffres
                if (!Regex.IsMatch(cp, @"^(\d{2}|[2][AB])\d{3}$"))
                    return "99999";

                // sortie immediate l'etranger connu de la table ne doit pas être mis dans  matrice
                if ((cp.StartsWith("96")) || (cp.StartsWith("00")))
                    return "99999";

               
             // sortie immediate des cedex connu de la table
                  if(cp.StartsWith("99"))
                  {
                    if (Array.IndexOf(tabCP, cp) == -1)
                       return "99999";
                    else
                        return cp;
                   }
             
                // on test l'existence de la table
                if (File.Exists(TabBin))
                {
                    // créer le flux
                    if (fs == null)
                        fs = new FileStream(TabBin, FileMode.Open);

                    // lecture du flux
                    if (br == null)
                        br = new BinaryReader(fs, System.Text.Encoding.Default);
 
                }
                else
                    throw (new Exception("La tables indiquée n'existe pas"));

                // The file named by TabBin is opened only while fs is null. Later calls with
                // another path keep reading the first opened table until a new instance resets the
                // fields.
                try
                {
                    int pos;
                    // Layout read below: a 64-byte header, then 1020 two-byte big-endian index
                    // entries, then four-byte records.
                    const int debutheader = 64;
                    const int offset_file = 2;
                    // noligne is a 1-based index entry number. Codes from "30" upward use their
                    // first three digits plus 20 ("75008" → 770). "2A" and "2B" map to 300–309 and
                    // 310–319 by their third character ("2A004" → 300). Lower codes use their
                    // first three digits ("13001" → 130).
                    int noligne = 0;    // correspond au département
                    int indice;
                    bool retour;
                    const int TA_FINIDX = 1020;
                    const int tailleelt = 4;

                    // on teste le depertement 2A  ==> entre 0 et 20 : on ajoute 20 et 2B entre 0 et 20 on ajoute 21
                    if (String.Compare(cp, 0, "30", 0, 2) >= 0)
                        noligne = Convert.ToInt32(cp.Substring(0, 3)) + 20;
                    else
                        if (String.Compare(cp, 0, "2A", 0, 2) == 0)
                            noligne = Convert.ToInt32("30" + cp.Substring(2, 1));
                        else
                            if (String.Compare(cp, 0, "2B", 0, 2) == 0)
                                noligne = Convert.ToInt32("31" + cp.Substring(2, 1));

                            else
                                noligne = Convert.ToInt32(cp.Substring(0, 3));


                    // n dommne le début de la ligne
                    pos = (noligne - 1 ) * offset_file + debutheader;
                    // Entry noligne sits at 64 + (noligne − 1) × 2, e.g. 130 → byte 322. Two
                    // big-endian 16-bit values are read: this entry's first record number and the
                    // next entry's. So fin − deb is the number of records for this three-digit
                    // prefix.
                    fs.Seek(pos, SeekOrigin.Begin);
                    int deb = br.ReadByte() * 256 + br.ReadByte();
                    int fin = br.ReadByte() * 256 + br.ReadByte();

                    // Equal values mean no records for this prefix, so the default code is
                    // returned.
                    if ((fin - deb) != 0)
                    {
                        // Records start at byte 64 + 1020 × 2 = 2104, and record deb lies deb × 4
                        // bytes further on.
                        long trecodeg;

                      // déclaration tableau
                        byte[] trTable = new byte[(fin - deb) * tailleelt];

                        // on se positionne sur le début de la table
                        fs.Seek(TA_FINIDX * offset_file + deb * tailleelt + debutheader, SeekOrigin.Begin);

                        //alimentation du tableau
                        trTable = br.ReadBytes((fin - deb) * tailleelt);

                        // moteur de recherche dans le tableau

                        int valrech = Convert.ToInt32(cp.Substring(3, 2));
                        // Each record holds the postal code's last two digits (0–99) in its first
                        // byte and a big-endian 24-bit value in the next three. The loop steps one
                        // record at a time until the first byte equals valrech or the block ends,
                        // so the first matching record wins.
                        indice = 0;

                        // on saute de 4 en 4 on teste le premier byte de trTable
                        retour = trTable[indice] != valrech;
                        while (retour && indice < (fin - deb) * tailleelt)
                        {
                            indice += tailleelt;
                            if (indice < (fin - deb) * tailleelt)
                                retour = trTable[indice] != valrech;
                        }

                        // indice reaches the block length only when nothing matched, which sends
                        // the code to CodeGeoNonTrouve.
                        if (indice < (fin - deb) * tailleelt)
                        {
                            // Example: bytes 0x00, 0x75, 0x30 give 0 × 65536 + 117 × 256 + 48 =
                            // 30000, which recodeg writes as "135A3".
                            trecodeg = trTable[indice + 1] * 256 * 256 + trTable[indice + 2] * 256 + trTable[indice + 3];
                            return recodeg(trecodeg);
                        }
                        else
                            return CodeGeoNonTrouve(cp);
                    }
                    else
                        return CodeGeoNonTrouve(cp);
                }
                catch (Exception e)
                {
                    // Only the message and inner exception of the caught exception are carried
                    // into the new one. The outer catch repeats this.
                    throw new Exception(e.Message,e.InnerException);
                }
            }
            catch (Exception e1)
            {
                throw new Exception(e1.Message, e1.InnerException);
            }
        }

        /// <summary>
        /// pour la libération ressssources
        /// </summary>
        public void LibFlux()
        {
            // Closes the shared table stream and its reader. The static fields keep these closed
            // objects, so a new CodeGeo instance, whose constructor clears them, is needed before
            // lookups can reopen the table.
            try
            {
                // on libère les ressources
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                    
                }

                if (br != null)
                    br.Close();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }

        }   
    }
}
