/*
 * Base for a folder-backed box of registry materials. Load points it at a folder and reads
 * TJBox.xml if present; Save writes the material list and box type back there. Subclasses add
 * their own data through the OnLoaded, OnSaved and OnImportedTJSDataAction hooks.
 * ImportTJSDataAction adds the full-record files from a download folder and hands the new material
 * to the subclass. If any step throws, that material is removed, and the folder's PDF, when there
 * is one, is imported instead as a user file labelled by its request kind.
 */
using System;
using System.Collections.Generic;

using Legal.Util.Externalization;
using System.IO;

namespace Legal.ToukiJouhouBox
{
    public abstract class ToukiJouhouBox : IXStreamable
    {
        private const String TJBoxFileName = "TJBox.xml";

        private ToukiJouhouMaterialCollection _materials;
        public ToukiJouhouMaterialCollection Materials
        {
            get { return _materials; }
        }

        private String _rootDir = String.Empty;
        public String RootDirectry
        {
            get { return _rootDir; }
        }

        public abstract ToukiJouhouBoxType BoxType { get; }
        protected abstract void OnImportedTJSDataAction(ToukiJouhouMaterial tjsMaterial);

        protected ToukiJouhouBox()
        {
            // The collection is given this box as its owner.
            _materials = new ToukiJouhouMaterialCollection(this);
        }

        private String MakeTJBoxFullPath()
        {
            return Path.Combine(_rootDir, TJBoxFileName);
        }

        public void Load(String dirName)
        {
            _rootDir = dirName;
            if (!Directory.Exists(_rootDir))
            {
                throw new ArgumentException("指定のフォルダがありません", "dirName");
            }

            String tjBoxFullPath = MakeTJBoxFullPath();
            // A folder without TJBox.xml loads as an empty box, and OnLoaded still runs.
            if (File.Exists(tjBoxFullPath))
            {
                ExternalizationUtil.InternalizeXmlFrom(tjBoxFullPath, this);
            }
            OnLoaded();
        }

        protected virtual void OnLoaded()
        {
        }

        public void Save()
        {
            String tjBoxFullPath = MakeTJBoxFullPath();
            // TJBox.xml is written before OnSaved, so if the subclass save fails, the box file has
            // already been updated.
            ExternalizationUtil.ExternalizeXmlTo(this, tjBoxFullPath, XN_RootElementName, true);
            OnSaved();
        }

        protected virtual void OnSaved()
        {
        }

        public ToukiJouhouMaterial ImportTJSDataAction(String tjsDirPath)
        {
            ToukiJouhouMaterial tjsMaterial = null;
            try
            {
                tjsMaterial = Materials.ImportTJSZenbujikouFiles(tjsDirPath);

                // Any exception from the subclass hook, such as a register of the wrong kind,
                // lands in the catch below.
                OnImportedTJSDataAction(tjsMaterial);
            }
            catch
            {
                if (tjsMaterial != null)
                {
                    // The failed material is removed first, so a fallback PDF never sits beside a
                    // half-imported record.
                    Materials.Remove(tjsMaterial);
                }

                //出力ファイル名でPDFを抽出するパターンの場合
                string strFilePath = String.Empty;
                string strTJSFudousanSeikyuuSyurui = String.Empty;
                foreach (string strFileName in Directory.GetFiles(tjsDirPath))
                {

                    string  strName = System.IO.Path.GetFileName(strFileName);
                    // The first file whose name contains ToukiJouhouPDF.pdf is taken, and the text
                    // before that marker is read as a request-kind name. For example,
                    // ChizuToukiJouhouPDF.pdf gives Chizu, which is labelled 地図.
                    if (strName.IndexOf("ToukiJouhouPDF.pdf") >= 0)
                    {
                        int intIndex = strName.IndexOf("ToukiJouhouPDF.pdf");
                        strTJSFudousanSeikyuuSyurui = strName.Substring(0, intIndex);
                        strFilePath = strFileName;
                        break;
                    }
                }


                if (System.IO.File.Exists(strFilePath))
                {
                    string strFileType = "取込PDF";
                    //謄本書類
                    try
                    {
                        // An unknown name makes Enum.Parse throw, and the empty catch keeps the
                        // label 取込PDF. Known kinds without a case below keep that label too.
                        Legal.ToukiJouhouService.DataModel.TJSFudousanSeikyuuSyurui tjsFudousanSeikyuuSyurui = (Legal.ToukiJouhouService.DataModel.TJSFudousanSeikyuuSyurui)(Enum.Parse(typeof(Legal.ToukiJouhouService.DataModel.TJSFudousanSeikyuuSyurui), strTJSFudousanSeikyuuSyurui));
                        switch (tjsFudousanSeikyuuSyurui)
                        {

                            case Legal.ToukiJouhouService.DataModel.TJSFudousanSeikyuuSyurui.ChiekikenZumen:
                                strFileType = "地役権図面";
                                break;
                            case Legal.ToukiJouhouService.DataModel.TJSFudousanSeikyuuSyurui.Chizu:
                                strFileType = "地図";
                                break;

                            case Legal.ToukiJouhouService.DataModel.TJSFudousanSeikyuuSyurui.SyoyuusyaJikou:
                                strFileType = "所有者事項";
                                break;

                            case Legal.ToukiJouhouService.DataModel.TJSFudousanSeikyuuSyurui.Syozaizu:
                                strFileType = "所在図";
                                break;

                            case Legal.ToukiJouhouService.DataModel.TJSFudousanSeikyuuSyurui.TatemonoZumen:
                                strFileType = "建物図面";
                                break;
                        }
                    }
                    catch
                    {
                    }

                    tjsMaterial = Materials.ImportNewUserContentsFile(strFilePath);
                    tjsMaterial.Name = strFileType;
                }
                else
                {
                    // With no matching PDF, strFilePath stays empty, File.Exists returns false,
                    // and the original exception is rethrown to the caller.
                    throw;
                }
            }
              
            // On the fallback path, the returned material is the imported PDF rather than the
            // full-record material.
            return tjsMaterial;
        }

        #region Internalize/Externalize

        private const String XN_RootElementName = "ToukiJouhouBox";
        private const String XN_BoxType = "BoxType";
        private const String XN_Materials = "Materials";
        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            // BoxType is written to the file but never read back: ParseFrom handles only
            // Materials, and the type comes from the subclass override.
            ExternalizationUtil.ExternalizeElement(target, XN_BoxType, BoxType);
            ExternalizationUtil.ExternalizeElement(target, XN_Materials, Materials);
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            switch (es.ElementName)
            {
                case XN_Materials:
                    _materials.InternalizeFrom(es);
                    return;
            }
        }

        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            // Each child element is passed to ParseFrom, and elements with unknown names are
            // skipped.
            ExternalizationUtil.ParseFrom(source, new ExternalizationUtil.ParseFromCallback(ParseFrom));
        }
        #endregion
    }
}
