/*
 * Process-wide JSON logging settings held in static properties. Both flags start false and both
 * save callbacks stay null until they are assigned.
 */
using IxreVio.MobileCore.Models.Sqlite;
using System;

namespace IxreVio.MobileCore.Models
{
    public static class StaticConfigurationCore
    {
        // These would be set by the calling application:
        public static bool IsJsonLoggingEnabled { get; set; } = false;
        public static bool LogRequestAndResponse { get; set; } = false;
        public static Action<string, string> SaveJsonAction { get; set; }
        public static Action<string, ApplicationDataAccessKeyType, string> SaveJsonActionSecondaryKey { get; set; }
    }
}
