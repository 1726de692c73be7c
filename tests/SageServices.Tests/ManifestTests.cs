/*
 * Tests for the product manifest. Each test starts from an emptied manifest and writes suites
 * through a ProductManifest that is saved and then disposed. The data is read back either through
 * ProductManifestLite or through another ProductManifest instance. The lite reader is checked for
 * product and suite lookups and for its SIM version comparison, and SIMVersion is checked for its
 * parsing limits. One test expects an already saved manifest to notice a later save made
 * elsewhere, so it polls instead of reading once.
 */
using System;
using NUnit.Framework;
using Sage.Services;

namespace SageServices.Tests
{
    [TestFixture]
    public class ManifestTests
    {
        [SetUp]
        public void SetUp() { TestEnvironment.ClearManifest(); }

        [Test]
        public void SavedManifestAnswersLiteQueries()
        {
            // The lite reader below is only created after this writer has saved and been disposed.
            using (ProductManifest pm = new ProductManifest())
            {
                Suite suite = new Suite { Name = "Office", Version = "9.6", Description = "Spring build" };
                suite.Products.Add(new Product { ProductName = "Estimating", Version = "9.6.0 Rev 1" });
                suite.Products.Add(new Product { ProductName = "Old SIMManagedProducts.Reader", Version = "1.0.0 Rev 1" });
                // SIM-managed products go in their own list, and the lite reader finds them under
                // the "SIMManagedProducts." prefix, as the second query shows.
                suite.SIMManagedProducts.Add(new SIMManagedProduct { Name = "Drivers", Version = "9.6.1.3" });
                pm.Suites.Add(suite);
                pm.Save();
            }
            ProductManifestLite lite = new ProductManifestLite();
            Assert.AreEqual("9.6.0 Rev 1", lite.GetProductVersion("Office", "9.6", "Estimating"));
            Assert.AreEqual("9.6.1.3", lite.GetProductVersion("Office", "9.6", "SIMManagedProducts.Drivers"));
            // the prefix counts only at the start of the name
            Assert.AreEqual("1.0.0 Rev 1", lite.GetProductVersion("Office", "9.6", "Old SIMManagedProducts.Reader"));
            Assert.IsTrue(lite.HasProduct("Office", "9.6", "Estimating"));
            // A suite is found by both name and version, so the same product under 9.5 is not
            // found.
            Assert.IsFalse(lite.HasProduct("Office", "9.5", "Estimating"));
            Assert.AreEqual("Spring build", lite.GetSuiteDescription("Office", "9.6"));
            Assert.AreEqual(1, lite.CompareSIMVersions("9.6.1.3", "9.6.1"));
        }

        [Test]
        public void AManifestSavedFirstTakesTheNextChangeOnDisk()
        {
            using (ProductManifest pm = new ProductManifest())
            {
                // pm saves first and is then expected to take up the other instance's later save
                // from disk without being reopened.
                pm.Save();
                using (ProductManifest other = new ProductManifest())
                {
                    other.Suites.Add(new Suite { Name = "Office", Version = "9.7" });
                    other.Save();
                }
                // Polls up to 50 times at 100 ms, about five seconds, because the change need not
                // be visible at once.
                for (int wait = 0; wait < 50 && pm.GetSuite("Office", "9.7") == null; wait++)
                    System.Threading.Thread.Sleep(100);
                Assert.IsNotNull(pm.GetSuite("Office", "9.7"));
            }
        }

        [Test]
        public void CompareSIMVersionsRules()
        {
            ProductManifestLite lite = new ProductManifestLite();
            Assert.AreEqual(-1, lite.CompareSIMVersions("1.9", "1.10"));     // parts are numbers
            Assert.AreEqual(-1, lite.CompareSIMVersions("9.6", "9.6.0"));    // a missing part is lower
            Assert.AreEqual(0, lite.CompareSIMVersions("junk", "0.0"));      // unparsable reads as 0.0
        }

        [Test]
        public void SIMVersionParsing()
        {
            Assert.AreEqual("9.6.1.3.2", new SIMVersion("9.6.1.3.2").ToString());
            // A two-part string padded to four parts equals the four-part value with zeros filled
            // in.
            Assert.AreEqual(new SIMVersion("9.6.0.0"), new SIMVersion("9.6", 4));
            // Between two and five parts are accepted: one part or six parts are rejected, while
            // five parts parse and round-trip.
            Assert.Throws<ArgumentException>(() => new SIMVersion("9"));
            Assert.Throws<ArgumentException>(() => new SIMVersion("1.2.3.4.5.6"));
            // A negative part is a range error, not a format error.
            Assert.Throws<ArgumentOutOfRangeException>(() => new SIMVersion("9.-1"));
        }
    }
}
