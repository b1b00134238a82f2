using System;
using System.IO;
using System.Linq;

namespace Svg
{
    public static partial class Loader
    {
        /// <summary>Shown in place of an image whose SVG is not among the resources: a blank square.</summary>
        internal const string BlankSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\"></svg>";

        /// <summary>
        /// The text of the embedded SVG resource of that name (the resource whose name ends with
        /// "name.svg"), or the blank placeholder when there is none.
        /// </summary>
        public static string readSvg(string name)
        {
            var resourceName = ResourceAssembly.GetManifestResourceNames()
                .FirstOrDefault(r => r.EndsWith("." + name + ".svg", StringComparison.Ordinal) || r == name + ".svg");
            if (resourceName == null)
                return BlankSvg;
            using (var stream = resolve.Invoke(resourceName))
            {
                if (stream == null)
                    return BlankSvg;
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }
}
