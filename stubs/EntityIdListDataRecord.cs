// Stand-in for the framework's record of entity Ids (Fenlalio.CommonLibrary), handed to a repository's PerformanceDelete.
using System.Collections.Generic;
using System.Linq;

namespace Fenlalio.CommonLibrary.Entities
{
    public class EntityIdListDataRecord
    {
        public List<int> Ids { get; private set; }

        public EntityIdListDataRecord(IEnumerable<int> ids)
        {
            Ids = ids.ToList();
        }
    }
}
