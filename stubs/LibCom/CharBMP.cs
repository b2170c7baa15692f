// Stand-in for the maker's native COM library (LibCom): CharBMP, the glyph bitmaps of user-defined
// characters. A glyph is drawn from the installed fonts with System.Drawing; a character bitmap
// database is read as a ZIP archive whose entries are the bitmaps, named by their ID string.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.IO.Compression;

public unsafe struct ILglCharBMPDB
{
	internal IntPtr obj;
	private LglCharBMPDB Impl { get { return LglObject.Of<LglCharBMPDB>(obj); } }

	public int getDBFileName(out string path)
	{
		path = Impl.DBFileName;
		return HR.S_OK;
	}

	public int setDBFileName(string path)
	{
		Impl.DBFileName = path;
		return HR.S_OK;
	}

	/// <summary>S_FALSE and no bitmap when the database holds none under the ID.</summary>
	public int findBMPByIDStr(string idStr, ILglCharBMP** pp)
	{
		*pp = null;
		string db = Impl.DBFileName;
		if (string.IsNullOrEmpty(db) || string.IsNullOrEmpty(idStr)) return HR.E_INVALIDARG;
		try
		{
			using (ZipArchive zip = ZipFile.OpenRead(db))
			{
				ZipArchiveEntry entry = zip.GetEntry(idStr);
				if (entry == null) return HR.S_FALSE;
				var ms = new MemoryStream();
				using (Stream s = entry.Open()) s.CopyTo(ms);
				*pp = new LglCharBMP(ms.ToArray()).As<ILglCharBMP>();
				return HR.S_OK;
			}
		}
		catch (Exception ex)
		{
			return HR.Of(ex);
		}
	}

	/// <summary>Draws the character, black on white, into a bitmap file.</summary>
	public int createCharBMPByChar(string chr, string filePath)
	{
		if (string.IsNullOrEmpty(chr) || string.IsNullOrEmpty(filePath)) return HR.E_INVALIDARG;
		try
		{
			const int size = 64;
			using (var bmp = new Bitmap(size, size))
			using (Graphics g = Graphics.FromImage(bmp))
			using (var font = new Font(FontFamily.GenericSerif, size * 0.75f, GraphicsUnit.Pixel))
			using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			{
				g.Clear(Color.White);
				g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
				g.DrawString(chr, font, Brushes.Black, new RectangleF(0, 0, size, size), format);
				bmp.Save(filePath, ImageFormat.Bmp);
			}
			return HR.S_OK;
		}
		catch (Exception ex)
		{
			return HR.Of(ex);
		}
	}
}

public struct ILglCharBMP
{
	internal IntPtr obj;

	public int exportBMPToFile(string filePath)
	{
		try
		{
			File.WriteAllBytes(filePath, LglObject.Of<LglCharBMP>(obj).Bits);
			return HR.S_OK;
		}
		catch (Exception ex)
		{
			return HR.Of(ex);
		}
	}
}

internal sealed class LglCharBMPDB : LglObject
{
	internal string DBFileName;
}

internal sealed class LglCharBMP : LglObject
{
	internal readonly byte[] Bits;

	internal LglCharBMP(byte[] bits)
	{
		Bits = bits;
	}
}
