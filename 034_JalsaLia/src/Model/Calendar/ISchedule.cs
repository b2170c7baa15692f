/*
 * Calendar entry entity combining summary, location and description text, a DtStart to DtEnd span,
 * a ScheduleStatus and an XAllday flag with attendees, related-record strings and further
 * X-prefixed string fields. Identity, timestamps, XML and IKVBagConvert conversion, comparison,
 * equality and CopyFrom come from its base interfaces.
 */
using JalsaLia.Util;
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia.Model.Calendar
{
    public interface ISchedule : IEntity<ISchedule>, IEntity, IModifiable<ISchedule>, IXmlConvert, IComparable<ISchedule>, IEquatable<ISchedule>, ICloneable<ISchedule>, IKVBagConvert
    {
        string Summary
        {
            get;
            set;
        }

        string Location
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        DateTime DtStart
        {
            get;
            set;
        }

        DateTime DtEnd
        {
            get;
            set;
        }

        ScheduleStatus Status
        {
            get;
            set;
        }

        bool XAllday
        {
            get;
            set;
        }

        /// <summary>
        /// Get-only, so the attendee list instance cannot be replaced through this interface.
        /// </summary>
        IAttendLinkList Attendee
        {
            get;
        }

        string RelatedProductName
        {
            get;
            set;
        }

        string RelatedSummary
        {
            get;
            set;
        }

        string RelatedDescription
        {
            get;
            set;
        }

        string XColorBackground
        {
            get;
            set;
        }

        /// <summary>
        /// Held as a string, unlike the Guid Uid.
        /// </summary>
        string XParentId
        {
            get;
            set;
        }

        string XScheduleType
        {
            get;
            set;
        }

        string XEntityID
        {
            get;
            set;
        }
    }
}
