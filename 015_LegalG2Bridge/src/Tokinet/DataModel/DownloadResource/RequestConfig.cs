/*
 * Holds the proxy settings used for downloads and persists them as flat XML. The parameterless
 * Load and Save use G2ConnectionPath.RequestSetttingFilePath. A missing file or a read error keeps
 * the constructor defaults: use the IE setting, no proxy, and empty address and port. Proxy
 * combines the address and port into a URL when both are present.
 */
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using Legal.G2Bridge.G2ENV;
using System.IO;
using System.Xml.Linq;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    public class RequestConfig
    {
        public RequestConfig()
		{
			this.ProxyAddress = string.Empty;
			this.ProxyPort = string.Empty;
			this.UseIESetting = true;
			this.UseProxy = false;
		}

		/// <summary>
		/// プロキシサーバのアドレス
		/// </summary>
		public string ProxyAddress
		{
			get;
			set;
		}

		/// <summary>
		/// プロキシサーバのポート
		/// </summary>
		public string ProxyPort
		{
			get;
			set;
		}

		/// <summary>
		/// IE同じコネクション設定を使用するか
		/// </summary>
		public bool UseIESetting
		{
			get;
			set;
		}

		/// <summary>
		/// プロキシを使用するか
		/// </summary>
		public bool UseProxy
		{
			get;
			set;
		}

		public string Proxy
		{
			get
			{
				if (!string.IsNullOrEmpty(this.ProxyAddress) && !string.IsNullOrEmpty(this.ProxyPort))
				{
					return "http://" + this.ProxyAddress + ":" + this.ProxyPort;
				}
				return string.Empty;
			}
		}

		public void Load()
		{
			this.Load(G2ConnectionPath.RequestSetttingFilePath);
		}

		private void Load(string fileName)
		{
			// A missing file leaves all current values as they are.
			if (File.Exists(fileName))
			{
                using (StreamReader tw = new StreamReader(IOUtils.GetInputStream(fileName)))
				{
					this.LoadFromTextReader(tw);
				}
			}
		}

        private void LoadFromTextReader(TextReader textreader)
        {
            // Errors are swallowed, so values assigned before a failure stay set and the rest keep
            // their earlier values.
            try
            {
                XDocument doc = XDocument.Load(textreader);
                if (doc.Root == null)
                {
                    return;
                }
                // The settings are read as direct children of the root, matching the flat layout
                // written by SaveToStreamImpl.
                this.UseIESetting = doc.Root.GetBoolValue("UseIESetting", true);
                this.UseProxy = doc.Root.GetBoolValue("UseProxy", false);
                this.ProxyAddress = doc.Root.GetStringValue("ProxyAddress", "");
                this.ProxyPort = doc.Root.GetStringValue("ProxyPort", "");
            }
            catch
            {
            }
        }

		public void Save()
		{
			this.Save(G2ConnectionPath.RequestSetttingFilePath);
		}

		public void Save(string fileName)
		{
            using (TextWriter tw = new StreamWriter(IOUtils.GetOutputStream(fileName)))
			{
				this.SaveToStreamImpl(tw);
			}
		}

		private void SaveToStreamImpl(TextWriter outputWriter)
		{
			XElement xelement = new XElement("RequestConfig", new object[]
			{
				new XElement("UseIESetting", this.UseIESetting),
				new XElement("UseProxy", this.UseProxy),
				new XElement("ProxyAddress", this.ProxyAddress),
				new XElement("ProxyPort", this.ProxyPort)
			});
			xelement.Save(outputWriter);
		}
    }
}
