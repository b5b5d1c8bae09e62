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
            Assert.Equal(name, new License(type, 10, 13, 0, 0).CpsName);
        }

        [Fact]
        public void MinDriverVersionSplitsMajorAndMinor()
        {
            var lic = new License(LicenseType.CodeMeter, 1, 2, 0, (6u << 16) | 90u);
            Assert.Equal(new Version(6, 90), lic.MinDriverVersion);
        }

        [Fact]
        public void CloneCopiesEveryFieldIntoANewLicense()
        {
            var lic = new License(LicenseType.WibuKey, 6000010, 201, 3, 0x00050010);
            var copy = lic.Clone();
            Assert.NotSame(lic, copy);
            Assert.Equal(LicenseType.WibuKey, copy.UsedCopyProtectionSystem);
            Assert.Equal(new uint[] { 6000010, 201, 3, 0x00050010 },
                new[] { copy.FirmCode, copy.ProductCode, copy.FeatureCode, copy.MinimumDriverVersion });
            Assert.Equal(lic.ToString(), copy.ToString());
            Assert.Contains("FeatureCode 3 (0x3)", copy.ToString());
        }

        [Fact]
        public void WupiExceptionCarriesLicencesCodesAndFirstMessage()
        {
            var lics = new[] { new License(LicenseType.CodeMeter, 10, 13, 0, 0) };
            var ex = new WupiException(lics, new[] { Errors.LicenseNotFound, Errors.NotEnoughUnits }, new[] { "not found", "no units" });
            var copy = new WupiException(ex);
            Assert.Equal("not found", copy.Message);
            Assert.Same(lics, copy.Lics);
            Assert.Equal(new[] { -4, -6 }, copy.ErrorCodes);
            Assert.Equal(new[] { "not found", "no units" }, copy.Messages);
        }
    }
}
