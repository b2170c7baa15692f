/*
 * Builds XML strings from local settings: the password policy with the admin password hash, each
 * user with their password history, and options read from sections of Toukibo\Jouhou\TJDef.ini.
 * Each static method builds its own XElement tree and returns it as text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.Util;
using JalsaLia.QUABEVIK.Box.Items;

namespace JalsaLia.QUABEVIK.ToukiJoho
{
    /// <summary>
    /// 登記情報移行のメインクラス
    /// </summary>
    class MigrationManager
    {
        /// <summary>
        /// パスワード設定情報を取得
        /// </summary>
        /// <returns></returns>
        public static string GetPasswordConfig()
        {
            TkjPasswordConfig tkjpwConfig = ToukiJouhouSafe.LoadPasswordConfig();

            // Children are added as AdminPasswordHash, Mode, Span and NotSaveRireki, in that
            // order.
            XElement x1 = new XElement("PasswordConfig");
            XElement x1admin = new XElement("AdminPasswordHash", AdminAuthService.Instance.GetPasswordHash());
            XElement x1mode = new XElement("Mode", tkjpwConfig.Mode);
            XElement x3span = new XElement("Span", tkjpwConfig.Span);
            XElement x3save = new XElement("NotSaveRireki", tkjpwConfig.NotSaveRireki);

            x1.Add(x1admin);
            x1.Add(x1mode);
            x1.Add(x3span);
            x1.Add(x3save);

            return x1.ToString();
        }

        /// <summary>
        /// ユーザー情報を取得
        /// </summary>
        /// <returns></returns>
        public static string GetUserList()
        {
            XElement x1 = new XElement("UserInfoList");

            // Each name from GetUserNameList gets one UserInfo element, with its password history
            // nested inside as PasswordRirekiList.
            foreach (var username in ToukiJouhouSafe.GetUserNameList())
            {
                ToukijouhouUserInfo userInfo = ToukiJouhouSafe.GetUserInfo(username);
                // Modify times use the pattern yyyy/MM/dd HH:mm:ss, the same pattern as each
                // history entry below.
                XElement x11 = new XElement("UserInfo",
                    new XElement("UserName", userInfo.UserName),
                    new XElement("Password", userInfo.Password),
                    new XElement("Modify", DateTimeUtility.GetDateTimeString(userInfo.Modify, "yyyy/MM/dd HH:mm:ss")),
                    new XElement("UserType", userInfo.UserType),
                    new XElement("Memo", userInfo.Memo)
                );

                x1.Add(x11);

                XElement x12 = new XElement("PasswordRirekiList");
                x11.Add(x12);

                // Each returned password becomes a PasswordRireki with its own Modify time; an
                // empty result leaves PasswordRirekiList empty.
                foreach (ToukijouhouPassword pwd in ToukiJouhouSafe.GetUserPasswords(username, false))
                {
                    x12.Add(new XElement("PasswordRireki",
                        new XElement("Password", pwd.Password),
                        new XElement("Modify", DateTimeUtility.GetDateTimeString(pwd.Modify, "yyyy/MM/dd HH:mm:ss"))
                    ));
                }
            }

            return x1.ToString();
        }

        /// <summary>
        /// 環境設定（色々）
        /// </summary>
        /// <returns></returns>
        public static string GetEnvConfig()
        {
            XElement x1 = new XElement("EnvConfig");

            IKVBag config = G2ProfileService.LoadProfile("Toukibo\\Jouhou\\TJDef.ini", "TKConfig1");

            // These ini flags are negated: nobukkensearch "1" gives BukkenSearch false, while "0",
            // any other value or a missing key gives true. FaGaiji follows nogaiji the same way.
            x1.Add(new XElement("BukkenSearch", config.Keys.Contains("nobukkensearch") ? !ConvertBool(config["nobukkensearch"]) : true));
            x1.Add(new XElement("FaGaiji", config.Keys.Contains("nogaiji") ? !ConvertBool(config["nogaiji"]) : true));

            // 投記情報確認の保存項目です。
            config = G2ProfileService.LoadProfile("Toukibo\\Jouhou\\TJDef.ini", "TkF_SaveConfig");
            // Tuusuu is read without negation and defaults to false. Kyoutan and Sintaku are
            // copied as raw strings with "1" as default, and Sintaku is written under the name
            // Shintaku.
            x1.Add(new XElement("SyoukaiBukken", config.Keys.Contains("Tuusuu") ? ConvertBool(config["Tuusuu"]) : false));
            x1.Add(new XElement("Kyoutan", config.Keys.Contains("Kyoutan") ? config["Kyoutan"] : "1"));
            x1.Add(new XElement("Shintaku", config.Keys.Contains("Sintaku") ? config["Sintaku"] : "1"));

            // 商業照会登録の保存項目です。
            config = G2ProfileService.LoadProfile("Toukibo\\Jouhou\\TJDef.ini", "TkS_SaveConfig");
            // The same Tuusuu key, now from TkS_SaveConfig, becomes SyoukaiHoujin.
            x1.Add(new XElement("SyoukaiHoujin", config.Keys.Contains("Tuusuu") ? ConvertBool(config["Tuusuu"]) : false));

            return x1.ToString();
        }

        /// <summary>
        /// Only the exact string "1" is true; "true", " 1", null and anything else give false.
        /// </summary>
        static bool ConvertBool(string val)
        {
            if ("1".Equals(val))
            {
                return true;
            }

            return false;
        }
    }
}
