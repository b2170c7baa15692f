/*
 * Builds printable WPF FlowDocuments for three viewer models (the identification information
 * provision form, the notification request form and the acquirer file) and sends them to a
 * printer. Each CreateDocument overload starts from CreateFlowDocument, then stacks a title,
 * paragraphs and small tables whose rows come from SetTableRow. Every table comes from
 * CreateTable, so the label and value columns line up from one table to the next. The Print
 * overloads build a document and hand it to PrintDocument, which asks for a printer and paginates
 * to the chosen paper size. A second path saves a document as an XPS file for an external program,
 * and an ini-backed font setting is cached in _fontType.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using Legal.G2Bridge.G2ENV;
using Legal.Sikibetu.Viewer.VM;
using Legal.TJBView.Material;
using Legal.Util.PrintWin7;

namespace Legal.Sikibetu.Viewer.VM
{
	/// <summary>
	/// Holds no state besides the font cache, so one instance can build and print any number of
	/// documents.
	/// </summary>
	public class SikibetuPrintParser
	{
		/// <summary>
		/// Cache for JisFontType. It is resolved from the ini file only while it still equals
		/// Normal, the value it starts with.
		/// </summary>
		private FontEastAsianLanguage _fontType;

		public SikibetuPrintParser()
		{
		}

		/// <summary>
		/// Lays out the provision form from the view model in fixed order. Any exception shows a
		/// message and returns an empty FlowDocument, so callers never receive null.
		/// </summary>
		public FlowDocument CreateDocument(LTSViewerTeikyouVM vm)
		{
			FlowDocument fromDoc;
			try
			{
				fromDoc = this.CreateFlowDocument();
				fromDoc.Blocks.Add(this.SetTitle("登記識別情報提供様式"));
				fromDoc.Blocks.Add(this.SetParagraph("下記に示す物件に関する、登記識別情報を提供します。"));
				Table table = this.CreateTable();
				TableRowGroup tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("作成年月日：", vm.SakuseiDate));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				fromDoc.Blocks.Add(this.SetParagraph("登記識別情報の記録されている物件"));
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("不動産：", vm.BukkenSyubetu));
				// When SyozaiVisibility is Visible, the location and lot number go on two rows
				// under the property kind. Their empty labels make them read as continuation
				// lines. Otherwise only the property number row is added.
				if (vm.SyozaiVisibility == Visibility.Visible)
				{
					tableRowGroup.Rows.Add(this.SetTableRow("", vm.Syozai));
					tableRowGroup.Rows.Add(this.SetTableRow("", vm.Tiban));
				}
				else
				{
					tableRowGroup.Rows.Add(this.SetTableRow("(不動産番号)", vm.HdoBangou));
				}
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				fromDoc.Blocks.Add(this.SetParagraph("登記識別情報の記録されている登記と登記名義人"));
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("登記名義人：", vm.GimusyaJuusyo));
				tableRowGroup.Rows.Add(this.SetTableRow("", vm.GimusyaSimei));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				// Both branches start with the UketukeKubun row. Visible adds the receipt date and
				// receipt number rows, and any other visibility adds the rank number row.
				if (vm.UketukeVisibility == Visibility.Visible)
				{
					tableRowGroup.Rows.Add(this.SetTableRow("受付番号：", vm.UketukeKubun));
					tableRowGroup.Rows.Add(this.SetTableRow("", vm.UketukeDate));
					tableRowGroup.Rows.Add(this.SetTableRow("", vm.UketukeBangouStr));
				}
				else
				{
					tableRowGroup.Rows.Add(this.SetTableRow("順位番号：", vm.UketukeKubun));
					tableRowGroup.Rows.Add(this.SetTableRow("", vm.JuniBangouStr));
				}
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				// The identification value itself is never printed, only a fixed marker saying
				// that it is set.
				tableRowGroup.Rows.Add(this.SetTableRow("登記識別情報：", "［設定されています］"));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("登記の目的：", vm.Mokuteki));
				tableRowGroup.Rows.Add(this.SetTableRow("登記権利者：", vm.KenrisyaSummaryStr));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
			}
			catch (Exception exception)
			{
				MessageBox.Show(string.Concat("データの変換中にエラーが発生しました。\n\n", exception.Message));
				fromDoc = new FlowDocument();
			}
			return fromDoc;
		}

		/// <summary>
		/// Same structure as the provision form, but shorter: the holder's address and name, then a
		/// fixed marker in place of the public key.
		/// </summary>
		public FlowDocument CreateDocument(LTSViewerTodokedeVM vm)
		{
			FlowDocument fromDoc;
			try
			{
				fromDoc = this.CreateFlowDocument();
				fromDoc.Blocks.Add(this.SetTitle("登記識別情報通知取得用届出様式"));
				fromDoc.Blocks.Add(this.SetParagraph("下記の公開鍵により，登記識別情報の通知を依頼します。"));
				Table table = this.CreateTable();
				TableRowGroup tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("作成年月日：", vm.SakuseiDate));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("権利者：", vm.KenrisyaJuusyo));
				tableRowGroup.Rows.Add(this.SetTableRow("", vm.KenrisyaSimei));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("公開鍵情報：", "［設定されています］"));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
			}
			catch (Exception exception)
			{
				MessageBox.Show(string.Concat("データの変換中にエラーが発生しました。\n\n", exception.Message));
				fromDoc = new FlowDocument();
			}
			return fromDoc;
		}

		/// <summary>
		/// Acquirer file layout. The acquirer's identification data is shown only as a fixed
		/// marker.
		/// </summary>
		public FlowDocument CreateDocument(LTSViewerTokuteiFileVM vm)
		{
			FlowDocument fromDoc;
			try
			{
				fromDoc = this.CreateFlowDocument();
				fromDoc.Blocks.Add(this.SetTitle("取得者特定ファイル"));
				Table table = this.CreateTable();
				TableRowGroup tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("作成年月日：", vm.SakuseiDate));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("取得者：", vm.KenrisyaJuusyo));
				tableRowGroup.Rows.Add(this.SetTableRow("", vm.KenrisyaSimei));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
				table = this.CreateTable();
				tableRowGroup = new TableRowGroup();
				tableRowGroup.Rows.Add(this.SetTableRow("取得者識別情報：", "［設定されています］"));
				table.RowGroups.Add(tableRowGroup);
				fromDoc.Blocks.Add(table);
			}
			catch (Exception exception)
			{
				MessageBox.Show(string.Concat("データの変換中にエラーが発生しました。\n\n", exception.Message));
				fromDoc = new FlowDocument();
			}
			return fromDoc;
		}

		private FlowDocument CreateFlowDocument()
		{
			// Every paragraph inherits this font family and the 16-unit size unless it sets its
			// own, as SetTitle does.
			FlowDocument flowDocument = new FlowDocument()
			{
				FontFamily = new System.Windows.Media.FontFamily("ＭＳ 明朝"),
				FontSize = 16
			};
			return flowDocument;
		}

		private Paragraph CreateParagraph()
		{
			Paragraph paragraph = new Paragraph();
			return paragraph;
		}

		/// <summary>
		/// Four columns: a 30-unit blank indent, a 150-unit label column, a third column with no
		/// width set for the value, and a 5-unit trailing column. SetTableRow fills exactly these
		/// four.
		/// </summary>
		private Table CreateTable()
		{
			Table table = new Table();
			TableColumn tableColumn = new TableColumn()
			{
				Width = new GridLength(30)
			};
			table.Columns.Add(tableColumn);
			tableColumn = new TableColumn()
			{
				Width = new GridLength(150)
			};
			table.Columns.Add(tableColumn);
			table.Columns.Add(new TableColumn());
			tableColumn = new TableColumn()
			{
				Width = new GridLength(5)
			};
			table.Columns.Add(tableColumn);
			return table;
		}

		/// <summary>
		/// Cells go in column order: empty, title, data, empty. An empty title produces a
		/// continuation row under the previous label.
		/// </summary>
		private TableRow SetTableRow(string title, string data)
		{
			TableRow tableRow = new TableRow();
			tableRow.Cells.Add(new TableCell());
			TableCell tableCell = new TableCell();
			Paragraph paragraph = this.CreateParagraph();
			paragraph.Inlines.Add(title);
			tableCell.Blocks.Add(paragraph);
			tableRow.Cells.Add(tableCell);
			paragraph = this.CreateParagraph();
			paragraph.Inlines.Add(data);
			tableCell = new TableCell();
			tableCell.Blocks.Add(paragraph);
			tableRow.Cells.Add(tableCell);
			tableRow.Cells.Add(new TableCell());
			return tableRow;
		}

		/// <summary>
		/// Prints an already built document. PrintDocument still reports its own failures.
		/// </summary>
		public void Print(FlowDocument fdoc)
		{
			this.PrintDocument(fdoc);
		}

		/// <summary>
		/// A conversion failure inside CreateDocument is already caught there, so an empty document
		/// can still reach the print dialog after the message.
		/// </summary>
		public void Print(LTSViewerTeikyouVM vm)
		{
			try
			{
				FlowDocument document = this.CreateDocument(vm);
				this.PrintDocument(document);
			}
			catch (Exception exception)
			{
				MessageBox.Show(string.Concat("データの変換中にエラーが発生しました。\n\n", exception.Message));
			}
		}

		public void Print(LTSViewerTodokedeVM vm)
		{
			try
			{
				FlowDocument document = this.CreateDocument(vm);
				this.PrintDocument(document);
			}
			catch (Exception exception)
			{
				MessageBox.Show(string.Concat("データの変換中にエラーが発生しました。\n\n", exception.Message));
			}
		}

		public void Print(LTSViewerTokuteiFileVM vm)
		{
			try
			{
				FlowDocument document = this.CreateDocument(vm);
				this.PrintDocument(document);
			}
			catch (Exception exception)
			{
				MessageBox.Show(string.Concat("データの変換中にエラーが発生しました。\n\n", exception.Message));
			}
		}

		/// <summary>
		/// Prints only if the user confirms the dialog. Every failure after that point is shown as
		/// a message instead of being thrown.
		/// </summary>
		private void PrintDocument(FlowDocument fdoc)
		{
			bool? nullable;
			try
			{
				PrintDialog printDialog = new PrintDialog();
				nullable = printDialog.ShowDialog();
				// ShowDialog returns true, false or null. Example: null gives GetValueOrDefault
				// false, so flag is false. Only true gives true and then HasValue true, so
				// cancelling or closing skips printing.
				bool flag = (!nullable.GetValueOrDefault() ? false : nullable.HasValue);
				if (flag)
				{
					Size size = new Size(printDialog.PrintTicket.PageMediaSize.Width.Value, printDialog.PrintTicket.PageMediaSize.Height.Value);
					Thickness thickness = new Thickness(70);
					// Setting the column width to the printable width keeps the flow layout in a
					// single column. Example: a page 793.7 wide gives 793.7 − (70 + 70) = 653.7.
					fdoc.ColumnWidth = size.Width - (thickness.Left + thickness.Right);
					IDocumentPaginatorSource flowDocument = fdoc;
					// The document's own paginator is wrapped together with the page size and the
					// 70-unit margin on every side.
					DocumentPaginator documentPaginatorWrapper = new DocumentPaginatorWrapper(flowDocument.DocumentPaginator, size, thickness);
					PrintDocumentForWin7 printDocumentForWin7 = new PrintDocumentForWin7();
					// When the helper's IsWin7sp1 check returns true, printing goes through that
					// helper, targeted at the queue the user picked. Otherwise the dialog prints
					// directly under the job name given.
					if (printDocumentForWin7.IsWin7sp1())
					{
						printDocumentForWin7.PrinterName = printDialog.PrintQueue.FullName;
						printDocumentForWin7.PrintDocument(documentPaginatorWrapper);
					}
					else
					{
						printDialog.PrintDocument(documentPaginatorWrapper, "LegalShikibetsuPrint");
					}
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(string.Concat("印刷中にエラーが発生しました。\n\n", exception.Message));
			}
		}

		/// <summary>
		/// Writes the document to a uniquely named XPS file in the temp folder. The GUID "N" format
		/// gives 32 hex digits with no hyphens. The file path is passed to an external program. Any
		/// exception ends the method silently.
		/// </summary>
		private void PrintDocumentForWin7sp1(FlowDocument fdoc)
		{
			try
			{
				string str = Path.Combine(Path.GetTempPath(), string.Concat(Guid.NewGuid().ToString("N"), ".xps"));
				this.SaveFlowDocumentWithXPS(fdoc, str);
				if (File.Exists(str))
				{
					Process process = Process.Start("XpsLoadModifySave.exe", str);
					// Waiting for the program to exit keeps the file in place while it is still
					// being read, and only then deletes it.
					process.WaitForExit();
					File.Delete(str);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Any existing file at the path is removed first, and FileMode.Create starts a fresh
		/// package.
		/// </summary>
		private void SaveFlowDocumentWithXPS(FlowDocument fdoc, string filePath)
		{
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
			using (System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(filePath, FileMode.Create))
			{
				// The nested using blocks dispose the XpsDocument before its package, so the
				// written pages are closed out before the file is released.
				using (XpsDocument xpsDocument = new XpsDocument(package, System.IO.Packaging.CompressionOption.Normal))
				{
					// A fixed page size is used here, not a size taken from a print ticket, with
					// the same 70-unit margin as PrintDocument.
					Size size = new Size(793.7, 1122.52);
					Thickness thickness = new Thickness(70);
					XpsSerializationManager xpsSerializationManager = new XpsSerializationManager(new XpsPackagingPolicy(xpsDocument), false);
					IDocumentPaginatorSource flowDocument = fdoc;
					DocumentPaginator documentPaginatorWrapper = new DocumentPaginatorWrapper(flowDocument.DocumentPaginator, size, thickness);
					xpsSerializationManager.SaveAsXaml(documentPaginatorWrapper);
				}
			}
		}

		/// <summary>
		/// Returns a paragraph holding only a line break, which renders as a blank line.
		/// </summary>
		private Paragraph SetLineBreak()
		{
			Paragraph paragraph = new Paragraph();
			paragraph.Inlines.Add(new LineBreak());
			return paragraph;
		}

		private Paragraph SetParagraph(string data)
		{
			Paragraph paragraph = this.CreateParagraph();
			paragraph.Inlines.Add(data);
			return paragraph;
		}

		/// <summary>
		/// Centred and sized 26 against the document's 16. The trailing line break leaves a blank
		/// line under the title.
		/// </summary>
		private Paragraph SetTitle(string title)
		{
			Paragraph paragraph = this.CreateParagraph();
			paragraph.TextAlignment = TextAlignment.Center;
			paragraph.FontSize = 26;
			paragraph.Inlines.Add(title);
			paragraph.Inlines.Add(new LineBreak());
			return paragraph;
		}

		/// <summary>
		/// Returns the value stored under key in the given section of the ini file. It returns an
		/// empty string, never null, for a null or empty path, a read failure, a missing key, a
		/// non-string entry or an empty value.
		/// </summary>
		public string LoadFromINIValue(string fPath, string section, string key)
		{
			string empty;
			try
			{
				if (string.IsNullOrEmpty(fPath))
				{
					return string.Empty;
				}
			}
			catch
			{
				return string.Empty;
			}
			string str = string.Empty;
			try
			{
				Hashtable hashtables = new Hashtable();
				ProfileUtil.LoadProfile(fPath, section, hashtables);
				// The as cast turns a missing or non-string entry into null, which the check below
				// maps to empty.
				str = hashtables[key] as string;
			}
			catch
			{
			}
			if (string.IsNullOrEmpty(str))
			{
				empty = string.Empty;
			}
			else
			{
				empty = str;
			}
			return empty;
		}

		/// <summary>
		/// Chooses the JIS glyph variant from the jis2004 entry in the envdata section of
		/// LglWdCmd.ini.
		/// </summary>
		private FontEastAsianLanguage JisFontType
		{
			get
			{
				if (this._fontType == FontEastAsianLanguage.Normal)
				{
					string str = this.LoadFromINIValue(Path.Combine(G2ConnectionPath.LegalWinProfilePath, "LglWdCmd.ini"), "envdata", "jis2004");
					// An empty string or "-1" selects Jis04, and any other text selects Jis90.
					// LoadFromINIValue returns empty for a missing file or key, so a missing
					// setting also yields Jis04.
					if (str != null && (str == "" || str == "-1"))
					{
						this._fontType = FontEastAsianLanguage.Jis04;
					}
					else
					{
						this._fontType = FontEastAsianLanguage.Jis90;
					}
				}
				return this._fontType;
			}
		}
	}
}
