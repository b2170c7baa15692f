/*
 * Checks BukkenManager's private CompareBukken rule, which decides whether an entered record
 * matches a stored one. Each test builds two key-value bags, one entered and one stored, and calls
 * the method through reflection on a new manager instance. Each fact pairs a match with a near
 * miss that must not match.
 */
using System;
using System.Reflection;
using JalsaLia.Util;
using Xunit;

namespace Legal.Tests.JalsaLiaQUABEVIK
{
    /// <summary>The rule that decides whether an entered record is one already stored (the database is the host's, not here).</summary>
    public class BukkenManagerTests
    {
        private static bool Compare(IKVBag entered, IKVBag stored)
        {
            // The type is looked up by name in the assembly that holds the QUABEVIK ServiceMgr,
            // because CompareBukken is a non-public instance method. If the type or method is
            // renamed, the lookup yields null and the test throws instead of asserting.
            Type manager = typeof(global::JalsaLia.QUABEVIK.Driver.ServiceMgr).Assembly.GetType("JalsaLia.QUABEVIK.Bukken.BukkenManager");
            return (bool)manager.GetMethod("CompareBukken", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Activator.CreateInstance(manager), new object[] { entered, stored });
        }

        private static IKVBag Bag(params string[] keyValues)
        {
            IKVBag bag = new KVBag();
            // Arguments are read as key, value pairs, so an odd count indexes past the end and
            // throws.
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                bag[keyValues[i]] = keyValues[i + 1];
            }
            return bag;
        }

        [Fact]
        public void ARealEstateNumberMatchesOnlyTheWholeStoredNumber()
        {
            // The hyphen in the entered number is ignored, so 1234-5678 matches 12345678. The
            // prefix 1234 alone does not match.
            Assert.True(Compare(Bag("hdobango", "1234-5678"), Bag("hdobango", "12345678")));
            Assert.False(Compare(Bag("hdobango", "1234"), Bag("hdobango", "12345678")));
        }

        [Fact]
        public void AWholeBuildingWithoutNumberMatchesTheStoredOneByLocationAndNumber()
        {
            // As a unit's save builds the whole-building: no real-estate number, no type.
            IKVBag stored = Bag("ittouid", "7", "syozai2", "東京都千代田区一番町", "bango", "Ａ棟");

            // Location and building number still match when the entered address is shorter, writes
            // 1 for 一 and a half-width A for Ａ. Changing only the building letter breaks the
            // match.
            Assert.True(Compare(Bag("syozai2", "千代田区1番町", "bango", "A棟"), stored));
            Assert.False(Compare(Bag("syozai2", "千代田区1番町", "bango", "B棟"), stored));
        }
    }
}
