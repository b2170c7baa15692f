/*
 * Declares one web application feed entry as an id and a URL pair. It is internal to this assembly
 * and streamable, cloneable and name-bindable like the other values.
 */
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.AppUpdate 
{
    /// <summary>
    /// IWebAppFeedEntryインタフェース
    /// </summary>
    internal interface IWebAppFeedEntry : Legal.Guardian.Model.SDM.ISDMValue, System.ICloneable, Legal.Guardian.Model.Externalization.IXStreamable, Legal.Guardian.Model.SDM.IBindableObjectItemContainer {
        Legal.Guardian.Model.SDM.SDMStringValue Id { get; set; }
        Legal.Guardian.Model.SDM.SDMStringValue Url { get; set; }
    }
}
