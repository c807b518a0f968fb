/*
 * Stand-in for the Quatevia.Outils.Crypto library: crypterChaine encrypts a string with the
 * framework's Rijndael (AES-256, CBC) under a key and IV derived from the pass phrase
 * (PBKDF2 / Rfc2898DeriveBytes with a fixed salt) and gives it back in Base64;
 * decrypterChaine reverses it with the same pass phrase. Same phrase and text give the same
 * result. Nothing else of the original library.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quatevia.Outils.Crypto
{
    public class RijndaelSimple
    {
        private static readonly byte[] Sel = Encoding.ASCII.GetBytes("PREFACE-sel");

        public string crypterChaine(string passPhrase, string texte)
        {
            using (Rijndael rijndael = CreeRijndael(passPhrase))
            {
                byte[] clair = Encoding.UTF8.GetBytes(texte);
                return Convert.ToBase64String(rijndael.CreateEncryptor().TransformFinalBlock(clair, 0, clair.Length));
            }
        }

        public string decrypterChaine(string passPhrase, string texteCrypte)
        {
            using (Rijndael rijndael = CreeRijndael(passPhrase))
            {
                byte[] crypte = Convert.FromBase64String(texteCrypte);
                return Encoding.UTF8.GetString(rijndael.CreateDecryptor().TransformFinalBlock(crypte, 0, crypte.Length));
            }
        }

        private static Rijndael CreeRijndael(string passPhrase)
        {
            Rijndael rijndael = Rijndael.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(passPhrase, Sel, 1000))
            {
                rijndael.Key = derive.GetBytes(32);
                rijndael.IV = derive.GetBytes(16);
            }
            return rijndael;
        }
    }
}
