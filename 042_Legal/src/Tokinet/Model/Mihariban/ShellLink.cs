/*
 * Wraps a Windows shell link (.lnk) so its target, description, show command and icon can be read
 * and written through plain properties. A ShellLink builds the shell's COM object, optionally
 * loads an existing file into it, forwards each property to the IShellLinkW interface, and writes
 * it back with Save. Reads go through fixed-size StringBuilder buffers. The COM object is owned by
 * the instance and must be released with Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Legal.Tokinet.Model.Mihariban
{
    /// <summary>
    /// ショートカット(.lnk)の表示方法 (ShowWindow の値)
    /// </summary>
    public enum SW
    {
        /// <summary>
        /// Values are the Win32 ShowWindow constants that a shortcut stores, so they are cast to
        /// and from int unchanged.
        /// </summary>
        NORMAL = 1,
        SHOWMINNOACTIVE = 7,
        MAXIMIZE = 3,
    }

    /// <summary>
    /// ショートカットのアイコン (ファイルとその中のアイコン番号)
    /// </summary>
    public class IconLocation
    {
        /// <summary>
        /// Immutable pair that the IconLocation property returns and accepts: the file that holds
        /// the icon and the icon's index inside that file.
        /// </summary>
        public IconLocation(string path, int index)
        {
            Path = path;
            Index = index;
        }

        public string Path { get; private set; }

        public int Index { get; private set; }
    }

    /// <summary>
    /// ショートカット(.lnk)ファイル: the Windows shell's ShellLink object (IShellLinkW, saved and
    /// loaded through IPersistFile). Windows only; elsewhere creating it throws.
    /// </summary>
    public class ShellLink : IDisposable
    {
        /// <summary>
        /// Set in the constructor and cleared by Dispose; no member may be used after Dispose,
        /// because each one dereferences this field.
        /// </summary>
        private IShellLinkW _link;

        public ShellLink()
        {
            // The second argument makes GetTypeFromCLSID throw when the class is not registered,
            // rather than return null.
            _link = (IShellLinkW)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00021401-0000-0000-C000-000000000046"), true));
        }

        /// <summary>
        /// 既存のショートカットを読み込む
        /// </summary>
        public ShellLink(string path)
            : this()
        {
            ((IPersistFile)_link).Load(path, 0);
        }

        public string TargetPath
        {
            get
            {
                // The path is read into a 260-character buffer, and cch is given as the buffer's
                // capacity so the shell never writes past it.
                var sb = new StringBuilder(260);
                _link.GetPath(sb, sb.Capacity, IntPtr.Zero, 0);
                return sb.ToString();
            }
            set { _link.SetPath(value); }
        }

        public string Description
        {
            get
            {
                var sb = new StringBuilder(1024);
                _link.GetDescription(sb, sb.Capacity);
                return sb.ToString();
            }
            set { _link.SetDescription(value); }
        }

        public SW ShowCommand
        {
            get
            {
                int cmd;
                _link.GetShowCmd(out cmd);
                // Any stored int is cast straight back, so a value outside the three named members
                // comes back as an unnamed SW value.
                return (SW)cmd;
            }
            set { _link.SetShowCmd((int)value); }
        }

        public IconLocation IconLocation
        {
            get
            {
                var sb = new StringBuilder(260);
                int index;
                _link.GetIconLocation(sb, sb.Capacity, out index);
                return new IconLocation(sb.ToString(), index);
            }
            // Path and index are written in one call, because the shell stores them together.
            set { _link.SetIconLocation(value.Path, value.Index); }
        }

        public void Save(string path)
        {
            ((IPersistFile)_link).Save(path, true);
        }

        public void Dispose()
        {
            // The null check and the reset make a second Dispose do nothing.
            if (_link != null)
            {
                Marshal.ReleaseComObject(_link);
                _link = null;
            }
        }

        /// <summary>
        /// With InterfaceIsIUnknown, calls are bound by vtable slot, so these methods must stay in
        /// this exact order, including the ones the class never calls.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F9-0000-0000-C000-000000000046")]
        private interface IShellLinkW
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cch, IntPtr pfd, int fFlags);
            void GetIDList(out IntPtr ppidl);
            void SetIDList(IntPtr pidl);
            void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cch);
            void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
            void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cch);
            void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
            void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cch);
            void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
            void GetHotkey(out short pwHotkey);
            void SetHotkey(short wHotkey);
            void GetShowCmd(out int piShowCmd);
            void SetShowCmd(int iShowCmd);
            void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cch, out int piIcon);
            void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
            void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
            void Resolve(IntPtr hwnd, int fFlags);
            void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
        }
    }
}
