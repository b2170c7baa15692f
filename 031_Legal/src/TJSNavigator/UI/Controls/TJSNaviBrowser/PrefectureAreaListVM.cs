/*
 * Builds a fixed list of seven regions for a selection view, each holding the prefectures whose
 * codes fall in one contiguous numeric range; the list is built once per instance and handed out
 * as is.
 */
using System.Collections.Generic;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJSNavigator.UI.Controls.TJSNaviBrowser
{
    /// <summary>
    /// The prefectures grouped by region, in code order, for the prefecture selection dialog.
    /// </summary>
    public class PrefectureAreaListVM
    {
        /// <summary>
        /// One region: its name and its prefectures.
        /// </summary>
        public class Area
        {
            public string Name { get; private set; }
            public List<PrefectureCode> Prefectures { get; private set; }

            internal Area(string name, int firstCode, int lastCode)
            {
                Name = name;
                Prefectures = new List<PrefectureCode>();
                for (int code = firstCode; code <= lastCode; code++)
                {
                    // Each number is formatted to two digits before lookup, so 1 becomes "01" and
                    // 9 becomes "09".
                    Prefectures.Add(PrefectureCode.Find(code.ToString("00")));
                }
            }
        }

        /// <summary>
        /// The ranges run from 1 to 47 without gaps or overlaps, so each code lands in exactly one
        /// region; 中部, for example, covers 15 through 23, nine prefectures.
        /// </summary>
        private readonly List<Area> _areas = new List<Area>
        {
            new Area("北海道・東北", 1, 7),
            new Area("関東", 8, 14),
            new Area("中部", 15, 23),
            new Area("近畿", 24, 30),
            new Area("中国", 31, 35),
            new Area("四国", 36, 39),
            new Area("九州・沖縄", 40, 47),
        };

        public List<Area> Areas
        {
            get { return _areas; }
        }
    }
}
