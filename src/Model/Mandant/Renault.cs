/*
 * Declares no members of its own and behaves as Opel through inheritance.
 */
namespace SELDAVIO.Model.Mandant
{
	internal class Renault : Opel
	{
	}
}
