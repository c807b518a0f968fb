namespace Quatevia.Outils.Crypto {
public class RijndaelSimple { public string crypterChaine(string k, string s){ throw new System.NotImplementedException(); } public string decrypterChaine(string k, string s){ throw new System.NotImplementedException(); } } }
