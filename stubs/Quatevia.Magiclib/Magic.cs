/*
 * Stand-in for the Quatevia.Magiclib anonymisation library. Magic turns one VIDHOSP record into an
 * ANOHOSP record: the anonymous numbers are a keyed one-way hash (HMAC-SHA256) of the insured
 * person's, then the individual's, social security number with the birth date and sex, keyed by
 * the FOIN image file (IMAGE) in the folder mapped as A:. The same record always gives the same
 * numbers. Each identifying field is checked and gets a return code ("0" correct, "1" wrong).
 * MagicSign_32 gives the MD5 of a text in 32 hexadecimal characters. It is not the original
 * algorithm and does nothing else.
 *
 * VIDHOSP (as OAnonymisation.RecupVidHosp builds it): NIR 0-12, key 13-14, birth date (ddMMyyyy)
 * 19-26, sex 27, administrative number 28-47, version 48-51, individual's NIR 61-73, its key 74-75.
 * ANOHOSP (as OAnonymisation.OFmtANO_INT reads it): version 0-3, return codes 19 (NIR and key),
 * 20 (birth date), 21 (sex), 22 (administrative number, blank is wrong), anonymous number 23-39,
 * administrative number 40-59, individual's anonymous number 60-76, blanks up to the input length.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MapFolder;

namespace Quatevia.Magiclib
{
    public class Magic
    {
        private HMACSHA256 hmac;

        public string VidHosp { get; set; }

        public string AnoHosp { get; private set; }

        public void Init()
        {
            string dossier = VolumeFunctions.DriveIsMappedTo("A:");
            if (dossier == string.Empty)
            {
                throw new Exception("Le lecteur A: (image FOIN) n'est pas monté");
            }
            hmac = new HMACSHA256(File.ReadAllBytes(Path.Combine(dossier, "IMAGE")));
        }

        public void Process()
        {
            string nir = VidHosp.Substring(0, 13);
            string cle = VidHosp.Substring(13, 2);
            string dateNais = VidHosp.Substring(19, 8);
            string sexe = VidHosp.Substring(27, 1);
            string numAdmin = VidHosp.Substring(28, 20);
            DateTime date;

            StringBuilder ano = new StringBuilder(VidHosp.Substring(48, 4).PadRight(19));
            ano.Append(NirCorrect(nir, cle) ? "0" : "1");
            ano.Append(DateTime.TryParseExact(dateNais, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? "0" : "1");
            ano.Append(sexe == "1" || sexe == "2" ? "0" : "1");
            ano.Append(numAdmin.Trim() != string.Empty ? "0" : "1");
            ano.Append(NumeroAnonyme(nir + dateNais + sexe));
            ano.Append(numAdmin);
            ano.Append(NumeroAnonyme(VidHosp.Substring(61, 13) + dateNais + sexe));
            AnoHosp = ano.ToString().PadRight(VidHosp.Length);
        }

        public void Cleanup()
        {
            if (hmac != null)
            {
                hmac.Clear();
                hmac = null;
            }
        }

        private string NumeroAnonyme(string identite)
        {
            byte[] empreinte = hmac.ComputeHash(Encoding.ASCII.GetBytes(identite));
            return BitConverter.ToString(empreinte).Replace("-", string.Empty).Substring(0, 17);
        }

        // 13 digits (the department may be 2A or 2B, counted as 19 and 18) and a key of
        // 97 minus the number modulo 97.
        private static bool NirCorrect(string nir, string cle)
        {
            string chiffres = nir.Substring(0, 5) + nir.Substring(5, 2).Replace("2A", "19").Replace("2B", "18") + nir.Substring(7);
            long nombre;
            int cleLue;
            if (!long.TryParse(chiffres, NumberStyles.None, CultureInfo.InvariantCulture, out nombre)
                || !int.TryParse(cle, NumberStyles.None, CultureInfo.InvariantCulture, out cleLue))
            {
                return false;
            }
            return cleLue == 97 - (int)(nombre % 97);
        }
    }

    public class MagicSign
    {
        public static string MagicSign_32(string texte)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(texte))).Replace("-", string.Empty);
            }
        }
    }
}
