namespace exportation
{
    using commun;
    using System.Windows.Forms;

    public partial class OExportation 
    {
    }
}
