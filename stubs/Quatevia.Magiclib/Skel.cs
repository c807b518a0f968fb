namespace Quatevia.Magiclib {
public class Magic { public void Init(){} public string VidHosp{get;set;} public void Process(){} public string AnoHosp{get;set;} public void Cleanup(){} }
public class MagicSign { public static string MagicSign_32(string s){ throw new System.NotImplementedException(); } } }
