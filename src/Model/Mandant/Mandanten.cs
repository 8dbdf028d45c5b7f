/*
 * Enumerates eighteen Mandant identifiers, numbered from zero; Csv, Opel and Peugeot share names
 * with IMandant classes.
 */
namespace SELDAVIO.Model.Mandant
{
    public enum Mandanten
    {
        Csv,
        Citroen,
        CitroenSKR51,
        Fiat,
        Ford,
        Honda,
        Hyundai,
        Kia,
        KiaSKR51,
        Landrover,
        Opel,
        Peugeot,
        PeugeotSKR51,
        Renault,
        Seat,
        Volkswagen,
        Volvo,
        VolvoAT
    };
}
