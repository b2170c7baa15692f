/*
 * Wraps one TJSSeikyuuCtx request for display in a WPF list, turning its state and real-estate
 * request details into Japanese labels, brushes and border widths. Every display property is
 * computed from Ctx on each read, so nothing is cached and Ctx must be set before any binding
 * reads a property. SetProgress is the only member here that writes Ctx.State, and it raises
 * change notifications for the five state-dependent properties so bound controls re-read them. The
 * detail properties (kind, request type, copies, location, lot or house number, closed register,
 * joint collateral and trust) read Ctx.FudousanJikou and are not re-notified by SetProgress.
 */
using System;
using System.Windows.Media;
using System.Windows;

using Legal.ToukiJouhouService.DataModel;
using Legal.TJSNavigator.Fudousan.UI;

namespace Legal.TJSNavigator.Fudousan.UI {
    public class FudousanSeikyuuCtxVM : JalsaLia.UI.Core.Util.VMBase {
        /// <summary>
        /// The request being shown; every getter below dereferences it without a null check, so it
        /// must be assigned before the view reads any property.
        /// </summary>
        public TJSSeikyuuCtx Ctx { get; set; }
        /// <summary>
        /// One short status mark per state, for example Running shows "=&gt;" and NavigatorWarning
        /// shows "△"; a state not listed gives an empty cell.
        /// </summary>
        public String Progress {
            get {
                switch (Ctx.State) { 
                    case TJSSeikyuuCtxState.Waiting:
                        return "未";
                    case TJSSeikyuuCtxState.Success:
                        return "○";
                    case TJSSeikyuuCtxState.Error:
                        return "×";
                    case TJSSeikyuuCtxState.Running:
                        return "=>";
                    case TJSSeikyuuCtxState.NavigatorWarning:
                        return "△";
                    default:
                        return string .Empty ;
                }
            }
        }
        /// <summary>
        /// Only a running row gets the highlighted aqua background; every other state stays white.
        /// </summary>
        public Brush BackColorBrush {
            get {
                if (Ctx.State == TJSSeikyuuCtxState.Running) {
                    return Brushes.Aqua;
                } else {
                    return Brushes.White;
                }
            }
        }
        /// <summary>
        /// Text color signals the outcome: red for Error, yellow for NavigatorWarning, blue for
        /// Success, and black for Waiting, Running or any other state.
        /// </summary>
        public Brush ForeColorBrush {
            get {
                if (Ctx.State == TJSSeikyuuCtxState.Error) {
                    return Brushes.Red;
                } else if (Ctx.State == TJSSeikyuuCtxState.NavigatorWarning) {
                    return Brushes.Yellow;
                } else if (Ctx.State == TJSSeikyuuCtxState.Success) {
                    return Brushes.Blue;
                } else { 
                    return Brushes.Black;
                }
            }
        }
        /// <summary>
        /// A running row gets a 2-pixel border against 1 elsewhere, paired with the dark-blue
        /// BorderBrush below.
        /// </summary>
        public Thickness BorderThickness {
            get {
                if (Ctx.State == TJSSeikyuuCtxState.Running) {
                    return new Thickness(2);
                } else {
                    return new Thickness(1);
                }
            }
        }
        public Brush BorderBrush {
            get {
                if (Ctx.State == TJSSeikyuuCtxState.Running) {
                    return Brushes.DarkBlue;
                } else {
                    return Brushes.Gray;
                }
            }
        }
        /// <summary>
        /// Nothing is raised when the new state equals the current one, so repeated calls with the
        /// same state cause no redraw. The names passed to OnPropertyChanged must match the
        /// property names exactly, or the bound view keeps stale values.
        /// </summary>
        public void SetProgress(TJSSeikyuuCtxState state) {
            if (Ctx.State != state) {
                Ctx.State = state;
                OnPropertyChanged("Progress");
                OnPropertyChanged("BackColorBrush");
                OnPropertyChanged("ForeColorBrush");
                OnPropertyChanged("BorderThickness");
                OnPropertyChanged("BorderBrush");
            }
        }
        #region 共通メニュー処理

        #region 共通メニュー処理 プロパティ

        private String _progress = string.Empty;

        /// <summary>
        /// Tatemono maps to the building label; every other kind falls into the land label.
        /// </summary>
        public String Syubetsu {
            get {
                if (Ctx.FudousanJikou.FudousanKind == TJSFudousanKind.Tatemono) {
                    return "建物";
                } else {
                    return "土地";
                }
            }
        }

        public String Syurui {
            get {
                switch (Ctx.FudousanJikou.Syurui) {
                    case TJSFudousanSeikyuuSyurui.ZenbuJikou:
                        return "全部事項請求";
                    case TJSFudousanSeikyuuSyurui.SyoyuusyaJikou:
                        return "所有者事項請求";
                    case TJSFudousanSeikyuuSyurui.Chizu:
                        return "地図";
                    case TJSFudousanSeikyuuSyurui.Syozaizu:
                        return "土地所在図／地積測量図";
                    case TJSFudousanSeikyuuSyurui.ChiekikenZumen:
                        return "地役権図面";
                    case TJSFudousanSeikyuuSyurui.TatemonoZumen:
                        return "建物図面／各階平面図";
                    default:
                        // Request types without a label fall back to the enum member name, so the
                        // cell is never blank.
                        return Ctx.FudousanJikou.Syurui.ToString();
                }
            }
        }

        /// <summary>
        /// The copy count is shown only when the request carries WithSyoukaiBangou; otherwise the
        /// cell is empty.
        /// </summary>
        public String Tuusuu {
            get {
                if (Ctx.WithSyoukaiBangou) {
                    return Ctx.FudousanJikou.Tuusuu.ToString();
                } else { 
                    return string.Empty ;
                }
            }
        }

        public String Syozai {
            get {
                // A missing SyozaiCtx yields an empty string instead of throwing.
                if (this.Ctx.FudousanJikou.SyozaiCtx != null) {
                    return this.Ctx.FudousanJikou.SyozaiCtx.SyozaiText;
                } else { 
                    return string.Empty;
                }
            }
        }

        public String ChibanOrKaoku {
            get {
                return Ctx.FudousanJikou.ChibanOrKaoku;
            }
        }

        public String Heisa {
            get {
                // Empty unless the request targets the closed register, so open-register rows show
                // nothing in this column.
                if (!Ctx.FudousanJikou.Heisa) {
                    return string.Empty;
                } else { 
                    return "閉鎖登記簿";
                }
            }
        }       

        /// <summary>
        /// 共同担保目録の表示文字列。
        /// </summary>
        public String Kyoutan {
            get {
                // Yes and Present each get their own label; any other value reads as without joint
                // collateral.
                if (Ctx.FudousanJikou.Kyoutan == TJSKyoutanSeikyuu.Yes) {
                    return "共担あり";
                } else if (Ctx.FudousanJikou.Kyoutan == TJSKyoutanSeikyuu.Present) {
                    return "共担（現在事項）";
                } else { 
                    return "共担なし";
                }
            }
        }

        /// <summary>
        /// 信託目録の表示文字列。
        /// </summary>
        public String Shintaku {
            get {
                // Same three-way mapping as Kyoutan: Yes, Present, and anything else reads as
                // without trust.
                if (Ctx.FudousanJikou.Shintaku == TJSShintakuSeikyuu.Yes) {
                    return "信託あり";
                } else if (Ctx.FudousanJikou.Shintaku == TJSShintakuSeikyuu.Present) {
                    return "信託（現在事項）";
                } else { 
                    return "信託なし";
                }
            }
        }

        #endregion
        #endregion

    }
}
