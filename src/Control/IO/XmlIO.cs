/*
 * Serializes one object of a fixed type to an XML file and back with XmlSerializer; each subclass
 * only binds a type, so SeldavioConfigIO and KontenIO share Laden and Speichern.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SELDAVIO.Control.IO {
    /// <summary>
    /// Reads and writes one object as an XML file; a missing file reads as a new object with its
    /// defaults.
    /// </summary>
    internal abstract class XmlIO {
        private readonly string _datei;
        private readonly Type _typ;

        protected XmlIO(string datei, Type typ) {
            _datei = datei;
            _typ = typ;
        }

        public object Laden() {
            // A missing file yields a new instance from the type's parameterless constructor, so
            // the first start needs no file on disk.
            if (!File.Exists(_datei))
                return Activator.CreateInstance(_typ);
            using (var reader = File.OpenText(_datei))
                return new XmlSerializer(_typ).Deserialize(reader);
        }

        public void Speichern(object inhalt) {
            var fi = new FileInfo(_datei);
            // The folder is created first because File.CreateText fails on a missing directory;
            // Create does nothing if it already exists.
            if (fi.Directory != null)
                fi.Directory.Create();
            using (var writer = File.CreateText(_datei))
                new XmlSerializer(_typ).Serialize(writer, inhalt);
        }
    }

    internal class SeldavioConfigIO : XmlIO {
        public SeldavioConfigIO(string datei) : base(datei, typeof(Model.SeldavioConfig)) { }
    }

    internal class KontenIO : XmlIO {
        public KontenIO(string datei) : base(datei, typeof(Model.Konto.Konten)) { }
    }
}
