/*
 * Resolves an SvgImageAdvanced's file name to an embedded resource and opens it as a stream.
 * SetAssemblyAndPath must run first: it builds the resource name under the fixed SvgImages
 * namespace and checks that the name exists in the assembly that defines SvgImageAdvanced. Only
 * then does it store the assembly and path. GetSvgImageStream reads those two properties and
 * throws if either is unset.
 */
using System;
using System.IO;
using System.Reflection;

namespace IxreVio.MobileCore.SvgImageService
{
    public static class SvgImageAdvancedExtensions
    {
        public static void SetAssemblyAndPath(this SvgImageAdvanced svgImageAdvanced)
        {
            // The lookup always uses this library's own assembly, replacing any SvgAssembly set
            // earlier.
            var assembly = typeof(SvgImageAdvanced).GetTypeInfo().Assembly;
            var svgPath = _GetSvgImageServiceSvgPath(svgImageAdvanced.SvgFileName);
            if (assembly.GetManifestResourceInfo(svgPath) != null)
            {
                svgImageAdvanced.SvgAssembly = assembly;
                svgImageAdvanced.SvgPath = svgPath;
                return;
            }
            throw new Exception($"Cannot locate SVG Image {svgImageAdvanced.SvgFileName}.");
        }

        public static Stream GetSvgImageStream(this SvgImageAdvanced svgImageAdvanced)
        {
            if (svgImageAdvanced.SvgPath != null &&
                svgImageAdvanced.SvgAssembly != null)
            {
                return svgImageAdvanced.SvgAssembly.GetManifestResourceStream(svgImageAdvanced.SvgPath);
            }
            throw new Exception("SvgPath and SvgAssembly properties must be set to GetSvgImageStream from SvgImageAdvanced.");
        }

        static string _GetSvgImageServiceSvgPath(string svgFileName)
        {
            // For example, "star.svg" becomes
            // "IxreVio.MobileCore.SvgImageService.SvgImages.star.svg". The resource lookup is
            // case-sensitive.
            return $"{SvgImageAdvanced.CoreSvgImagesNameSpace}.{svgFileName}";
        }
    }
}
