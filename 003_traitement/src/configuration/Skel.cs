namespace configuration {
public class frmAPropos : System.Windows.Forms.Form { public string SignatureApplication{get;set;} public string SignatureEPop{get;set;} }
public class OParamOpt : System.Windows.Forms.Form { public OConfig OCnf{get;set;} } }
namespace preface2008.traitement.rapport { public class OFrmLog : System.Windows.Forms.Form { public OFrmLog(string s){} public void ViewLog(string x){} } }
