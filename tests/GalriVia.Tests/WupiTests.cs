using System;
using WupiEngine;
using Xunit;

namespace GalriVia.Tests
{
    public class WupiTests
    {
        [Theory]
        [InlineData(LicenseType.CodeMeter, "CodeMeter")]
        [InlineData(LicenseType.CodeMeterAct, "CodeMeterAct")]
        [InlineData(LicenseType.WibuKey, "WibuKey")]
        [InlineData(LicenseType.None, "unknown")]
        public void CpsNameNamesTheCopyProtectionSystem(LicenseType type, string name)
        {
            // CpsName depends only on the type, and None gives "unknown".
            Assert.Equal(name, new License(type, 10, 13, 0, 0).CpsName);
        }

        [Fact]
        public void MinDriverVersionSplitsMajorAndMinor()
        {
            // The last argument packs the major version in the high 16 bits and the minor in the
            // low 16: (6 << 16) | 90 = 393306 gives 6.90.
            var lic = new License(LicenseType.CodeMeter, 1, 2, 0, (6u << 16) | 90u);
            Assert.Equal(new Version(6, 90), lic.MinDriverVersion);
        }
    }
}
