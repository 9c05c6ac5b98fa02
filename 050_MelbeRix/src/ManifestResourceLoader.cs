using System.IO;
using System.Linq;
using System.Reflection;

namespace MelbeRix
{
    /// <summary>
    /// Reads files shipped as embedded resources of an assembly, named by their path below the
    /// project (e.g. "Shaders\Quad.vert"), whatever namespace prefix the resource name carries.
    /// </summary>
    public static class ManifestResourceLoader
    {
        public static string LoadTextFile(Assembly assembly, string path)
        {
            // Resource names join the folders with dots: "Shaders\Quad.vert" is "<prefix>.Shaders.Quad.vert".
            var dotted = path.Replace('\\', '.').Replace('/', '.');
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == dotted || n.EndsWith("." + dotted));
            if (name == null)
            {
                throw new FileNotFoundException("No embedded resource " + path + " in " + assembly.GetName().Name, path);
            }
            using (var stream = assembly.GetManifestResourceStream(name))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
