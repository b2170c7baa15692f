/*
 * Wraps a Camera_NET CameraControl in a user control that lists capture devices, opens one by
 * index and returns still frames. One CameraChoice is created lazily and shared by every method.
 * If creating it throws, it stays null, the control acts as if there are no cameras, and creation
 * is tried again on the next call. Selecting an index opens that device's moniker in the embedded
 * control, while an out-of-range index closes the camera and resets the index to -1.
 */
using Camera_NET;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Legal.WebCam.Control
{
    public partial class WebCamView : UserControl
    {

        /// <summary>
        /// Built on the first GetCameraChoice call; null means creation failed or has not happened
        /// yet.
        /// </summary>
        Camera_NET.CameraChoice _cameraChoice = null;
        /// <summary>
        /// -1 means no camera is selected; it is only set to a real index after SetCamera succeeds.
        /// </summary>
        int _selectedCameraIndex = -1;

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public WebCamView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// カメラ選択オブジェクトの取得
        /// </summary>
        /// <returns>nullの場合はカメラが存在しない。</returns>
        private Camera_NET.CameraChoice GetCameraChoice()
        {
            if (_cameraChoice == null)
            {
                try
                {
                    _cameraChoice = new CameraChoice();
                }
                catch (Exception ex)
                {
                    // no camara
                }
            }
            return _cameraChoice;
        }

        /// <summary>
        /// 選択しているカメラインデックスを取得/設定する
        /// </summary>
        public int SelectedCameraIndex
        {
            get
            {
                return _selectedCameraIndex;
            }
            set
            {
                // Setting the current index again while the camera is open does nothing.
                if (_selectedCameraIndex == value && this.cameraCtrl.CameraCreated)
                {
                    return;
                }
                CameraChoice camChoice = GetCameraChoice();
                if (camChoice != null)
                {
                    // For example, with 2 devices a value of 2 or -1 closes the camera and leaves
                    // the index at -1.
                    if (( value < 0 )||(camChoice.Devices.Count <= value))
                    {
                        this.cameraCtrl.CloseCamera();
                        _selectedCameraIndex = -1;
                        return;
                    }
                    try
                    {
                        this.cameraCtrl.SetCamera(camChoice.Devices[value].Mon, null);
                        // If SetCamera throws, the exception is swallowed and the previous index
                        // stays.
                        _selectedCameraIndex = value;
                    }
                    catch (Exception ex)
                    {
                        // no camara
                    }
                }
            }
        }

        /// <summary>
        /// カメラのデバイス一覧を更新し、先頭のカメラを選択する
        /// </summary>
        public void Reset()
        {
            CameraChoice camChoice = GetCameraChoice();
            if (camChoice != null)
            {
                camChoice.UpdateDeviceList();
                // Clearing the index first makes the setter's early return fail, so device 0 is
                // reopened even if it was already selected.
                _selectedCameraIndex = -1;
                // With an empty device list, this closes the camera and leaves the index at -1.
                this.SelectedCameraIndex = 0;
            }
        }

        /// <summary>
        /// カメラのリストを取得
        /// </summary>
        /// <returns></returns>
        public string[] GetCamaraList()
        {
            List<string> farray=new List<string>();
            CameraChoice camChoice = GetCameraChoice();
            if (camChoice != null)
            {
                foreach (var c in camChoice.Devices)
                {
                    farray.Add(c.Name);
                }
            }
            // The array is empty when no CameraChoice could be created.
            return farray.ToArray();
        }

        /// <summary>
        /// 画像を取得
        /// </summary>
        /// <returns>nullの場合は正常に取得できなかった場合。</returns>
        public Bitmap GetSnapshot()
        {
            // Returns null when no camera is open, without calling the snapshot method.
            if (!this.cameraCtrl.CameraCreated)
            {
                return null;
            }
            try
            {
                // Any exception from taking the snapshot is swallowed and reported as null.
                return this.cameraCtrl.SnapshotOutputImage();
            }
            catch (Exception ex)
            {

            }

            return null;
        }
        private void WebCamView_Load(object sender, EventArgs e)
        {

        }

        private void WebCamView_ControlRemoved(object sender, ControlEventArgs e)
        {
            // Runs when any child control is removed and closes the open camera.
            this.cameraCtrl.CloseCamera();
        }

        /// <summary>
        /// カメラを順に全て選択して閉じる。
        /// </summary>
        private void CloseCamAll()
        {
            CameraChoice camChoice = GetCameraChoice();
            // Opens each device in turn through the setter and then closes it; a failure on one
            // device does not stop the loop.
            for (int num1 = 0; num1 < camChoice.Devices.Count; num1++)
            {
                try
                {
                    this.SelectedCameraIndex = num1;
                    this.cameraCtrl.CloseCamera();
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// 現在開いているカメラを閉じる
        /// </summary>
        public void CurrentCamClose()
        {
            // _selectedCameraIndex is left unchanged. Setting the same index afterwards still
            // reopens the camera, because CameraCreated is now false.
            this.cameraCtrl.CloseCamera();
        }




 
    }
}
