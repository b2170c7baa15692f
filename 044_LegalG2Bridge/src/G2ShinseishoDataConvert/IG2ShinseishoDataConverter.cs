/*
 * Declares a single parameterless Run method that implementing converters provide.
 */
namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    /// <summary>
    /// G2申請データから申請書データを作成する処理
    /// </summary>
    public interface IG2ShinseishoDataConverter
    {
        void Run();
    }
}
