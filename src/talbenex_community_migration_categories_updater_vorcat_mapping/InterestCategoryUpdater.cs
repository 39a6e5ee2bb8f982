/*
 * Rebuilds each interest's category links from its manually introduced categories, paging through
 * interests in chunks and logging totals at the end. Manual categories already in the VORCAT norm
 * are kept as they are. Every other manual category is replaced by its targets from
 * CategoryMappingCache, and the combined set is deduplicated with ContainsCategory. That target
 * set then replaces the interest's current categories: current ones outside it are deleted by id,
 * and target ones not yet present are saved. Interests with no manual categories, or whose manual
 * categories yield no target, are left unchanged.
 */
using AlneDex.Entities.Community.Interests;
using AlneDex.ReferenceData.Entities.Client.Helpers;
using AlneDex.Services.Community.Contracts.Categories;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Fenlalio.CommonLibrary.Collections;
using Fenlalio.CommonLibrary.Entities;

namespace Alnedex.Database.Community.Migration.Categories.VORCATMappingUpdater
{
    public static class InterestCategoryUpdater
    {
        /// <summary>
        /// Page size, read once from the NumberElementsToPersist app setting when the class is
        /// first used. A non-integer value makes that first use fail with a
        /// TypeInitializationException.
        /// </summary>
        private static readonly int CHUNK_SIZE = Convert.ToInt32(ConfigurationManager.AppSettings["NumberElementsToPersist"]);
        /// <summary>
        /// Norm value that marks a category needing no mapping. It is compared ordinally and is
        /// case-sensitive.
        /// </summary>
        private static readonly string VORCAT_CODE = "VORCAT";

        public static void Process(TextWriter tw)
        {
            var continueProcess = true;
            // Start of the current page, advanced by CHUNK_SIZE per request. With a size of 500,
            // the repository is asked for (0, 500), then (500, 1000), and so on.
            int iterationCursor = 0;
            int numFound = 0;
            int numDeleted = 0;
            int numPersisted = 0;
            // The loop stops when a page comes back null or empty, or when a non-empty page
            // reports HasMoreEntities false. A dot is written for every request, including the
            // final empty one.
            while (continueProcess)
            {
                var interests = InterestGenerated.Repository.InterestGetForMigration(iterationCursor, iterationCursor + CHUNK_SIZE, InterestGetForMigrationOrderParamEnum.None);

                iterationCursor += CHUNK_SIZE;
                if (interests != null && interests.Count > 0)
                {
                    continueProcess = interests.HasMoreEntities;
                    foreach (var interest in interests)
                    {
                        EntityList<InterestCategoryRefData> interestCategoryToPersist = new EntityList<InterestCategoryRefData>();
                        EntityList<InterestCategoryRefData> interestCategoryToDelete = new EntityList<InterestCategoryRefData>();
                        // Only the manual list decides what the interest should end up with. The
                        // full list of current categories is used only to find what to delete and
                        // what already exists.
                        EntityList<InterestCategoryRefData> manuallyIntroducedList = InterestCategoryRefDataGenerated.Repository.ByInterestManuallyIntroducedCategories(interest.Id);
                        EntityList<InterestCategoryRefData> interestCategoriesData = InterestCategoryRefDataGenerated.Repository.ByInterestInterestCategories(interest.Id);

                        if (interestCategoriesData == null) //if there are no related categories we just create a new list(some entities dont have categories and the entityrepository returns null instead of a list with 0 items)
                        {
                            interestCategoriesData = new EntityList<InterestCategoryRefData>();
                        }

                        if (manuallyIntroducedList != null && manuallyIntroducedList.Count > 0)
                        {
                            // numFound counts every manual category examined, including ones whose
                            // lookup yields no mapping and so adds nothing.
                            foreach (var interestCategoryData in manuallyIntroducedList)
                            {
                                //Found one category to analyse and prepare to persist.
                                numFound++;

                                // A category already in the VORCAT norm keeps its own type code,
                                // while mapped categories below take their type code from ToNorm.
                                // Because ContainsCategory also compares type code, the two paths
                                // can add entries that differ only in type code.
                                if (string.Equals(interestCategoryData.InterestCategoryNorm, VORCAT_CODE))
                                {
                                    if (!ContainsCategory(interestCategoryToPersist, interestCategoryData))
                                    {
                                        // A fresh record is built instead of reusing the loaded
                                        // one, and it is linked to this interest through
                                        // InterestInterestCategoriesId.
                                        InterestCategoryRefData newCategory = new InterestCategoryRefData();
                                        newCategory.InterestCategoryCode = interestCategoryData.InterestCategoryCode;
                                        newCategory.InterestCategoryVersion = interestCategoryData.InterestCategoryVersion;
                                        newCategory.InterestCategoryNorm = interestCategoryData.InterestCategoryNorm;
                                        newCategory.InterestCategoryTypeCode = interestCategoryData.InterestCategoryTypeCode;
                                        newCategory.InterestInterestCategoriesId = interest.Id;
                                        interestCategoryToPersist.Add(newCategory);
                                    }
                                }
                                else
                                {
                                    // Looks up targets by code, version and norm. One source
                                    // category can yield several targets, and a null or empty
                                    // result adds nothing.
                                    var mapping = CategoryMappingCache.Instance.Get(interestCategoryData.InterestCategoryCode, interestCategoryData.InterestCategoryVersion, interestCategoryData.InterestCategoryNorm);

                                    if (mapping != null && mapping.Count > 0)
                                    {
                                        foreach (CategoryMappingDataContract vorCatItem in mapping)
                                        {
                                            InterestCategoryRefData newCategory = new InterestCategoryRefData();
                                            newCategory.InterestCategoryCode = vorCatItem.ToCode;
                                            newCategory.InterestCategoryVersion = vorCatItem.ToVersion;
                                            newCategory.InterestCategoryNorm = vorCatItem.ToNorm;
                                            newCategory.InterestCategoryTypeCode = vorCatItem.ToNorm;
                                            newCategory.InterestInterestCategoriesId = interest.Id;
                                            if (!ContainsCategory(interestCategoryToPersist, newCategory))
                                            {
                                                interestCategoryToPersist.Add(newCategory);
                                            }
                                        }
                                    }
                                }
                            }

                            // With an empty target set nothing is saved or deleted, so an interest
                            // whose manual categories all lack mappings keeps its current
                            // categories.
                            if (interestCategoryToPersist.Count > 0)
                            {
                                // The delete list must be built before RemoveAll trims the target
                                // list. For current {A, B} and target {A, C}, B is marked for
                                // deletion while A is still a target, and afterwards the target
                                // list holds only C. Building the deletes after the trim would
                                // also remove A.
                                interestCategoryToDelete.AddRange(interestCategoriesData.Where(v => !ContainsCategory(interestCategoryToPersist, v)));
                                interestCategoryToPersist.RemoveAll(v => ContainsCategory(interestCategoriesData, v));

                                if (interestCategoryToPersist.Count > 0)
                                {
                                    numPersisted += interestCategoryToPersist.Count;
                                    // Each interest is saved and then deleted on its own. A
                                    // failure partway through leaves the earlier interests already
                                    // changed.
                                    InterestCategoryRefDataGenerated.Repository.Save(interestCategoryToPersist);
                                }

                                if (interestCategoryToDelete.Count > 0)
                                {
                                    numDeleted += interestCategoryToDelete.Count;
                                    InterestCategoryRefDataGenerated.Repository.PerformanceDelete(new EntityIdListDataRecord(interestCategoryToDelete.Select(k => k.Id)));
                                }
                            }
                        }
                    }
                }
                else
                {
                    continueProcess = false;
                }

                tw.Write(".");
            }
            // Persisted and Deleted count records across all pages, while Found counts the manual
            // categories examined.
            tw.WriteLine(string.Format("{0} Categories Found.", numFound));
            tw.WriteLine(string.Format("{0} Categories Persisted.", numPersisted));
            tw.WriteLine(string.Format("{0} Categories Deleted.", numDeleted));
        }

        /// <summary>
        /// True when the list holds an entry equal on code, version, norm and type code. Comparison
        /// is ordinal and case-sensitive, and two nulls count as equal.
        /// </summary>
        private static bool ContainsCategory(EntityList<InterestCategoryRefData> categories, InterestCategoryRefData category)
        {
            return categories.Exists(v => string.Equals(v.InterestCategoryCode, category.InterestCategoryCode)
                                         && string.Equals(v.InterestCategoryVersion, category.InterestCategoryVersion)
                                         && string.Equals(v.InterestCategoryNorm, category.InterestCategoryNorm)
                                         && string.Equals(v.InterestCategoryTypeCode, category.InterestCategoryTypeCode));
        }
    }
}
