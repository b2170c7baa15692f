/*
 * A NameValueCollection that can be saved through the externalization interface. ExternalizeTo
 * writes one element per value, named after its key, so a key a holding 1 and 2 becomes elements
 * a=1 and a=2. Reading adds each element back with Add, which gives "1,2" again under a.
 */
using System;
using System.Collections.Specialized;
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// 複数の値を持つことができるNameValueCollection
    /// </summary>
    public class NVCollection : NameValueCollection, IXStreamable
    {
        #region IXStreamable メンバ

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            for (int i = 0; i < this.Count; i++)
            {
                string key = this.GetKey(i);
                string value = this.Get(i);
                foreach (string valueitem in value.Split(','))
                {
                    ExternalizationUtil.ExternalizeElement(target, key, valueitem);
                }
            }
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            string name = es.ElementName;
            string value = es.ReadString();
            this.Add(name, value);
        }


        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            // Clearing first makes a load replace any earlier entries.
            this.Clear();
            ExternalizationUtil.ParseFrom(source, this.ParseFrom);
        }

        #endregion
    }
}
