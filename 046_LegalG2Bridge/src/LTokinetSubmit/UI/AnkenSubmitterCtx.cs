/*
 * Carries the session file name from startup to the submit window's presenter.
 */
using System;

namespace Legal.G2Bridge.LTokinetSubmit.UI
{
    public class AnkenSubmitterCtx
    {
        public String SessionFileName { get; set; }
    }
}
