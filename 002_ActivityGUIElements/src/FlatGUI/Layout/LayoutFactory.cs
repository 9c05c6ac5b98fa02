using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms.Layout;

namespace ActivityGUIElements.FlatGUI.Layout
{
    /// <summary>
    /// This factory class is used to create a layouting instance through only it's name by string.
    /// It allows an assembly based layouter.
    /// </summary>
    public static class LayoutFactory
    {
        /// <summary>
        /// The scan runs once, when the class is first used, so layout engines in assemblies loaded
        /// later are never found.
        /// </summary>
        private static readonly HashSet<Type> AvailableLayoutEnginesInProgram = findAllDerivedTypes<LayoutEngine>();

        /// <summary>
        /// The native .NET framework offers an extensive amount of elements which can be added to the final
        /// flat build. For this reason, this convenient static function will scan for any other implemented
        /// layout engines in our project and add them to the Enumerable.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>A HashSet containing all found engines layouts.</returns>
        private static HashSet<Type> findAllDerivedTypes<T>()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var result = new HashSet<Type>();

            foreach (var assembly in assemblies)
            {
                result.UnionWith(findAllDerivedTypes<T>(assembly));
            }

            return result;
        }

        private static HashSet<Type> findAllDerivedTypes<T>(Assembly assembly)
        {

            var derivedType = typeof(T);
            // GetTypes throws for an assembly whose types cannot all be loaded; the types that
            // did load are used instead.
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return new HashSet<Type>(types
                .Where(t =>
                    t != derivedType &&
                    derivedType.IsAssignableFrom(t)
                ));
        }

        public static LayoutEngine getLayouterByName(string name, object[] constructionArgs)
        {
            // Constructors are matched on the exact runtime types of the arguments, so a null
            // argument throws here and a subtype does not match a parameter declared as its base
            // type.
            var args = constructionArgs.Select(a => a.GetType()).ToArray();

            foreach (var layoutEngine in AvailableLayoutEnginesInProgram)
            {
                // Types are matched by simple name without namespace, and the first one with a
                // matching constructor wins; null means none fit.
                if (layoutEngine.Name == name)
                {
                    var constructorInfo = layoutEngine.GetConstructor(args);
                    if (constructorInfo != null) return (LayoutEngine) constructorInfo.Invoke(constructionArgs);
                }
            }

            return null;
        }

        public static LayoutEngine getLayouterByNameVararg(string name, params object[] constructionArgs)
        {
            return getLayouterByName(name, constructionArgs);
        }
    }
}
