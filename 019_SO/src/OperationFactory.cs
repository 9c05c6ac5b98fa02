/*
 * Builds the small helper tasks that wire a dependency graph together: clones of tasks, and
 * multiplex tasks that expose one element of a list result or one item of a tuple result as a task
 * of its own. Each method only constructs and returns tasks.
 */
using System.Collections.Generic;
using System;
using SO_Data3D;

namespace SO
{
    static class OperationFactory
    {
        public static CloneOperation<T> CreateCloneOperation<T>(string shortName, ViewUI viewUi, GeometryTask<T> taskToClone) where T : class, new()
        {
            return new CloneOperation<T>(shortName, viewUi, taskToClone);
        }

        public static List<GeometryTask<T>> CreateCloneOperations<T>(string shortName, ViewUI viewUi, List<GeometryTask<T>> tasksToClone) where T : class, new()
        {
            var cloneOperations = new List<GeometryTask<T>>();

            foreach (var task in tasksToClone)
                cloneOperations.Add(CreateCloneOperation(shortName, viewUi, task));

            return cloneOperations;
        }

        public static GeometryTask<T> ExpectSingleResult<T>(GeometryTask<List<T>> childDependency, ViewUI viewUi = null) where T : class
        {
            // Always takes index 0 and marks the multiplex as single, so its shortened graph label
            // is null; without a viewUi it reuses the child's Ui.
            return viewUi != null
                ? new MultiplexListOperation<T>("FirstElement", viewUi, childDependency, 0, childDependency.ShortName, true)
                : new MultiplexListOperation<T>("FirstElement", childDependency.Ui, childDependency, 0, childDependency.ShortName, true);
        }

        public static List<GeometryTask<T>> CreateMultipleMultiplexListOperations<T>(ViewUI viewUi, GeometryTask<List<T>> geometryTaskToBeMultiplexed, List<string> multiplexResultNames) where T : class
        {
            var multiplexOperations = new List<GeometryTask<T>>();

            for (int i = 0; i < multiplexResultNames.Count; ++i)
            {
                // Only a single name counts as a single-result multiplex; with several names,
                // shortened labels show each index.
                bool singleResultMultiplex = multiplexResultNames.Count == 1;
                // Short names come from WithHumanReadableSuffix, e.g. i = 2 gives "2ndElement" and
                // i = 0 gives "0thElement".
                multiplexOperations.Add(new MultiplexListOperation<T>(WithHumanReadableSuffix(i) + "Element", viewUi, geometryTaskToBeMultiplexed, i, multiplexResultNames[i], singleResultMultiplex));
            }

            return multiplexOperations;
        }

        /// <summary>
        /// Maps 1, 2 and 3 to "1st", "2nd" and "3rd", and every other value to the number plus
        /// "th".
        /// </summary>
        public static string WithHumanReadableSuffix(int i)
        {
            switch (i)
            {
                case 1: return "1st";
                case 2: return "2nd";
                case 3: return "3rd";
                default: return $"{i}th";
            }
        }

        public static GeometryTask<T1> CreateMultiplexTupleOperationForFirstItem<T1, T2>(ViewUI viewUi, GeometryTask<Tuple<T1, T2>> geomtryTaskToBeMultiplexed) where T1 : class
        {
            // Example: T1 = List<Mesh> gives the short name "1stItemAsList<Mesh>".
            return new MultiplexTupleOperation<T1, T2, T1>("1stItemAs" + ShortOutputTypeString(typeof(T1)), viewUi, geomtryTaskToBeMultiplexed, MultiplexTupleOperation<T1, T2, T1>.Item.Item1, "Multiplex 1st Item of " + geomtryTaskToBeMultiplexed.Name);
        }

        public static GeometryTask<T2> CreateMultiplexTupleOperationForSecondItem<T1, T2>(ViewUI viewUi, GeometryTask<Tuple<T1, T2>> geomtryTaskToBeMultiplexed) where T2 : class
        {
            return new MultiplexTupleOperation<T1, T2, T2>("2ndItemAs" + ShortOutputTypeString(typeof(T2)), viewUi, geomtryTaskToBeMultiplexed, MultiplexTupleOperation<T1, T2, T2>.Item.Item2, "Multiplex 2nd Item of " + geomtryTaskToBeMultiplexed.Name);
        }


        /// <summary>
        /// Recognises only three list types, by exact match; any other type, list or not, becomes
        /// "List".
        /// </summary>
        private static string ShortOutputTypeString(Type t)
        {
            switch (t)
            {
                case Type mesh when mesh == typeof(List<Mesh>):
                    return "List<Mesh>";
                case Type pc when pc == typeof(List<Pointcloud>):
                    return "List<PC>";
                case Type pcmm when pcmm == typeof(List<PointcloudMaybeMeshed>):
                    return "List<PC/Mesh>";
                default:
                    return "List";
            }
        }
    }
}
