/*
 * Looks for a newer release by downloading an RSS release feed, taking the first item whose
 * description names a four-part version, and comparing that version with the running assembly's.
 * Checks run on three paths: a DispatcherTimer tick that checks only once the configured period
 * has passed since the last recorded check, a BackgroundWorker started by CheckForUpdatesAsync,
 * and direct calls. Every path ends in the public CheckForUpdates, which stores the found version
 * and link in static properties and records the check time in the current settings. Results reach
 * subscribers through NewVersionAvailable or CheckForUpdatesCompleted, and LaunchUpdating later
 * opens the stored link.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Reflection;
using System.Windows.Threading;
using System.Xml;
using MouseExtender.Logic.Common;
using MouseExtender.Logic.Entities;
using MouseExtender.Logic.Enums;
using System.Diagnostics;

namespace MouseExtender.Logic.Managers
{
    public static class UpdateManager
    {
        #region Constants
        private const string releaseRssUrl = "http://me.codeplex.com/Project/ProjectRss.aspx?ProjectRSSFeed=codeplex%3a%2f%2frelease%2fme";
        private const string latestReleaseXPath = "/rss/channel/item[{0}]/";
        private const string releaseDescriptionXPath = "/rss/channel/item[{0}]/description";
        private const string releaseUrlXPath = "/rss/channel/item[{0}]/link";
        private const string versionRegEx = @"Version.*?(?<version>\d+\.\d+\.\d+\.\d+)";
        private const string groupName = "version";
        #endregion

        #region Fields
        /// <summary>
        /// The timer only wakes the manager up; whether a check is due is decided on each tick
        /// against UpdatePeriod.
        /// </summary>
        private static DispatcherTimer _updateTimer = new DispatcherTimer();
        private static BackgroundWorker _worker = new BackgroundWorker();
        private static CheckUpdatesPeriod _updatesPeriod;
        #endregion

        #region Constructors
        /// <summary>
        /// Assigning the saved period through AutomaticUpdatePeriod starts or stops the timer at
        /// once, so the schedule is active as soon as the class is first used. Handlers are
        /// attached only here; the worker's DoWork handler is the private CheckForUpdates overload.
        /// </summary>
        static UpdateManager()
        {
            AutomaticUpdatePeriod = SettingsManager.CurrentSettings.CheckUpdatesPeriod.Value;

            _updateTimer.Tick += new EventHandler(CheckUpdatesPeriodicaly);
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += new DoWorkEventHandler(CheckForUpdates);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdatesCheckingCompleted);
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Tick interval, kept shorter than UpdatePeriod so a due check is noticed soon after it
        /// becomes due. For Dayly the timer ticks every 30 minutes, and a check runs on the first
        /// tick at least a day after the last one. Never maps to MaxValue, but the setter stops the
        /// timer before this is read.
        /// </summary>
        private static TimeSpan UpdateTimerPeriod
        {
            get
            {
                switch (_updatesPeriod)
                {
                    case CheckUpdatesPeriod.Hourly:
                        return TimeSpan.FromMinutes(1);
                    case CheckUpdatesPeriod.Dayly:
                        return TimeSpan.FromMinutes(30);
                    case CheckUpdatesPeriod.Weekly:
                    case CheckUpdatesPeriod.Monthly:
                        return TimeSpan.FromHours(1);
                    case CheckUpdatesPeriod.Never:
                    default:
                        return TimeSpan.MaxValue;
                }
            }
        }

        /// <summary>
        /// Minimum time between automatic checks, compared against the last recorded check time;
        /// Monthly counts as 30 days.
        /// </summary>
        private static TimeSpan UpdatePeriod
        {
            get
            {
                switch (_updatesPeriod)
                {
                    case CheckUpdatesPeriod.Hourly:
                        return TimeSpan.FromHours(1);
                    case CheckUpdatesPeriod.Dayly:
                        return TimeSpan.FromDays(1);
                    case CheckUpdatesPeriod.Weekly:
                        return TimeSpan.FromDays(7);
                    case CheckUpdatesPeriod.Monthly:
                        return TimeSpan.FromDays(30);
                    case CheckUpdatesPeriod.Never:
                    default:
                        return TimeSpan.MaxValue;
                }
            }
        }

        private static Version NewVersion { get; set; }
        private static Uri DownloadUri { get; set; }

        /// <summary>
        /// Setting the value restarts the timer with the matching tick interval, or stops it for
        /// Never. The getter is private, so outside code can only change the schedule, not read it.
        /// </summary>
        public static CheckUpdatesPeriod AutomaticUpdatePeriod
        {
            private get
            {
                return _updatesPeriod;
            }
            set
            {
                _updatesPeriod = value;

                if (value == CheckUpdatesPeriod.Never)
                {
                    _updateTimer.Stop();
                    return;
                }

                TimeSpan span = UpdateTimerPeriod;

                _updateTimer.Interval = span;
                _updateTimer.Start();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs on each timer tick. A missing LastUpdatesCheck counts as DateTime.MinValue, so the
        /// first tick with no recorded check always checks. Every exception, including network and
        /// parse failures, is logged as non-critical and swallowed. Because LastUpdatesCheck is not
        /// updated on failure, the next tick tries again.
        /// </summary>
        private static void CheckUpdatesPeriodicaly(object state, EventArgs e)
        {
            try
            {
                Version availableVersion = null;
                Uri update = null;

                UserSettings settings = SettingsManager.CurrentSettings;

                DateTime currentTime = DateTime.Now;
                DateTime checkTime = settings.LastUpdatesCheck ?? DateTime.MinValue;

                if (currentTime - checkTime < UpdatePeriod)
                {
                    return;
                }

                // NewVersionAvailable is raised only when the found version is newer; an
                // up-to-date result raises nothing on this path.
                if (CheckForUpdates(out update, out availableVersion))
                {
                    NewVersion = availableVersion;
                    DownloadUri = update;
                    settings.LastUpdatesCheck = currentTime;

                    if (NewVersionAvailable != null)
                    {
                        var eventArg = new CheckUpdatesEventArgs(update, availableVersion, true, null);
                        NewVersionAvailable(null, eventArg);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.HandleNonCriticalError(ex);
            }
        }

        /// <summary>
        /// Sends the current user's default network credentials both to the server and to the
        /// system proxy, then parses the whole response as XML. Download or XML errors propagate to
        /// the caller.
        /// </summary>
        private static XmlDocument DownloadReleaseRss()
        {
            string rssResponse;
            using (WebClient webClient = new WebClient())
            {
                webClient.UseDefaultCredentials = true;
                webClient.Proxy = WebRequest.DefaultWebProxy;
                webClient.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                rssResponse = webClient.DownloadString(releaseRssUrl);
            }

            XmlDocument rss = new XmlDocument();
            rss.LoadXml(rssResponse);

            return rss;
        }

        /// <summary>
        /// Walks feed items 1, 2, 3 and so on (XPath positions are one-based) until one description
        /// matches versionRegEx. It returns that item's position through itemIndex so the link is
        /// read from the same item. If the items run out first, version stays empty and the Version
        /// constructor throws.
        /// </summary>
        private static Version GetLatestVersion(XmlDocument rss, out int itemIndex)
        {
            itemIndex = 0;
            string version = string.Empty;

            string description;

            do
            {
                itemIndex++;

                string xpath = string.Format(releaseDescriptionXPath, itemIndex);
                XmlNode descNode = rss.SelectSingleNode(xpath);

                if (descNode == null)
                {
                    break;
                }

                description = descNode.InnerText;

                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(versionRegEx);
                System.Text.RegularExpressions.Match match = regex.Match(description);
                version = match.Groups[groupName].Value;
            }
            while (string.IsNullOrEmpty(version));

            Version availableVersion = new Version(version);
            return availableVersion;
        }

        /// <summary>
        /// Reads the link of the item found by GetLatestVersion and throws FormatException unless
        /// it is an absolute http or https address, so DownloadUri only ever receives web
        /// addresses.
        /// </summary>
        private static Uri GetLatestReleseUri(XmlDocument rss, int itemIndex)
        {
            string xpath = string.Format(releaseUrlXPath, itemIndex);
            XmlNode urlNode = rss.SelectSingleNode(xpath);

            string urlString = urlNode.InnerText;
            Uri url = new Uri(urlString);

            if (!IsWebUri(url))
            {
                throw new FormatException("Release link is not an http or https address.");
            }

            return url;
        }

        private static bool IsWebUri(Uri uri)
        {
            return uri != null && uri.IsAbsoluteUri
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Only a strictly greater version counts: a feed version equal to the running assembly's
        /// reports no update.
        /// </summary>
        private static bool IsNewerVersionAvailable(Version latestVersion)
        {
            Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

            bool isNewerAvailable = false;

            if (latestVersion > currentVersion)
            {
                isNewerAvailable = true;
            }

            return isNewerAvailable;
        }

        /// <summary>
        /// BackgroundWorker DoWork handler. The result object is assigned to e.Result first and
        /// filled afterwards. If the check throws, the worker reports the exception through
        /// RunWorkerCompletedEventArgs.Error instead.
        /// </summary>
        private static void CheckForUpdates(object sender, DoWorkEventArgs e)
        {
            CheckUpdatesEventArgs result = new CheckUpdatesEventArgs();
            e.Result = result;

            Version availableVersion = null;
            Uri downloadUri = null;

            bool isNewVersion = CheckForUpdates(out downloadUri, out availableVersion);

            result.AvailableVersion = availableVersion;
            result.DownloadUri = downloadUri;
            result.IsNewVersion = isNewVersion;
        }

        /// <summary>
        /// Runs after the worker finishes. On failure it builds a fresh result that carries only
        /// the Error, because reading e.Result of a failed run throws. That result has IsNewVersion
        /// false and so goes to CheckForUpdatesCompleted. Successful results go to
        /// NewVersionAvailable when newer, otherwise to CheckForUpdatesCompleted.
        /// </summary>
        private static void UpdatesCheckingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // A cancelled run raises neither event.
            if (worker.CancellationPending)
            {
                return;
            }

            CheckUpdatesEventArgs result = new CheckUpdatesEventArgs();

            if (e.Error != null)
            {
                Logger.HandleNonCriticalError(e.Error);
                result.Error = e.Error;
            }
            else
            {
                result = e.Result as CheckUpdatesEventArgs;
            }

            if (result.IsNewVersion)
            {
                if (NewVersionAvailable != null)
                {
                    NewVersionAvailable(null, result);
                }
            }
            else
            {
                if (CheckForUpdatesCompleted != null)
                {
                    CheckForUpdatesCompleted(null, result);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The version is found before the link because GetLatestVersion supplies the item index
        /// the link is read from. Stored state and LastUpdatesCheck change only after every step
        /// succeeds, so a failed check leaves them untouched and the exception reaches the caller.
        /// LastUpdatesCheck is recorded even when no newer version exists.
        /// </summary>
        public static bool CheckForUpdates(out Uri latestReleaseUrl, out Version latestVersion)
        {
            XmlDocument rss = DownloadReleaseRss();

            int itemIndex = 0;
            latestVersion = GetLatestVersion(rss, out itemIndex);
            bool isNewerAvailable = IsNewerVersionAvailable(latestVersion);

            latestReleaseUrl = GetLatestReleseUri(rss, itemIndex);

            NewVersion = latestVersion;
            DownloadUri = latestReleaseUrl;
            SettingsManager.CurrentSettings.LastUpdatesCheck = DateTime.Now;

            return isNewerAvailable;
        }

        /// <summary>
        /// RunWorkerAsync throws while a run is in progress, so a request made during a running
        /// check is dropped rather than queued.
        /// </summary>
        public static void CheckForUpdatesAsync()
        {
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Does nothing until a check has stored a download address; the web-scheme test is
        /// repeated before the address is passed to Process.Start.
        /// </summary>
        public static void LaunchUpdating()
        {
            if (DownloadUri != null && IsWebUri(DownloadUri))
            {
                var info = new ProcessStartInfo(DownloadUri.AbsoluteUri);
                System.Diagnostics.Process.Start(info);
            }
        }

        #endregion

        #region Events

        public static event EventHandler<CheckUpdatesEventArgs> NewVersionAvailable;

        public static event EventHandler<CheckUpdatesEventArgs> CheckForUpdatesCompleted;

        #endregion

        #region CheckUpdatesEventArgs
        /// <summary>
        /// Carries the outcome of a check. The parameterless constructor serves the worker path,
        /// which fills the properties afterwards. The four-argument constructor serves the timer
        /// path, which passes a null Error.
        /// </summary>
        public class CheckUpdatesEventArgs:EventArgs
        {
            #region Constructors
            public CheckUpdatesEventArgs()
            { }

            public CheckUpdatesEventArgs(Uri downloadUri, Version version, bool isNewVersion,Exception error)
            {
                DownloadUri = downloadUri;
                AvailableVersion = version;
                IsNewVersion = isNewVersion;
                Error = error;
            }
            #endregion

            #region Public properties
            public Uri DownloadUri { get; set; }
            public Version AvailableVersion { get; set; }
            public bool IsNewVersion { get; set; }
            /// <summary>
            /// Set only when the background check failed; the other properties then keep their
            /// defaults.
            /// </summary>
            public Exception Error { get; set; }
            #endregion
        }
        #endregion
    }
}
