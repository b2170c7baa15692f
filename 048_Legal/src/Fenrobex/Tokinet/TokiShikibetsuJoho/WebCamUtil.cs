/*
 * Reports whether any web camera is present by opening a temporary WebCamView, resetting it and
 * counting the names from GetCamaraList. The camera is closed and the view disposed on every path,
 * and any exception yields false.
 */
using System;
using System.Linq;
using Legal.WebCam.Control;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    /// <summary>
    /// Webカメラに関する処理
    /// </summary>
    public class WebCamUtil
    {
        /// <summary>
        /// Webカメラが使用可能かどうか
        /// </summary>
        public static bool CanUsableWebCam
        {
            get
            {
                // WebCamViewを使用し、使用可能なカメラの確認
                using (WebCamView view = new WebCamView())
                {
                    try
                    {
                        // リセット
                        view.Reset();

                        // カメラ機器一覧取得
                        string[] unuseAbleCameraList = view.GetCamaraList();
                        // One listed device is enough. Returning here still runs the finally
                        // block.
                        if (0 < unuseAbleCameraList.Count())
                            return true;
                    }
                    catch
                    {
                        /*no op.*/
                    }
                    finally
                    {
                        view.CurrentCamClose();
                    }
                }
                return false;
            }
        }
    }
}
