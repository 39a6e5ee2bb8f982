// Stand-in for the community database's interest entities and their generated repositories: they read and write
// the SQLite database that the connection string "Community" of the program's App.config names (schema.sql).
using System;
using System.Configuration;
using Fenlalio.CommonLibrary.Collections;
using Fenlalio.CommonLibrary.Entities;
using Microsoft.Data.Sqlite;

namespace AlneDex.Entities.Community.Interests
{
    public enum InterestGetForMigrationOrderParamEnum
    {
        None
    }

    public class Interest
    {
        public int Id { get; set; }
    }

    public class InterestCategoryRefData
    {
        public int Id { get; set; }
        public string InterestCategoryCode { get; set; }
        public string InterestCategoryVersion { get; set; }
        public string InterestCategoryNorm { get; set; }
        public string InterestCategoryTypeCode { get; set; }
        public int InterestInterestCategoriesId { get; set; }
    }

    internal static class CommunityDatabase
    {
        public static SqliteConnection Open()
        {
            var connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["Community"].ConnectionString);
            connection.Open();
            return connection;
        }
    }

    public static class InterestGenerated
    {
        public static class Repository
        {
            public static EntityList<Interest> InterestGetForMigration(int from, int to, InterestGetForMigrationOrderParamEnum order)
            {
                var interests = new EntityList<Interest>();
                using (var connection = CommunityDatabase.Open())
                {
                    var command = connection.CreateCommand();
                    command.CommandText = "SELECT Id FROM Interest ORDER BY Id LIMIT $count OFFSET $from";
                    command.Parameters.AddWithValue("$count", to - from);
                    command.Parameters.AddWithValue("$from", from);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            interests.Add(new Interest { Id = reader.GetInt32(0) });
                        }
                    }
                    command = connection.CreateCommand();
                    command.CommandText = "SELECT COUNT(*) FROM Interest";
                    interests.HasMoreEntities = Convert.ToInt32(command.ExecuteScalar()) > to;
                }
                return interests;
            }
        }
    }

    public static class InterestCategoryRefDataGenerated
    {
        public static class Repository
        {
            public static EntityList<InterestCategoryRefData> ByInterestManuallyIntroducedCategories(int interestId)
            {
                return ByInterest("InterestManuallyIntroducedCategoriesId", interestId);
            }

            public static EntityList<InterestCategoryRefData> ByInterestInterestCategories(int interestId)
            {
                return ByInterest("InterestInterestCategoriesId", interestId);
            }

            public static void Save(EntityList<InterestCategoryRefData> categories)
            {
                using (var connection = CommunityDatabase.Open())
                {
                    foreach (var category in categories)
                    {
                        var command = connection.CreateCommand();
                        command.CommandText = "INSERT INTO InterestCategoryRefData (InterestCategoryCode, InterestCategoryVersion, InterestCategoryNorm, InterestCategoryTypeCode, InterestInterestCategoriesId) VALUES ($code, $version, $norm, $typeCode, $interestId)";
                        command.Parameters.AddWithValue("$code", (object)category.InterestCategoryCode ?? DBNull.Value);
                        command.Parameters.AddWithValue("$version", (object)category.InterestCategoryVersion ?? DBNull.Value);
                        command.Parameters.AddWithValue("$norm", (object)category.InterestCategoryNorm ?? DBNull.Value);
                        command.Parameters.AddWithValue("$typeCode", (object)category.InterestCategoryTypeCode ?? DBNull.Value);
                        command.Parameters.AddWithValue("$interestId", category.InterestInterestCategoriesId);
                        command.ExecuteNonQuery();
                    }
                }
            }

            public static void PerformanceDelete(EntityIdListDataRecord record)
            {
                using (var connection = CommunityDatabase.Open())
                {
                    foreach (var id in record.Ids)
                    {
                        var command = connection.CreateCommand();
                        command.CommandText = "DELETE FROM InterestCategoryRefData WHERE Id = $id";
                        command.Parameters.AddWithValue("$id", id);
                        command.ExecuteNonQuery();
                    }
                }
            }

            // The real repository gives null, not an empty list, where the interest has no rows of the relation.
            private static EntityList<InterestCategoryRefData> ByInterest(string column, int interestId)
            {
                var categories = new EntityList<InterestCategoryRefData>();
                using (var connection = CommunityDatabase.Open())
                {
                    var command = connection.CreateCommand();
                    command.CommandText = string.Format("SELECT Id, InterestCategoryCode, InterestCategoryVersion, InterestCategoryNorm, InterestCategoryTypeCode, InterestInterestCategoriesId FROM InterestCategoryRefData WHERE {0} = $id ORDER BY Id", column);
                    command.Parameters.AddWithValue("$id", interestId);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            categories.Add(new InterestCategoryRefData
                            {
                                Id = reader.GetInt32(0),
                                InterestCategoryCode = reader[1] as string,
                                InterestCategoryVersion = reader[2] as string,
                                InterestCategoryNorm = reader[3] as string,
                                InterestCategoryTypeCode = reader[4] as string,
                                InterestInterestCategoriesId = reader.IsDBNull(5) ? 0 : reader.GetInt32(5)
                            });
                        }
                    }
                }
                return categories.Count > 0 ? categories : null;
            }
        }
    }
}
