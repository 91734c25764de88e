/*
 * Reports deployment state and runs a step that signals completion through a callback.
 */
using System;

namespace DrumsScripts.ApplicationPackage
{
    public interface ApplicationStatusHolder
    {
        bool IsDeployed();
        void RunStep(Action callback);
    }
}
