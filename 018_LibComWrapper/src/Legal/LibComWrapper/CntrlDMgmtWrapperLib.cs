/*
 * Declares Word-style enumerations, a document wrapper whose Close releases it through its own
 * IDisposable implementation, and an interface for a PKI token that yields an RSA private key, an
 * X.509 certificate, extra certificates and a native token pointer.
 */
using Legal.LibComWrapper;
using Legal.LibComWrapper.PKI;
using System;

namespace Legal.LibComWrapper.KWd
{
    public enum WdCollapseDirection
    {
        wdCollapseEnd,
        wdCollapseStart
    }
    public enum WdConstants
    {
        wdCreatorCode = 1297307460,
        wdFirst = 1,
        wdAutoPosition = 0,
        wdBackward = -1073741823,
        wdForward = 1073741823,
        wdToggle = 9999998,
        wdUndefined = 9999999
    }
    public enum WdUnits
    {
        wdItem = 16,
        wdTable = 15,
        wdParagraphFormatting = 14,
        wdCharacterFormatting = 13,
        wdCell = 12,
        wdWindow = 11,
        wdRow = 10,
        wdColumn = 9,
        wdSection = 8,
        wdScreen = 7,
        wdStory = 6,
        wdLine = 5,
        wdParagraph = 4,
        wdSentence = 3,
        wdWord = 2,
        wdCharacter = 1
    }

    public class KWdDocument : WrapperBase
    {
        /// <summary>
        /// Close is an alias for Dispose, and the assignment compiles only because IDisposable
        /// comes through WrapperBase, so the release logic lives in the base type.
        /// </summary>
        public void Close()
        {
            IDisposable disposable = this;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}

namespace Legal.LibComWrapper.PKI
{
    // PKIトークンを表すインタフェイス
    public interface ILCPkiKeyPairToken
    {
        PkiRSAPrivateKey getRSAPrivateKey();
        PkiX509Cert getX509Cert();
        PkiX509CertArray getExtraX509Cert();
        /// <summary>
        /// Marked unsafe because it returns a raw pointer to the native token, so callers need an
        /// unsafe context to use it.
        /// </summary>
        unsafe ILglPkiKeyPairToken* GetILglPkiKeyPairToken();
    }
}
