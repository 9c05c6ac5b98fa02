/*
 * Keeps a set of licensing Feature objects that stays in insertion order and never holds two items
 * that Feature's Equals calls equal. Every path in (constructor, Add, AddList) goes through
 * Includes before appending, so the one private list stays free of duplicates. Callers read it
 * back by enumeration, by index or as a copied array, or ask about one named feature through the
 * boolean properties. Two lists compare as equal under == when they hold the same features in any
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SO.Licensing
{
    /// <summary>
    /// Holds Feature items without duplicates, kept in the order they were first added.
    /// </summary>
    public class FeatureList:IEnumerable
    {
        /// <summary>
        /// The only storage; every member reads or changes this list in place, and insertion order
        /// is the index order GetAt uses.
        /// </summary>
        private List<Feature> myFeatures;

        public FeatureList() 
        {
            myFeatures = null;
            myFeatures = new List<Feature>();
        }
        /// <summary>
        /// Each element goes through Add, so a repeated feature in the array is kept once; a null
        /// array throws when the foreach starts.
        /// </summary>
        public FeatureList(Feature[] features)
        {
            myFeatures = null;
            myFeatures = new List<Feature>();

            foreach (Feature featureToAdd in features)
            {
                Add(featureToAdd);
            }
        }

        // **********************
        //  IEnumerable methods
        // **********************
        public virtual IEnumerator GetEnumerator()
        {
            // This enumerates the live list, so adding or removing while a caller iterates makes
            // the enumerator throw InvalidOperationException.
            return myFeatures.GetEnumerator();
        }

        // *******************
        //  Add/Delete items
        // *******************
        public void Add(Feature featureToAdd)
        {
            // Uniqueness rests on Feature's Equals through List.Contains, so each add
            // scans the whole list.
            if (!Includes(featureToAdd))
            {
                myFeatures.Add(featureToAdd);
            }
        }
        /// <summary>
        /// Includes checks the list as it grows, so duplicates inside the argument are dropped too:
        /// adding [A, A] to an empty list leaves one A.
        /// </summary>
        public void AddList(List<Feature> features)
        {
            foreach (Feature feature in features)
            {
                if(!Includes(feature))
                {
                    myFeatures.Add(feature);
                }
            }
        }
        public void Remove(Feature featureToRemove)
        {
            foreach (Feature feature in myFeatures)
            {
                // Matching here uses Feature's == operator, not the Equals used by
                // Includes.
                if (featureToRemove == feature)
                {
                    // Returning right after the removal matters: the foreach would otherwise call
                    // MoveNext on a changed list and throw.
                    myFeatures.Remove(feature);
                    return;
                }
            }
        }
        /// <summary>
        /// List.Contains compares with the default equality comparer, so a match depends on
        /// Feature's Equals rather than on reference.
        /// </summary>
        public bool Includes(Feature featureToCheckFor)
        {
            return myFeatures.Contains(featureToCheckFor);
        }
        public void Clear()
        {
            myFeatures.Clear();
        }

        // *******************
        //  Iteration method
        // *******************
        public Feature GetAt(int featureIdx)
        {
            // The index follows insertion order; anything below zero or at Count and above throws
            // ArgumentOutOfRangeException.
            return myFeatures[featureIdx];
        }

        // **********************
        //  Property definitions
        // **********************
        public Feature[] Features
        {
            get
            {
                if(myFeatures == null)
                {
                    return null;
                }

                // ToArray hands back a new array, so changing it leaves this list untouched.
                return myFeatures.ToArray();
            }
        }
        public int Count
        {
            get
            {
                return myFeatures.Count;
            }
        }

        // Whether the list holds the feature of that name.
        public bool MainActivitySoftwareAccessFeature => Includes(new SO.Licensing.MainActivitySoftwareAccessFeature());
        /// <summary>
        /// Each check builds a fresh instance, so it can only match through Feature's equality,
        /// never by being the same object.
        /// </summary>
        public bool DemoUnitSoftwareAccessFeature => Includes(new SO.Licensing.DemoUnitSoftwareAccessFeature());
        public bool MultiCaseFeature => Includes(new SO.Licensing.MultiCaseFeature());
        public bool SecondDieFeature => Includes(new SO.Licensing.SecondDieFeature());
        public bool SegmentationFeature => Includes(new SO.Licensing.SegmentationFeature());
        public bool VirtualArticulatorFeature => Includes(new SO.Licensing.VirtualArticulatorFeature());
        public bool AutoArticulationFeature => Includes(new SO.Licensing.AutoArticulationFeature());
        public bool AllInScanProcedureFeature => Includes(new SO.Licensing.AllInScanProcedureFeature());
        public bool ImpressionScanFeature => Includes(new SO.Licensing.ImpressionScanFeature());
        public bool MultiDiePresentationFeature => Includes(new SO.Licensing.MultiDiePresentationFeature());
        public bool HybridScanFeature => Includes(new SO.Licensing.HybridScanFeature());
        public bool ComfortModeFeature => Includes(new SO.Licensing.ComfortModeFeature());
        public bool MapFxImpressionUpgrade => Includes(new SO.Licensing.MapFxImpressionUpgrade());
        public bool MapFxProUpgrade => Includes(new SO.Licensing.MapFxProUpgrade());

        // ************
        //  Overrides
        // ************
        public override bool Equals(object obj)
        {
            // If obj is null or not the same type as this instance, then returns false.
            if (ReferenceEquals(this, obj))
            { return true; }
            if ((obj == null) || this.GetType() != obj.GetType())
            {
                return false;
            }

            // The type check above means a subclass instance never equals a plain FeatureList
            // here.
            FeatureList cObj = (FeatureList)obj;
            // ... Check for different counts
            if (Count != cObj.Count)
            {
                return false;
            }
            // ... Check for all the same
            foreach (Feature feature in myFeatures)
            {
                // Order is ignored: with counts equal and no duplicates held, finding every item
                // in the other list means both hold the same features.
                if(!cObj.Includes(feature))
                {
                    return false;
                }
            }

            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return 343196428 + EqualityComparer<List<Feature>>.Default.GetHashCode(myFeatures);
        }

        // *******************
        //  Operator overloads
        // *******************
        public static bool operator ==(FeatureList l, FeatureList r)
        {
            // ... Check for reference compare ...
            if (ReferenceEquals(l, r))
            {
                return true;
            }

            // ... Check for both null ...
            if (((object)l == null) || ((object)r == null))
            {
                return false;
            }

            // ... Check for different counts
            if (l.Count != r.Count)
            {
                return false;
            }

            // ... Check for all the same
            foreach (Feature feature in l.myFeatures)
            {
                // Example: l = [A, B] and r = [B, A] both have Count 2 and each item of l is found
                // in r, so the result is true; with r = [A, C], B is missing and it is false.
                if (!r.Includes(feature))
                {
                    return false;
                }
            }

            return true;
        }
        public static bool operator !=(FeatureList l, FeatureList r)
        {
            // Defined through == so the two operators always give opposite results, null cases
            // included.
            return !(l == r);
        }
    }
}
