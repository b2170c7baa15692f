namespace Legal.MS.IE.Native
{
    public static class NativeConstants
    {
        public const int S_OK = 0;
    }
}
