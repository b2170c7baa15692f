using System;
using System.Xml;

namespace Legal.Util.Externalization {

	/// <summary>
	/// Base class for XML internalization streams
	/// </summary>
	public class XmlInternalizeStreamBase : IXInternalizeStreamElement, IDisposable {
		#region IDisposable implementation
		/// <summary>
		/// Destructor
		/// </summary>
		~XmlInternalizeStreamBase() {
			Dispose(false);
		}

		/// <summary>
		/// Internal method to actually close the stream
		/// </summary>
		/// <param name="disposing">TRUE to cleanly close the stream</param>
		protected virtual void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					// For a reader from ReadSubtree, closing it moves the parent reader to the end
					// of that element, so the parent can go on to the next sibling.
					xReader.Close();
					xReader = null;
					disposed = true;
				}
			}
		}

		/// <summary>
		/// Moves the internal document to the next element.
		/// </summary>
		/// <returns>True - if the move was successful</returns>
		protected bool MoveToNextElement() {
			// Skips text, whitespace, end tags and other non-element nodes. Returns false once the
			// input is exhausted.
			while (xReader.Read()) {
				if (xReader.NodeType == XmlNodeType.Element) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Cleanly close the stream
		/// </summary>
		public void Dispose() {
			Dispose(true);
			if (xReader == null) {
				GC.SuppressFinalize(this);
			}
		}
		#endregion

		#region IXInternalizeStreamElement
		/// <summary>
		/// Read the next element into a new internalization stream
		/// </summary>
		/// <returns>A new internalization stream with the source element data</returns>
		public IXInternalizeStreamElement ReadElement() {
			if (MoveToNextElement()) {
				// The parent reader must not be used until the returned sub-reader is disposed.
				return new XmlInternalizeStreamElement(xReader.ReadSubtree());
			} else {
				// Null marks that no further element remains.
				return null;
			}
		}

		/// <summary>
		/// Reads the contents of an element.
		/// </summary>
		/// <returns>A string containing the contents of the element</returns>
		public string ReadString() {
			return xReader.ReadElementContentAsString();
		}

		/// <summary>
		/// Reads the contents of an element.
		/// </summary>
		/// <returns>A bool containing the contents of the element</returns>
		public bool ReadBool() {
			// Content must be an XML Schema boolean: "true", "false", "1" or "0".
			return xReader.ReadElementContentAsBoolean();
		}
		#endregion

		#region data
		protected System.Xml.XmlReader xReader;	//< Xml Reader
		bool disposed;							//< Is this class disposed?
		protected string elementName = string.Empty;	//< Name of this element
		#endregion
		#region properties
		/// <summary>
		/// Gets the value of the element name.
		/// </summary>
		public string ElementName { get { return elementName; } }
		#endregion
	}
}
