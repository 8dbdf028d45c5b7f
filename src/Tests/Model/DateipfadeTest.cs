/*
 * An NUnit fixture with one method, and that method's body is empty.
 */
using SELDAVIO.Model;
using NUnit.Framework;

namespace SELDAVIO.Tests.Model
{
	[TestFixture]
	class DateipfadeTest
	{
		public void Standardwerte()
		{
        }
    }
}
