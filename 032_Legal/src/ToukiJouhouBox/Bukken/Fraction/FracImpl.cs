/*
 * Wraps the string-based FracSupport routines as a stateful calculator. Each operation hands the
 * current numerator and denominator strings, plus an operand, to FC_OperationFCalc. String
 * operands are first split into numerator and denominator by FC_FAnalysis, while long operands are
 * turned into strings directly. The _error flag, once set by a failed parse or calculation, makes
 * getCurValue and every later operation return NG without calling FracSupport.
 */
using System;

namespace Legal.ToukiJouhouBox.Bukken.Fraction
{
    /// <summary>
    /// ILegalFractionCalculator over FracSupport: keeps the current value as numerator and
    /// denominator strings. Every operation returns 0 on success and -1 on error; after an error
    /// the value stays as it was until reset.
    /// </summary>
    class FracImpl : ILegalFractionCalculator
    {
        private const int OK = 0;
        private const int NG = -1;

        private String _bunsi;
        private String _bunbo;
        private Boolean _error;

        public FracImpl()
        {
            reset();
        }

        public void reset()
        {
            _bunsi = "0";
            _bunbo = "1";
            _error = false;
        }

        public bool isError()
        {
            return _error;
        }

        public int getCurValue(out long lBunshi, out long lBunbo)
        {
            lBunshi = 0;
            lBunbo = 1;
            if (_error)
                return NG;
            // The strings are parsed as decimal and then cast to long, so a value outside the
            // range of long throws an exception here instead of returning NG.
            lBunshi = (long)Decimal.Parse(_bunsi);
            lBunbo = (long)Decimal.Parse(_bunbo);
            return OK;
        }

        public string getCurValueStr(bool isLglFRACTION_FMT_Normal)
        {
            // This reads the strings without checking _error, so after an error it formats the
            // last good value.
            return FracSupport.FC_getCurValueStr(_bunsi, _bunbo, isLglFRACTION_FMT_Normal);
        }

        private int OperateStr(String strValue, String strOpe)
        {
            String bunsi, bunbo;
            if (_error || !FracSupport.FC_FAnalysis(strValue, out bunsi, out bunbo))
            {
                _error = true;
                return NG;
            }
            return Operate(bunsi, bunbo, strOpe);
        }

        private int Operate(String bunsi, String bunbo, String strOpe)
        {
            if (_error)
                return NG;
            // The calculation works on copies and commits them only on success, which is what
            // keeps a failed calculation from touching _bunsi and _bunbo.
            String curSi = _bunsi;
            String curBo = _bunbo;
            if (!FracSupport.FC_OperationFCalc(ref curSi, ref curBo, bunsi, bunbo, strOpe))
            {
                _error = true;
                return NG;
            }
            _bunsi = curSi;
            _bunbo = curBo;
            return OK;
        }

        public int plusStr(string strValue) { return OperateStr(strValue, "+"); }
        public int plusValue(long lBunshi, long lBunbo) { return Operate(lBunshi.ToString(), lBunbo.ToString(), "+"); }
        public int minusStr(string strValue) { return OperateStr(strValue, "-"); }
        public int minusValue(long lBunshi, long lBunbo) { return Operate(lBunshi.ToString(), lBunbo.ToString(), "-"); }
        public int multiStr(string strValue) { return OperateStr(strValue, "*"); }
        public int multiValue(long lBunshi, long lBunbo) { return Operate(lBunshi.ToString(), lBunbo.ToString(), "*"); }
        public int divideStr(string strValue) { return OperateStr(strValue, "/"); }
        public int divideValue(long lBunshi, long lBunbo) { return Operate(lBunshi.ToString(), lBunbo.ToString(), "/"); }
        public int calcGCMStr(string strValue) { return OperateStr(strValue, "GCM"); }
        /// <summary>
        /// A whole number for GCM or LCM is sent as that number over 1; for example, 12 goes in as
        /// "12" and "1".
        /// </summary>
        public int calcGCMValue(long lValue) { return Operate(lValue.ToString(), "1", "GCM"); }
        public int calcLCMStr(string strValue) { return OperateStr(strValue, "LCM"); }
        public int calcLCMValue(long lValue) { return Operate(lValue.ToString(), "1", "LCM"); }
        public int calcTuuBunStr(string strValue) { return OperateStr(strValue, "TB"); }
        /// <summary>
        /// The TB operand is sent as 1 over the given denominator, so calcTuuBunValue(6) passes "1"
        /// and "6".
        /// </summary>
        public int calcTuuBunValue(long lBunbo) { return Operate("1", lBunbo.ToString(), "TB"); }
    }
}
