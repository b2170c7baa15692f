/*
 * Prints a WPF paginated document by writing it to a temporary XPS file, running
 * XpsPrintDocument.exe from the application folder on that file, waiting for it to exit and then
 * deleting the file. IsWin7sp1 separately decides from an XML override file or the OS version.
 */
using System;
using System.Linq;

using System.Windows.Documents;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;
using System.Drawing.Printing;

using Legal.Util.CacheMap;


namespace Legal.Util.PrintWin7
{
	public class PrintDocumentForWin7
	{
		const SystemEnums mSystemType = SystemEnums.KakuchouSystem;

		private string _printerName = string.Empty;

		public PrintDocumentForWin7() { }

		public PrintDocumentForWin7( string printerName )
		{
			_printerName = printerName;
		}

		public string PrinterName
		{
			set { _printerName = value; }
			get { return _printerName; }
		}

		public bool IsWin7sp1()
		{
			#region 拡張印刷改修の暫定対応事項

			string path = Path.Combine( Path.GetTempPath(), "Legal" );
			path = Path.Combine( path, "xpsPrintDocument.xml" );
			if ( System.IO.File.Exists( path ) )
			{
				try
				{
					XDocument xDoc = XDocument.Load( path );
					if ( xDoc != null )
					{
						// no_xpsprint is checked first, so a file holding both elements gives
						// false; a file holding neither falls through to the OS version check.
						if ( xDoc.Descendants( "no_xpsprint" ).Count() > 0 )
						{
							return false;
						}
						if ( xDoc.Descendants( "xpsprint" ).Count() > 0 )
						{
							return true;
						}
					}
				}
				catch { }
			}

			// For example, version 6.1 with a non-empty service pack string gives true, 6.1 with
			// an empty one gives false, and 6.2 always gives true.
			if ( Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1 )
			{
				if ( !string.IsNullOrEmpty( Environment.OSVersion.ServicePack.ToLower() ) )
				{
					return true;
				}
			}
			else if ( Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2 )
			{
				return true;
			}

			return false;
			#endregion
		}

		private string GetLegalAnalysisValue()
		{
			return CacheMaps.Instance.GetItem( "win7sp1patch", SystemEnums.KakuchouSystem );
		}

		private void PrintXPSForWin7sp1( string xpsPath )
		{
			try
			{
				string exPath = System.Windows.Forms.Application.ExecutablePath;
				exPath = Path.Combine( Path.GetDirectoryName( exPath ), "XpsPrintDocument.exe" );

				if ( File.Exists( xpsPath ) )
				{
					// Escaping inner quotes keeps the printer name as one quoted argument; a null
					// name becomes an empty argument.
					string printerArg = ( _printerName ?? string.Empty ).Replace( "\"", "\\\"" );
					Process prc = Process.Start( exPath, "\"" + xpsPath + "\" \"" + printerArg + "\"" );
					// Waiting matters because PrintDocument deletes the XPS file as soon as this
					// returns.
					prc.WaitForExit();
				}
				else
				{
					return;
				}
			}
			catch { }
		}

		public void PrintDocument( DocumentPaginator paginator )
		{
			// A GUID in "N" format gives each call its own file name, so concurrent prints do not
			// overwrite each other.
			string tempPath = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) + ".xps" );
			using ( Package p = Package.Open( tempPath, FileMode.Create ) )
			using ( XpsDocument doc = new XpsDocument( p, CompressionOption.Normal ) )
			{
				XpsSerializationManager srl = new XpsSerializationManager( new XpsPackagingPolicy( doc ), false );
				srl.SaveAsXaml( paginator );
			}

			// The package and document have been disposed by this point, so the XPS file is
			// complete before the helper opens it.
			PrintXPSForWin7sp1( tempPath );
			if ( File.Exists( tempPath ) )
			{
				File.Delete( tempPath );
			}
		}

	}


}
