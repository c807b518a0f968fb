/*
 * Groups three nested enums; the first two start with NON_DEFINI, which is therefore their default
 * value.
 */
namespace Quatevia.Common.ePmsiInfo
{
    public class EnumParamEpmsi
    {
        public enum ChampPMSI { NON_DEFINI, mco, ssr, psy, had };
        public enum StatutEtab { NON_DEFINI, dgf, oqn };
        public enum TypeFichier { ver };
    }
}
