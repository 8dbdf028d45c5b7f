/*
 * Contract for a Mandant's export format. For each of two files it supplies a flag saying whether
 * to write it, header and footer lines, and one body line per HaendlerKonto. It also covers
 * account-number formatting and the text encoding.
 */
using System.Text;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Model.Mandant
{
    interface IMandant
    {
        #region Balance Datei

        bool BalanceDatei { get; }
        string BalanceHeader { get; }
        string BalanceBody(HaendlerKonto kto);
        string BalanceFooter { get; }

        #endregion

        #region Accounts Datei

        bool AccountsDatei { get; }
        string AccountsHeader { get; }
        string AccountsBody(HaendlerKonto kto);
        string AccountsFooter { get; }

        #endregion

        string KontonummerFormatieren(HaendlerKonto konto);
        Encoding Encoding { get; }
    }
}
