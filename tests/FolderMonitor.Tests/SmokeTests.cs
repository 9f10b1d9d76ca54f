using System;
using Xunit;
namespace FolderMonitor.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Home()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", "/tmp/xx");
            Assert.Equal("/tmp/xx", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
        }
    }
}
