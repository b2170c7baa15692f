namespace Legal.G2Bridge.G2Storage.Provider.G2
{
    /// <summary>
    /// The HRESULT values that the G2 COM accessor and its iterators return.
    /// </summary>
    public static class SystemClass
    {
        public const int S_OK = 0;
    }
}
