/*
 * Builds a named tree of status elements in which nodes hold child elements addressed by
 * dot-separated name paths. Status updates are pushed down to every child, and the data sources
 * needed for the active and inactive states are gathered from the whole subtree. DisplayName
 * substitutes a label read from child values, such as a card name or point id, when the node's
 * name matches a replacement pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GenericUIModule.ViewModels
{
    public class StatusNodeElement : AbstractStatusElement
    {
        /// <summary>
        /// Each key is a comma-separated set of fragments that must all appear in the lowercased
        /// node name; the mapped function produces the display name for the first matching entry
        /// the enumeration reaches.
        /// </summary>
        public static Dictionary<string, Func<StatusNodeElement, string>> replacePatterns = new Dictionary<string, Func<StatusNodeElement, string>>()
        {
            {"rack, slot", GetReplacedWithCardName},
            {"channel1", GetReplaceWithPointId},
            {"channel2", GetReplaceWithPointId},
            {"channel3", GetReplaceWithPointId},
            {"channel4", GetReplaceWithPointId}
        };

        /// <summary>
        /// Uses the CardName child only when it is non-empty and differs from CardTypeName;
        /// otherwise, or if either child is missing or not a text element, falls back to the node
        /// name.
        /// </summary>
        private static string GetReplacedWithCardName(StatusNodeElement element)
        {
            var item = element["Data.General.CardName"] as TextStatusValueElement;
            if (item != null)
            {
                var card = element["Data.General.CardTypeName"] as TextStatusValueElement;
                if (card != null)
                    if (!string.IsNullOrEmpty(item.Value) && item.Value != card.Value)
                    return item.Value;
            }

            return element.Name;
        }

        private static string GetReplaceWithPointId(StatusNodeElement element)
        {
            var pointId = element["PointId"] as TextStatusValueElement;
            if (pointId != null)
                if (!string.IsNullOrEmpty(pointId.Value)) return pointId.Value;

            return element.Name;
        }

        public StatusNodeElement(string name, ushort? uid)
            : base(name, uid)
        {
            this.Childern = new List<AbstractStatusElement>();
        }

        /// <summary>
        /// Fragments are not trimmed, so the key "rack, slot" requires "rack" and " slot" with its
        /// leading space: "Rack 1, Slot 3" lowercases to "rack 1, slot 3" and matches.
        /// </summary>
        private bool ItsMe(string pattern)
        {
            var fragments = pattern.Split(',');

            foreach (var s in fragments)
            {
                if (!Name.ToLower().Contains(s)) return false;
            }
            return true;
        }

        private static string GetDisplayName(StatusNodeElement sne)
        {
            foreach (var replacePattern in replacePatterns)
            {
                if (sne.ItsMe(replacePattern.Key))
                {
                    return replacePattern.Value(sne);
                }
            }
            return sne.Name;
        }


        public override string DisplayName
        {
            get
            {
                return GetDisplayName(this);
            }
        }

        
        private List<AbstractStatusElement> _childern;

        public List<AbstractStatusElement> Childern
        {
            get { return _childern; }
            protected set { _childern = value; }
        }




        public AbstractStatusElement this[string path]
        {
            get { return GetElementByPath(path); }
        }

        public AbstractStatusElement GetElementByPath(string path)
        {
            // Splits at the first dot only: "Data.General.CardName" looks up child "Data", then
            // recurses with "General.CardName". Returns null if any segment is missing or an
            // intermediate child is not a node.
            var pos = path.IndexOf(".");
            if (pos == -1)
            {
                return Childern.FirstOrDefault(x => x.Name == path);
            }
            else
            {
                var front = path.Substring(0, pos);
                var back = path.Substring(pos + 1);

                var candidate = Childern.FirstOrDefault(x => x.Name == front) as StatusNodeElement;
                if (candidate!=null)
                    return candidate.GetElementByPath(back);
                return null;
            }
        }

        public static void SetElementByPath(StatusNodeElement node, string path, AbstractStatusElement value)
        {
            var pos = path.IndexOf(".");
            if (pos == -1)
            {
                // An existing child with the final segment's name is removed and the new value
                // appended at the end of the list, so replacing changes the child order; matching
                // uses the path segment, not value.Name.
                if (node.Childern.FirstOrDefault(x => x.Name == path) != null)
                {
                    var old = node.Childern.FirstOrDefault(x => x.Name == path);
                    node.Childern.Remove(old);
                    node.Childern.Add(value);
                }
                else
                {
                    node.Childern.Add(value);
                }
            }
            else
            {
                var front = path.Substring(0, pos);
                var back = path.Substring(pos + 1);

                // If no child node matches the intermediate segment, the value is added directly
                // to this node and no missing nodes are created.
                var candidate = node.Childern.FirstOrDefault(x => x.Name == front) as StatusNodeElement;
                if (candidate != null)
                    SetElementByPath(candidate, back, value);
                else
                {
                    node.Childern.Add(value);
                }
            }


        }


        public override void HandleChange(object newStatusObject)
        {
            // Every child receives the same status object; nested nodes forward it further, so one
            // call reaches each leaf.
            foreach (var child in this.Childern)
            {
                child.HandleChange(newStatusObject);
            }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesInactive
        {
            // Flattens the sources from all descendants lazily; the same source can appear more
            // than once if several children use it.
            get { return this.Childern.SelectMany(x => x.NeededDataSourcesInactive); }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesActive
        {
            get { return this.Childern.SelectMany(x => x.NeededDataSourcesActive); }
        }
    }

}
