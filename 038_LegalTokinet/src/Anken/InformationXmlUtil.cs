/*
 * Turns a register-office record into a SiteDataRecord element with one child per field, so it can
 * be written out or embedded as XML.
 */
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// 情報のXML化
    /// </summary>
    public static class InformationXmlUtil
    {
        /// <summary>
        /// 登記所情報を、項目名を要素名とするXMLにして返します。null には null を返します。
        /// </summary>
        public static XElement CreateXElement(ISiteDataRecord record)
        {
            if (record == null)
            {
                return null;
            }
            // Null fields become empty strings, so all eight child elements are always present and
            // a reader can take each one without a null check.
            return new XElement("SiteDataRecord",
                new XElement("Tsuuban", record.Tsuuban ?? string.Empty),
                new XElement("ToukisyoCode", record.ToukisyoCode ?? string.Empty),
                new XElement("Prefecture", record.Prefecture ?? string.Empty),
                new XElement("ToukisyoName", record.ToukisyoName ?? string.Empty),
                new XElement("StartDate", record.StartDate ?? string.Empty),
                new XElement("EndDate", record.EndDate ?? string.Empty),
                new XElement("ServiceCenterName", record.ServiceCenterName ?? string.Empty),
                new XElement("ServiceCenterCode", record.ServiceCenterCode ?? string.Empty));
        }
    }
}
