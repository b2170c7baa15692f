namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// アプリケーション更新処理（SolviRioExtensionHandler.AppUpdater に渡される更新側）
    /// </summary>
    public interface ISolviRio
    {
    }
}
