/*
 * Runs the rights-holder request for one session folder. Load creates empty claim-form and
 * rightspecific data and reads the access ID and the rights holder's address and name from
 * SikibetuSession.xml. The caller may then edit KenrisyaJuusyo and KenrisyaSimei, check them with
 * Validate, and call Exec. Exec writes both XML files into the ExtSyorui subfolder under one
 * timestamp and records them in a Result element of the session XML. SetKinkoInfo sends the claim
 * form's key pair to KinkoUtil. Load must run first, since the other methods dereference the data
 * objects it creates.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Legal.Sikibetu.KeyPair;
using System.Windows;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.Kenrisya.Model
{
	/// <summary>
	/// 権利者として届出を行うための居場所
	/// </summary>
	public class TSJKenrisyaRequestCtx
	{
		/// <summary>
		/// 作業ディレクトリ
		/// </summary>
		string WorkPath = string.Empty;

		/// <summary>
		/// This is the same ExtSyorui subfolder that ImportCtx prepares, and Exec writes both files
		/// here.
		/// </summary>
		string _ExtPath = string.Empty;

		TSJTodokedeData _Todokede = null;
		TSJTokuteiFileData _TokuteiFile = null;

		public string KenrisyaJuusyo = string.Empty;
		public string KenrisyaSimei = string.Empty;

		/// <summary>
		/// 金庫とやり取りを行うためのアクセスID。あまり使わないかも。
		/// </summary>
		string KinkoAccessID = string.Empty;

		string _ValidateErrorStr = string.Empty;

		public void Load(string sessionpath)
		{
			// Each Load replaces both data objects, dropping any keys or flags set on the earlier
			// ones.
			_Todokede = new TSJTodokedeData();
			_TokuteiFile = new TSJTokuteiFileData();

			WorkPath = sessionpath;

			_ExtPath = Path.Combine(sessionpath, "ExtSyorui");

			// A missing or unreadable session file is ignored, leaving the address, name and
			// access ID as they were.
			this.LoadSessionData(Path.Combine(this.WorkPath, "SikibetuSession.xml"));
		}

		/// <summary>
		/// アクセスID債務者情報を読み込む
		/// </summary>
		/// <param name="filepath"></param>
		private void LoadSessionData(string filepath)
		{
			XmlDocument doc = new XmlDocument();

			try { doc.Load(filepath); }
			catch { doc = null; }

			if (doc == null) { return; }

			XmlNodeList nodelist = null;

			// Only the first AccessID element anywhere in the document is used, and likewise only
			// the first Kenrisya element below.
			nodelist = doc.GetElementsByTagName("AccessID");
			if (nodelist != null)
			{
				foreach (XmlElement node in nodelist)
				{
					KinkoAccessID = node.InnerText;
					break;
				}
			}

			nodelist = doc.GetElementsByTagName("Kenrisya");

			if (nodelist != null)
			{
				foreach (XmlElement node in nodelist)
				{
					// Juusyo and Simei are looked up as children of Kenrisya; a missing child
					// gives an empty string.
					this.KenrisyaJuusyo = GetNodeValue(node, "Juusyo");
					this.KenrisyaSimei = GetNodeValue(node, "Simei");

					break;
				}
			}
		}

		/// <summary>
		/// XPath指定で値を取得する
		/// </summary>
		/// <param name="node"></param>
		/// <param name="xpath"></param>
		/// <returns></returns>
		private string GetNodeValue(XmlNode node, string xpath)
		{
			if (node.SelectSingleNode(xpath) != null)
			{
				return node.SelectSingleNode(xpath).InnerText;
			}
			return string.Empty;
		}

		/// <summary>
		/// KINKOSERVERにKeyPairのセットを行う
		/// </summary>
		public void SetKinkoInfo()
		{
			try
			{
				// The key pair is filed under the session's access ID, whereas ImportUtil files it
				// under a docset ID. If the inner assignments throw, a message is shown and the
				// partly filled object is still sent to KinkoUtil; the outer catch covers
				// exceptions from KinkoUtil.
				KeyPairCtx kpc = new KeyPairCtx();

				try
				{
					kpc.PrivateKey = _Todokede.PrivateKey;
					kpc.PublicKey = _Todokede.PublicKey;
					kpc.DocsetID = this.KinkoAccessID;
					kpc.SinseisyaJuusyo = _Todokede.KeinrisyaJuusyo;
					kpc.SinseisyaSimei = _Todokede.KenrisyaSimei;
				}
				catch
				{
					MessageBox.Show("KeyPairの作成に失敗");
				}

				KinkoUtil.Instance.SetKeyPair(kpc);
			}
			catch
			{
				// 金庫の処理に失敗した場合の処理
				MessageBox.Show("金庫の処理に失敗しました");
			}
		}

		/// <summary>
		/// 文字列に文字法外字が含まれているかを確認する。
		/// </summary>
		/// <param name="st"></param>
		/// <returns></returns>
		private bool IsIncludeFenrobexGaiji(string st)
		{
			bool ret = false;

			// Each character is checked alone with the address check, which is applied to names
			// too, and the loop stops at the first rejected one.
			for (int i = 0; i < st.Length; i++)
			{
				var cr = FENROBEX.Tokinet.DataModel.CharCheckUtil.CheckShinseishaJusho(st.Substring(i, 1), true);

				if (!cr.IsOk)
				{
					ret = true; break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Validateの実行結果のメッセージ
		/// </summary>
		public string ValidateErrorStr
		{
			get
			{
				return this._ValidateErrorStr;
			}
		}

		/// <summary>
		/// 届出書の入力データの検証を行う
		/// </summary>
		/// <returns></returns>
		public bool Validate()
		{
			// The address is checked before the name, and the first failure returns, so
			// ValidateErrorStr holds at most one message. A string containing ■, or any character
			// the check rejects, fails.
			this._ValidateErrorStr = string.Empty;

			if (KenrisyaJuusyo.Contains("■") ||
				IsIncludeFenrobexGaiji(KenrisyaJuusyo)
				)
			{
				_ValidateErrorStr += "住所に使用できない文字が含まれています。";
				return false;
			}

			if (KenrisyaSimei.Contains("■") ||
				IsIncludeFenrobexGaiji(KenrisyaSimei))
			{
				_ValidateErrorStr += "氏名に使用できない文字が含まれています。";
				return false;
			}

			return true;
		}

		/// <summary>
		/// 届出書パス
		/// </summary>
		public string AnnexClaimformFilePath { get; set; }
		/// <summary>
		/// 権利者特定ファイル
		/// </summary>
		public string AnnexRightSpecificFilePath { get; set; }

		/// <summary>
		/// 届出書等の発行を行う
		/// </summary>
		public void Exec()
		{
			// ファイル名作成
			DateTime dt = DateTime.Now;
			// One DateTime feeds both names, so both files share a stamp: for example, claimform_
			// plus the yyyyMMddHHmmss stamp plus .xml. That format is 14 characters long, the
			// length the export Load methods look for after the underscore.
			string cname = GetClaimformName(SikibetuUtil.GetGlobalDateTime(dt, "yyyyMMddHHmmss"));

			string cpath = System.IO.Path.Combine(_ExtPath, cname);

			string rsname = GetRightSpecificName(SikibetuUtil.GetGlobalDateTime(dt, "yyyyMMddHHmmss"));

			string rspath = System.IO.Path.Combine(_ExtPath, rsname);

			// The edited address and name go into both data objects before either file is written.
			// The rightspecific file also carries the claim form's public key as KenrisyaSikibetu.
			_Todokede.KeinrisyaJuusyo = this.KenrisyaJuusyo;
			_Todokede.KenrisyaSimei = this.KenrisyaSimei;
			_TokuteiFile.KenrisyaJuusyo = this.KenrisyaJuusyo;
			_TokuteiFile.KenrisyaSimei = this.KenrisyaSimei;
			_TokuteiFile.KenrisyaSikibetu = this._Todokede.PublicKey;

			/* 届出ファイル作成 */
			SikibetuUtil.CreateClaimform(_Todokede, cpath);

			/* 権利者特定ファイル作成 */
			SikibetuUtil.CreateRightspecific(_TokuteiFile, rspath);

			// ExtFile holds the bare file name, set after the files are written, and
			// CreateResultSession reads it.
			_Todokede.ExtFile = cname;
			_TokuteiFile.ExtFile = rsname;

			AnnexClaimformFilePath = cpath;
			AnnexRightSpecificFilePath = rspath;

			this.CreateResultSession();
		}

		/// <summary>
		/// KenrisyaRequestというアプリケーションのセッションXML情報を作成する
		/// </summary>
		private void CreateResultSession()
		{
			// Nothing is written unless the session file already exists and loads.
			string mPath = Path.Combine(this.WorkPath, "SikibetuSession.xml");

			XmlDocument xmlDoc = new XmlDocument();

			try
			{
				if (File.Exists(mPath)) xmlDoc.Load(mPath);
				else return;
			}
			catch { xmlDoc = null; }

			if (xmlDoc == null) return;

			XmlNode mNode = xmlDoc.SelectSingleNode("SikibetuSession");

			// Any earlier Result is removed, so repeated Exec calls leave a single Result element.
			if (mNode.SelectSingleNode("Result") != null)
			{
				mNode.RemoveChild(mNode.SelectSingleNode("Result"));
			}

			XmlNode mNode2 = mNode.AppendChild(xmlDoc.CreateElement("Result"));

			SetNodeDataValue
				(
				xmlDoc,
				mNode2,
				new NVPare() { Name = "State", Value = "1" },
				null
				);

			// State:1 → 成功
			// State:0 → 失敗
			XmlNode mNode3 = mNode2.AppendChild(
				xmlDoc.CreateElement("ResultCtx"));

			XmlNode mNode4 = mNode3.AppendChild(
				xmlDoc.CreateElement("ExtResult"));


			// An ExtFile entry is written only for data whose IsCreated flag is true, and this
			// class never sets that flag itself. VName joins the file name and the rights holder's
			// name.
			if (_Todokede.IsCreated)
			{
				string kname = _Todokede.ExtFile + _Todokede.KenrisyaSimei;
				// Passing bForce as true makes each call append a new ExtFile element, so both
				// files appear as sibling ExtFile elements under ExtResult.
				SetNodeDataValueImpl
					(
					xmlDoc,
					mNode4,
					new NVPare { Name = "ExtFile", Value = _Todokede.ExtFile },
					new NVPare[]{ 
							new NVPare() { Name = "Mode", Value = "Append" },
							new NVPare() { Name = "Path", Value = ""},
							new NVPare() { Name = "VName", Value = kname }
						},
					true
					);
			}

			if (_TokuteiFile.IsCreated)
			{
				string sname = _TokuteiFile.ExtFile + _TokuteiFile.KenrisyaSimei;
				SetNodeDataValueImpl
					(
					xmlDoc,
					mNode4,
					new NVPare { Name = "ExtFile", Value = _TokuteiFile.ExtFile },
					new NVPare[]{ 
						new NVPare() { Name = "Mode", Value = "Append" },
						new NVPare() { Name = "Path", Value = ""},
						new NVPare() { Name = "VName", Value = sname }
					},
					true
					);
			}

			xmlDoc.Save(mPath);
		}

		/// <summary>
		/// XMLにノード情報を追加する
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="node">親ノード</param>
		/// <param name="nodeinfo">作成するノード</param>
		/// <param name="attrsinfo">作成する属性</param>
		private void SetNodeDataValue(
			XmlDocument doc,
			XmlNode node,
			NVPare nodeinfo,
			NVPare[] attrsinfo)
		{
			SetNodeDataValueImpl(doc, node, nodeinfo, attrsinfo, false);
		}

		/// <summary>
		/// XMLにノード情報を追加する
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="node">親ノード</param>
		/// <param name="nodeinfo">作成するノード</param>
		/// <param name="attrsinfo">作成する属性</param>
		/// <param name="bForce">強制作成の有無 → Xpathで作成に必要な親ノードが存在しなくても作る</param>
		private void SetNodeDataValueImpl(
			XmlDocument doc,
			XmlNode node,
			NVPare nodeinfo,
			NVPare[] attrsinfo,
			bool bForce)
		{
			// nodeinfo.Name is a relative path of element names split on /. An empty value only
			// clears an existing node's text, then returns without creating nodes or setting
			// attributes.
			string xpath = nodeinfo.Name;
			string val = nodeinfo.Value;

			if (string.IsNullOrEmpty(val))
			{
				if (node.SelectSingleNode(xpath) != null)
				{
					node.SelectSingleNode(xpath).InnerText = string.Empty;
				}

				return;
			}

			XmlNode targetNode = null;

			// Walking the path reuses existing elements, except that with bForce the last one is
			// always appended. For A/B with bForce, an existing A is reused and a new B is added.
			if (bForce || node.SelectSingleNode(xpath) == null)
			{
				//
				// ノードが存在しない場合は、ノードを作成する
				//
				targetNode = node;

				while (!string.IsNullOrEmpty(xpath))
				{
					string node_name = string.Empty;

					if (xpath.Contains("/"))
					{
						node_name = xpath.Substring(0, xpath.IndexOf("/"));
						xpath = xpath.Substring(xpath.IndexOf("/") + 1);
					}
					else
					{
						node_name = xpath;
						xpath = string.Empty;
					}

					if (!string.IsNullOrEmpty(node_name))
					{
						if (bForce && string.IsNullOrEmpty(xpath))
						{
							targetNode = targetNode.AppendChild(doc.CreateElement(node_name));
						}
						else if (targetNode.SelectSingleNode(node_name) == null)
						{
							targetNode = targetNode.AppendChild(doc.CreateElement(node_name));
						}
						else
						{
							targetNode = targetNode.SelectSingleNode(node_name);
						}
					}
				}
				targetNode.InnerText = val;
			}
			else
			{
				targetNode = node.SelectSingleNode(xpath);
				targetNode.InnerText = val;
			}

			if (targetNode != null && attrsinfo != null)
			{
				foreach (NVPare a in attrsinfo)
				{
					XmlAttribute xa = doc.CreateAttribute(a.Name);

					xa.InnerText = a.Value;

					bool bFound = false;

					// An attribute with the same name is overwritten; otherwise the new one is
					// appended.
					foreach (XmlAttribute xmla in targetNode.Attributes)
					{
						if (xmla.Name == xa.Name)
						{
							xmla.InnerText = xa.Value;
							bFound = true;
							break;
						}
					}
					if (!bFound)
					{
						targetNode.Attributes.Append(xa);
					}
				}
			}
		}

		/// <summary>
		/// 届出書のファイル名を作成する
		/// </summary>
		/// <returns></returns>
		private string GetClaimformName(string dtstr)
		{
			string ret = string.Empty;

			ret = "claimform_";

			// An empty stamp falls back to the current time. The claimform_ prefix is the
			// substring that ImportUtil and SikibetuKenrisyaValue look for.
			if (string.IsNullOrEmpty(dtstr))
			{
				DateTime dt = DateTime.Now;
				ret += SikibetuUtil.GetGlobalDateTime(dt, "yyyyMMddHHmmss");
			}
			else
			{
				ret += dtstr;
			}

			ret += ".xml";

			return ret;
		}

		/// <summary>
		/// 権利者特定ファイル名を作成する
		/// </summary>
		/// <returns></returns>
		private string GetRightSpecificName(string dtstr)
		{
			string ret = string.Empty;

			ret = "rightspecific_";

			// This uses the same fallback, and rightspecific_ is the prefix that ImportUtil and
			// SikibetuKenrisyaValue match on.
			if (string.IsNullOrEmpty(dtstr))
			{
				DateTime dt = DateTime.Now;
				ret += SikibetuUtil.GetGlobalDateTime(dt, "yyyyMMddHHmmss");
			}
			else
			{
				ret += dtstr;
			}
			ret += ".xml";

			return ret;
		}
		/// <summary>
		/// おなじみの奴
		/// </summary>
		struct NVPare
		{
			public string Name;
			public string Value;
		}

		/// <summary>
		/// Both accessors return the live objects created by Load, or null before Load has run.
		/// </summary>
		public TSJTodokedeData GetTodokedeData() { return this._Todokede; }

		public TSJTokuteiFileData GetTokuteiFileData() { return this._TokuteiFile; }
	}
}
