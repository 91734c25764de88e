/*
 * Synchronizes a content provider, then runs a continuation that receives no result.
 */
using System;
using DrumsScripts.Screen;

namespace DrumsScripts.AdditionalContent
{
    public interface AdditionalContentSynchronizer
    {
        void Synchronize(AdditionalContentProvider additionalContentProvider, Action continuation);
    }
}
