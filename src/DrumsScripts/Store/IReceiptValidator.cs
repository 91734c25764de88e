/*
 * Checks an app receipt string and reports the result through a callback.
 */
using System;

namespace DrumsScripts.Store
{
    public interface IReceiptValidator
    {
        void Validate(string appReceipt, Action<VerifyReceiptResult> completion);
    }
}
