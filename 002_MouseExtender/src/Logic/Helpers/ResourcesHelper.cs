using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.IO;

namespace MouseExtender.Logic.Helpers
{
    /// <summary>
    /// Helper for accessing application resources
    /// </summary>
    public static class ResourcesHelper
    {
        /// <summary>
        /// Get information about resource stream by its URI
        /// </summary>
        /// <param name="uriString">Resource URI</param>
        /// <returns>Stream resource info</returns>
        public static StreamResourceInfo GetStreamInfo(string uriString)
        {     
            // Only a relative URI is accepted here; WPF resolves it against the application's own
            // resources.
            var uri = new Uri(uriString, UriKind.Relative);
            var info = Application.GetResourceStream( uri);
            return info;
        }
    }
}
