/*
 * Extension methods that store typed values in DoCmd messages and read them back. Parameter Items
 * carry the window handle and the modeless flag as strings. Data bodies carry XML, a stream, a
 * string dictionary or a serialized exception. Each setter writes a Content-Type header, and the
 * matching getter decodes only when that header matches. Getters return null, IntPtr.Zero or false
 * instead of throwing, except GetExceptionBody, which returns the error it caught. The rest reads
 * and writes the X-From-AppUser header, builds debug text, and limits which types a received
 * exception may be rebuilt from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Interop;
using JalsaLia.ExternalAccess.Util;
using JalsaLia.Util.IO;
using JalsaLia.ExternalAccess;
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>
    /// ネットワーク通信用のデータ拡張
    /// </summary>
    public static class DoCmdExtensions
    {
        /// <summary>
        /// ウィンドウハンドルを取得する
        /// </summary>
        public static IntPtr GetWindowHandle(this IJalsaLiaDoCmdParameter parameter)
        {
            // A null parameter, null Items or a missing "hwnd" key all give IntPtr.Zero.
            if (parameter != null && parameter.Items != null && parameter.Items.ContainsKey("hwnd"))
            {
                return parameter.Items["hwnd"].ConvertToIntPtr();
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 文字列をintに変換する。不正値は失敗扱いに変換する。
        /// </summary>
        /// <param name="stringNumber">変換元文字列</param>
        /// <returns>変換に成功した場合は、変換されたIntPtr値を返す。不正値などで失敗する場合はIntPtr.Zeroを返す。</returns>
        public static IntPtr ConvertToIntPtr(this string stringNumber)
        {
            int tempInt;
            // "1234" gives a handle of 1234, while "abc" gives IntPtr.Zero. Values outside the int
            // range, such as a 64-bit handle above 2147483647, also fail the parse and give
            // IntPtr.Zero.
            if (int.TryParse(stringNumber, out tempInt))
            {
                return new IntPtr(tempInt);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// ウィンドウハンドルを設定する。IntPtr.Zero以外の値を設定した場合に設定を行う。IntPtr.Zeroならば何もしない。
        /// </summary>
        /// <param name="parameter">設定先パラメータ</param>
        /// <param name="hWnd">ウィンドウハンドル</param>
        public static void SetWindowHandle(this IJalsaLiaDoCmdParameter parameter, IntPtr hWnd)
        {
            // Passing IntPtr.Zero leaves any earlier "hwnd" entry in place. Items is not
            // null-checked here.
            if (hWnd != IntPtr.Zero)
            {
                // IntPtr.ToString writes the value in decimal, which is the form ConvertToIntPtr
                // parses back.
                parameter.Items["hwnd"] = hWnd.ToString();
            }
        }

        /// <summary>
        /// このウィンドウのハンドルを取得する。
        /// </summary>
        /// <param name="window">対象ウィンドウ</param>
        /// <returns>このウィンドウのウィンドウハンドル</returns>
        public static IntPtr GetWindowHandle(this Window window)
        {
            // WindowInteropHelper.Handle is IntPtr.Zero until the window's native handle has been
            // created, for example before the window is first shown.
            var windowInteropHelper = new WindowInteropHelper(window);
            return windowInteropHelper.Handle;
        }

        /// <summary>
        /// WPFのオーナーとして指定されたウィンドウのハンドルを設定する。このメソッドを呼び出してもWindow.Ownerには値が設定されません。
        /// </summary>
        /// <param name="window">対象ウィンドウ</param>
        /// <param name="hWnd">指定したウィンドウのウィンドウハンドル</param>
        public static void SetOwnerHandle(this Window window, IntPtr hWnd)
        {
            if (hWnd != IntPtr.Zero)
            {
                var windowInteropHelper = new WindowInteropHelper(window);
                // Sets only the native owner. IntPtr.Zero is skipped so an existing owner is not
                // cleared.
                windowInteropHelper.Owner = hWnd;
            }
        }

        /// <summary>
        /// モードレスモードを設定する
        /// </summary>
        /// <param name="parameter">モードレスモードを設定するパラメータエリア</param>
        /// <param name="modeless">モードレスモードに設定するかどうか</param>
        public static void SetModelessMode(this IJalsaLiaDoCmdParameter parameter, bool modeless)
        {
            // bool.ToString writes "True" or "False", and bool.TryParse reads either back
            // regardless of case.
            parameter.Items["modeless"] = modeless.ToString();
        }

        /// <summary>
        /// モードレスモードを取得する
        /// </summary>
        /// <param name="parameter">モードレスモードを取得するパラメータエリア</param>
        /// <returns>モードレスモードの状態</returns>
        public static bool GetModelessMode(this IJalsaLiaDoCmdParameter parameter)
        {
            bool modeless = false;
            // A missing key or an unparsable value both give false. Items must not be null.
            if (parameter.Items.ContainsKey("modeless"))
            {
                if (!bool.TryParse(parameter.Items["modeless"], out modeless))
                {
                    modeless = false;
                }
            }
            return modeless;
        }

        /// <summary>
        /// XMLボディを取得する。
        /// </summary>
        /// <param name="accessData">データオブジェクト</param>
        /// <returns>XMLボディオブジェクト</returns>
        public static XElement GetXmlBody(this IJalsaLiaDoCmdData accessData)
        {
            try
            {
                // An exception from reading the header, such as a missing key, or from parsing the
                // body is caught and gives null.
                if (accessData.Header["Content-Type"] == "application/xml")
                {
                    // A body that is not well-formed XML throws here and ends as null.
                    return XElement.Parse(accessData.Body);
                }
            }
            catch
            {
                // nothing do do
            }
            return null;
        }

        /// <summary>
        /// XMLボディを設定する
        /// </summary>
        /// <param name="accessData">データオブジェクト</param>
        /// <param name="element">設定するXMLボディオブジェクト</param>
        public static void SetXmlBody(this IJalsaLiaDoCmdData accessData, XElement element)
        {
            // Replaces whatever body was there before and switches the Content-Type, so an earlier
            // getter of another kind will then return null.
            accessData.Body = element.ToString();
            accessData.Header["Content-Type"] = "application/xml";
        }

        /// <summary>
        /// ストリームボディを取得する
        /// </summary>
        /// <param name="accessData">取得元データオブジェクト</param>
        /// <returns>取得したストリームボディオブジェクト</returns>
        public static Stream GetStreamBody(this IJalsaLiaDoCmdData accessData)
        {
            try
            {
                if (accessData.Header["Content-Type"] == "application/x-stream")
                {
                    // A matching header is not enough. The object must also implement
                    // IJalsaLiaDoCmdStream, otherwise the result is null.
                    if (accessData is IJalsaLiaDoCmdStream)
                    {
                        return ((IJalsaLiaDoCmdStream)accessData).StreamBody;
                    }
                }
            }
            catch
            {
                // nothing do do 
            }
            return null;
        }

        /// <summary>
        /// ストリームボディを設定する
        /// </summary>
        /// <param name="accessData">設定先データオブジェクト</param>
        /// <param name="stream">設定するストリームオブジェクト</param>
        public static void SetStreamBody(this IJalsaLiaDoCmdData accessData, Stream stream)
        {
            // accessData must implement IJalsaLiaDoCmdStream, otherwise this cast throws before
            // anything is changed.
            var memoryStream = ((IJalsaLiaDoCmdStream)accessData).StreamBody;
            if (memoryStream != null)
            {
                // The previous stream is closed, so anyone still holding the old StreamBody can no
                // longer read it.
                memoryStream.Close();
            }
            // The source is copied into a new MemoryStream. The caller's stream is not closed here
            // and stays owned by the caller.
            memoryStream = new MemoryStream();
            JalsaLia.Util.IO.IOUtils.CopyStream(stream, memoryStream);
            // Rewinding to 0 lets the next reader start at the first byte instead of the end of
            // the copy.
            memoryStream.Position = 0;
            ((IJalsaLiaDoCmdStream)accessData).StreamBody = memoryStream;
            accessData.Header["Content-Type"] = "application/x-stream";
        }


        /// <summary>
        /// ストリームボディを設定する
        /// </summary>
        /// <param name="accessData">データオブジェクト</param>
        /// <param name="filePath">ストリームのファイルパス</param>
        public static void SetStreamBody(this IJalsaLiaDoCmdData accessData, string filePath)
        {
            // The file stream is disposed once copied. The body keeps its own in-memory copy.
            using (var stream = IOUtils.GetInputStream(filePath))
            {
                accessData.SetStreamBody(stream);
            }
        }

        /// <summary>
        /// ディクショナリーボディを取得する。
        /// </summary>
        /// <param name="accessData">データオブジェクト</param>
        /// <returns>ディクショナリーボディオブジェクト</returns>
        public static Dictionary<string, string> GetDictioaryBody(this IJalsaLiaDoCmdData accessData)
        {
            try
            {
                if (accessData.Header["Content-Type"] == "application/x-dictionary")
                {
                    // Keys ignore case. If two elements differ only in case, the later one
                    // overwrites the earlier.
                    var dictionary = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                    var element = XElement.Parse(accessData.Body);
                    foreach (var item in element.Elements())
                    {
                        // Only the local name is used as the key, so XML namespaces are dropped.
                        dictionary[item.Name.LocalName] = item.Value;
                    }
                    return dictionary;
                }
            }
            catch
            {
                // nothing do do 
            }
            return null;
        }

        /// <summary>
        /// ディクショナリーボディを設定する
        /// </summary>
        /// <param name="accessData">データオブジェクト</param>
        /// <param name="dictionary">設定先ディクショナリーボディオブジェクト</param>
        public static void SetDictionaryBody(this IJalsaLiaDoCmdData accessData, Dictionary<string, string> dictionary)
        {
            // Each key becomes an element name, so a key that is not a valid XML name makes
            // XElement throw here. A null value is written as an empty string. For example, {"a":
            // null} is read back by GetDictioaryBody as "a" = "".
            var element =
                new XElement(
                    "Dictionary",
                    from keyValue in dictionary
                    let key = keyValue.Key
                    let value = keyValue.Value == null ? string.Empty : keyValue.Value
                    select new XElement(key, value));
            accessData.Body = element.ToString();
            accessData.Header["Content-Type"] = "application/x-dictionary";
        }


        /// <summary>
        /// 例外のボディを取得する。
        /// </summary>
        /// <param name="accessData">データオブジェクト</param>
        /// <returns>例外</returns>
        public static Exception GetExceptionBody(this IJalsaLiaDoCmdData accessData)
        {
            try
            {
                // The body is Base64 text of a binary-serialized exception, as written by
                // SetExceptionBody.
                if (accessData.Header["Content-Type"] == "application/x-exception")
                {
                    var base64string = accessData.Body;
                    var bf = new BinaryFormatter();
                    // The binder limits which types can be created during deserialization. A
                    // disallowed type makes Deserialize throw SerializationException.
                    bf.Binder = new ExceptionBodyBinder();
                    var bytes = System.Convert.FromBase64String(base64string);
                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        Exception ex = (Exception)bf.Deserialize(ms);
                        return ex;
                    }
                }
            }
            catch (Exception ex)
            {
                // The decoding error itself is returned, so a non-null result may be that error
                // rather than the exception that was sent.
                return ex;
            }
            return null;
        }

        /// <summary>
        /// 例外のボディを設定する
        /// </summary>
        /// <param name="accessData">データオブジェクト</param>
        /// <param name="ex">設定する例外</param>
        public static void SetExceptionBody(this IJalsaLiaDoCmdData accessData, Exception ex)
        {
            // BinaryFormatter throws SerializationException if the exception graph holds a type
            // not marked serializable. The body and header are changed only after serialization
            // succeeds.
            var bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, ex);
                var bytes = ms.GetBuffer();
                accessData.Body = System.Convert.ToBase64String(bytes);
                accessData.Header["Content-Type"] = "application/x-exception";
            }
        }

        /// <summary>
        /// リクエスト元のアプリケーションのユーザー情報をX-From-AppUserから取得する
        /// </summary>
        /// <param name="accessData">取得元データオブジェクト</param>
        /// <returns>リクエスト元のアプリケーションのユーザー情報</returns>
        public static IJalsaLiaAppUserInfo GetRequestUser(this IJalsaLiaDoCmdData accessData)
        {
            if (accessData.Header.ContainsKey("X-From-AppUser"))
            {
                try
                {
                    var appUserInfo = new AppUserInfo();
                    // The header is read as semicolon-separated fields: application id, user id,
                    // user name. For example, "A1;u01;Name" fills all three. Fewer than three
                    // fields throws IndexOutOfRangeException, which is caught and gives null;
                    // extra fields are ignored.
                    var elements = accessData.Header["X-From-AppUser"].Split(';');
                    appUserInfo.AppId = elements[0];
                    appUserInfo.UserId = elements[1];
                    appUserInfo.UserName = elements[2];
                    return appUserInfo;
                }
                catch
                {
                    // nothing todo 
                }
            }
            return null;
        }

        /// <summary>
        /// アプリケーションのユーザー情報をX-From-AppUserに設定する
        /// </summary>
        /// <param name="accessData">ユーザー情報を設定するデータオブジェクト</param>
        /// <param name="appUser">リクエスト元アプリケーションのユーザー情報</param>
        public static void SetRequestUser(this IJalsaLiaDoCmdRequest accessData, IJalsaLiaAppUserInfo appUser)
        {
            // The header string is built by DoCmdDataHeaderDef, which GetRequestUser reads back.
            // appUser must not be null.
            accessData.Header["X-From-AppUser"] = DoCmdDataHeaderDef.CreateXFromAppUserString(appUser.AppId, appUser.UserId, appUser.UserName);
        }

        /// <summary>
        /// 辞書オブジェクトのデバッグ用文字列を返す
        /// </summary>
        /// <param name="dictionary">取得元
        /// </param>
        public static string GetDebugString(this Dictionary<string, string> dictionary)
        {
            // Each entry adds a "key=value" line in the dictionary's enumeration order. A null
            // dictionary gives an empty string.
            string debugString = string.Empty;
            if (dictionary != null)
            {
                foreach (var key in dictionary.Keys)
                {
                    debugString += key + "=" + dictionary[key] + "\n";
                }
            }
            return debugString;
        }

        /// <summary>
        /// レスポンスのデバッグ用文字列を返す
        /// </summary>
        /// <param name="response">対象データ</param>
        /// <returns>デバッグ用文字列</returns>
        public static string GetDebugString(this IJalsaLiaDoCmdResponse response)
        {
            string debugString = string.Empty;
            if (response != null)
            {
                // Status is always printed. Header and body are printed only when they are
                // non-null.
                debugString = "[response.header]\n";
                if (response.Header != null)
                {
                    debugString += response.Header.GetDebugString();
                }
                debugString += "\n[response.status]\n";
                debugString += response.Status.ToString();
                debugString += "\n\n[response.body]\n";
                if (response.Body != null)
                {
                    debugString += response.Body;
                }

            }
            return debugString;
        }

        /// <summary>
        /// リクエストのデバッグ用文字列を返す
        /// </summary>
        /// <param name="resuest">対象データ</param>
        /// <returns>デバッグ用文字列</returns>
        public static string GetDebugString(this IJalsaLiaDoCmdRequest resuest)
        {
            string debugString = string.Empty;
            if (resuest != null)
            {
                // The same layout as the response text but with no status section. The labels keep
                // the "resuest" spelling as written.
                debugString = "[resuest.header]\n";
                if (resuest.Header != null)
                {
                    debugString += resuest.Header.GetDebugString();
                }
                debugString += "\n[resuest.body]\n";
                if (resuest.Body != null)
                {
                    debugString += resuest.Body;
                }

            }
            return debugString;
        }

        /// <summary>
        /// パラメータのデバッグ用文字列を返す
        /// </summary>
        /// <param name="parameter">対象データ</param>
        /// <returns>デバッグ用文字列</returns>
        public static string GetDebugString(this IJalsaLiaDoCmdParameter parameter)
        {
            string debugString = string.Empty;
            if (parameter != null)
            {
                // A null parameter gives an empty string. Null Items gives only the "[parameter]"
                // line.
                debugString = "[parameter]\n";
                if (parameter.Items != null)
                {
                    debugString += parameter.Items.GetDebugString();
                }
            }
            return debugString;
        }

        /// <summary>
        /// 例外ボディの復元で使用できる型を制限するバインダー
        /// </summary>
        private sealed class ExceptionBodyBinder : SerializationBinder
        {
            /// <summary>
            /// A type is resolved only from assemblies already loaded in the current domain and
            /// only if IsAllowedType accepts it. Otherwise binding throws, which GetExceptionBody
            /// catches and returns.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = FindLoadedType(assemblyName, typeName);
                if (type != null && IsAllowedType(type))
                {
                    // An exception type from any assembly other than the core library or this one
                    // is rebuilt as plain System.Exception.
                    if (typeof(Exception).IsAssignableFrom(type)
                        && type.Assembly != typeof(Exception).Assembly
                        && type.Assembly != typeof(DoCmdExtensions).Assembly)
                    {
                        return typeof(Exception);
                    }
                    return type;
                }
                throw new SerializationException("Type not allowed: " + typeName);
            }

            private static Type FindLoadedType(string assemblyName, string typeName)
            {
                // Generic type names, which contain "[[", are rejected by returning null, so
                // BindToType throws.
                if (typeName.IndexOf("[[", StringComparison.Ordinal) >= 0)
                {
                    return null;
                }
                // Only the simple assembly name is compared. Version, culture and public key in
                // the requested name are ignored.
                var name = new AssemblyName(assemblyName).Name;
                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                // Passing false makes GetType return null instead of throwing when the type is not
                // found.
                return assembly == null ? null : assembly.GetType(typeName, false);
            }

            private static bool IsAllowedType(Type type)
            {
                // An array is judged by its element type, recursively. For example, string[] is
                // allowed, and int[][] is checked down to int.
                if (type.IsArray)
                {
                    return IsAllowedType(type.GetElementType());
                }
                // Allowed types are exceptions, primitives, enums, string, decimal, DateTime and
                // ListDictionaryInternal. ListDictionaryInternal is matched by name because it is
                // internal to the core library and cannot be written with typeof.
                return typeof(Exception).IsAssignableFrom(type)
                    || type.IsPrimitive
                    || type.IsEnum
                    || type == typeof(string)
                    || type == typeof(decimal)
                    || type == typeof(DateTime)
                    || type.FullName == "System.Collections.ListDictionaryInternal";
            }
        }
    }
}
