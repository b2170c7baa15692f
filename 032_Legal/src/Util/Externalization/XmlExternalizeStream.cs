using System;
using System.IO;
using System.Xml;

namespace Legal.Util.Externalization {

	/// <summary>
	/// This implments the IXExternalizeStream targeting XML output
	/// </summary>
	public class XmlExternalizeStream : IXExternalizeStream, IXExternalizeStreamElement, IDisposable {
		#region IDisposable implementation
		/// <summary>
		/// Destructor
		/// </summary>
		~XmlExternalizeStream() {
			// Dispose(false) releases nothing, so the writer is closed only through Dispose().
			Dispose(false);
		}

		/// <summary>
		/// Internal method to actually close the stream
		/// </summary>
		/// <param name="disposing">TRUE to cleanly close the stream</param>
		protected virtual void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					// CreateElement returns this same object as the element, so each Dispose call
					// writes the end tag of at most one open element.
					if (elementLevel > 0) {
						xWriter.WriteEndElement();
						elementLevel--;
					}
					// The writer is closed only once no element remains open. With two open
					// elements, the first Dispose leaves one open and the second closes it and
					// then the writer.
					if (elementLevel < 1) {
						xWriter.Close();
						xWriter = null;
						disposed = true;
					}
				}
			}
		}

		/// <summary>
		/// Cleanly close the stream
		/// </summary>
		public void Dispose() {
			Dispose(true);
			// Finalization is suppressed only after the writer has been closed; while elements
			// remain open the object stays finalizable.
			if (xWriter == null) {
				GC.SuppressFinalize(this);
			}
		}
		#endregion

		#region IXExternalizeStream
		/// <summary>
		/// Create an element within an IXExternalizeStream
		/// </summary>
		/// <param name="name">The name of the element</param>
		/// <returns>An externalization stream element</returns>
		public IXExternalizeStreamElement CreateElement(string name) {
			// Each element opened here needs one matching Dispose call to write its end tag.
			xWriter.WriteStartElement(name);
			elementLevel++;
			return this;
		}

		/// <summary>
		/// Writes a string value into the current element
		/// </summary>
		/// <param name="value">The string contained by the element</param>
		public void WriteString(string value) {
			xWriter.WriteString(value);
		}

		/// <summary>
		/// Writes a bool value into the current element
		/// </summary>
		/// <param name="value">A bool</param>
		public void WriteBool(bool value) {
			// A bool is written as the XML Schema text "true" or "false".
			xWriter.WriteValue(value);
		}
		#endregion

		#region data
		XmlWriter xWriter;		//< Xml writer
		bool disposed;			//< Is the stream disposed?
		int elementLevel;		//< The nesting level of an open element
		#endregion
		#region Construction
		/// <summary>
		/// General constructor - Open the XML Output Stream with default settings.
		/// </summary>
		/// <param name="outputStream">A stream to write the output to</param>
		public XmlExternalizeStream(System.IO.Stream outputStream) {
			XmlWriterSettings xSettings = new XmlWriterSettings();
			Open(outputStream, xSettings);
		}

		/// <summary>
		/// General constructor - Open the XML Output Stream with specified settings.
		/// </summary>
		/// <param name="outputStream">A stream to write the output to</param>
		/// <param name="xSettings">An XmlWriterSettings object</param>
		public XmlExternalizeStream(System.IO.Stream outputStream, XmlWriterSettings xSettings) {
			Open(outputStream, xSettings);
		}

		/// <summary>
		/// Create the XmlWriter
		/// </summary>
		/// <param name="outputStream">Stream - it is up to the caller to manage the output stream</param>
		/// <param name="xSettings">The XmlWriterSettings object</param>
		private void Open(System.IO.Stream outputStream, XmlWriterSettings xSettings) {
			// Default XmlWriterSettings leave CloseOutput false, so closing the writer leaves the
			// caller's stream open.
			xWriter = XmlWriter.Create(outputStream, xSettings);
			elementLevel = 0;
		}
		#endregion
	}

}
