/*
 * Declares a web application feed value whose content is a list of feed entries, usable only
 * inside this assembly.
 */
namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// IWebAppFeedインタフェース
    /// </summary>
    internal interface IWebAppFeed :
        Legal.Guardian.Model.SDM.ISDMValue,
        System.ICloneable,
        Legal.Guardian.Model.Externalization.IXStreamable,
        Legal.Guardian.Model.SDM.IBindableObjectItemContainer
    {
        Legal.Guardian.AppUpdate.WebAppFeedEntryValueList Entries { get; set; }
    }
}
