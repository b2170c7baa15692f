/*
 * Declares a stateful calculator contract. reset and isError manage the state, getCurValue and
 * getCurValueStr read the current value, and each further operation comes as a ...Str form taking
 * a string and a ...Value form taking longs, all returning int.
 */
namespace Legal.ToukiJouhouBox.Bukken.Fraction
{
    public interface ILegalFractionCalculator
    {
        void reset();
        bool isError();
        int getCurValue(out long lBunshi, out long lBunbo);
        string getCurValueStr(bool isLglFRACTION_FMT_Normal);
        int plusStr(string strValue);
        int plusValue(long lBunshi, long lBunbo);
        int minusStr(string strValue);
        int minusValue(long lBunshi, long lBunbo);
        int multiStr(string strValue);
        int multiValue(long lBunshi, long lBunbo);
        int divideStr(string strValue);
        int divideValue(long lBunshi, long lBunbo);
        int calcGCMStr(string strValue);
        int calcGCMValue(long lValue);
        int calcLCMStr(string strValue);
        int calcLCMValue(long lValue);
        int calcTuuBunStr(string strValue);
        int calcTuuBunValue(long lBunbo);
    }
}
