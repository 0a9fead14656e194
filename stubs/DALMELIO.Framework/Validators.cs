// Stand-in for the host framework's validation attributes, read by NotifyModel. Each one checks a
// property's value and answers a message naming ItemName (the property's name when unset), or "".
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DALMELIO.Framework
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public abstract class ValidatorAttribute : Attribute
    {
        public string ItemName { get; set; }

        public string Validate(object value, string propertyName)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            return Check(text, ItemName ?? propertyName) ?? "";
        }

        /// <summary>Checks a value; an empty value is left to Required.</summary>
        protected abstract string Check(string text, string name);

        protected static bool TryNumber(string text, out decimal number)
        {
            return decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number);
        }
    }

    public class RequiredAttribute : ValidatorAttribute
    {
        protected override string Check(string text, string name)
        {
            return string.IsNullOrWhiteSpace(text) ? name + "不能为空" : "";
        }
    }

    public class MaxLengthAttribute : ValidatorAttribute
    {
        public MaxLengthAttribute(int length) { Length = length; }

        public int Length { get; }

        protected override string Check(string text, string name)
        {
            return text.Length > Length ? $"{name}不能超过{Length}个字符" : "";
        }
    }

    public class MinLengthAttribute : ValidatorAttribute
    {
        public MinLengthAttribute(int length) { Length = length; }

        public int Length { get; }

        protected override string Check(string text, string name)
        {
            return text.Length > 0 && text.Length < Length ? $"{name}不能少于{Length}个字符" : "";
        }
    }

    public class DecimalNumAttribute : ValidatorAttribute
    {
        /// <summary>Most integer digits; 0 leaves them free.</summary>
        public int IntegerPart { get; set; }

        public int DecimalPart { get; set; }

        protected override string Check(string text, string name)
        {
            if (text.Length == 0) return "";
            var m = Regex.Match(text, @"^[+-]?(\d+)(?:\.(\d+))?$");
            if (!m.Success) return name + "必须是数字";
            if (IntegerPart > 0 && m.Groups[1].Value.TrimStart('0').Length > IntegerPart) return $"{name}整数部分不能超过{IntegerPart}位";
            return m.Groups[2].Value.Length > DecimalPart ? $"{name}最多{DecimalPart}位小数" : "";
        }
    }

    public class CompareAttribute : ValidatorAttribute
    {
        public decimal? GreaterThan { get; set; }

        public decimal? LessEqual { get; set; }

        protected override string Check(string text, string name)
        {
            decimal number;
            if (text.Length == 0) return "";
            if (!TryNumber(text, out number)) return name + "必须是数字";
            if (number <= GreaterThan) return $"{name}必须大于{GreaterThan}";
            return number > LessEqual ? $"{name}不能大于{LessEqual}" : "";
        }
    }

    /// <summary>An 18-character mainland ID number: birth date and check digit (GB 11643).</summary>
    public class IDCardNOValidatedAttribute : ValidatorAttribute
    {
        protected override string Check(string text, string name)
        {
            DateTime birth;
            if (text.Length == 0) return "";
            if (!Regex.IsMatch(text, @"^\d{17}[\dXx]$")
                || !DateTime.TryParseExact(text.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth))
            {
                return name + "不是有效的身份证号";
            }
            var sum = 0;
            for (var i = 0; i < 17; i++)
            {
                sum += (text[i] - '0') * ((1 << (17 - i)) % 11);
            }
            return char.ToUpperInvariant(text[17]) == "10X98765432"[sum % 11] ? "" : name + "身份证号校验位不正确";
        }
    }
}
