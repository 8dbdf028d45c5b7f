/*
 * Maps each Mandanten value to a new IMandant. Several values share Skr51Hbv or Volkswagen, each
 * configured through an object initializer, and any value not listed falls back to Csv.
 */
namespace SELDAVIO.Model.Mandant
{
	internal class MandantFactory
	{
		internal static IMandant Create(Mandanten mandanten)
		{
			switch (mandanten)
			{
				case Mandanten.Csv: return new Csv();
				case Mandanten.Citroen: return new Citroen();
			    // A new instance per call matters because Skr51Hbv and Volkswagen collect accounts
			    // in instance fields between the body and footer calls.
			    case Mandanten.CitroenSKR51: return new Skr51Hbv { MandantHauptmarke = Skr51Hbv.Hauptmarke.Citroen };
			    case Mandanten.Fiat: return new Fiat();
				case Mandanten.Ford: return new Ford();
				case Mandanten.Honda: return new Honda();
				case Mandanten.Hyundai: return new Skr51Hbv { MandantHauptmarke = Skr51Hbv.Hauptmarke.Hyundai };
				case Mandanten.Kia: return new Kia();
                case Mandanten.KiaSKR51: return new Skr51Hbv { MandantHauptmarke = Skr51Hbv.Hauptmarke.Kia };
                case Mandanten.Landrover: return new Landrover();
				case Mandanten.Opel: return new Opel();
				case Mandanten.Peugeot: return new Peugeot();
                case Mandanten.PeugeotSKR51: return new Skr51Hbv { MandantHauptmarke = Skr51Hbv.Hauptmarke.Peugeot };
                case Mandanten.Renault: return new Renault();
				// Uses brand code S with Faktor -1, which negates the totals of SuSa-type accounts
				// in AccountValue.
				case Mandanten.Seat: return new Volkswagen { MandantHauptmarke = Volkswagen.Hauptmarke.S, Faktor = -1};
				case Mandanten.Volkswagen: return new Volkswagen();
				case Mandanten.Volvo: return new Volvo();
                case Mandanten.VolvoAT: return new VolvoAT();
				default:
					return new Csv();
			}
		}
	}
}
