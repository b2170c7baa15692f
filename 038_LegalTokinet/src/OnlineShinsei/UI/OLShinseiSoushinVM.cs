/*
 * Drives a send dialog for online application cases. The constructor wraps the given list for
 * display and prepares the applicant ID choices. The send command writes every case in the list,
 * in view order, into an XML session file and hands that file to AnkenSubmitStartup. It then reads
 * Result entries back from the same file, marks the matching cases as sent, stores them through
 * OLShinseiIchiranUtility and passes the file to the RegistSoushinAnken service. The static
 * ReRegistAnken builds a similar session file flagged as a re-registration and hands it straight
 * to that service, and both paths build each case element with MakeAnkenXML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.LTokinetSubmit;
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.Tokinet;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.Tokinet.OnlineShinsei.UI;
using Microsoft.Windows.Controls;
using System.Xml.Linq;

namespace Legal.Tokinet.OnlineShinsei.UI
{
    /// <summary>
    /// View model bound to the send window; the send command reads SoushinList, SoushinsyaIDList
    /// and SoushinsyaID.
    /// </summary>
    public class OLShinseiSoushinVM : VMBase
    {
        /// <summary>
        /// The dialog whose DialogResult is set after a successful send.
        /// </summary>
        Window _window;

        /// <summary>
        /// Returns at once on a null or empty list, before pw is touched; otherwise pw must be
        /// non-null, since its Message and Status are set throughout. Units whose GetSubmitInf
        /// returns false are left out, but the session file is still written and the service still
        /// runs even when none qualify.
        /// </summary>
        public static void ReRegistAnken(IList<OLShinseiUnit> list , PleaseWaitProgress pw )
        {
            if (list == null || list.Count <= 0)
                return;

            pw.Message = "再登録案件確認．．．";
            XElement elm = new XElement("ReRegistAnkens");
            foreach (OLShinseiUnit unit in list)
            {
                pw.Status = unit.GetIDString();
                string sstype;
                string userid;
                string saisuukoushin;
                if (unit.GetSubmitInf(out sstype, out userid, out saisuukoushin))
                {
                    // Refreshed before MakeAnkenXML so that both ShinseiBangou and
                    // ShokaiShinseiBangou written below hold current values.
                    unit.GetShinseiBangoAndShokaiShinseiBango();
                    XElement anken = MakeAnkenXML(unit);
                    anken.Add(new XElement("sinseiBangou", unit.ShinseiBangou));
                    // The last-update time, user ID and server type from GetSubmitInf are appended
                    // after the common Anken children.
                    anken.Add(new XElement("saishuKoshinNichiji", saisuukoushin));
                    anken.Add(new XElement("UserID", userid));
                    anken.Add(new XElement("ServerType", sstype));
                    elm.Add(anken);
                }
            }

            // Each call writes a new GUID-named file; CreateDirectory does nothing if the folder
            // already exists, and nothing here deletes the file afterwards.
            string directory = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), "OLAnkenReRegistXML");
            Directory.CreateDirectory(directory);
            {
                string fpath;
                fpath = Path.Combine(directory, Guid.NewGuid().ToString("N") + ".xml");
                // The Header's ReRegistAnken value of 1 marks this session as a re-registration,
                // and the case elements sit in ReRegistAnkens beside Header rather than in a
                // Requests element as in the send path.
                XElement xml = new XElement("SubmitSession", new XElement("Header", new XElement("ReRegistAnken", "1")), elm);
                xml.Save(fpath);
                pw.Message = "処理状況一覧登録中．．．";
                pw.Status = string.Empty;
                // The service receives only the session file path, quoted, as a /SessionFile
                // argument.
                string[] arry = { "/SessionFile=\"" + fpath + "\"" };
                LglTopicsService.Instance.Run("RegistSoushinAnken", arry);
            }
        }

        /// <summary>
        /// 案件ＸＭＬ作成
        /// </summary>
        static XElement MakeAnkenXML(OLShinseiUnit unit)
        {
            // Null string properties become empty elements, so every Anken carries the same
            // children in a fixed order, and TourokuBi is written as eight digits, year then month
            // then day. The application number is not included here; callers add it when they need
            // it.
            return new XElement(
                "Anken",
                new XElement("AnkenID", unit.GetIDString() ?? string.Empty),
                new XElement("TourokuBi", unit.TourokuBi.ToString("yyyyMMdd")),
                new XElement("ShinseiType", unit.ShinseiType.ToString()),
                new XElement("ShinseiBi", unit.ShinseiBi ?? string.Empty),
                new XElement("Nofusya", unit.Nofusya ?? string.Empty),
                new XElement("NofuGaku", unit.NofuGaku ?? string.Empty),
                new XElement("TempuSuu", unit.TempuCount.ToString()),
                new XElement("TempuList", unit.TempuList ?? string.Empty),
                new XElement("SyomeiSuu", unit.SignCount.ToString()),
                new XElement("AnkenFolder", unit.AnkenFolder ?? string.Empty),
                new XElement("Toukisyo", unit.Toukisyo ?? string.Empty),
                new XElement("TokiShoCode", unit.ToukisyoCode ?? string.Empty),
                new XElement("AnkenMei", unit.Kenmei ?? string.Empty),
                new XElement("Kenrisya", unit.KanyosyaEx ?? string.Empty),
                new XElement("TetsudukiMei", unit.Tetsudukimei ?? string.Empty),
                new XElement("TetsudukiID", unit.TetsudukiId ?? string.Empty),
                new XElement("ShokaiShinseiBangou", unit.ShokaiShinseiBangou ?? string.Empty)
                );
        }


        /// <summary>
        /// The list is wrapped, not copied, so the send command walks it in the view's order.
        /// Hidden applicant IDs are dropped and a placeholder is inserted at index 0. When exactly
        /// one visible ID remains (count 2), it is preselected: for example, [placeholder, A]
        /// selects A, while zero or several IDs leave the placeholder selected so the user must
        /// choose.
        /// </summary>
        public OLShinseiSoushinVM(IList list,Window window)
        {
            this._window = window;
            this.SoushinList = new ListCollectionView(list);
            List<string> lstid = new List<string>(TokinetShinseiUserSafe.GetShinseisyaIDsALL().Where(x=>x.hidden==false).Select(x=>x.id));
            lstid.Insert(0,"（未選択）");
            this.SoushinsyaIDList =lstid.ToArray() ;
            if ((lstid.Count() ==2))
            {
                this.SoushinsyaID = this.SoushinsyaIDList[1];
            }
            else
            {
                this.SoushinsyaID = this.SoushinsyaIDList[0];
            }

        }

        public ListCollectionView SoushinList { get; private set; }
        public string[] SoushinsyaIDList { get; set; }        
        public string SoushinsyaID { get; set; }
        public string SoushinsyaPW { get; set; }

        #region SoushinCmd

        ICommand _SoushinCmd;

        /// <summary>
        /// Walks the view by index and stops at the first OLShinseiUnit with Export set; items of
        /// other types are skipped, and an empty list gives false.
        /// </summary>
        public bool ExistExportAnken()
        {
            bool bRet = false;
            for (int i = 0; i < SoushinList.Count; i++)
            {
                OLShinseiUnit item = SoushinList.GetItemAt(i) as OLShinseiUnit;
                if (item !=null && item.Export)
                {
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }
        public ICommand SoushinCmd
        {
            get
            {
                // Created on first read and then reused, so every binding gets the same command
                // instance.
                if (_SoushinCmd == null)
                    _SoushinCmd = new RelayCommand(OnSoushinCmd);
                return _SoushinCmd;
            }
        }

        private void OnSoushinCmd(object parameter)
        {
            // The selection is compared by value with the placeholder at index 0, and sending
            // stops before any file is written.
            if (SoushinsyaID == SoushinsyaIDList[0])
            {
                MessageBox.Show("申請者ＩＤを選択して下さい。");
                return;

            }

            if (MessageBox.Show("リストの並び順で送信します。よろしいですか", "確認", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                MessageBox.Show("送信を中止しました", "送信中止");
                return;
            }




            bool bok = false;
            try
            {
                // Uses its own subfolder of the temp folder, separate from the re-registration
                // files, with a fresh GUID name per send.
                string directory = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), "OLAnkenSubmitXML");
                Directory.CreateDirectory(directory);
                {
                    string fpath;
                    fpath = System.IO.Path.Combine(directory, Guid.NewGuid().ToString("N") + ".xml");

                    XElement rootelm = new XElement("Requests");
                    foreach (var x in SoushinList)
                    {
                        OLShinseiUnit unit = x as OLShinseiUnit;
                        if (unit != null)
                        {
                            unit.GetShinseiBangoAndShokaiShinseiBango();
                            // Each unit's numbers are refreshed before it is written, and each
                            // goes into its own Request of type 単件; entries that are not
                            // OLShinseiUnit are skipped.
                            rootelm.Add(new XElement("Request", new XAttribute("Type", "単件"), MakeAnkenXML(unit)));
                        }
                    }
                    XElement xml = new XElement("SubmitSession", new XElement("Header",
                        new XElement("UserID", SoushinsyaID ?? string.Empty),
                        new XElement("ServerType", "申請")),
                        rootelm);
                    xml.Save(fpath);
                    string[] argStrings = { "/SessionFile=" + fpath };
                    // The submit runs on the session file, and the same file is then reloaded
                    // below. The file as written holds no Results element, so any results read
                    // must have been added by this step.
                    AnkenSubmitStartup start = new AnkenSubmitStartup(argStrings);
                    start.Startup(true);
                    using(PleaseWaitProgress pw = new PleaseWaitProgress("通信処理"))
                    {
                        pw.Message = "送信案件確認中．．．";
                        XDocument xdoc = XDocument.Load(fpath);
                        XElement resultelm = xdoc.Root.Element("Results");
                        // With no Results element nothing is matched, so bok stays false and
                        // neither the registration service nor the window close happens.
                        if (resultelm != null)
                        {
                            foreach (XElement eA in resultelm.Elements("Result"))
                            {
                                try
                                {
                                    // A Result without an AnkenID element throws here, and the
                                    // catch below skips just that result without a message, so
                                    // the rest are still matched.
                                    string ankenid = eA.Element("AnkenID").Value ?? string.Empty;
                                    foreach (var x in SoushinList)
                                    {
                                        OLShinseiUnit unit = x as OLShinseiUnit;
                                        if (unit != null)
                                        {
                                            // Matching is by exact ID string, and the break means
                                            // one result updates at most the first unit with that
                                            // ID.
                                            if (unit.GetIDString() == ankenid)
                                            {
                                                // After sending, the numbers are refreshed again,
                                                // the unit is marked sent and unchecked for export,
                                                // and it is then stored back into the shared
                                                // application list.
                                                unit.GetShinseiBangoAndShokaiShinseiBango();
                                                unit.SyoriStatus = OLShinseiSyoriStatus.Sousinzumi;
                                                unit.Export = false;
                                                OLShinseiIchiranUtility.Instance.Ctx.ShinseiList.SetOLShinseiUnit(unit);
                                                bok = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A result that has an AnkenID but fails while its unit is
                                    // being updated is logged and shown, and the loop goes on with
                                    // the next result.
                                    if (eA.Element("AnkenID") != null)
                                    {
                                        Log.Write(ex);
                                        MessageBox.Show(ex.Message);
                                    }
                                }

                            }
                        }
                        // Registration in the status list runs only when at least one result
                        // matched a unit, and it is given the same session file, which now holds
                        // the results.
                        if (bok)
                        {
                            pw.Message = "処理状況一覧登録中．．．";
                            string[] argStrings2 = { "/SessionFile=\"" + fpath + "\"" };
                            LglTopicsService.Instance.Run("RegistSoushinAnken", argStrings2);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches any failure in writing, submitting, loading or registering; if a unit
                // had already matched, bok is still true, so the success message and close below
                // still happen.
                Log.Write(e);
                MessageBox.Show(e.Message);

            }
            if (bok)
            {
                MessageBox.Show("送信しました");
                // Setting DialogResult closes a window shown with ShowDialog and returns true to
                // its caller; on failure the dialog stays open for another try.
                _window.DialogResult = bok;
            }

        }

        #endregion

        #region PreviewCmd
        ICommand _PreviewCmd;

        public ICommand PreviewCmd
        {
            get
            {
                if (_PreviewCmd == null)
                    _PreviewCmd = new RelayCommand(OnPreviewCmd);
                return _PreviewCmd;
            }
        }

        private void OnPreviewCmd(object parameter)
        {
            try
            {
                // The command parameter is expected to be the grid, and anything else makes the
                // command do nothing; the preview itself is delegated to OLShinseiIchiranVM's
                // static handler with a null second argument.
                DataGrid dataGrid = parameter as DataGrid;
                if (dataGrid != null)
                {
                    OLShinseiIchiranVM.OnPreviewCmdExec(dataGrid, null);
                }
            }
            catch (Exception e )
            {
                Log.Write(e);
                MessageBox.Show(e.Message);
            }

        }
        #endregion

        /// <summary>
        /// Used by the catch blocks of both command handlers and obtained for the
        /// OLShinseiIchiranVM type.
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(OLShinseiIchiranVM));
    }
}
