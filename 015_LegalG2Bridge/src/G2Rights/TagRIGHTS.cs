/*
 * Three rights check results; success is explicitly zero, the others follow.
 */
namespace Legal.G2Bridge.G2Rights
{
    /// <summary>
    /// 機能権限判定値
    /// </summary>
    public enum TagRIGHTS
    {
        RIGHTS_OK = 0,
        RIGHTS_NoGood,
        RIGHTS_Unknown
    }
}
