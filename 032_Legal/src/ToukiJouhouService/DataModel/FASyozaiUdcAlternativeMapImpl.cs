namespace Legal.ToukiJouhouService.DataModel
{
    /// <summary>
    /// Internal, so only code in the same assembly can create it; it adds no members besides the
    /// constructor and relies on the base class for storage and lookup.
    /// </summary>
    internal class FASyozaiUdcAlternativeMapImpl : BasicTJSUdcAlternativeMap
    {
        /// <summary>
        /// Runs the whole registration sequence on every construction, so each instance holds the
        /// same entries, and creating several instances repeats all of the AddChar calls.
        /// </summary>
        public FASyozaiUdcAlternativeMapImpl ()
        {
            // The first run of entries uses keys that begin with 0000 followed by four hex digits.
            // Each key is passed as an eight-character string, leading zeros included, not as a
            // number.
            this.AddChar ("0000B0F1", '茨');
            this.AddChar ("0000C9B2", '\uE4A8');
            this.AddChar ("0000CACD", '\uE4AE');
            this.AddChar ("0000C3AE", '\uE479');
            this.AddChar ("0000CEFC", '簾');
            this.AddChar ("0000BDEC", '\uE454');
            this.AddChar ("0000CBF0", '\uE4B5');
            this.AddChar ("0000B5E2", '汲');
            this.AddChar ("0000CBF0", '鱒');
            this.AddChar ("0000B1B9", '\uE412');
            this.AddChar ("0000BEE4", '\uE45D');
            this.AddChar ("0000DCBA", '楮');
            this.AddChar ("0000C6EA", '\uE497');
            this.AddChar ("0000C5E4", '\uE48C');
            this.AddChar ("0000C7A9", '\uE498');
            this.AddChar ("0000C8F5", '\uE4A4');
            this.AddChar ("000090EC", '萢');
            this.AddChar ("00006EA4", '髙');
            // The same key and character appear again further down in this run.
            this.AddChar ("0000B3EB", '\uE41F');
            this.AddChar ("0000C9A3", '\uE4A6');
            this.AddChar ("00008DC9", '\uE412');
            this.AddChar ("0000B7D2", '\uE436');
            this.AddChar ("0000C2FD", '\uE474');
            this.AddChar ("0000C3A7", '\uE475');
            this.AddChar ("0000B3F6", '竈');
            this.AddChar ("00008ECF", '楡');
            this.AddChar ("0000B6FB", '\uE430');
            this.AddChar ("0000B2E0", '\uE419');
            this.AddChar ("0000C9C0", '\uE4AA');
            this.AddChar ("0000C6BE", '鴇');
            this.AddChar ("00008DC2", '\uE210');
            this.AddChar ("0000CBA9", '\uE4B2');
            this.AddChar ("0000C8D4", '挽');
            this.AddChar ("0000DCDC", '樛');
            this.AddChar ("0000DCC0", '楡');
            // Repeats the 0000CBA9 entry four lines above with the same character.
            this.AddChar ("0000CBA9", '\uE4B2');
            this.AddChar ("0000CDE9", '\uE4C1');
            this.AddChar ("0000E3AC", '祠');
            this.AddChar ("0000C4CD", '\uE481');
            this.AddChar ("000054AF", '\uE273');
            this.AddChar ("0000C6D4", '\uE490');
            this.AddChar ("0000CFA1", '\uE4C6');
            this.AddChar ("0000B5C0", '\uE428');
            this.AddChar ("0000CCE2", '\uE4B9');
            this.AddChar ("0000C3BD", '\uE47A');
            this.AddChar ("0000CCFA", '\uE4BA');
            this.AddChar ("0000BFE0", '\uE460');
            this.AddChar ("0000C3AA", '棚');
            this.AddChar ("0000E3AD", '祗');
            this.AddChar ("0000E0DC", '獺');
            this.AddChar ("0000B9F4", '鵠');
            this.AddChar ("000067A5", '\uE392');
            this.AddChar ("00004CD5", '延');
            this.AddChar ("0000E8FA", '蓼');
            this.AddChar ("0000E7D9", '艀');
            this.AddChar ("00006EEE", '魲');
            this.AddChar ("00008EE3", '\uE435');
            this.AddChar ("0000E7DB", '艘');
            this.AddChar ("0000E9F0", '蜷');
            this.AddChar ("0000F3AB", '鵯');
            this.AddChar ("0000BCDD", '杓');
            this.AddChar ("00005CF3", '馞');
            this.AddChar ("0000C6E7", '\uE496');
            this.AddChar ("0000BBAA", '\uE44A');
            this.AddChar ("0000C2CD", '\uE46E');
            this.AddChar ("0000C4CD", '\uE481');
            // 0000B0B2 with 芦 is registered again eight lines below.
            this.AddChar ("0000B0B2", '芦');
            this.AddChar ("0000C6E7", '\uE496');
            this.AddChar ("0000C4CD", '\uE481');
            this.AddChar ("0000C7B9", '\uE499');
            this.AddChar ("0000C5C8", '\uE488');
            // Repeats the earlier 0000B3EB entry with the same Private Use Area character.
            this.AddChar ("0000B3EB", '\uE41F');
            this.AddChar ("0000C6E7", '\uE496');
            this.AddChar ("0000B6F4", '\uE42F');
            this.AddChar ("0000B0B2", '芦');
            this.AddChar ("0000DFCC", '潴');
            this.AddChar ("0000DEE4", '溪');
            this.AddChar ("0000C6E1", '那');
            this.AddChar ("000064BB", '覇');
            // The second run uses keys beginning with 1000. Most characters here already appear in
            // the first run under other keys; 茨, for example, is the value of both 0000B0F1 and
            // 100082E9, so the map is many-to-one from keys to characters.
            this.AddChar ("100082E9", '茨');
            this.AddChar ("1000E5DD", '\uE4A8');
            this.AddChar ("10007766", '\uE4AE');
            this.AddChar ("100069FE", '\uE479');
            this.AddChar ("10007BFF", '簾');
            this.AddChar ("1000E597", '\uE454');
            this.AddChar ("10009C13", '\uE4B5');
            this.AddChar ("10006C33", '汲');
            this.AddChar ("1000E562", '\uE412');
            this.AddChar ("10009759", '\uE45D');
            this.AddChar ("10006923", '\uE497');
            this.AddChar ("1000E5C8", '\uE48C');
            this.AddChar ("10007971", '\uE498');
            this.AddChar ("100069CC", '\uE4A4');
            this.AddChar ("1000841C", '\uE41F');
            this.AddChar ("100079D8", '\uE4A6');
            // This key carries the 0000 prefix inside the 1000 run and repeats the 00008DC9 entry
            // from the first run with the same character.
            this.AddChar ("00008DC9", '\uE412');
            this.AddChar ("10007E2C", '\uE436');
            this.AddChar ("100086B9", '\uE474');
            this.AddChar ("1000E5B5", '\uE475');
            this.AddChar ("10007A89", '竈');
            this.AddChar ("1000DB4D", '楡');
            this.AddChar ("10006A9C", '\uE430');
            this.AddChar ("10008FA7", '\uE419');
            this.AddChar ("10005EA0", '\uE4AA');
            this.AddChar ("1000E5C9", '鴇');
            this.AddChar ("10005EBA", '\uE210');
            this.AddChar ("100062FE", '挽');
            this.AddChar ("100084AD", '\uE4B2');
            this.AddChar ("100083CB", '\uE4C1');
            this.AddChar ("1000E12C", '\uE273');
            this.AddChar ("10006FDF", '\uE490');
            this.AddChar ("1000E5F8", '\uE4C6');
            this.AddChar ("10007908", '\uE428');
            this.AddChar ("10007C3F", '\uE4B9');
            this.AddChar ("10007BDF", '\uE47A');
            this.AddChar ("10009414", '\uE4BA');
            this.AddChar ("10008FD8", '\uE460');
            this.AddChar ("1000E5B7", '棚');
            this.AddChar ("10009D21", '鵠');
            this.AddChar ("10008F7C", '\uE392');
            this.AddChar ("1000E05E", '延');
            this.AddChar ("1000DB61", '\uE435');
            this.AddChar ("10008219", '艘');
            this.AddChar ("10006714", '杓');
            this.AddChar ("10009B97", '\uE44A');
            this.AddChar ("10009A13", '\uE46E');
            this.AddChar ("10008267", '芦');
            this.AddChar ("10007019", '\uE496');
            this.AddChar ("1000568B", '\uE499');
            this.AddChar ("100057F6", '\uE488');
            // Like the 00008DC9 entry above, this repeats a first-run key, 0000B6F4, with the same
            // character.
            this.AddChar ("0000B6F4", '\uE42F');
            this.AddChar ("1000E5CC", '那');
            this.AddChar ("1000E1C8", '覇');
            // 芦 and 茨 receive a further key each here; from 迦 onward the run adds characters that
            // the first run does not list.
            this.AddChar ("1000E25C", '芦');
            this.AddChar ("1000E25D", '茨');
            this.AddChar ("1000E582", '迦');
            this.AddChar ("1000E401", '鞄');
            this.AddChar ("1000E217", '笈');
            this.AddChar ("10009336", '鍵');
            this.AddChar ("1000E56F", '樽');
            this.AddChar ("1000E570", '槌');
            this.AddChar ("1000E5AB", '辻');
            this.AddChar ("1000E579", '灘');
            this.AddChar ("1000E284", '蓬');
            this.AddChar ("1000E233", '籾');
            this.AddChar ("1000E573", '榔');
            this.AddChar ("1000E572", '樋');
            this.AddChar ("1000E260", '葛');
            this.AddChar ("1000E408", '飴');
            this.AddChar ("1000E56B", '噌');
            this.AddChar ("1000E1E2", '禰');
            this.AddChar ("1000E262", '薩');
            this.AddChar ("1000E599", '虻');
            // The third run uses keys beginning with 11, 12 or 13 followed by 00. Its values
            // largely follow the order of the characters in the second run, giving those
            // characters another key each.
            this.AddChar ("13008328", '茨');
            this.AddChar ("1100EE1C", '\uE4A8');
            this.AddChar ("130077A5", '\uE4AE');
            this.AddChar ("13006A3D", '\uE479');
            this.AddChar ("13007C3E", '簾');
            this.AddChar ("1100EDD6", '\uE454');
            this.AddChar ("13009C52", '\uE4B5');
            this.AddChar ("13006C72", '汲');
            this.AddChar ("1100EDA1", '\uE412');
            this.AddChar ("13009798", '\uE45D');
            this.AddChar ("13006962", '\uE497');
            this.AddChar ("1100EE07", '\uE48C');
            this.AddChar ("130079B0", '\uE498');
            this.AddChar ("13006A0B", '\uE4A4');
            this.AddChar ("1300845B", '\uE41F');
            this.AddChar ("13007A17", '\uE4A6');
            this.AddChar ("12007E6B", '\uE436');
            this.AddChar ("130086F8", '\uE474');
            this.AddChar ("1100EDF4", '\uE475');
            this.AddChar ("13007AC8", '竈');
            this.AddChar ("1100E38C", '楡');
            this.AddChar ("13006ADB", '\uE430');
            this.AddChar ("13008FE6", '\uE419');
            this.AddChar ("13005EDF", '\uE4AA');
            this.AddChar ("1100EE08", '鴇');
            this.AddChar ("12005EF9", '\uE210');
            this.AddChar ("1300633D", '挽');
            this.AddChar ("130084EC", '\uE4B2');
            this.AddChar ("1200840A", '\uE4C1');
            this.AddChar ("1100E96B", '\uE273');
            this.AddChar ("1300701E", '\uE490');
            this.AddChar ("1100EE37", '\uE4C6');
            this.AddChar ("13007947", '\uE428');
            this.AddChar ("13007C7E", '\uE4B9');
            this.AddChar ("12007C1E", '\uE47A');
            this.AddChar ("13009453", '\uE4BA');
            this.AddChar ("13009017", '\uE460');
            this.AddChar ("1100EDF6", '棚');
            this.AddChar ("13009D60", '鵠');
            this.AddChar ("13008FBB", '\uE392');
            this.AddChar ("1100E89D", '延');
            this.AddChar ("1100E3A0", '\uE435');
            this.AddChar ("13008258", '艘');
            this.AddChar ("13006753", '杓');
            this.AddChar ("13009BD6", '\uE44A');
            this.AddChar ("12009A52", '\uE46E');
            this.AddChar ("130082A6", '芦');
            this.AddChar ("13007058", '\uE496');
            this.AddChar ("120056CA", '\uE499');
            this.AddChar ("13005835", '\uE488');
            this.AddChar ("1100EE0B", '那');
            this.AddChar ("1100EA07", '覇');
            this.AddChar ("1100EA9B", '芦');
            this.AddChar ("1100EA9C", '茨');
            this.AddChar ("1100EDC1", '迦');
            this.AddChar ("1100EC40", '鞄');
            this.AddChar ("1100EA56", '笈');
            this.AddChar ("13009375", '鍵');
            this.AddChar ("1100EDAE", '樽');
            this.AddChar ("1100EDAF", '槌');
            this.AddChar ("1100EDEA", '辻');
            this.AddChar ("1100EDB8", '灘');
            this.AddChar ("1100EAC3", '蓬');
            this.AddChar ("1100EA72", '籾');
            this.AddChar ("1100EDB2", '榔');
            this.AddChar ("1100EDB1", '樋');
            this.AddChar ("1100EA9F", '葛');
            this.AddChar ("1100EC47", '飴');
            this.AddChar ("1100EDAA", '噌');
            this.AddChar ("1100EA21", '禰');
            this.AddChar ("1100EAA1", '薩');
            this.AddChar ("1100EDD8", '虻');
            // From here the run adds further characters, ordinary kanji and Private Use Area
            // values alike, that the second run does not end with.
            this.AddChar ("1100E328", '\uE412');
            this.AddChar ("1100EDB0", '\uE497');
            this.AddChar ("1100EDD9", '威');
            this.AddChar ("1100EA1D", '祁');
            this.AddChar ("130087F9", '蟹');
            this.AddChar ("1100E9CD", '煎');
            this.AddChar ("1300714E", '\uE466');
            this.AddChar ("1100ECF1", '餅');
            this.AddChar ("1100E975", '榊');
            // Repeats the 1100EDD9 entry with 威 from seven lines above.
            this.AddChar ("1100EDD9", '威');
            this.AddChar ("1100EC0F", '鎚');
            this.AddChar ("1100EDD7", '逢');
            this.AddChar ("1300514E", '兎');
            this.AddChar ("130091DC", '釜');
            this.AddChar ("12009EB4", '\uE443');
            this.AddChar ("1100EA58", '箸');
            this.AddChar ("13007078", '灸');
            this.AddChar ("1100EA2E", '秤');
            this.AddChar ("130079E4", '\uE49C');
            this.AddChar ("120091AC", '\uE45C');
            this.AddChar ("13008654", '虔');
        }
    }
}
