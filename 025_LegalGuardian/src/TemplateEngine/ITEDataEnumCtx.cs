using System.Collections.Generic;

namespace JalsaLia.TemplateEngine
{
    /// <summary>
    /// 繰り返しの各要素のデータコンテキストを列挙するコンテキスト
    /// </summary>
    public interface ITEDataEnumCtx : IEnumerable<ITEDataCtx>
    {
    }
}
