/*
 * Clears the log and error file names when the checker is released.
 */
namespace traitement
{
    using commun;
    using System.Windows.Forms;

    internal partial class OCtlRSF_ACE 
    {
        public void Dispose()
        {
            this.FicLog = null;
            this.FicErr = null;
        }
    }
}
