/*
 * Defines five status values, Keine at -1, then Arbeitend through Rot at 0 to 3.
 */
namespace SELDAVIO.Model
{
    public enum Ampelstatus
    {
        Keine = -1,
        Arbeitend = 0,
        Gruen = 1,
        Gelb = 2,
        Rot = 3
    }
}
