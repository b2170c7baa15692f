/*
 * Contract for an application-editor view model. It carries a ShinseiEditCtx, a temporary Uri, an
 * IObjHandler host and the registry-office name and code, and exposes InvokeScript, Refresh,
 * Save(isUpdate), Check and enableClose for callers to drive it.
 */
using System;
using System.Windows;
using JalsaLia.Database;
using Legal.Tokinet.Anken;
using Legal.Tokinet.OnlineShinsei.Shinsei;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// 申請情報エディタViewModel用インターフェース。
    /// 作成時に似た感じで共通化してください。
    /// </summary>
    public interface IShinseiVM
    {
        ShinseiEditCtx Ctx { get; set; }
        Uri TemporaryPath { get; set; }
        IObjHandler HandlerHost { get; set; }
        string ToukishoMei { get; set; }
        string ToukishoCode { get; set; }
        object InvokeScript(string scriptName, object[] args);
        void Refresh();
        void Save(bool isUpdate);
        bool Check();

        bool enableClose();
    }
}
