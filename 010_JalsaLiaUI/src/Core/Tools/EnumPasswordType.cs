namespace JalsaLia.UI.Core.Tools {
    /// <summary>
    /// Tells whether a password value holds the text itself or a hash of it.
    /// </summary>
    public enum EnumPasswordType { 
        PlainText=0,
        Hash=1
    }
}
