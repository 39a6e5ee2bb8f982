// Stand-in for the reference data service's contract of a category mapping: the VORCAT category a category maps to.
namespace AlneDex.Services.Community.Contracts.Categories
{
    public class CategoryMappingDataContract
    {
        public string ToCode { get; set; }
        public string ToVersion { get; set; }
        public string ToNorm { get; set; }
    }
}
