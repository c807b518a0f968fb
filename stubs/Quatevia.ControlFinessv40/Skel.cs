using System.Collections.Generic;
namespace Quatevia.ControlFiness {
public enum NomColonne { NoFinessEtablissement }
public class CtrlFiness { public string Annee{get;set;} public string NoFinessEta{get;set;} public string RaiSocEt{get;set;} public string Mco_Ace{get;set;} }
public class CtrlFinessSrv { public CtrlFinessSrv(string s){} public List<CtrlFiness> RechListFinessParCol(NomColonne c, string v){ throw new System.NotImplementedException(); } } }
