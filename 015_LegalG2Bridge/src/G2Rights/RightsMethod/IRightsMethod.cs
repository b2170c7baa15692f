/*
 * Declares rights operations that return Int64 result codes. makeRightsList reads a cLic
 * dictionary and returns, through out parameters, a nested dictionary of rights and a license ID.
 */
using System;
using System.Collections.Generic;

namespace Legal.G2Bridge.G2Rights.RightsMethod
{
    interface IRightsMethod
    {
        Int64 makeRightsList(
            Dictionary<string, string> cLic,
            out Dictionary<string, Dictionary<string, string>> rightsList,
            out string licID);

        //権限登録
        Int64 registerUsrRights();

        //ユーザ名変更
        Int64 changeUsrName();

        //権限表示 G1
        Int64 licView();

        //権限表示 X2
        Int64 licListView(Dictionary<string, string> info);
    }
}
