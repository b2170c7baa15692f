/*
 * Loads an assembly file by path and creates an instance of a named type from it through
 * reflection, returned as object.
 */
using System;
using System.Reflection;

namespace JalsaLia.Util
{
    /// <summary>
    /// 別アセンブリ（ファイル）のクラスを生成する
    /// </summary>
    public static class CrossAsmUtility
    {
        /// <summary>
        /// アセンブリファイルを読み込み、指定した型のインスタンスを既定のコンストラクタで生成する
        /// </summary>
        public static object GetClrInstanceFromFile(string asmPath, string typeName)
        {
            Assembly asm = Assembly.LoadFrom(asmPath);
            // Passing true makes a missing type throw instead of returning null; CreateInstance
            // then needs a public parameterless constructor.
            Type type = asm.GetType(typeName, true);
            return Activator.CreateInstance(type);
        }
    }
}
