/*
 * Checks the VORCAT category migration end to end against a SQLite file. Each test rebuilds
 * community.db from schema.sql, the shared mapping and its own seed rows, then runs
 * InterestCategoryUpdater.Process with its console text captured in a StringWriter. Afterwards it
 * reads back the automatic category relation of each interest and looks for the counts in that
 * text. The Found counts expected below match the number of manually introduced rows in each seed.
 * Tests in one xUnit class run one after another, so they can share the one file name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlneDex.Entities.Community.Interests;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Alnedex.Database.Community.Migration.Categories.VORCATMappingUpdater.Tests
{
    public class MigrationTests
    {
        // The mapping cache reads the mapping once per process, so every test seeds the same mapping.
        private const string Mapping = "INSERT INTO CategoryMapping VALUES ('A1', '1', 'OLD', 'V10', '2', 'VORCAT'), ('A1', '1', 'OLD', 'V11', '2', 'VORCAT'), ('B1', '1', 'OLD', 'V10', '2', 'VORCAT');";

        /// <summary>
        /// Deletes and recreates the database at path, then runs schema, mapping and seed as one
        /// batch of statements. ClearAllPools comes first so that no pooled connection from an
        /// earlier test still holds the old file open when it is deleted, and File.Delete does
        /// nothing when the file is absent.
        /// </summary>
        internal static void CreateDatabase(string path, string seed)
        {
            SqliteConnection.ClearAllPools();
            File.Delete(path);
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "schema.sql")) + Mapping + seed;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds one INSERT for a category row of the interest, into the manual relation when
        /// manual is true and into the automatic one otherwise. The version is 2 for VORCAT and 1
        /// for any other norm, which matches the FromVersion of the seeded mapping, and the norm
        /// doubles as the type code. For example, Category(1, "A1", "OLD", true) gives ('A1', '1',
        /// 'OLD', 'OLD', 1) into InterestManuallyIntroducedCategoriesId. Values are pasted into the
        /// SQL text, so they must hold no single quote.
        /// </summary>
        internal static string Category(int interestId, string code, string norm, bool manual)
        {
            return string.Format("INSERT INTO InterestCategoryRefData (InterestCategoryCode, InterestCategoryVersion, InterestCategoryNorm, InterestCategoryTypeCode, {0}) VALUES ('{1}', '{2}', '{3}', '{3}', {4});",
                manual ? "InterestManuallyIntroducedCategoriesId" : "InterestInterestCategoriesId", code, norm == "VORCAT" ? "2" : "1", norm, interestId);
        }

        /// <summary>
        /// Returns the sorted codes of the interest's automatic relation. The repository gives null
        /// for an interest with no such rows, and Select then throws, so only call this for
        /// interests expected to keep at least one row.
        /// </summary>
        private static List<string> CategoriesOf(int interestId)
        {
            return InterestCategoryRefDataGenerated.Repository.ByInterestInterestCategories(interestId).Select(c => c.InterestCategoryCode).OrderBy(c => c).ToList();
        }

        [Fact]
        public void MigrationBringsTheCategoriesOfAnInterestToVorcat()
        {
            // A1 maps to V10 and V11, the manual V20 is already VORCAT and is kept, and the
            // automatic X falls outside the new set. So two manual rows are found, three rows are
            // written and X is deleted.
            CreateDatabase("community.db", "INSERT INTO Interest VALUES (1);" + Category(1, "V20", "VORCAT", true) + Category(1, "A1", "OLD", true) + Category(1, "X", "OLD", false));

            var output = Process();

            Assert.Equal(new[] { "V10", "V11", "V20" }, CategoriesOf(1));
            Assert.Contains("2 Categories Found.", output);
            Assert.Contains("3 Categories Persisted.", output);
            Assert.Contains("1 Categories Deleted.", output);
        }

        [Fact]
        public void VorcatCategoriesAreCarriedOverOnceAndOnlyCategoriesOutsideTheNewSetAreDeleted()
        {
            // The duplicate manual V20 yields one row, and V10 already sits in the automatic
            // relation. So of the set V10, V11, V20 only V11 and V20 are written (2), and only X
            // is deleted.
            CreateDatabase("community.db", "INSERT INTO Interest VALUES (1);" + Category(1, "V20", "VORCAT", true) + Category(1, "V20", "VORCAT", true) + Category(1, "A1", "OLD", true)
                + Category(1, "V10", "VORCAT", false) + Category(1, "X", "OLD", false));

            var output = Process();

            Assert.Equal(new[] { "V10", "V11", "V20" }, CategoriesOf(1));
            Assert.Contains("3 Categories Found.", output);
            Assert.Contains("2 Categories Persisted.", output);
            Assert.Contains("1 Categories Deleted.", output);
        }

        [Fact]
        public void MappedCategoriesAreGivenOnceAndAnEmptySetChangesNothing()
        {
            // A1 and B1 both map to V10, which is kept once. Interest 2 maps to nothing and
            // interest 3 has no manual rows, so their automatic X stays. Interest 4 starts with no
            // automatic rows and gets its V20.
            CreateDatabase("community.db", "INSERT INTO Interest VALUES (1), (2), (3), (4);" + Category(1, "A1", "OLD", true) + Category(1, "B1", "OLD", true)
                + Category(2, "Z", "OLD", true) + Category(2, "X", "OLD", false) + Category(3, "X", "OLD", false) + Category(4, "V20", "VORCAT", true));

            var output = Process();

            Assert.Equal(new[] { "V10", "V11" }, CategoriesOf(1));
            Assert.Equal(new[] { "X" }, CategoriesOf(2));
            Assert.Equal(new[] { "X" }, CategoriesOf(3));
            Assert.Equal(new[] { "V20" }, CategoriesOf(4));
            Assert.Contains("0 Categories Deleted.", output);
        }

        [Fact]
        public void EveryInterestAcrossTheChunksIsReached()
        {
            // A recursive CTE inserts interests 1 to 201, each with one manual V20 row. For chunks
            // of 100 from offset 0, the stub returns 100, 100 and 1 interests, with
            // HasMoreEntities computed as 201 > 100, 201 > 200 and 201 > 300: true, true, false.
            CreateDatabase("community.db", "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 201) INSERT INTO Interest SELECT i FROM n;"
                + "INSERT INTO InterestCategoryRefData (InterestCategoryCode, InterestCategoryVersion, InterestCategoryNorm, InterestCategoryTypeCode, InterestManuallyIntroducedCategoriesId) SELECT 'V20', '2', 'VORCAT', 'VORCAT', Id FROM Interest;");

            var output = Process();

            // NumberElementsToPersist is 100: three chunks, the last without more entities.
            Assert.StartsWith("...201 Categories Found.", output);
            Assert.Contains("201 Categories Persisted.", output);
        }

        /// <summary>
        /// Runs the updater with its output going to a StringWriter and returns everything it
        /// wrote.
        /// </summary>
        private static string Process()
        {
            var output = new StringWriter();
            InterestCategoryUpdater.Process(output);
            return output.ToString();
        }
    }
}
