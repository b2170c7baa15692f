/*
 * Holds a date and three ResourceFeed values in settable properties, with no logic.
 */
using System;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using System.Windows;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;

namespace Legal.Tokinet.Mihariban.AplForm.View
{
    public class AplFormInfoVM
    {
        public DateTime Date { get; set; }
        public ResourceFeed KoshoList { get; set; }
        public ResourceFeed SiteKyoutaku { get; set; }
        public ResourceFeed ServiceCenter { get; set; }
    }
}
