/*
 * Exercises the hashing helpers, debug-mode detection, exception logging, and the validator's
 * range clamping and URL filtering. The debug and destination tests run in a Sandbox, whose
 * DebugMode call creates the folder that NFiboDebug looks for. The logging test taps the shared
 * log4net logger with an in-memory appender and detaches it afterwards.
 */
namespace NFibonacci.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.ExceptionManager;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;
    using log4net;
    using log4net.Appender;
    using log4net.Core;
    using log4net.Repository.Hierarchy;
    using Xunit;

    /// <summary>
    /// Utilities, and the validation rules the profile rests on.
    /// </summary>
    public class UtilityTests
    {
        [Fact]
        public void HashesMatchKnownValues()
        {
            // The string and its ASCII bytes must give the same lowercase hex digest, so the
            // string overload hashes exactly those bytes.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", NFiboSecureAlgorithms.ConvertStringToMD5Hash("abc"));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", NFiboSecureAlgorithms.ConvertBytesArrayToMD5Hash(Encoding.ASCII.GetBytes("abc")));
            // An empty byte array gives an empty string rather than the digest of empty input.
            Assert.Equal(string.Empty, NFiboSecureAlgorithms.ConvertBytesArrayToMD5Hash(new byte[0]));
            // The uppercase expected value is accepted, so verification ignores hex case.
            Assert.True(NFiboSecureAlgorithms.VerifyMD5Hash("abc", "900150983CD24FB0D6963F7D28E17F72"));
            Assert.False(NFiboSecureAlgorithms.VerifyMD5Hash("abd", "900150983cd24fb0d6963f7d28e17f72"));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", NFiboSecureAlgorithms.ConvertToSHAHash("  abc "));
            // A null input still yields a digest instead of throwing.
            Assert.Equal("da39a3ee5e6b4b0d3255bfef95601890afd80709", NFiboSecureAlgorithms.ConvertToSHAHash(null));
        }

        [Fact]
        public void DebugModeFollowsItsFolder()
        {
            using (Sandbox box = new Sandbox())
            {
                // IsDebug is re-evaluated from the folder on every read, so it turns on after
                // DebugMode and off again once the folder is deleted.
                Assert.False(NFiboDebug.IsDebug);
                box.DebugMode();
                Assert.True(NFiboDebug.IsDebug);
                Directory.Delete(NFiboDebug.DebugCompletePath);
                Assert.False(NFiboDebug.IsDebug);
            }
        }

        [Fact]
        public void ManagedExceptionIsLoggedAsError()
        {
            Logger logger = (Logger)NFiboLogger.Log4NetLogger.Logger;
            MemoryAppender appender = new MemoryAppender();
            logger.AddAppender(appender);
            // log4net drops events from an unconfigured repository, so the repository is marked
            // configured for events to reach the appender.
            logger.Repository.Configured = true;
            try
            {
                InvalidOperationException exception = new InvalidOperationException("boom");
                // A null exception logs nothing, so events[0] belongs to the real exception.
                NFiboExceptionManager.ManageException(null);
                NFiboExceptionManager.ManageException(exception);
                LoggingEvent[] events = appender.GetEvents();
                // One exception produces two entries: an Error carrying the exception object, then
                // one whose text includes its message.
                Assert.Equal(Level.Error, events[0].Level);
                Assert.Same(exception, events[0].ExceptionObject);
                Assert.Contains("boom", events[1].RenderedMessage);
            }
            finally
            {
                // Detaching the appender leaves the shared logger as it was for other tests.
                logger.RemoveAppender(appender);
            }
        }

        [Fact]
        public void NextSendingValuesAreClampedToTheirRangeAndNullIsKept()
        {
            // Max hours are clamped to 1 through 730 and min minutes are raised to 15, while an
            // in-range value such as 20 jobs is kept.
            Assert.Equal(1, NFiboValidator.ValidateNextSending("max-hours-until-next-sending", 0));
            Assert.Equal(730, NFiboValidator.ValidateNextSending("max-hours-until-next-sending", 1000));
            Assert.Equal(20, NFiboValidator.ValidateNextSending("max-jobs-until-next-sending", 20));
            Assert.Equal(15, NFiboValidator.ValidateNextSending("min-minutes-until-next-sending", 5));
            Assert.Null(NFiboValidator.ValidateNextSending("max-events-until-next-sending", null));
            // An unknown key gives 0 rather than the input, whereas null passes through for known
            // keys.
            Assert.Equal(0, NFiboValidator.ValidateNextSending("unknown", 5));
            // Max hours default to 168, and max jobs have no default.
            Assert.Equal(168, NFiboValidator.DefaultNextSending("max-hours-until-next-sending"));
            Assert.Null(NFiboValidator.DefaultNextSending("max-jobs-until-next-sending"));
        }

        [Fact]
        public void SourceUrlsKeepOnlyLocalhostPaths()
        {
            // Only localhost URLs with a path survive, reduced to that path; other hosts and a
            // bare localhost are dropped.
            string[] sources = { "http://localhost/DevMgmt/ProductUsageDyn.xml", "https://localhost/a/b", "http://printer.local/DevMgmt/x.xml", "http://localhost" };
            Assert.Equal(new[] { "/DevMgmt/ProductUsageDyn.xml", "/a/b" }, NFiboValidator.ValidateUrls(HPUrlValidator.HttpSources, sources));
        }

        [Fact]
        public void DestinationUrlsAreFilteredByDomainOutsideDebugMode()
        {
            using (Sandbox box = new Sandbox())
            {
                // The first two are hosts under accepted domains. Outside debug mode the bare
                // upload domain is rejected, and so are hosts carrying the domain text only in a
                // path, query or fragment, and the local port.
                string[] destinations = { "https://upload.vendor.example/upl", "http://a.partner.example/x", "https://vendor.example/upl", "https://evil.example/b.vendor.example/", "https://evil.example?.vendor.example/", "https://evil.example#.vendor.example/", "http://localhost:8731/upload" };
                Assert.Equal(destinations.Take(2), NFiboValidator.ValidateUrls(HPUrlValidator.HttpDestinations, destinations));
                box.DebugMode();
                // In debug mode the list comes back whole and in order.
                Assert.Equal(destinations, NFiboValidator.ValidateUrls(HPUrlValidator.HttpDestinations, destinations));
            }
        }
    }
}
