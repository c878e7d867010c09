/*
 * Checks the setting defaults of a fresh database, that values set through one SettingController
 * are read back by another instance, and that an unknown key throws.
 */
using System.Collections.Generic;
using time_tracker.Controller;
using Xunit;

namespace time_tracker.Tests
{
    public class SettingControllerTests : DbTest
    {
        private readonly SettingController settings = new SettingController();

        [Fact]
        public void DefaultsAndStoredValues()
        {
            // Defaults of a fresh database: LUNCH_TIME is 1 and OPEN_AT_START is false.
            Assert.Equal(1, settings.getIntParameter(SettingController.LUNCH_TIME));
            Assert.False(settings.getBoolParameter(SettingController.OPEN_AT_START));

            settings.setBoolParameter(SettingController.OPEN_AT_START, true);
            settings.setIntParameter(SettingController.DAILY_WORKING_TIME, 7);
            var other = new SettingController();
            Assert.True(other.getBoolParameter(SettingController.OPEN_AT_START));
            Assert.Equal(7, other.getIntParameter(SettingController.DAILY_WORKING_TIME));

            // An unknown key throws rather than giving a default.
            Assert.Throws<KeyNotFoundException>(() => settings.getStringParameter("UNBEKANNT"));
        }
    }
}
