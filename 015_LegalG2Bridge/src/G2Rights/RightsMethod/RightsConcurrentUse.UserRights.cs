using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Impl = Legal.G2Bridge.G2Rights.Impl;

namespace Legal.G2Bridge.G2Rights.RightsMethod
{
    /// <summary>
    /// The licence file of the concurrent-use method is written by the licence tool, not here:
    /// registering and renaming users report an error without a message and change nothing.
    /// </summary>
    public partial class RightsConcurrentUse
    {
        //権限登録
        public long registerUsrRights()
        {
            return Impl.ConstDef.RERR_ERROR_NODISP;
        }

        //ユーザ名変更
        public long changeUsrName()
        {
            return Impl.ConstDef.RERR_ERROR_NODISP;
        }

        //権限表示 G1
        public long licView()
        {
            return Impl.ConstDef.RERR_ERROR_NODISP;
        }

        //権限表示 X2
        /// <summary>
        /// Lists the licences of the licence file into info, licid to expire date (empty when the
        /// entry has none). Returns RERR_NO_ERROR when any was listed.
        /// </summary>
        public long licListView(Dictionary<string, string> info)
        {
            if (checkRightsFileInstance() != 0 || getLglLicense() != 0) return Impl.ConstDef.RERR_ERROR_NODISP;

            XElement liclist = Impl.RightsAPI.getNVChildNode(m_LicObj, Impl.ConstDef.RTAG_LIC_LIST);
            if (liclist == null) return Impl.ConstDef.RERR_ERROR_NODISP;

            int listed = 0;
            foreach (XElement entry in liclist.Elements("lic_entry"))
            {
                string licid = (string)entry.Element(Impl.ConstDef.RTAG_LICID);
                if (string.IsNullOrEmpty(licid)) continue;
                info[licid] = (string)entry.Element(Impl.ConstDef.RTAG_EXPIRE) ?? string.Empty;
                listed++;
            }
            return listed > 0 ? Impl.ConstDef.RERR_NO_ERROR : Impl.ConstDef.RERR_ERROR_NODISP;
        }
    }
}
