/*
 * Looks up a string value by key in an XML file at Legal\LocalInfo\LocalCaches.xml under the temp
 * folder, through one lazily created shared instance. "Cache" elements are checked in document
 * order and the first one that matches the key and scope wins. Any failure, such as a missing file
 * or a "Cache" element without a key attribute, gives an empty string.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Legal.Util.CacheMap
{
	public enum SystemEnums
	{
		No = 0,
		KakuchouSystem = 1
	}
	internal class CacheMaps
	{
		private static CacheMaps _Instance;
		public static CacheMaps Instance
		{
			get
			{
				if ( _Instance == null )
				{
					_Instance = new CacheMaps();
				}
				return _Instance;
			}
		}
		public string GetItem( string key, SystemEnums type )
		{
			try
			{
				string path = Path.Combine( Path.GetTempPath(), @"Legal\LocalInfo\LocalCaches.xml" );
				XDocument xDoc = XDocument.Load( path );
				if ( xDoc == null )
				{
					return string.Empty;
				}
				foreach ( XElement item in xDoc.Descendants( "Cache" ) )
				{
					if ( item.Attribute( "key" ).Value == key )
					{
						// Only an element with scope "limit" and a scopekey attribute is
						// restricted; an element without them matches any caller type.
						if ( item.Attribute( "scope" ) != null && item.Attribute( "scope" ).Value == "limit" && item.Attribute( "scopekey" ) != null )
						{
							switch ( item.Attribute( "scopekey" ).Value )
							{
								case "kakuchou":
									if ( type != SystemEnums.KakuchouSystem )
									{
										// This continue applies to the foreach, not the switch, so
										// a "kakuchou" entry skips to the next "Cache" element for
										// other callers, which may still match the same key.
										continue;
									}
									break;
								default:
									// 期待しない値は、したへ行かないでそのまま処理する
									break;
							}
						}
						return item.Value;
					}
				}
				return string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}
	}
}
