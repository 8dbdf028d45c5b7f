/*
 * Lists four account type values, numbered implicitly from zero.
 */
namespace SELDAVIO.Model.Konto
{
    public enum KontoTypen
    {
        SuSa,
        Stat,
        ManStat,
        Debug
    }
}
