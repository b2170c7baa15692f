/*
 * Holds the results of checking a set of signature validators. Each check runs as its item is
 * built. The class reports whether all checks passed and how many did.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.Security.Crypto {
    /// <summary>
    /// D-Sig署名チェック結果クラス
    /// </summary>
    public class LXDSigSignatureVerifyResult {

        private List<ItemResult> _items = new List<ItemResult>();
        /// <summary>
        /// 構築する
        /// </summary>
        /// <param name="validators"></param>
        internal LXDSigSignatureVerifyResult(LXDSigElementValidator[] validators) {
            // A null array or null entries are skipped, so the result can be empty;
            // VerifyAllSignatureOnly treats an empty result as failure.
            if (validators != null) {
                foreach (var v in validators) {
                    if (v != null) {
                        _items.Add(new ItemResult(v));
                    }
                }
            }
        }
        /// <summary>
        /// 署名のチェックのみを行い、
        /// 全ての結果を取得します（リスト内が0もエラー）
        /// </summary>
        /// <returns>全て正常の場合はtrue、それ以外①エラーがあるときはfalse、②ひとつももなし</returns>
        public bool VerifyAllSignatureOnly() {
            if (_items.Count < 1) return false;
            foreach (var item in _items) {
                if (!item.IsSuccess) {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Counts successes but returns -1 at the first failure: three good signatures give 3,
        /// good-bad-good gives -1, and no signatures give 0.
        /// </summary>
        public int GetSignatureCount() {
            int iRtn = 0;
            foreach (var item in _items) {
                if (item.IsSuccess) {
                    iRtn++;
                } else {
                    return -1;
                }
            }
            return iRtn;
        }

        public ItemResult[] ItemResults {
            // Returns a copy, so callers cannot change the stored list.
            get { return _items.ToArray(); }
        }
        /// <summary>
        /// チェック結果
        /// </summary>
        public class ItemResult {
            bool _isSuccess;
            LXDSigElementValidator _validator;

            public ItemResult(LXDSigElementValidator validator) {
                _validator = validator;
                // Verification runs here, once; IsSuccess only reads this stored result.
                _isSuccess = validator.VerifySignatureOnly();
            }

            /// <summary>
            /// チェックに成功したか。
            /// </summary>
            public bool IsSuccess { get { return _isSuccess; } }

            public LXDSigElementValidator Validator { get { return _validator; } }
        }
    }
}
