namespace sauvegarde
{
    using commun;

    public partial class OSauvegarde 
    {
    }
}
