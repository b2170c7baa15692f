/*
 * Wraps one site record as a row of the picker. It passes the name, code, prefecture, validity
 * times and service-centre fields through unchanged, and formats the start and end times as date
 * strings.
 */
using System;
using JalsaLia.UI.Core.Util;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.ToukiOnline.ToukishoTool
{
    public class ToukishoVM : VMBase
    {
        /// <summary>
        /// site must not be null, because every property reads through it.
        /// </summary>
        public ToukishoVM(TokishoSiteSetKubun kubun, ISiteDataRecord site)
        {
            this.kubun = kubun;
            this.site = site;
        }
        public ISiteDataRecord Site
        {
            get
            {
                return site;
            }
        }
        public string Prefecture
        {
            get
            {
                return site.Prefecture;
            }
        }
        public string ToukisyoName
        {
            get
            {
                return site.ToukisyoName;
            }
        }
        public string ToukisyoCode
        {
            get
            {
                return site.ToukisyoCode;
            }
        }
        public DateTime? StartDateTime
        {
            get
            {
                return site.StartDateTime;
            }
        }
        public DateTime? EndDateTime
        {
            get
            {
                return site.EndDateTime;
            }
        }
        public string StartDateStr
        {
            get
            {
                return GetDateStr(StartDateTime);
            }
        }
        public string EndDateStr
        {
            get
            {
                return GetDateStr(EndDateTime);
            }
        }
        public string ServiceCenterName
        {
            get
            {
                return site.ServiceCenterName;
            }
        }
        public string ServiceCenterCode
        {
            get
            {
                return site.ServiceCenterCode;
            }
        }
        /// <summary>
        /// Gives year, month and day separated by the current culture's date separator. Returns an
        /// empty string when there is no date.
        /// </summary>
        string GetDateStr(DateTime? dt)
        {
            if(dt.HasValue)
            {
                return dt.Value.ToString("yyyy/MM/dd");
            }
            return String.Empty;
        }
        private ISiteDataRecord site;
        private TokishoSiteSetKubun kubun;
    }
}
