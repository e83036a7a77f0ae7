/*
 * Checks that RecentlyOpenedManager keeps at most five projects in the application settings,
 * dropping the oldest, and that reopening a listed path moves it and its name to the end.
 */
using System.Collections.Specialized;
using System.Linq;
using Xunit;

namespace de.talnolio.Tests
{
    public class RecentlyOpenedManagerTests
    {
        [Fact]
        public void KeepsTheLastFiveAndMovesAReopenedProjectToTheEnd()
        {
            // Fresh collections keep settings left by earlier runs out of the test.
            Properties.Settings.Default.recentlyOpenedPath = new StringCollection();
            Properties.Settings.Default.recentlyOpenedName = new StringCollection();

            for (int i = 1; i <= 6; i++)
            {
                RecentlyOpenedManager.addOpenedProject("/projekte/p" + i + ".nfcproj", "p" + i);
            }
            // After six adds p1 is gone; re-adding p3 takes it out of the middle instead of
            // listing it twice.
            RecentlyOpenedManager.addOpenedProject("/projekte/p3.nfcproj", "p3");

            Assert.Equal(new[] { "/projekte/p2.nfcproj", "/projekte/p4.nfcproj", "/projekte/p5.nfcproj", "/projekte/p6.nfcproj", "/projekte/p3.nfcproj" },
                RecentlyOpenedManager.getRecentlyPaths().Cast<string>());
            Assert.Equal(new[] { "p2", "p4", "p5", "p6", "p3" }, RecentlyOpenedManager.getRecentlyName().Cast<string>());
        }
    }
}
