/*
 * Validates a user account's ID and password, returning false with a Japanese message in err at
 * the first rule that fails. Validate checks for empty fields first. It then runs ValidateProp for
 * each property, which applies a regex through CheckValidateString and a minimum length through
 * CheckLength. Last, it rejects an ID equal to the owner name read from LoginCheckerUtil.
 */
using System;
using JalsaLia.Model.UserAccount;
using System.Text.RegularExpressions;
using JalsaLia.Util.Contact;

namespace JalsaLia.Util.Validate
{
    public class AccountValidateUtil
    {
        private const string PATTERN_ALPHA_DIGIT_ONLY = "^[0-9A-Za-z]+$";
        /// <summary>
        /// Three lookaheads require at least one digit, one letter and one symbol from the listed
        /// ASCII ranges, and the body allows only printable ASCII from ! to ~; for example abc12345
        /// fails for lacking a symbol, while abc1234! matches.
        /// </summary>
        private const string PATTERN_PASSWORD = @"(?!^[^0-9]*$)(?!^[^A-Za-z]*$)(?!^[^(\!-\/|:-@|\[-`|{-~]*$)^([\!-~]+)$";

        public enum PropType
        {
            ID,
            PASSWORD
        }

        /// <summary>
        /// 入力された情報のバリデーション
        /// </summary>
        public bool Validate(IUserAccount account, out string err)
        {
            err = string.Empty;
                        
            // 入力されているかどうか
            if (string.IsNullOrEmpty(account.ID) || string.IsNullOrEmpty(account.Password))
            {
                err = "IDまたはパスワードが入力されていません。";
                return false;
            }

            // 半角英数以外の文字列がないかどうか
            AccountValidateUtil vu = new AccountValidateUtil();
            if (!vu.ValidateProp(PropType.ID, account.ID))
            {
                err = "IDは半角英数３文字以上である必要があります。";
                return false;
            }
            if (!vu.ValidateProp(PropType.PASSWORD, account.Password))
            {
                err = "パスワードは半角英数と記号を含む８文字以上である必要があります。";
                return false;
            }

            try
            {
                // The catch handles the explicit throw and also any exception raised while reading
                // the owner name, so both end in the same error.
                if (account.ID == LoginCheckerUtil.Instance.OwnerCtx.OwnerName)
                {
                    throw new Exception();
                }
            }
            catch
            {
                err = "お客様番号(ID)と同じIDは登録できません。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// プロパティごとのバリデーション
        /// </summary>
        public bool ValidateProp(PropType type, string value)
        {
            switch (type)
            {
                // The pattern runs before the length check, so CheckLength never receives a null
                // or empty value: ab1 passes, ab fails the three-character minimum.
                case PropType.ID:
                    // 半角英数チェック
                    if (!this.CheckValidateString(value, PATTERN_ALPHA_DIGIT_ONLY))
                        return false;

                    // 文字数チェック
                    // 現状３文字以上とする
                    if (!this.CheckLength(value, 3))
                        return false;

                    break;
                case PropType.PASSWORD:
                    // 半角英数と記号を含むこと
                    if (!this.CheckValidateString(value, PATTERN_PASSWORD))
                        return false;

                    //文字数チェック
                    //現状８文字以上とする
                    if (!this.CheckLength(value, 8))
                        return false;

                    break;
                // Unknown type values fail.
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 指定の正規表現に一致するかをかえす
        /// </summary>
        private bool CheckValidateString(string value, string reg)
        {
            // Null or empty input fails without building a regex.
            if (string.IsNullOrEmpty(value))
                return false;

            Regex re = new Regex(reg);
            if (re.IsMatch(value))
                return true;

            return false;
        }

        /// <summary>
        /// 文字数が指定桁以上であることをチェック
        /// </summary>
        private bool CheckLength(string value, int length)
        {
            if (value.Length >= length)
                return true;

            return false;
        }
    }
}
