/*
 * Exposes the running application's version as a System.Version.
 */
using System;

namespace IxreVio.MobileCore.Interfaces.Application
{
    public interface IApplicationInfo
    {
        Version ApplicationVersion { get; }
    }
}
