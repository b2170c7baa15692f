/*
 * Each call takes an XPath string: setNodeValue also takes a value, and getXPathValue returns a
 * string.
 */
namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// 申請書HTMLから window.external として呼ばれるオブジェクト
    /// </summary>
    public interface IObjHandler
    {
        void setNodeValue(string xpath, string value);
        string getXPathValue(string xpath);
    }
}
