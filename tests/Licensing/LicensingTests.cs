/*
 * Checks how AccessSentinel handles activation codes and a clock set back before the last recorded
 * use. It also checks that the licensing facade grants no feature when it checks against a
 * loopback address. EepromInMemory serves EEPROM reads from a byte array, and CardLastUsedIn
 * writes into it the two values that the manipulation check reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ActivityControl;
using ActivityControl.Exceptions;
using BelvoVex;
using DalroTec;
using FlexeraFacade;
using SO.Licensing;
using SO_CardControl;
using Xunit;

namespace Activity.Tests.Licensing
{
    public class LicensingTests
    {
        // Well formed: 13 characters of the code alphabet, the 13th one of the first 16.
        private const string WellFormedActivationCode = "ABCD-EFGHJ-KLM1";

        /// <summary>A controller card whose EEPROM is read from memory; writing stays the card's own (refused without a port).</summary>
        private sealed class EepromInMemory : SO_Card
        {
            /// <summary>
            /// The array is zero-filled until a test writes into it. readEEPROMBytes copies count
            /// bytes starting at addr, so a read past the 256 bytes throws.
            /// </summary>
            public readonly byte[] Memory = new byte[256];

            /// <summary>
            /// The read always reports success, so the code under test sees whatever the array
            /// holds.
            /// </summary>
            public override bool readEEPROMBytes(byte addr, ref byte[] buffer, int count)
            {
                Array.Copy(Memory, addr, buffer, 0, count);
                return true;
            }
        }

        private static EepromInMemory CardLastUsedIn(int year, int month)
        {
            var card = new EepromInMemory();
            // VERIFICATIONFLAG is stored as a two-byte short at 0xA2, in the machine's byte order
            // from BitConverter.
            BitConverter.GetBytes((short)SoftwareUsageTimestampOperation.VERIFICATIONFLAG).CopyTo(card.Memory, 0xA2);
            // The number of months from SO_Time.ImplementationBeginDate up to the given month is
            // stored at 0xA4 as the first three bytes of its Int32. On a little-endian machine
            // these are the low-order bytes, so counts up to 16777215 fit.
            Array.Copy(BitConverter.GetBytes(new MonthTimestamp(year, month).GetMonthsSince(SO_Time.ImplementationBeginDate)), 0, card.Memory, 0xA4, 3);
            return card;
        }

        [Fact]
        public void ActivationCodeIsRefused()
        {
            // A code of the right form is still refused: ValidateActivationCode returns null for
            // it.
            Assert.Null(AccessSentinel.ValidateActivationCode(WellFormedActivationCode));
        }

        [Fact]
        public void AccessIsDeniedWhenNoCodeDecodes()
        {
            // The well-formed code is passed as the only activation code, and the other arguments
            // are taken as they stand.
            var parameters = new AccessSentinelAccessDeterminationParameters("SO-2023302100451", new List<string>(), false, new SO_ByteArray(),
                new FolderPath(Path.GetTempPath()), null, new DateTime(2025, 6, 28), new List<string> { WellFormedActivationCode }, "");
            // One feature is put on the soon-to-expire list beforehand, and denying access must
            // leave the list empty.
            parameters.SoonToExpireFeatures.Add(new MultiCaseFeature());

            Assert.Throws<FeatureAccessDeniedException>(() => AccessSentinel.DetermineAccess(parameters, true));
            Assert.Equal(0, parameters.SoonToExpireFeatures.Count);
        }

        [Fact]
        public void ClockSetBackBeforeTheLastUsageMonthCountsAsManipulated()
        {
            var log = new List<string>();
            // The card records the last use in one month while the clock reads the last day of the
            // month before. The clock therefore lies before the recorded month, which counts as
            // manipulation and writes one log line.
            Assert.True(AccessSentinel.DetermineIfSystemDateHasBeenManipulated(CardLastUsedIn(2025, 6), new DateTime(2025, 5, 31), log));
            Assert.Single(log);
        }

        [Fact]
        public void AnEarlierDayOfTheLastUsageMonthIsNoManipulation()
        {
            var log = new List<string>();
            // The first day of the recorded month is no manipulation and logs nothing, so the
            // check compares whole months.
            Assert.False(AccessSentinel.DetermineIfSystemDateHasBeenManipulated(CardLastUsedIn(2025, 6), new DateTime(2025, 6, 1), log));
            Assert.Empty(log);
        }

        [Fact]
        public void FlexeraCheckGrantsNoFeature()
        {
            string licenseDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The check goes to a loopback address with a new license directory under the temp
            // folder and asks for the standalone and node-locked modes. The first item of the
            // result must be Disabled and the second must be empty.
            var result = Facade.performLicensingCheck("http://127.0.0.1/flexnet/deviceservices", "SO-2023302100451::id", "id", licenseDirectory,
                new[] { LicensingMode.Standalone, LicensingMode.NodeLocked });

            Assert.Equal(FlexeraFacade.FeatureStatus.Disabled, result.Item1);
            Assert.Empty(result.Item2);
        }
    }
}
