/*
 * Declares three read-write string properties: Kontonummer, Bezeichnung and Kontoart.
 */
namespace SELDAVIO.Model.Konto
{
    interface IKonto
    {
        string Kontonummer { get; set; }
        string Bezeichnung { get; set; }
        string Kontoart { get; set; }
    }
}
