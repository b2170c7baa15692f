/*
 * Gives access to downloaded content: its stream, whether it is error content, and an untyped
 * object for the document implementation behind it.
 */
using System.IO;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public interface ITJSContentsAccesor
    {
        /// <summary>
        /// ダウンロードされたコンテンツのStreamを返す
        /// このストリームを使用し終わったら破棄する責任はコールした側にある
        /// </summary>
        System.IO.Stream GetToukiJouhouStream();

        bool IsErrorContents
        {
            get;
        }

        object GetWindowsFormsHtmlDocumentImplementation();
    }
}
