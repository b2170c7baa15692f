/*
 * Splits a DoCmd command path on '/' and hands out its segments one at a time. A cursor lets
 * GetRemained return the unread tail without moving. Empty segments are dropped, so
 * "/Anchor//CreateTarget/" reads as "Anchor" and then "CreateTarget".
 */
using System;
using System.Linq;
using System.Text;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>DoCmdのCommand文字列を読む
    /// </summary>
    public class DoCmdCommandReader
    {
        private string[] _commandParts;
        /// <summary>
        /// Index of the next segment Read returns; it only moves forward.
        /// </summary>
        private int pos = 0;

        /// <summary>コンストラクタ
        /// </summary>
        /// <param name="commandPath">Command文字列</param>
        public DoCmdCommandReader(string commandPath)
        {
            // A null commandPath throws NullReferenceException here.
            _commandParts = commandPath.Split(new string[] { DoCmdCommandDef.Cmd_Delimiter }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>読む
        /// </summary>
        /// <returns>
        /// </returns>
        public string Read()
        {
            if (pos < _commandParts.Count())
            {
                return _commandParts[pos++];
            }
            else
            {
                // Once past the end, Read keeps returning an empty string instead of throwing.
                return string.Empty;
            }
        }

        /// <summary>コマンド格納先の格納順で、未実行のコマンドを文字列で取得
        /// </summary>
        /// <returns></returns>
        public string GetRemained()
        {
            if (pos < _commandParts.Count())
            {
                StringBuilder sb = new StringBuilder();
                for (int i = pos; i < _commandParts.Count();i++ )
                {
                    if (i == pos)
                    {
                        sb.Append(_commandParts[i]);
                    }
                    else
                    {
                        // Rejoins with '/': after reading "Anchor" from "Anchor/Create/Target",
                        // this returns "Create/Target".
                        sb.Append("/").Append(_commandParts[i]);
                    }
                }
                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
