namespace Quatevia.Common.ePmsiInfo { public class CheckForUpdatesProxyAuthenticationForm : System.Windows.Forms.Form {} }
