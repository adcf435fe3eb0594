/*
 * Builds a ribbon group under the editor tab and fills it once, at construction, with the imported
 * ribbon items whose parent name is "EditorRibbonReviewGroup".
 */
using CommonUIInterface.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace DeviceUtilityConfigureModule.Ribbons
{
    [RibbonExport(typeof(RibbonGroup), parentName: "EditorRibbonEditorTab", order: 70)]
    public class ReviewRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public ReviewRibbonGroup([Import] IEnumerable<Tuple<RibbonItem, IRibbonParent>> items) : base("DeviceUtilityConfigureModule", "lblReview")
        {
            // Items are added in ascending Order; OrderBy is stable, so items with equal Order
            // keep their import sequence.
            foreach(RibbonItem item in items
                .Where(x => x.Item2.ParentName == "EditorRibbonReviewGroup")
                .OrderBy(x => x.Item2.Order).Select(x => x.Item1))
            {
                RibbonItems.Add(item);
            }
        }
    }
}
