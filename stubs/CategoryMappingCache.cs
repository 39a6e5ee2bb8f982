// Stand-in for the reference data service's category mapping cache: reads the CategoryMapping table of the
// stand-in community database once and keeps it.
using System;
using System.Collections.Generic;
using AlneDex.Entities.Community.Interests;
using AlneDex.Services.Community.Contracts.Categories;

namespace AlneDex.ReferenceData.Entities.Client.Helpers
{
    public class CategoryMappingCache
    {
        private static readonly Lazy<CategoryMappingCache> instance = new Lazy<CategoryMappingCache>(() => new CategoryMappingCache());

        private readonly Dictionary<Tuple<string, string, string>, List<CategoryMappingDataContract>> mappings = new Dictionary<Tuple<string, string, string>, List<CategoryMappingDataContract>>();

        public static CategoryMappingCache Instance
        {
            get { return instance.Value; }
        }

        private CategoryMappingCache()
        {
            using (var connection = CommunityDatabase.Open())
            {
                var command = connection.CreateCommand();
                command.CommandText = "SELECT FromCode, FromVersion, FromNorm, ToCode, ToVersion, ToNorm FROM CategoryMapping";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var key = Tuple.Create(reader[0] as string, reader[1] as string, reader[2] as string);
                        if (!mappings.ContainsKey(key))
                        {
                            mappings[key] = new List<CategoryMappingDataContract>();
                        }
                        mappings[key].Add(new CategoryMappingDataContract { ToCode = reader[3] as string, ToVersion = reader[4] as string, ToNorm = reader[5] as string });
                    }
                }
            }
        }

        public List<CategoryMappingDataContract> Get(string code, string version, string norm)
        {
            List<CategoryMappingDataContract> mapping;
            return mappings.TryGetValue(Tuple.Create(code, version, norm), out mapping) ? mapping : null;
        }
    }
}
