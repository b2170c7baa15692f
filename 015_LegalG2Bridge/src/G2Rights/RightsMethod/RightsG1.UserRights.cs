using System;
using System.Collections.Generic;
using Impl = Legal.G2Bridge.G2Rights.Impl;

namespace Legal.G2Bridge.G2Rights.RightsMethod
{
    /// <summary>
    /// The G1 method's rights come from CLic.ini alone (DefaultGrade, CustomRights): it has no
    /// users to register or rename and no licence list, so these report an error without a
    /// message and change nothing.
    /// </summary>
    public partial class RightsG1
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
        public long licListView(Dictionary<string, string> info)
        {
            return Impl.ConstDef.RERR_ERROR_NODISP;
        }
    }
}
