/*
 * Holds the password-change settings (mode, span and header) and the NotSaveRireki flag, and moves
 * them between memory and disk. Load first reads NotSaveRireki from the separate option file
 * through ToukiJouhouSafe. It then overlays whatever keys the settings XML contains. Save writes
 * the option file first and then rewrites the whole settings file. Values absent from the file
 * keep the constructor defaults.
 */
using System;
using System.IO;
using JalsaLia.Util;
using JalsaLia.Util.IO;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    public class TkjPasswordConfig
    {
        public TkjPasswordConfig() {
            Mode = PasswordChangeMode.Normal;
            // Span stays at 80 when the file has no usable Span value.
            Span = 80;
            PasswordHeader = string.Empty;
            NotSaveRireki = false;
        }

        public PasswordChangeMode Mode { get; set; }
        public int Span { get; set; }
        public string PasswordHeader { get; set; }
        public bool NotSaveRireki { get; set; }

        public void Load(string file) {
            // Read even when the settings file is missing, so the flag comes from the option file
            // whatever the settings hold.
            NotSaveRireki = ToukiJouhouSafe.LoadRirekiOptionImpl();
            if (File.Exists(file)) {
                KVBag bag = null;
                using (var stream = IOUtils.OpenTransactStream(file, IOUtils.TransactStreamMode.Read)) {
                    bag = KVBag.LoadXmlStream(stream);
                }
                if (bag == null) {
                    return;
                }
                if (bag.ContainsKey("Span")) {
                    // CastUtility returns -1 for a value it cannot convert, so an unreadable Span,
                    // or one stored as -1, leaves the current value in place.
                    var span = CastUtility.ToInt(bag["Span"], -1);
                    if (-1 != span) {
                        Span = span;
                    }
                }
                if (bag.ContainsKey("PasswordHeader")) {
                    PasswordHeader = bag["PasswordHeader"];
                }
                if (bag.ContainsKey("Mode")) {
                    // Enum.Parse throws for a name that is not a PasswordChangeMode member, and
                    // Load then ends with Span and PasswordHeader already applied.
                    Mode = (PasswordChangeMode)Enum.Parse(typeof(PasswordChangeMode), bag["Mode"]);
                }
                // Only the Normal mode keeps NotSaveRireki as loaded; any other mode read from the
                // file resets it to false.
                if (Mode != PasswordChangeMode.Normal) {
                    NotSaveRireki = false;
                }
            }
        }

        public void Save(string file) {
            // NotSaveRireki goes to the option file and not into the bag below, which is why Load
            // reads it from there.
            ToukiJouhouSafe.SaveRirekiOption(NotSaveRireki);
            var bag = new KVBag();
            bag["Span"] = Span.ToString();
            bag["PasswordHeader"] = PasswordHeader;
            bag["Mode"] = Mode.ToString();
            using (var stream = IOUtils.OpenTransactStream(file, IOUtils.TransactStreamMode.Write)) {
                using (TextWriter writer = new StreamWriter(stream)) {
                    var doc = KVBag.ToXmlDocument(bag);
                    doc.Save(writer);
                }
            }
        }
    }
}
