// Stand-in for the host framework's text helpers and template filling.
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DALMELIO.Framework
{
    public static class GuidHelper
    {
        public static string GetGuidN()
        {
            return Guid.NewGuid().ToString("N");
        }
    }

    public static class StringExtensions
    {
        /// <summary>Removes <paramref name="suffix"/> once from the end of the text when it is there.</summary>
        public static string TrimEnd(this string text, string suffix, StringComparison comparison)
        {
            if (text != null && !string.IsNullOrEmpty(suffix) && text.EndsWith(suffix, comparison))
            {
                return text.Substring(0, text.Length - suffix.Length);
            }
            return text;
        }

        /// <summary>The number the text holds, 0 when it holds none.</summary>
        public static double ToSafeDouble(this string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }

    /// <summary>Fills a template: each {{Name}} becomes the value of the data object's public property Name.</summary>
    internal static class TemplateText
    {
        public static string Fill(string template, object data, Func<string, string> escape)
        {
            return Regex.Replace(template, @"\{\{\s*([^{}\s]+)\s*\}\}", m =>
            {
                var property = data?.GetType().GetProperty(m.Groups[1].Value, BindingFlags.Public | BindingFlags.Instance);
                return property == null ? m.Value : escape(Convert.ToString(property.GetValue(data), CultureInfo.InvariantCulture) ?? "");
            });
        }
    }
}
