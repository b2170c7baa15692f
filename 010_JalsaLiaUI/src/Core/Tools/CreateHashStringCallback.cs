namespace JalsaLia.UI.Core.Tools {
    /// <summary>
    /// Turns a password into the hash string that is stored and compared in its place.
    /// </summary>
    public delegate string CreateHashStringCallback(string password);
}
