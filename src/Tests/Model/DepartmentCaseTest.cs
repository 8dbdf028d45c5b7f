/*
 * Checks which brand and branch a DepartmentCase returns for three kinds of HaendlerKonto, and how
 * it pads account numbers.
 */
using NUnit.Framework;
using SELDAVIO.Model;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Tests.Model
{
    [TestFixture]
    public class DepartmentCaseTest
    {
        [TearDown]
        public void Aufraeumen()
        {
            Beispiel.Aufraeumen();
        }

        [Test]
        public void DepartmentUndKontonummerNachDenRegeln()
        {
            new Beispiel();
            // The asserts below show the argument roles: an account with Kontoart 1 gets the third
            // and fourth, one with empty Marke and Betrieb gets the first and second, others keep
            // their own, and 5 is the width of the padded number.
            var departmentCase = new DepartmentCase("1", "01", "0", "07", 5);
            var bilanzKonto = new HaendlerKonto(KontoTypen.SuSa) { Kontoart = "1", Marke = "2", Betrieb = "02" };
            var ohneDepartment = new HaendlerKonto(KontoTypen.SuSa) { Kontoart = "2", Marke = "", Betrieb = "" };
            var konto = new HaendlerKonto(KontoTypen.Stat) { Kontoart = "2", Marke = "2", Betrieb = "02" };

            Assert.AreEqual(new[] { "0", "07" }, new[] { departmentCase.Marke(bilanzKonto), departmentCase.Betrieb(bilanzKonto) });
            Assert.AreEqual(new[] { "1", "01" }, new[] { departmentCase.Marke(ohneDepartment), departmentCase.Betrieb(ohneDepartment) });
            Assert.AreEqual(new[] { "2", "02" }, new[] { departmentCase.Marke(konto), departmentCase.Betrieb(konto) });
            Assert.AreEqual("00123", departmentCase.Kontonummer("123"));
        }
    }
}
