/*
 * Tests the TJBView material list and its helpers on real folders. MaterialCollectionVM imports
 * dropped files into a SyougyouBox and rereads them after Save, and a material can be chosen by
 * name at start. TJBViewApp.GetBoxType reads the box type, and MaterialCache removes dated cache
 * folders. Each test makes its own folders through TjsPage.NewDir.
 */
using System;
using System.IO;
using System.Linq;
using Legal.Tests.ToukiJouhou;
using Legal.TJBView;
using Legal.TJBView.Material;
using Legal.ToukiJouhouBox;
using Legal.ToukiJouhouBox.Syougyou;
using Xunit;

namespace Legal.Tests.TJBView
{
    public class MaterialCollectionTests
    {
        private static SyougyouBox NewBox()
        {
            // The box is loaded from an empty folder, so it starts with no materials.
            string dir = TjsPage.NewDir();
            Directory.CreateDirectory(dir);
            SyougyouBox box = new SyougyouBox();
            box.Load(dir);
            return box;
        }

        private static string NewFile(string name, string text)
        {
            string dir = TjsPage.NewDir();
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// EvviRel's job below its window: files dropped on the header go to the materials of the box (the box view
        /// models hold WPF collection views, so the test starts at the material list they create), and OK saves the box.
        /// </summary>
        [Fact]
        public void DroppedFilesBecomeMaterialsOfTheBox()
        {
            SyougyouBox box = NewBox();
            MaterialCollectionVM vm = new MaterialCollectionVM(box);

            // The third path names no file and is left out, so two files give two materials.
            vm.ImportFiles(new[] { NewFile("登記済証.pdf", "%PDF-1.4"), NewFile("メモ.txt", "memo"), Path.Combine(TjsPage.NewDir(), "none.txt") });
            box.Save();

            // The order follows the drop order, and the last imported file is selected.
            Assert.Equal(2, vm.Items.Count);
            Assert.IsType<MaterialPDFVM>(vm.Items[0]);
            Assert.Same(vm.Items[1], vm.SelectedItem);
            // The export name drops the .txt extension.
            Assert.Equal("メモ", vm.SelectedItem.ExportFileName);

            SyougyouBox loaded = new SyougyouBox();
            // Rereading from RootDirectry shows that Save wrote both the list and the copied
            // contents.
            loaded.Load(box.RootDirectry);
            MaterialCollectionVM reloaded = new MaterialCollectionVM(loaded);
            Assert.Equal(new[] { "登記済証", "メモ" }, reloaded.Items.Select(m => m.Name));
            Assert.Equal("memo", File.ReadAllText(reloaded.Items[1].Contents.GetMainAttachment().GetFullPath()));
        }

        [Fact]
        public void MaterialNamedAtStartIsSelected()
        {
            SyougyouBox box = NewBox();
            string tjsDir = TjsPage.NewDir();
            TjsPage.Write(tjsDir, "3", TjsPage.Kaisya, "20240115103000");
            box.ImportTJSDataAction(tjsDir);
            // The registry page is imported before the memo, so it is item 0.
            box.Materials.ImportNewUserContentsFile(NewFile("メモ.txt", "memo"));
            MaterialCollectionVM vm = new MaterialCollectionVM(box);

            // Select takes a material name; 全部事項 matches the imported registry page, not the memo.
            vm.Select("全部事項");

            Assert.Same(vm.Items[0], vm.SelectedItem);
            Assert.True(vm.SelectedItem.IsToukiJouhou);
        }

        [Fact]
        public void BoxTypeOfTJBoxXml_ElseOfTheStartArgument()
        {
            string dir = TjsPage.NewDir();
            Directory.CreateDirectory(dir);
            // With no TJBox.xml the argument decides, and an empty argument falls back to
            // BukkenBox.
            Assert.Equal(ToukiJouhouBoxType.SyougyouBox, TJBViewApp.GetBoxType(dir, "SyougyouBox"));
            Assert.Equal(ToukiJouhouBoxType.BukkenBox, TJBViewApp.GetBoxType(dir, ""));
            File.WriteAllText(Path.Combine(dir, "TJBox.xml"), "<ToukiJouhouBox><BoxType>BukkenBox</BoxType></ToukiJouhouBox>");
            // Once TJBox.xml exists, its BoxType wins over the argument.
            Assert.Equal(ToukiJouhouBoxType.BukkenBox, TJBViewApp.GetBoxType(dir, "SyougyouBox"));
        }
    }

    public class MaterialCacheTests
    {
        [Fact]
        public void FoldersTwoDaysOldAreRemoved()
        {
            string root = MaterialCache.GetMaterialCacheDir();
            // Folder names start with a yyyyMMdd date: a folder dated two days back is removed and
            // one dated yesterday is kept, whatever the eight digits after the date.
            string old = Path.Combine(root, DateTime.Today.AddDays(-2).ToString("yyyyMMdd") + "23595900");
            string fresh = Path.Combine(root, DateTime.Today.AddDays(-1).ToString("yyyyMMdd") + "00000000");
            // A name that isn't a date is left alone, so the test removes it itself.
            string odd = Path.Combine(root, "x" + Guid.NewGuid().ToString("N"));
            foreach (string d in new[] { old, fresh, odd })
            {
                Directory.CreateDirectory(d);
                File.WriteAllText(Path.Combine(d, "f.pdf"), "x");
            }

            MaterialCache.CleanMarerialCache();

            Assert.False(Directory.Exists(old));
            Assert.True(Directory.Exists(fresh));
            Assert.True(Directory.Exists(odd));
            Directory.Delete(odd, true);
        }
    }
}
