/*
 * One attachment entry in info.xml, described by three code values and a bare file name.
 */
namespace Legal.Tokinet.Exchanger.Shintaku
{
    public class RenkeiInfoTempuFile
    {
        public RenkeiTempuKubun TempuKubun { get; set; }
        public RenkeiTokiShikibetsuJohoKankeiYoshikiKanriBango TokiShikibetsuJohoKankeiYoshikiKanriBango { get; set; }
        public RenkeiMokurokuKanriBango MokurokuKanriBango { get; set; }
        public string FileName { get; set; }
    }
}
