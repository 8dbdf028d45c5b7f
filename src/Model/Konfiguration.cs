/*
 * Holds the program's settings as XML-serializable classes rooted at SeldavioConfig, a Triple-DES
 * helper for settings stored as Base64 text, and Konfiguration, through which the program reads
 * its settings. Constructing a Konfiguration loads the settings file first, then the manual
 * accounts file whose path comes from those settings. It then moves accounts still kept in the
 * settings file into the manual file and copies paths and the fiscal-year start into static
 * members of Periode. Missing files are written with defaults. CreateInstance must run before
 * GetInstance, and stored SQL texts are decrypted and filled in for AktuellePeriode on each read.
 */
namespace SELDAVIO.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;
    using SELDAVIO.Model.Konto;

    using Period = SELDAVIO.Model.Periode ;

    /// <summary>
    /// Relative path templates; Konfiguration exposes several of them, and Periode receives the
    /// whole object as its static Dateipfade.
    /// </summary>
    public class DateipfadeXml
    {
        public string Importdaten = "data\\import\\import_{0}_{1}.txt"; // 0=aktuelle Periode,1=G&V-Vortrag
        public string Kontenrahmen = "data\\kontenrahmen.csv";
        public string UebersetzungSusa = "data\\uebersetzungstabelle.csv";
        public string UebersetzungStat = "data\\uebersetzungstabelle_stat.csv";
        public string ManuelleKonten = "data\\ManuelleKonten.xml";
        /// <summary>
        /// The export templates take three format arguments, with {2} choosing the subfolder below
        /// export.
        /// </summary>
        public string ExportBalance = "export\\{2}\\export_{0}-{1}_balance.txt";
        public string ExportAccounts = "export\\{2}\\export_{0}-{1}_accounts.txt";
        public string ExportLog = "export\\{2}\\export_{0}-{1}_info.log";
        public string ExportProtokoll = "export\\{2}\\export_{0}-{1}_protokoll.csv";
    }

    // ReSharper disable InconsistentNaming
    internal static class Constants
    {
        // ReSharper restore InconsistentNaming
        public const string ConfigDateiAlt = @"config\config.xml";

        /// <summary>
        /// Every CTripleDes built by Encrypt and Decrypt uses this key and Iv, so text stored by
        /// Encrypt, such as the ODBC login and the queries, reads back only while both arrays stay
        /// unchanged; 24 bytes is the three-key Triple-DES length.
        /// </summary>
        private static readonly byte[] Key = 
        {
            1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24,
        };

        private static readonly byte[] Iv = 
        {
            56, 254, 98, 123, 66, 4, 90, 34, 111, 34, 78, 33, 222, 80, 74, 35
        };

        /// <summary>
        /// Encoding.Default is platform-dependent, so the bytes read and written for CSV depend on
        /// the machine the program runs on.
        /// </summary>
        public static Encoding CsvEncoding = Encoding.Default;
        public static string ConfigDatei = @"config\seldavio.xml";

        public const string DepartmentFilter = "'01','1'";

        /// <summary>
        /// Returns Base64 of the UTF-8 bytes encrypted with the fixed key; a fresh CTripleDes per
        /// call means no state is shared between calls.
        /// </summary>
        internal static string Encrypt(string toenc)
        {
            var tripleDes = new CTripleDes(Key, Iv);
            return tripleDes.Encrypt(toenc);
        }


        /// <summary>
        /// Inverse of Encrypt; Konfiguration calls it on the stored ODBC login and queries each
        /// time they are read.
        /// </summary>
        internal static string Decrypt(string todec)
        {
            var tripleDes = new CTripleDes(Key, Iv);
            return tripleDes.Decrypt(todec);
        }

        /// <summary>
        /// German number format, with a comma as decimal separator; the import format uses the
        /// en-US point, so "7.5" parses as seven and a half.
        /// </summary>
        public static System.Globalization.NumberFormatInfo Zahlenformat = System.Globalization.CultureInfo.GetCultureInfo("de-DE").NumberFormat;
        public static System.Globalization.NumberFormatInfo ZahlenformatImport = System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat;
    }

    /// <summary>
    /// Triple-DES with key and IV fixed at construction: the byte overloads transform raw data, and
    /// the string overloads add UTF-8 encoding and Base64 so that results can sit in XML text.
    /// </summary>
    internal class CTripleDes
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;
        /// <summary>
        /// Each call asks this provider for a new encryptor or decryptor, so one instance can
        /// encrypt and decrypt in any order.
        /// </summary>
        private readonly TripleDESCryptoServiceProvider _des =
            new TripleDESCryptoServiceProvider();
        private readonly UTF8Encoding _utf8 = new UTF8Encoding();

        public CTripleDes(byte[] key, byte[] iv)
        {
            _key = key;
            _iv = iv;
        }

        public byte[] Encrypt(byte[] input)
        {
            return (Transform(input, _des.CreateEncryptor(_key, _iv)));
        }

        public byte[] Decrypt(byte[] input)
        {
            return (Transform(input, _des.CreateDecryptor(_key, _iv)));
        }

        public string Encrypt(string text)
        {
            byte[] input = _utf8.GetBytes(text);
            var tform = Transform(input, _des.CreateEncryptor(_key, _iv));
            return Convert.ToBase64String(tform);
        }

        /// <summary>
        /// Expects Base64 as produced by Encrypt(string); other text makes FromBase64String throw a
        /// FormatException, and the bytes must have been encrypted under the same key and IV.
        /// </summary>
        public string Decrypt(string text)
        {
            var input = Convert.FromBase64String(text);
            var tform = Transform(input, _des.CreateDecryptor(_key, _iv));
            string ret = _utf8.GetString(tform);
            return ret;
        }

        /// <summary>
        /// Pushes the whole input through the transform into memory and returns the output bytes;
        /// one call handles one complete message.
        /// </summary>
        private static byte[] Transform(byte[] input,
                                        ICryptoTransform cryptoTransform)
        {
            // create the necessary streams
            var memStream = new MemoryStream();
            var cryptStream = new CryptoStream
                (memStream, cryptoTransform, CryptoStreamMode.Write);
            // transform the bytes as requested
            cryptStream.Write(input, 0, input.Length);
            // Writes the last block with its padding; without it the output would lack the final
            // block and would not decrypt.
            cryptStream.FlushFinalBlock();
            // Read the memory stream and convert it back into byte array
            memStream.Position = 0;
            var result = memStream.ToArray();
            // close and release the streams
            memStream.Close();
            cryptStream.Close();
            // hand back the encrypted buffer
            return result;
        }
    }
    /// <summary>
    /// Root of the settings file; XmlSerializer writes the public fields, so the private
    /// _configDatei stays out of the file.
    /// </summary>
    [XmlRoot("GCEHRep")]
    public class SeldavioConfig
    {
        /// <summary>
        /// Set by GetInstance so that Save writes back to the file it was read from; on an instance
        /// made with new it is null, and File.CreateText then throws.
        /// </summary>
        private string _configDatei;
        [XmlAttribute(
        AttributeName = "noNamespaceSchemaLocation", 
        Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string NoNamespaceSchemaLocation = "http://dev.schemas.example/seldavio.xsd";

        public string Webservice = "";
        public DateipfadeXml Dateipfade = new DateipfadeXml();
        [XmlElement("Einstellungen")]
        public EinstellungenXml Einstellungen = new EinstellungenXml();
        /// <summary>
        /// Older place for manual accounts; Konfiguration moves them to the manual accounts file
        /// and sets this to null, after which the settings file is written without a Konten
        /// element.
        /// </summary>
        [XmlArray("Konten")]
        [XmlArrayItem("Konto")]
        public List<HaendlerKonto> Konten;
        
        /// <summary>
        /// File.OpenText throws FileNotFoundException when the file is missing; no defaults are
        /// created here.
        /// </summary>
        public static SeldavioConfig GetInstance(string cfgDatei)
        {
            var serializer = new XmlSerializer(typeof(SeldavioConfig));
            using (var reader = File.OpenText(cfgDatei))
            {
                var config = (SeldavioConfig)serializer.Deserialize(reader);
                config._configDatei = cfgDatei;
                return config;
            }
        }

        public void Save()
        {
            var serializer = new XmlSerializer(typeof(SeldavioConfig));
            using (var writer = File.CreateText(_configDatei))
            {
                serializer.Serialize(writer, this);
            }
        }
    }

    /// <summary>
    /// Values missing from the file keep the initializers below, because XmlSerializer constructs
    /// the object first and then overwrites only the elements present.
    /// </summary>
    [XmlRoot("Einstellungen")]
    public class EinstellungenXml
    {
        public bool KontoOhneUebersetzungUebernehmen;
        public SteuerungsdateienXml Steuerungsdateien = new SteuerungsdateienXml();
        private string _geschaeftsjahr;
        public string Haendler = "Autohaus";
        public SELDAVIO.Model.Mandant.Mandanten Mandantenname = Mandant.Mandanten.Opel;

        public string Eurodatanummer="00000000";
        [XmlElement("Händlernummer")]
        public string Haendlernummer = "000000";
        [XmlElement("Herstellerkontenrahmen", DataType="int")]
        public int Herstellerkontenrahmen = 5;
        [XmlElement("Händlerkontenrahmen", DataType = "int")]
        public int Haendlerkontenrahmen = 5;
        public string Hauptmarke = "1";
        public string Hauptbetrieb = "01";
        public string BilanzMarke="0";
        public string BilanzBetrieb="07";
        public string BilanzKontoart = "1";
        public string JahresergebnisKonto="10108381";
        public string JahresergebnisBezeichnung="Gewinn-/Verlust-Vortrag";
        [XmlElement("ODBC")]
        public string Odbc="O21";
        /// <summary>
        /// User name and password are kept as Base64 Triple-DES text under the short elements U and
        /// P; OdbcConnectionString decrypts them, which gives UID=sa and an empty PWD with these
        /// defaults.
        /// </summary>
        [XmlElement("U")]
        public string OdbcUsername=Constants.Encrypt("sa");
        [XmlElement("P")]
        public string OdbcPassword=Constants.Encrypt("");

        public string Datenbank="deop00";
        public AbfragenXml Abfragen = new AbfragenXml();
        /// <summary>
        /// Von/Nach pairs that MarkeUebersetzen and BetriebUebersetzen both search, so one entry
        /// applies to brand and operation codes alike.
        /// </summary>
        [XmlArray("DepartmentÜbersetzung")]
        [XmlArrayItem("Über")]
        public List<UebersetzungXml> DepartmentUebersetzung = new List<UebersetzungXml>();
        public bool StatImport = true;

        public EinstellungenXml()
        {
            Geschaeftsjahr = "01";
        }

        /// <summary>
        /// In effect setter-only: the getter returns null, so XmlSerializer writes no element,
        /// while a value read from the file is split, e.g. "007" into BilanzMarke "0" and
        /// BilanzBetrieb "07"; fewer than three characters make Substring throw.
        /// </summary>
        public string BilanzDepartment
        {
            get
            {
                return null;
            }
            set
            {
                BilanzMarke = value.Substring(0, 1);
                BilanzBetrieb = value.Substring(1, 2);
            }
        }

        /// <summary>
        /// Padded on read, so a stored "4" comes back as "04"; longer values pass unchanged.
        /// </summary>
        [XmlElement("Geschäftsjahr")]
        public string Geschaeftsjahr
        {
            get { return _geschaeftsjahr.PadLeft(2, '0'); }
            set { _geschaeftsjahr = value; }
        }
    }

    /// <summary>
    /// aktiviert is read as an XML boolean attribute, so it accepts true/false or 1/0.
    /// </summary>
    [XmlRoot("Update")]
    public class UpdateXml
    {
        [XmlAttribute("aktiviert", DataType = "boolean")]
        public bool IsActive;
        [XmlElement("Dateipfad")]
        public string Dateipfad;
        [XmlElement("Proxy")]
        public ProxyXml Proxy = new ProxyXml();
    }

    [XmlRoot("Proxy")]
    public class ProxyXml
    {
        public string Adresse;
        public string Port;
        public string Benutzer;
        public string Passwort;
        [XmlElement("Domäne")]
        public string Domaene;
    }

    [XmlRoot("Steuerungsdateien")]
    public class SteuerungsdateienXml
    {
        public string Typ = "verzeichnis";
        public string Pfad = "";
    }

    /// <summary>
    /// SuSaQuery and StatQuery are not serialized; they return AB or ABS when set and a built-in
    /// text otherwise, in both cases encrypted Base64 that Konfiguration decrypts. The remaining
    /// fields are SQL fragments that QueryAnpassen puts in place of &lt;kontonummer&gt;,
    /// &lt;department&gt;, &lt;filter&gt; and &lt;bezeichnung&gt;.
    /// </summary>
    [XmlRoot("Abfragen")]
    public class AbfragenXml
    {
        [XmlIgnore]
        public string SuSaQuery
        {
            get
            {
                // Only an empty AB selects the built-in text, so AB must hold a query encrypted
                // with Constants.Encrypt, as the tests store it.
                return AB == "" ? "DVrUHLvXeCsurxjhOh3WN+e6jwRvytqt+TOYMlw7oT3WnY/R2ukU86VSknEw1XLLMafBCpSLkqzDk5iEcst8YOIewnnWTExPyuz3flGmFOFmZ1Ol4QjFkiFxrxHQfaWI+tTTHSkLos7/1OzZShwnE4UYlfoJyA7Rm3c1qgDeeCk6ytlBAtncdEKZy6CUqe4sON4KM//+IzFTmhpqu2aJrhFXFz5TBtPhOicDwQsqSDkruV8aduxWS2kEJrXUiMv6USrluME4SxOFI9cQ8F950skOJ09Nzg+62dI4aK/qw9OK+aKLrSZw/+n6WGnEmKRZ8qUoSTIkIG2Wg4BlX07ZfoMS3fkHzMVkSmQ0nbRag489Eaj81kPsM2/wMDPTkUw/xVFFW2BA5CCBSPNlMVmJr5g6zjjji1m4wdFAZ7mBhRhkpvC0gpspFRb5iwyPJJjgG/G3nLKrGWAr8gPcZh3QEhd1s8t3XH3fMAtajAbKVofLHsmMSVZxh6jE98SkK3px4DQDC2HKdubyUA3yBx9M0v2RCBBMoaYxWI0gVkxN4q9N2DHqbTc4F97LQbDz99RWL9US2X0Y0wWkBmGp1DvRpuyQ4qDfzmxpEUq6GFBMz4K4nGhQ5YADtg==":AB;
            }
        }
        [XmlIgnore]
        public string StatQuery
        {
            get
            {
                return ABS == "" ? "pAYfFlGeHG/aLQHYCiHnzBFJVsfbeWnUygij3LS25vll139yMkXCYKa0Z+KnWASK/5LOgUQ84AbvO+W6zVqUiejIGIj4dUJ9t39KV4jTpBBTgLybqu43cld7kZNsiF8VzwCz9az9BL4asqK85KBI30YJZwPQkBxlQ8Ryw0wwhsfp+IGGdbFQH2jXhsVRRdvQ0++dtXDw7Txi6CKiWBO6ndCgnLuD3+yn8cMn/lk2CMkiU1cdbK0Ows1MhnKtTLNvPp755iutGte371+od5HyPdnedktM8pzg0CXoKQVeMuP40sKohpJ0UVq/Mii7qe9vVvnCrwKTrlMJmpg1s0xq22tn7d+QFzIdKCTCsKdo5oaAwoKMFTXFOYxBLw+MhSnPR0RBa2KcxvFBbSvctrB/zYihhceerQuBcQzHYlReF9aK6pK/S/fgk6uXJYNkOcdd4uTMyBHIO5+i3e9H7vGXln/eD9AP/eS0/WhekNdcExGYMI3StK3pPYnwU7kCCCh6Fu5NELmhHTMY6+CnJtsgMd/H8n8pgC77uic6PZpIPp8s0h7vjICoYdx/+SDcfD789YcK8ddWwbhgClKtFgoqnilvDyEcIb7fHOGefegJ50vpV+qAccTqh/ezsPfWKXmo" : ABS;
            }
        }
        public string AB = "";
        public string ABS = "";
        public string Kontonummer = "T1.ACCT_NO";
        public string Department = "T1.DEPARTMENT";
        public string Filter = "1=1";
        public string Bezeichnung = "''";
    }
    [XmlRoot("Über")]
    public class UebersetzungXml
    {
        [XmlAttribute("von")]
        public string Von;
        [XmlAttribute("nach")]
        public string Nach;
    }

    /// <summary>
    /// Reads settings through properties over SeldavioConfig, keeps the manual accounts list, and
    /// writes both files back.
    /// </summary>
    public class Konfiguration
    {
        /// <summary>
        /// Set only by CreateInstance; instances built with new, as in the tests, are not
        /// registered.
        /// </summary>
        private static Konfiguration _instance;
        private readonly SeldavioConfig _seldavioConfig;
        private readonly Konto.Konten _konten;
        private readonly string _configDatei;
        /// <summary>
        /// Starts at period 200001; the query properties and JahresergebnisKonto read it at call
        /// time, so it is set to the working period before they are used.
        /// </summary>
        public Periode AktuellePeriode { get; set; }

        /// <summary>
        /// Used to instantiate the whole parameter stuff
        /// </summary>
        /// <param name="cfgDatei"></param>
        /// <returns></returns>
        public static Konfiguration CreateInstance(string cfgDatei)
        {
            _instance = new Konfiguration(cfgDatei);
            return _instance;
        }
        public static Konfiguration GetInstance()
        {
            if (_instance == null)
            {
                // Thrown when CreateInstance has not run yet.
                throw (new NullReferenceException("Konfiguration nicht initialisiert!"));
            }
            return _instance;
        }        
        /// <summary>
        /// Order matters: the settings load first because the manual accounts path comes from them,
        /// and the migration needs both loaded. The Periode members set here are static, so the
        /// last constructed instance decides them for all code.
        /// </summary>
        public Konfiguration(string cfgDatei)
        {
            AktuellePeriode = new Periode("200001");
            _configDatei = cfgDatei;
            _seldavioConfig = (SeldavioConfig)new Control.IO.SeldavioConfigIO(_configDatei).Laden();
            _konten = (Konto.Konten)new Control.IO.KontenIO(ManuelleKonten).Laden();
            KontenXmlUmsortieren();           
            Periode.Dateipfade = _seldavioConfig.Dateipfade;
            Periode.ErsterMonatImGeschaeftsjahr = _seldavioConfig.Einstellungen.Geschaeftsjahr;
            Control.Logger.ConfigDatei = cfgDatei;

            // Writes both files when Logger reports no file of its own or the settings file is
            // missing, so a first start leaves the defaults on disk.
            if(!Control.Logger.DateiExistiert || !File.Exists(_configDatei))
            {
                Speichern();
            }
            // Covers a missing manual file when the settings file already exists.
            if(!File.Exists(ManuelleKonten))
            {
                ManuelleKontenSpeichern();
            }
        }

        // ReSharper disable InconsistentNaming
        private void KontenXmlUmsortieren()
        {
            // Migrates only when the manual list is empty and the settings hold at least one
            // account; a null Konten returns through the first condition before Count is read.
            if (!(_konten.Kontenliste.Count <= 0 && _seldavioConfig.Konten != null) || _seldavioConfig.Konten.Count == 0)
                return;

            foreach (var konto in _seldavioConfig.Konten)
            {
                // Empty period lists count as none; a filled one becomes ZugeordneteSaldi, and
                // Periode is cleared so the old element is not written again.
                if (konto.Periode != null && konto.Periode.Count == 0)
                    konto.Periode = null;
                if (konto.Periode == null)
                    continue;

                konto.ZugeordneteSaldi = konto.Periode;
                konto.Periode = null;
            }

            // The settings' list object becomes the manual list; Speichern then writes the manual
            // file and a settings file without Konten.
            _konten.Kontenliste = _seldavioConfig.Konten;
            _seldavioConfig.Konten = null;
            Speichern();
        }
        // ReSharper restore InconsistentNaming

        public void Speichern()
        {
            // Manual accounts are written first, then the settings, each file through its own IO
            // class.
            ManuelleKontenSpeichern();
            new Control.IO.SeldavioConfigIO(_configDatei).Speichern(_seldavioConfig);
        }

        public void ManuelleKontenSpeichern()
        {
            new Control.IO.KontenIO(ManuelleKonten).Speichern(_konten);
        }


        public string Haendler
        {
            get { return _seldavioConfig.Einstellungen.Haendler; }
        }

        public string HaendlernummerBmCode
        {
            get { return _seldavioConfig.Einstellungen.Haendlernummer; }
        }

        public string Hauptmarke
        {
            get { return _seldavioConfig.Einstellungen.Hauptmarke; }
        }

        public string Hauptbetrieb
        {
            get { return _seldavioConfig.Einstellungen.Hauptbetrieb; }
        }

        public string BilanzMarke
        {
            get { return _seldavioConfig.Einstellungen.BilanzMarke; }
        }

        public string BilanzBetrieb
        {
            get { return _seldavioConfig.Einstellungen.BilanzBetrieb; }
        }

        /// <summary>
        /// Fills a null number with zeros and logs a hint; otherwise pads on the left to eight
        /// digits, e.g. "1234" to "00001234", and leaves longer values unchanged.
        /// </summary>
        public string Eurodatanummer
        {
            get 
            {
                if (_seldavioConfig.Einstellungen.Eurodatanummer == null)
                {
                    _seldavioConfig.Einstellungen.Eurodatanummer = "00000000";
                    Control.Logger.Info("Eurodatanummer wurde bisher noch nicht festgelegt. Bitte in config.xml anpassen!");
                }
                return _seldavioConfig.Einstellungen.Eurodatanummer.PadLeft(8, '0'); 
            }
        }

        public string Geschaeftsjahr
        {
            get { return _seldavioConfig.Einstellungen.Geschaeftsjahr; }
        }

        public int HerstellerKontenrahmenStellen
        {
            get { return _seldavioConfig.Einstellungen.Herstellerkontenrahmen; }
        }

        public int HaendlerKontenrahmenStellen
        {
            get { return _seldavioConfig.Einstellungen.Haendlerkontenrahmen; }
        }

        /// <summary>
        /// Decrypts and fills in placeholders on every read, so a later change of AktuellePeriode
        /// changes the text returned.
        /// </summary>
        public string SuSaKontenQuery
        {
            get { return QueryAnpassen(Constants.Decrypt(_seldavioConfig.Einstellungen.Abfragen.SuSaQuery), AktuellePeriode); }
        }

        public string StatKontenQuery
        {
            get { return QueryAnpassen(Constants.Decrypt(_seldavioConfig.Einstellungen.Abfragen.StatQuery), AktuellePeriode); }
        }

        public SELDAVIO.Model.Mandant.Mandanten Mandantenname
        {
            get { return _seldavioConfig.Einstellungen.Mandantenname; }
        }

        public bool KontoOhneUebersetzungUebernehmen
        {
            get
            {
                return _seldavioConfig.Einstellungen.KontoOhneUebersetzungUebernehmen;
            }
        }

        public string BilanzKontoart
        {
            get { return _seldavioConfig.Einstellungen.BilanzKontoart; }
        }

        /// <summary>
        /// With the defaults this yields "DSN=O21;UID=sa;PWD=;".
        /// </summary>
        public string OdbcConnectionString
        {
            get {
                return string.Format("DSN={0};UID={1};PWD={2};",
                                     _seldavioConfig.Einstellungen.Odbc,
                                     Constants.Decrypt(_seldavioConfig.Einstellungen.OdbcUsername),
                                     Constants.Decrypt(_seldavioConfig.Einstellungen.OdbcPassword));
            }
        }

        /// <summary>
        /// Returns Nach of the first entry whose Von equals the code exactly, or the code unchanged
        /// when none matches.
        /// </summary>
        private string MarkeUebersetzen(string marke)
        {
            var ergebnisse = _seldavioConfig.Einstellungen.DepartmentUebersetzung.Where(eintrag => eintrag.Von.Equals(marke)).ToArray();
            if (!ergebnisse.Any()) return marke;

            var ergebnis = ergebnisse.First();
            return ergebnis.Nach;
        }

        /// <summary>
        /// Shares the brand table; there is no separate list for operations.
        /// </summary>
        private string BetriebUebersetzen(string betrieb)
        {
            return MarkeUebersetzen(betrieb);
        }

        /// <summary>
        /// Splits DepartmentImport into operation and brand by the lengths of Hauptbetrieb and
        /// Hauptmarke, normalizes each part, then translates it. With "01" and "1": "031" gives
        /// Betrieb "03" and Marke "1"; "5" gives Betrieb "05" and Marke "0"; "0312" gives Marke
        /// "1", with the extra digit cut off.
        /// </summary>
        public void DepartmentAnpassen(HaendlerKonto konto)
        {
            konto.Betrieb = BetriebUebersetzen(BetriebNormalisieren(BetriebExtrahieren(konto.DepartmentImport)));
            konto.Marke = MarkeUebersetzen(MarkeNormalisieren(MarkeExtrahieren(konto.DepartmentImport)));
        }

        private string BetriebNormalisieren(string betrieb)
        {
            // Cuts longer values and left-pads shorter ones with zeros to the length of
            // Hauptbetrieb, so codes match the configured form.
            return betrieb.Length > Hauptbetrieb.Length ? betrieb.Substring(0, Hauptbetrieb.Length) : betrieb.PadLeft(Hauptbetrieb.Length, '0');
        }

        private string MarkeNormalisieren(string marke)
        {
            return marke.Length > Hauptmarke.Length ? marke.Substring(0, Hauptmarke.Length) : marke.PadLeft(Hauptmarke.Length, '0');
        }

        private string BetriebExtrahieren(string department)
        {
            return department.Length >= Hauptbetrieb.Length ? department.Substring(0, Hauptbetrieb.Length) : department;
        }

        private string MarkeExtrahieren(string department)
        {
            // Everything after the operation part; empty when the department is no longer than
            // that part.
            return department.Length > Hauptbetrieb.Length ? department.Substring(Hauptbetrieb.Length) : "";
        }

        /// <summary>
        /// Fills the placeholders in order; the &lt;periode&gt; pattern needs '&gt;' right after
        /// the name, so it leaves &lt;periode_mmyyyy&gt; for the next step. For period 201104 with
        /// Jahresbeginn 201101 and Bilanzbeginn 201001, &lt;periode&gt; becomes 201104,
        /// &lt;jahresbeginn&gt; 201101 and &lt;bilanzbeginn&gt; 201001. &lt;jahr&gt; takes the year
        /// of Jahresbeginn, not of the period.
        /// </summary>
        private string QueryAnpassen(string queryStr, Periode aktuellePeriode)
        {
            queryStr = Regex.Replace(queryStr, @"\<period[e]?\>", aktuellePeriode.ToString());
            queryStr = Regex.Replace(queryStr, @"\<periode_mmyyyy\>", aktuellePeriode.Monat + aktuellePeriode.Jahr);
            queryStr = Regex.Replace(queryStr, @"\<jahresbeginn\>", aktuellePeriode.Jahresbeginn.ToString());
            queryStr = Regex.Replace(queryStr, @"\<jahresbeginn_mmyyyy\>", aktuellePeriode.Jahresbeginn.Monat + aktuellePeriode.Jahresbeginn.Jahr);
            queryStr = Regex.Replace(queryStr, @"\<bilanzbeginn\>", aktuellePeriode.Bilanzbeginn.ToString());
            queryStr = Regex.Replace(queryStr, @"\<bilanzbeginn_mmyyyy\>", aktuellePeriode.Bilanzbeginn.Monat + aktuellePeriode.Bilanzbeginn.Jahr);
            queryStr = Regex.Replace(queryStr, @"\<jahr\>", aktuellePeriode.Jahresbeginn.Jahr);
            queryStr = Regex.Replace(queryStr, @"\<vorjahr\>", aktuellePeriode.Vorjahr);
            queryStr = Regex.Replace(queryStr, @"\<department\>", _seldavioConfig.Einstellungen.Abfragen.Department);
            queryStr = Regex.Replace(queryStr, @"\<kontonummer\>", _seldavioConfig.Einstellungen.Abfragen.Kontonummer);
            queryStr = Regex.Replace(queryStr, @"\<bezeichnung\>", _seldavioConfig.Einstellungen.Abfragen.Bezeichnung);
            queryStr = Regex.Replace(queryStr, @"\<filter\>", _seldavioConfig.Einstellungen.Abfragen.Filter);
            // Database names are separated by semicolon or comma; only the first entry decides the
            // mode.
            var datenbanken = _seldavioConfig.Einstellungen.Datenbank.Split(new[] { ';', ',' });
            // Kompatibilität
            if (datenbanken[0] == "deop00" || datenbanken[0] == "")
            {
                // Single database: <datenbank> is simply removed, both for the default deop00 and
                // for an empty setting.
                return Regex.Replace(queryStr, @"\<datenbank\>", "");
            }
            else
            {
                // Only this exact ORDER BY text is taken out of each copy, because a UNION ALL
                // allows it just once, at the end.
                queryStr = queryStr.Replace("ORDER BY 1,4,5;", "");
                string query = "";
                foreach (var datenbank in datenbanken)
                {
                    // One copy per database, with <datenbank> replaced by name.dbo., each copy
                    // followed by the separator.
                    query += Regex.Replace(queryStr, @"\<datenbank\>", datenbank + ".dbo.");
                    query += "\r\n UNION ALL \r\n";
                }
                // Drops the trailing separator "\r\n UNION ALL \r\n", which is 15 characters, and
                // appends the ORDER BY once; with db1;db2 this gives copy1, separator, copy2,
                // ORDER BY.
                return query.Substring(0, query.Length - 15) + "ORDER BY 1,4,5;";
            }
        }

        /// <summary>
        /// Left-pads to the dealer chart's digit count, e.g. with 5 digits "840" becomes "00840";
        /// longer numbers are not cut.
        /// </summary>
        internal string HaendlerKontonummerFormatieren(string kontonummer)
        {
            return kontonummer.PadLeft(HaendlerKontenrahmenStellen, '0');
        }

        /// <summary>
        /// Matches by Kontonummer or by ToString and takes the first hit; without one it returns
        /// HaendlerKonto.ManStatNeu(kontonummer), which this method does not add to the list.
        /// </summary>
        public HaendlerKonto ManuellesKontoSuchen(string kontonummer)
        {
            var konten =
                _konten
                .Kontenliste
                .Cast<HaendlerKonto>().Where(
                kto => kto.Kontonummer.Equals(kontonummer) || kto.ToString().Equals(kontonummer));
            return konten.Count() > 0 ? konten.First() : HaendlerKonto.ManStatNeu(kontonummer);
        }

        /// <summary>
        /// Replaces the list and writes the manual file at once; the settings file is not touched.
        /// </summary>
        public void ManuelleKontenSetzen(List<HaendlerKonto> manKonten)
        {
            _konten.Kontenliste = manKonten;
            ManuelleKontenSpeichern();
        }

        public string UebersetzungStat
        {
            get { return _seldavioConfig.Dateipfade.UebersetzungStat; }
        }

        public string UebersetzungSusa
        {
            get { return _seldavioConfig.Dateipfade.UebersetzungSusa; }
        }

        public string Kontenrahmen
        {
            get { return _seldavioConfig.Dateipfade.Kontenrahmen; }
        }

        public string ManuelleKonten
        {
            get { return _seldavioConfig.Dateipfade.ManuelleKonten; }
        }

        public string Importdaten
        {
            get { return _seldavioConfig.Dateipfade.Importdaten; }
        }

        /// <summary>
        /// Adds a slash only when missing, so "svc" and "svc/" both give
        /// "svc/?valid=1&amp;seldavio=1"; WebserviceAktiv tells whether a base is set.
        /// </summary>
        public string Webservice
        {
            get { return _seldavioConfig.Webservice + (_seldavioConfig.Webservice.EndsWith("/") ? "" : "/") + "?valid=1&seldavio=1"; }
        }

        public bool WebserviceAktiv
        {
            get { return !string.IsNullOrEmpty(_seldavioConfig.Webservice); }
        }

        public bool StatKontenImportieren
        {
            get { return _seldavioConfig.Einstellungen.StatImport; }
        }

        /// <summary>
        /// The raw setting, possibly a semicolon- or comma-separated list as QueryAnpassen reads
        /// it.
        /// </summary>
        public object Datenbank
        {
            get { return _seldavioConfig.Einstellungen.Datenbank; }
        }

        /// <summary>
        /// Built anew on each read, so its label follows AktuellePeriode; Betrieb and Marke are
        /// blank instead of passing through DepartmentAnpassen.
        /// </summary>
        public HaendlerKonto JahresergebnisKonto
        {
            get
            {
                return new HaendlerKonto(KontoTypen.SuSa)
                                  {
                                      Kontonummer = _seldavioConfig.Einstellungen.JahresergebnisKonto,
                                      Bezeichnung = _seldavioConfig.Einstellungen.JahresergebnisBezeichnung + " " +
                                                    AktuellePeriode.Jahresbeginn.Vorgaenger.Jahr,
                                      Betrieb = "",
                                      Marke = ""
                                  };
            }
        }
    }    
    public class UngueltigePeriodeException : Exception
    {
        public UngueltigePeriodeException() {}
    }
}
