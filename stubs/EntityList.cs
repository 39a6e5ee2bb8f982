// Stand-in for the framework's entity list (Fenlalio.CommonLibrary): a list that tells whether more entities lie past it.
using System.Collections.Generic;

namespace Fenlalio.CommonLibrary.Collections
{
    public class EntityList<T> : List<T>
    {
        public bool HasMoreEntities { get; set; }
    }
}
