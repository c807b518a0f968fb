namespace QUATEVIA.API.PP.MCO.AGRAF {
public class ControlRSF { public string OutputDir{get;set;} public string TemporyDir{get;set;} public string ReferenceDir{get;set;} public string FormatDescDir{get;set;} public string FileToControl{get;set;} public string ResultFile{get;set;} public void VerifierRSF(){ throw new System.NotImplementedException(); } } }
