/*
 * Each test writes calendar and contact lists to XML files through the list's static SaveXmlFile,
 * reads them back with LoadXmlFile and compares them with the list's Equals. Individual loaded
 * items are then looked up by Guid with GetAt to check fields the comparison may not show. One
 * test instead writes publication lists into chosen nodes with ToXml and reads them back with
 * FromXml, to show which node a read covers. Every file goes into a temporary folder that the
 * constructor creates and Dispose deletes.
 */
using System;
using System.IO;
using System.Xml;
using JalsaLia.Model.Calendar;
using JalsaLia.Model.Contact;
using Xunit;

namespace Legal.Tests.JalsaLia
{
    /// <summary>
    /// The XML snapshot files that the sync host (036) writes and reads back.
    /// </summary>
    public class SnapshotListTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and no test
        /// sees another's files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lcloud-xml-" + Guid.NewGuid().ToString("N"));

        public SnapshotListTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // A file still held open when the test ends must not fail the run, so the IOException
            // from the delete is swallowed and the folder is left behind.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Builds a confirmed, timed schedule lasting one hour with a related product and parent id
        /// set, plus one attendee link for each staff Guid in the order given; the test below
        /// relies on that order when it reads Attendee[1].
        /// </summary>
        private static Schedule NewSchedule(string summary, DateTime start, params Guid[] staff)
        {
            var s = new Schedule { Uid = Guid.NewGuid(), Summary = summary, Location = "会議室", DtStart = start, DtEnd = start.AddHours(1) };
            s.Status = ScheduleStatus.Confirmed;
            s.XAllday = false;
            s.RelatedProductName = "Calendar";
            s.XParentId = "P-1";
            foreach (Guid g in staff)
            {
                s.Attendee.Add(new AttendLink { Uid = g });
            }
            return s;
        }

        [Fact]
        public void ScheduleList_RoundTripsWithAttendeesStatusAndRelatedProperties()
        {
            string file = Path.Combine(_dir, "schedule.xml");
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            var list = new ScheduleList();
            // Attendees a and b are added in that order, so b is expected at index 1 after the
            // round trip.
            list.Add(NewSchedule("打合せ", new DateTime(2026, 4, 1, 10, 0, 0), a, b));
            // No staff are passed, so this schedule has an empty attendee list, and its start time
            // is midnight.
            Schedule tentative = NewSchedule("仮", new DateTime(2026, 4, 2, 0, 0, 0));
            tentative.Status = ScheduleStatus.Tentative;
            list.Add(tentative);

            Assert.True(ScheduleList.SaveXmlFile(file, list));
            var doc = new XmlDocument();
            doc.Load(file);
            // The saved file is checked by path: both schedules must sit under the sync root's
            // schedulelist element.
            Assert.Equal(2, doc.SelectNodes("/sync/schedulelist/schedule").Count);

            ScheduleList loaded = ScheduleList.LoadXmlFile(file);
            Assert.True(list.Equals(loaded));
            ISchedule first = loaded.GetAt(list[0].Uid);
            Assert.Equal(b, first.Attendee[1].Uid);
            Assert.False(first.XAllday);
            Assert.Equal("P-1", first.XParentId);
            ISchedule second = loaded.GetAt(tentative.Uid);
            Assert.Equal(ScheduleStatus.Tentative, second.Status);
            // NewSchedule set XAllday to false, yet the test expects the schedule starting at
            // midnight to load with XAllday true.
            Assert.True(second.XAllday);

            // A file without the snapshot root gives null.
            File.WriteAllText(file, "<sync/>");
            Assert.Null(ScheduleList.LoadXmlFile(file));
        }

        [Fact]
        public void StaffList_RoundTrips()
        {
            string file = Path.Combine(_dir, "staff.xml");
            var list = new StaffList();
            // Only the first staff member sets XHidden, so the second keeps the default, and the
            // display orders are given out of list order.
            list.Add(new Staff { Uid = Guid.NewGuid(), Name = "山田", XDisplayOrder = 2, XHidden = true });
            list.Add(new Staff { Uid = Guid.NewGuid(), Name = "鈴木", XDisplayOrder = 1 });

            Assert.True(StaffList.SaveXmlFile(file, list));
            StaffList loaded = StaffList.LoadXmlFile(file);

            Assert.True(list.Equals(loaded));
            Assert.True(loaded.GetAt(list[0].Uid).XHidden);
            // The second staff member comes back with display order 1, the value it was saved
            // with.
            Assert.Equal(1, loaded.GetAt(list[1].Uid).XDisplayOrder);
        }

        [Fact]
        public void GooglePubList_RoundTripsWithItsStaffLinks()
        {
            string file = Path.Combine(_dir, "icalexport.xml");
            // The slash in UriParts is saved and compared as written.
            var pub = new GooglePub { Uid = Guid.NewGuid(), Name = "事務所", UriParts = "abc/def" };
            Guid s1 = Guid.NewGuid(), s2 = Guid.NewGuid();
            pub.StaffList.Add(new GooglePubStaffLink { Uid = s1 });
            pub.StaffList.Add(new GooglePubStaffLink { Uid = s2 });
            var list = new GooglePubList();
            list.Add(pub);

            Assert.True(GooglePubList.SaveXmlFile(file, list));
            GooglePubList loaded = GooglePubList.LoadXmlFile(file);

            Assert.True(list.Equals(loaded));
            IGooglePub back = loaded.GetAt(pub.Uid);
            Assert.Equal("abc/def", back.UriParts);
            // The staff links nested inside the publication are written and read with it, and can
            // be found again by their Guid.
            Assert.NotNull(back.StaffList.GetAt(s2));
        }

        [Fact]
        public void GooglePubList_ReadsOnlyThePublicationsUnderTheGivenNode()
        {
            var doc = new XmlDocument();
            // Two icalexportlist nodes: one directly under sync, one nested inside another
            // element.
            doc.LoadXml("<sync><icalexportlist/><other><icalexportlist/></other></sync>");
            var mine = new GooglePubList();
            mine.Add(new GooglePub { Uid = Guid.NewGuid(), Name = "事務所" });
            mine.ToXml(doc.SelectSingleNode("/sync/icalexportlist"));
            var other = new GooglePubList();
            other.Add(new GooglePub { Uid = Guid.NewGuid(), Name = "別" });
            // Each list is written into its own node, so the document now holds one publication at
            // each place.
            other.ToXml(doc.SelectSingleNode("/sync/other/icalexportlist"));

            var loaded = new GooglePubList();
            // Read from the first node, only that node's publication is loaded.
            loaded.FromXml(doc.SelectSingleNode("/sync/icalexportlist"));
            Assert.Single(loaded);
            Assert.Equal("事務所", loaded[0].Name);

            // The sync download hands over the root of the server's response.
            loaded.FromXml(doc.DocumentElement);
            // Read from the document element, the list ends with two entries, one from each
            // icalexportlist node.
            Assert.Equal(2, loaded.Count);
        }

        [Fact]
        public void LinkLists_RoundTripUnderTheirOwnRoots()
        {
            string attendFile = Path.Combine(_dir, "attendee.xml");
            string staffFile = Path.Combine(_dir, "stafflist.xml");
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();

            var attend = new AttendLinkList();
            attend.Add(new AttendLink { Uid = a });
            attend.Add(new AttendLink { Uid = b });
            // Attendee links are saved under their own root element, which the last two checks
            // depend on.
            Assert.True(AttendLinkList.SaveXmlFile(attendFile, attend));
            AttendLinkList attendBack = AttendLinkList.LoadXmlFile(attendFile);
            Assert.True(attend.Equals(attendBack));

            var links = new GooglePubStaffLinkList();
            links.Add(new GooglePubStaffLink { Uid = a });
            links.Add(new GooglePubStaffLink { Uid = b });
            Assert.True(GooglePubStaffLinkList.SaveXmlFile(staffFile, links));
            GooglePubStaffLinkList linksBack = GooglePubStaffLinkList.LoadXmlFile(staffFile);
            Assert.True(links.Equals(linksBack));

            // Each list only loads from its own root.
            Assert.Null(AttendLinkList.LoadXmlFile(staffFile));
            Assert.Null(GooglePubStaffLinkList.LoadXmlFile(attendFile));
        }
    }
}
