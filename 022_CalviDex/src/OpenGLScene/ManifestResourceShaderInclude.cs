/*
 * Expands #include directives in shader source by splicing in text loaded from the assembly's
 * embedded resources, recursively. Lines are copied through with a newline each, while any line
 * containing #include whose trimmed text doesn't start with "//" is replaced by a marker comment,
 * the resolved text of rootPath joined with the quoted path, and two newlines.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using MelbeRix;

namespace CalviDex.OpenGLScene
{
    static class ManifestResourceShaderInclude
    {
        internal static readonly char[] lineSeparator = { '\r', '\n' };

        public static string ResolveIncludes(Assembly assembly, string shaderCode, string rootPath)
        {
            var sb = new StringBuilder();

            // Splitting on '\r' and '\n' separately turns each CRLF into an extra empty line in
            // the output.
            var lines = shaderCode.Split(lineSeparator);

            foreach (var line in lines)
            {
                if (line.Contains("#include") && !line.Trim().StartsWith("//"))
                {
                    var matches = Regex.Match(line, "#include \"(?<path>.*)\"");

                    if (!matches.Success)
                    {
                        throw new FileFormatException("Couldn't resolve shader include " + line);
                    }
                    var relative = matches.Groups["path"].Value;
                    var toInclude = ManifestResourceLoader.LoadTextFile(assembly, Path.Combine(rootPath, relative));

                    sb.Append("// Resolved include '" + relative + "'\n");
                    // Nested includes resolve against the same rootPath, not the including file's
                    // folder.
                    sb.Append(ResolveIncludes(assembly, toInclude, rootPath));
                    sb.Append('\n'); sb.Append('\n');
                }
                else
                {
                    sb.Append(line + "\n");
                }
            }
            return sb.ToString();
        }
    }
}
