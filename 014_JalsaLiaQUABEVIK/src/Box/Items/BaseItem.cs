/*
 * Base for items whose values live in a key/value bag that subclasses fill; the indexer reads and
 * writes that bag and returns an empty string where the bag gives null.
 */
using Legal.G2Bridge;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.Items {
    public abstract class BaseItem {
        protected readonly KVBag DataPackage;

        protected BaseItem() {
            this.DataPackage = new KVBag();
        }

        public string this[string key] {
            get {
                return this.DataPackage[key]??string.Empty;
            }
            set {
                this.DataPackage[key] = value;
            }
        }
    }
}
