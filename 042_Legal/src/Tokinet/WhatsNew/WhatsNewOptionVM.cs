/*
 * Backs the option dialog's bindings. Each settable property reads and writes straight through to
 * the wrapped MiharibanOption, so edits land on the caller's instance at once and are stored only
 * when the caller saves it. Read-only properties report service flags, and HoshuID reads and
 * writes static UserLic state instead of the option.
 */
using System.Collections.Generic;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;
using Legal.G2Bridge.G2ENV;

namespace Legal.Tokinet.WhatsNew
{
    public class WhatsNewOptionVM
    {
        /// <summary>
        /// Held by reference; the caller keeps this same instance and saves it after the dialog
        /// closes.
        /// </summary>
        MiharibanOption _option;

        public WhatsNewOptionVM(MiharibanOption option)
        {
            _option = option;
        }

        public bool WebCheck
        {
            get
            {
                return _option.WebCheck;
            }
            set
            {
                _option.WebCheck = value;
            }
        }

        public bool UseWhatsNew
        {
            get
            {
                return _option.WhatsNew;
            }
            set
            {
                _option.WhatsNew = value;
            }
        }

        /// <summary>
        /// Returns the option's own list, so binding changes to its items affect the option
        /// directly.
        /// </summary>
        public List<ExecMode> ExecModes
        {
            get
            {
                return _option.ExecModes;
            }
        }

        public ExecMode ExecuteSetting
        {
            get
            {
                return _option.ExecuteSetting;
            }
            set
            {
                _option.ExecuteSetting = value;
            }
        }

        public bool IsNikon
        {
            get
            {
                return LglTopicsService.Instance.IsNikon;
            }
        }

        public bool CanUseMihariban
        {
            get
            {
                // False when the service reports the online feature as unused, true otherwise.
                if (LglTopicsService.Instance.IsNoUseFenrobexOnline)
                {
                    return false;
                }
                return true;
            }
        }

        public string HoshuID
        {
            // Static value shared across the process, not stored on the wrapped option.
            get
            {
                return Legal.G2Bridge.Tokinet.DataModel.DownloadResource.UserLic.HoshuID;
            }
            set
            {
                Legal.G2Bridge.Tokinet.DataModel.DownloadResource.UserLic.HoshuID = value;
            }
        }
    }
}
