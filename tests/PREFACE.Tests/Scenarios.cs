using System.Linq;
using System.Windows.Forms;

namespace PREFACE.Tests
{
    /// <summary>The scenarios played by Robot inside the started program.</summary>
    public static class Scenarios
    {
        public static void Prepare(string[] args)
        {
            switch (args[0])
            {
                case "start":
                    Robot.Step(() =>
                    {
                        Robot.Print("ANNEES|" + string.Join(";", Robot.Field<ComboBox>(Robot.Window, "cbAnnee").Items.Cast<object>()));
                        Robot.Print("PERIODES|" + string.Join(";", Robot.Field<ComboBox>(Robot.Window, "cbPeriode").Items.Cast<object>()));
                    });
                    break;
            }
        }
    }
}
