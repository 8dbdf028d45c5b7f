// Stand-in for the dealer system's import web service, which these machines lack. It answers the
// POST that Datenimport sends (form fields "dsn": "odbc:" and an ODBC connection string, and
// "query") by running the query through ODBC and writing one row per CRLF line, fields joined by
// ';'. Start: mono Webservice.exe http://127.0.0.1:18080/ (stubs/start.sh does so).
using System;
using System.Data.Odbc;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace SELDAVIO.Stubs {
    internal static class Webservice {
        private static void Main(string[] args) {
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            while (true) {
                var context = listener.GetContext();
                try {
                    Antworten(context);
                } catch (Exception e) {
                    context.Response.StatusCode = 500;
                    Schreiben(context, e.Message);
                }
                context.Response.Close();
            }
        }

        private static void Antworten(HttpListenerContext context) {
            string inhalt;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                inhalt = reader.ReadToEnd();
            var formular = HttpUtility.ParseQueryString(inhalt);
            var zeilen = new StringBuilder();
            using (var conn = new OdbcConnection(formular["dsn"].Substring("odbc:".Length))) {
                conn.Open();
                using (var reader = new OdbcCommand(formular["query"], conn).ExecuteReader()) {
                    while (reader.Read()) {
                        var felder = new string[reader.FieldCount];
                        for (var i = 0; i < felder.Length; i++)
                            felder[i] = reader.GetString(i).Trim();
                        zeilen.Append(string.Join(";", felder)).Append("\r\n");
                    }
                }
            }
            Schreiben(context, zeilen.ToString());
        }

        private static void Schreiben(HttpListenerContext context, string text) {
            var bytes = Encoding.Default.GetBytes(text);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
