/*
 * Declares UnzipPasswordHandler, a delegate with the standard sender-and-EventArgs event
 * signature.
 */
using System;

namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    public delegate void UnzipPasswordHandler(object sender, EventArgs arg);
}
