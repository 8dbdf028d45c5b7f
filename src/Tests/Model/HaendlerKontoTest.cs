using NUnit.Framework;
using SELDAVIO.Model.Konto;

namespace SELDAVIO.Tests.Model
{
    [TestFixture]
    public class HaendlerKontoTest
    {
        /// <summary>
        /// The protocol rows of a sub-account that has sub-accounts itself: one row for each of its
        /// non-zero ones, and none where they are all zero.
        /// </summary>
        [Test]
        public void ProtokollZeilenVonUnterkontenMitUnterkonten()
        {
            var konto = new HaendlerKonto(KontoTypen.Debug) { Kontonummer = "Debug" };
            var mitZwei = new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "08400" };
            mitZwei.KontoZuordnen(new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "08401", Soll = 1 });
            mitZwei.KontoZuordnen(new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "08402", Soll = 2 });
            var nurNull = new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "08500", Soll = 3 };
            nurNull.KontoZuordnen(new HaendlerKonto(KontoTypen.SuSa) { Kontonummer = "08501" });
            konto.KontoZuordnen(mitZwei);
            konto.KontoZuordnen(nurNull);

            var zeilen = konto.KontoCsv;
            Assert.AreEqual(2, zeilen.Count);
            StringAssert.Contains("'08401;", zeilen[0]);
            StringAssert.Contains("'08402;", zeilen[1]);
        }
    }
}
