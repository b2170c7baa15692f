/*
 * Base for navigator contexts. It builds the TokiGW PROPERTY URL and leaves SeikyuuCtx and
 * SetInformerPath to subclasses.
 */
using JalsaLia.UI.Core.Util;
using Legal.TJSNavigator.Fudousan.UI;
using Legal.ToukiJouhouService.DataModel;
using System.Windows;
using Legal.FENROBEX.TokiGW2;

namespace Legal.TJSNavigator.Fudousan.UI
{
    /// <summary>
    /// データサービスの登記ネットNaviアプリケーションコンテキストベースです
    /// </summary>
    public abstract class MOJOPSRunnerAppCtxBase : TJSNavigatorAppCtx
    {
        bool bOtsugou = true;
        /// <summary>
        /// 追加をするかどうか
        /// </summary>
        public bool IsOtsugou 
        {
            get
            {
                return bOtsugou;
            }
            // The assigned value is ignored and false is stored, so after any assignment IsOtsugou
            // stays false.
            set
            {
                // サービス終了により処理を無効化する
                bOtsugou = false;
            }
        }
        /// <summary>
        /// MOJの処理を行うのに必要なUrlを返します。
        /// </summary>
        /// <returns></returns>
        public string GetToukiGWUrl()
        {
            // Otsugo is used only while IsOtsugou still holds its initial true. After any set of
            // IsOtsugou the URL is built with Kogo.
            TokiGWSpecific spec = TokiGWSpecific.Otsugo;
            if (!IsOtsugou)
            {
                spec = TokiGWSpecific.Kogo;
            }
            string url = TokiGWUrlCreator.GenerateTokiGWUrl(TokiGWKind.PROPERTY, null, spec);
            return url;
        }
        /// <summary>
        /// Informerのパスを設定します。
        /// </summary>
        /// <param name="path"></param>
        public abstract void SetInformerPath(string path);
        /// <summary>
        /// 請求コンテキストを返します
        /// </summary>
        public abstract TJSSeikyuuCtx SeikyuuCtx { get; }
    }//class MOJOPSRunnerAppCtxBase
}
