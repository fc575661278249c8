/*
 * Supplies PdfSharpCore with font data for PDF rendering. ResolveTypeface turns a family name plus
 * bold and italic flags into a face name: the family, then '#', then 'b', 'i' or 'bi'. GetFont
 * turns that face name back into TrueType bytes, which FontHelper reads from the application's
 * fonts folder. The two methods share only these face-name strings, so a name added to one switch
 * needs a matching case in the other. Families other than the two built-in ones go to the host's
 * installed fonts and then fall back to the default family.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Web.Hosting;
using PdfSharpCore.Fonts;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [ExcludeFromCodeCoverage]
    public class DemoFontResolver : IFontResolver
    {
        /// <summary>
        /// This is also the target of the fallback at the end of ResolveTypeface. Its lowercase
        /// form must match the first case there, or that recursive call would repeat whenever the
        /// platform lookup returns null.
        /// </summary>
        public string DefaultFontName => "HPSimplified";

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // Family matching ignores case, so 'HPSIMPLIFIED' and 'HPSimplified' both land in the
            // first case. familyName must not be null, because ToLower is called on it.
            switch (familyName.ToLower())
            {
                case "hpsimplified":
                    {
                        // Bold is tested first, so bold plus italic yields the 'bi' suffix. No
                        // flags yields just the trailing '#'.
                        if (isBold)
                        {
                            if (isItalic)
                                return new FontResolverInfo("HPSimplified#bi");

                            return new FontResolverInfo("HPSimplified#b");
                        }

                        if (isItalic)
                            return new FontResolverInfo("HPSimplified#i");

                        return new FontResolverInfo("HPSimplified#");
                    }
                case "hpsimplifiedchinese":
                    {
                        if(isBold)
                        {
                            if (isItalic)                            
                                return new FontResolverInfo("HPSimplifiedChinese#bi");
                            
                            return new FontResolverInfo("HPSimplifiedChinese#b");
                        }

                        if(isItalic)
                        {
                            return new FontResolverInfo("HPSimplifiedChinese#i");
                        }
                        return new FontResolverInfo("HPSimplifiedChinese#");
                    }
            }

            // Only families not handled above reach this, so they come from fonts installed on the
            // host, else (PdfSharp asks again by the family name inside the served files) the default.
            return PlatformFontResolver.ResolveTypeface(familyName, isBold, isItalic) ?? ResolveTypeface(DefaultFontName, isBold, isItalic);
        }

        /// <summary>
        /// Expects a face name produced by ResolveTypeface. The match is case-sensitive, and any
        /// other name returns null.
        /// </summary>
        public byte[] GetFont(string faceName)
        {
            switch (faceName)
            {
                case "HPSimplified#":
                    return FontHelper.HPSimplified;
                case "HPSimplified#b":
                    return FontHelper.HPSimplifiedBold;
                // The italic faces reuse the upright files: 'HPSimplified#i' gets the regular file
                // and '#bi' the bold one, and the Chinese cases below do the same.
                case "HPSimplified#i":
                    return FontHelper.HPSimplifiedItalic;
                case "HPSimplified#bi":
                    return FontHelper.HPSimplifiedBoldItalic;

                case "HPSimplifiedChinese#":
                    return FontHelper.HPSimplifiedChinese;
                case "HPSimplifiedChinese#b":
                    return FontHelper.HPSimplifiedChineseBold;
                case "HPSimplifiedChinese#i":
                    return FontHelper.HPSimplifiedChinese;
                case "HPSimplifiedChinese#bi":
                    return FontHelper.HPSimplifiedChineseBold;
            }

            return null;
        }
    }

    [ExcludeFromCodeCoverage]
    public static class FontHelper
    {
        #region Properties

        /// <summary>
        /// Each property reads the file from disk on every access with no caching, so two reads of
        /// the same property return two separate arrays.
        /// </summary>
        public static byte[] HPSimplified
        {
            get { return LoadFontData("hpsimplified_rg-webfont.ttf"); }
        }

        public static byte[] HPSimplifiedBold
        {
            get { return LoadFontData("hpsimplified-webfont.ttf"); }
        }

        public static byte[] HPSimplifiedItalic
        {
            get { return LoadFontData("hpsimplified_rg-webfont.ttf"); }
        }

        public static byte[] HPSimplifiedBoldItalic
        {
            get { return LoadFontData("hpsimplified-webfont.ttf"); }
        }

        public static byte[] HPSimplifiedChinese
        {
            get { return LoadFontData("hpsimplifiedhans-regular-webfont.ttf"); }
        }

        public static byte[] HPSimplifiedChineseBold
        {
            get { return LoadFontData("hpsimplifiedhans-bold-webfont.ttf"); }
        }

        #endregion

        #region Methods

        private static byte[] LoadFontData(string name)
        {
            // The application folder is known on the renderer's pool threads too (MapPath is not).
            // The backslash separators assume a Windows file system.
            var path = HostingEnvironment.ApplicationPhysicalPath + @"client\assets\fonts\hpfonts\";
            // File.ReadAllBytes throws if the font file is missing, and that exception reaches the
            // PDF renderer through GetFont.
            return File.ReadAllBytes(path + name);
        }

        #endregion
    }
}
