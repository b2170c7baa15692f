/*
 * Backs a property box with lazily built property data and a command that fetches an informer
 * file. The command seeds a MOJOPSRunner request from the last material in Materials or from
 * BukkenData, then runs it. It moves the resulting file into the box's RootDirectry in place of
 * older informerf files and may update Toukisyo from the file's site code. InformerInfo reads that
 * file back on every access and CommentInformerDetail formats it. After a run the informer
 * properties are re-announced to bindings.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Legal.FENROBEX.Site;
using JalsaLia.UI.Core.Util;
using Legal.ToukiJouhouBox.Bukken;
using Legal.ToukiJouhouService.DataModel;
using Legal.TJBView.Fudousan.View;
using Legal.TJBView.Material;
using Legal.TJSNavigator.Fudousan.UI;

namespace Legal.TJBView.Fudousan
{
    public class BukkenBoxVM : ToukiJouhouBoxBaseVM
    {
        private BukkenDataVM _bukkenData = null;
        /// <summary>
        /// Set when a run yields no informer path; nothing here clears it, so each later OnInformer
        /// call first shows InformerDialog for correcting the input.
        /// </summary>
        private bool retry = false;

        public BukkenBoxVM(BukkenBox box)
            : base(box)
        {
        }

        public BukkenDataVM BukkenData
        {
            get
            {
                if (_bukkenData == null)
                {
                    // Built once; if _box is not a BukkenBox the property returns null and tries
                    // again on the next read.
                    var box = _box as BukkenBox;
                    if (box != null)
                    {
                        _bukkenData = new BukkenDataVM(box.BukkenData);
                        AddChild(_bukkenData);
                    }
                }
                return _bukkenData;
            }
        }

        public override string CommentInformerDetail
        {
            get
            {
                if (IsExistInformer)
                {
                    var informerInfo = InformerInfo;
                    if (informerInfo != null)
                    {
                        // The text is this fixed first line, then Syozai, a full-width space and
                        // Number; without an informer the base text is used instead.
                        string detail = "オンライン申請で使用する物件情報を取得済みです。\r\n";
                        detail += informerInfo.Propertykey.Syozai + "　";
                        detail += informerInfo.Propertykey.Number;

                        return detail;
                    }
                }
                return base.CommentInformerDetail;
            }
        }

        public FenrobexInformerF InformerInfo
        {
            get
            {
                // Each read parses the file again. Null comes only from an empty path; a load
                // failure is logged and the partly filled object is still returned.
                string dataPath = GetInformerPath();
                if (string.IsNullOrEmpty(dataPath)) return null;

                FenrobexInformerF data = new FenrobexInformerF();
                try
                {
                    data.LoadFromInformerfXml(dataPath);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
                return data;
            }
        }

        protected System.Windows.Input.ICommand _informerCmd;

        public System.Windows.Input.ICommand InformerCmd
        {
            get
            {
                if (_informerCmd == null)
                {
                    _informerCmd = new RelayCommand(OnInformer);
                }
                return _informerCmd;
            }
        }

        private void OnInformer(object parameter)
        {
            try
            {
                if (IsExistInformer)
                {
                    // Declining returns at once, before the notifications at the end are raised.
                    var result = MessageBox.Show("すでに取得済みです。再取得を行いますか？", "物件検索", MessageBoxButton.YesNo);
                    if (result != MessageBoxResult.Yes) return;
                }

                MOJOPSRunner runner = new MOJOPSRunner();
                runner.MainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // A previous material supplies the whole request context; otherwise it is built
                // from BukkenData, with Tochi when BukkenType is 土地 and Tatemono for any other
                // value.
                MaterialVM params_material = this.Materials.GetLastToukiJouhouMaterial();
                if (params_material != null)
                {
                    runner.SetSeikyuuCtx(params_material.FlowDoc.ToukiJouhouData);
                }
                else
                {
                    runner.SeikyuuCtx.ServiceKubun = TJSServiceKubun.WebFudousanShoumei_MitakuKiChizu;
                    if (this.BukkenData.BukkenType == "土地")
                    {
                        runner.SeikyuuCtx.FudousanJikou.FudousanKind = TJSFudousanKind.Tochi;
                    }
                    else
                    {
                        runner.SeikyuuCtx.FudousanJikou.FudousanKind = TJSFudousanKind.Tatemono;
                    }
                    runner.SeikyuuCtx.FudousanJikou.SyozaiCtx.SyozaiText = this.BukkenData.Hyoudaibu.Syozai;
                    runner.SeikyuuCtx.FudousanJikou.ChibanOrKaoku = MOJOPSRunner.RegulerChibanOrKaoku(this.BukkenData.Hyoudaibu.Bangou);
                }

                var work = runner.SeikyuuCtx.FudousanJikou.ChibanOrKaoku;
                // Collapses a doubled full-width dash whichever source filled the context, so
                // 12－－3 becomes 12－3.
                runner.SeikyuuCtx.FudousanJikou.ChibanOrKaoku = work.Replace("－－", "－");

                // Confirming the dialog replaces the text and number and blanks TibanCode, so no
                // code from the earlier context stays with the edited text; cancelling closes the
                // runner window and returns without the final notifications.
                if (retry)
                {
                    var dialog = new InformerDialog();
                    dialog.Owner = Application.Current.MainWindow;
                    dialog.Syozai = runner.SeikyuuCtx.FudousanJikou.SyozaiCtx.SyozaiText;
                    dialog.Bangou = runner.SeikyuuCtx.FudousanJikou.ChibanOrKaoku;
                    dialog.ShowDialog();
                    if (dialog.DialogResult ?? false)
                    {
                        runner.SeikyuuCtx.FudousanJikou.SyozaiCtx.SyozaiText = dialog.Syozai;
                        runner.SeikyuuCtx.FudousanJikou.ChibanOrKaoku = dialog.Bangou;
                        runner.SeikyuuCtx.FudousanJikou.SyozaiCtx.TibanCode = string.Empty;
                    }
                    else
                    {
                        runner.MainWindow.Close();
                        return;
                    }
                }
                runner.Run(this.Parent.MainWindow);

                string path = runner.InformerPath;
                // An empty path means nothing was obtained and arms the retry dialog for the next
                // call.
                if (!string.IsNullOrEmpty(path))
                {
                    string infoDir = _box.RootDirectry;
                    if (!Directory.Exists(infoDir))
                    {
                        Directory.CreateDirectory(infoDir);
                    }

                    // Old informer files go first so only the new one remains: a name longer than
                    // nine characters starting with informerf in any case is deleted, so
                    // InformerF_1.xml goes but a file named just informerf stays.
                    string[] fnames = Directory.GetFiles(infoDir);
                    foreach (string fname in fnames)
                    {
                        string f = Path.GetFileName(fname);
                        if (f.Length > 9 && f.Substring(0, 9).ToLower() == "informerf")
                        {
                            File.Delete(fname);
                        }
                    }

                    string fn = Path.GetFileName(path);
                    string newInformerPath = Path.Combine(infoDir, fn);

                    // Copy with overwrite followed by deleting the source moves the file into the
                    // box directory.
                    File.Copy(path, newInformerPath, true);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }

                    // The site name fills an empty Toukisyo silently; a different existing value
                    // changes only if the user agrees, and an equal one is left alone.
                    if (InformerInfo != null && !string.IsNullOrEmpty(InformerInfo.Sitecode))
                    {

                        string kankatoukikyoku = SiteInfoCacheManager.GetSiteName(SiteInformationKubun.Fudousan, InformerInfo.Sitecode);
                        if (string.IsNullOrEmpty(this.BukkenData.Toukisyo))
                        {
                            this.BukkenData.Toukisyo = kankatoukikyoku;
                        }
                        else if (this.BukkenData.Toukisyo != kankatoukikyoku)
                        {
                            var result = MessageBox.Show("管轄登記所を再設定しますか？", "物件検索", MessageBoxButton.YesNo);
                            if (result == MessageBoxResult.Yes)
                            {
                                this.BukkenData.Toukisyo = kankatoukikyoku;
                            }
                        }
                    }
                }
                else
                {
                    retry = true;
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }

            // Resetting the base field and raising these names makes bindings re-read the informer
            // state, also after a caught exception.
            this._isExistInformer = null;
            OnPropertyChanged("IsExistInformer");
            OnPropertyChanged("CommentInformerSummary");
            OnPropertyChanged("CommentInformerDetail");
        }
    }
}
