/*
 * Converts a non-negative decimal amount, given as a string, into the Chinese uppercase money form
 * used on financial documents, such as "壹仟零伍元整" for 1005. CmycurD first validates and range-checks
 * the text. It then turns the value into a string of whole fen (hundredths) and walks it from the
 * rightmost digit, prepending a digit word and a place unit at each step. Along the way it decides
 * where 零, 元, 万 and 亿 go. A final pass of string replacements tidies zero runs and the joins
 * around 万 and 亿.
 */
using System;
using System.Linq;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// 阿拉伯数字转换为大写金额通用类
    /// </summary>
    public static class EcanRMB
    {

        /// <summary>
        /// 转换方法
        /// </summary>
        public static string CmycurD(string value)
        {
            #region 初始化方法
            try
            {
                int i, j;
                string fenDigits = null;
                string unit = ""; //数值位 
                string digit = ""; //大写数字 
                // Null stays null here and is turned into "" by the validation below; surrounding
                // whitespace is removed before any check.
                value = value?.Trim();
                if (value == "/")
                {
                    // A lone "/" is passed through unchanged instead of being converted.
                    return value;
                }
                string result;
                decimal inputValue = 0;//要转换的Decimal数字
                //----输入合法性验证
                if (string.IsNullOrEmpty(value) || !System.Text.RegularExpressions.Regex.Match(value, @"^[0-9]+\.?[0-9]*$", System.Text.RegularExpressions.RegexOptions.Singleline).Success || !decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out inputValue))
                {
                    // The regex allows only digits with at most one dot and a leading digit, so
                    // signs, commas, exponents and negatives all end here with an empty string.
                    return "";
                }
                if (inputValue == 0)
                {
                    // Both "0" and "0.00" give the bare "零", not "零元整".
                    return ("零");
                }
                // The integer part may have up to 13 digits, so the fen string has at most 15 and
                // fits the unit table below; a value too large for long makes the cast throw,
                // which the catch at the end turns into "非数字形式！".
                if ((long)inputValue > 9999999999999)
                {
                    return ("数字无法处理！");
                }
                j = 0;
                result = "";
                // Digits past the hundredths are cut off, not rounded: "12.345" becomes 1234.5 and
                // then "1234".
                fenDigits = ((long)(inputValue * 100)).ToString();
                i = fenDigits.Length;                          //负责大写金额小数点后面的                     
                // j is the place of the digit being read, counted from the right (1 fen, 2 角, 3 元,
                // 4 拾 … 7 万 … 11 亿 … 15 万亿); result grows by prepending.
                while (i != 0)
                {
                    j = j + 1;
                    switch (j)
                    {
                        case 1:
                            unit = "分";
                            break;  //百分
                        case 2:
                            unit = "角";
                            break;  //十分
                        case 3:
                            unit = "元";					//个
                            break;
                        case 4:
                            unit = "拾";					//十
                            break;
                        case 5:
                            unit = "佰";					//百
                            break;
                        case 6:
                            unit = "仟";					//千
                            break;
                        case 7:
                            unit = "万";					//万
                            break;
                        case 8:
                            unit = "拾";					//十万
                            break;
                        case 9:
                            unit = "佰";					//百万
                            break;
                        case 10:
                            unit = "仟";
                            break;						//千万
                        case 11:
                            unit = "亿";
                            break;  //亿
                        case 12:
                            unit = "拾";
                            break;					//十亿
                        case 13:
                            unit = "佰";
                            break;					//百亿
                        case 14:
                            unit = "仟";
                            break;					//千亿
                        case 15:
                            unit = "万";
                            break;					//万亿
                    }

                    switch (fenDigits[i - 1])
                    {
                        case '1':
                            digit = "壹";
                            break;
                        case '2':
                            digit = "贰";
                            break;
                        case '3':
                            digit = "叁";
                            break;
                        case '4':
                            digit = "肆";
                            break;
                        case '5':
                            digit = "伍";
                            break;
                        case '6':
                            digit = "陆";
                            break;
                        case '7':
                            digit = "柒";
                            break;
                        case '8':
                            digit = "捌";
                            break;
                        case '9':
                            digit = "玖";
                            break;
                        case '0':
                            digit = "零";
                            break;
                    }

                    // Example "1.5": fenDigits "150"; the 0 at j=1 gives "整", the 5 at j=2 gives
                    // "伍角整", and the 1 at j=3 gives "壹元伍角整".
                    if (j == 1 && fenDigits[i - 1] == '0')           //当百分为0时，在其前面加"整"
                    {
                        result += "整";
                    }
                    else if (j == 2 && fenDigits[i - 1] == '0')      //当十分为0时，在其前面加"零"，且不重复加"整"
                    {
                        // When both fen and 角 are zero, result is still just "整", so no "零" is
                        // added and the output ends in "元整".
                        if (result != "整")
                        {
                            result = "零" + result;
                        }
                    }
                    else if (j == 3 && fenDigits[i - 1] == '0')		//当个向为0时,在前面补上"元"
                    {
                        // 元 is written even when the units digit is zero; the 拾-仟 zero branches
                        // then see a leading 元 and add no 零.
                        result = "元" + result;
                    }
                    else if (j < 7 && j > 3 && fenDigits[i - 1] == '0' && result[0] != '零' && result[0] != '元')//当拾到仟位值为0时,在前面补"零"
                    {
                        // Only one 零 is added per run of zeros. Example "1005": "伍元整" becomes
                        // "零伍元整", the next zero finds 零 already there, and then 1 gives "壹仟零伍元整".
                        result = "零" + result;
                    }
                    else if (j < 7 && j > 3 && fenDigits[i - 1] == '0' && result[0] == '零')//前面已是"零"时不再补
                    {
                    }
                    else if (j < 7 && j > 3 && fenDigits[i - 1] == '0' && result[0] == '元')//前面是"元"时不补"零"
                    {
                    }
                    else if (j == 7 && fenDigits[i - 1] == '0')//当前7位数为0的时候
                    {
                        // Like 元, 万 is always written at place 7, even when that digit is zero.
                        result = "万" + result;
                    }
                    else if (j < 11 && j > 7 && fenDigits[i - 1] == '0' && result[0] != '零' && result[0] != '万')//当拾万到仟万位值为0时,在前面补"零"
                    {
                        result = "零" + result;
                    }
                    else if (j < 11 && j > 7 && fenDigits[i - 1] == '0' && result[0] == '万')//前面是"万"时不补"零"
                    {
                    }
                    else if (j < 11 && j > 7 && fenDigits[i - 1] == '0' && result[0] == '零')//前面已是"零"时不再补
                    {
                    }
                    else if (j < 11 && j > 8 && fenDigits[i - 1] != '0' && result[0] == '万' && result[2] == '仟')//当万位为0而仟位不为0时
                    {
                        // Example 1001000: after place 8, result is "万壹仟元整". The 1 at place 9
                        // replaces that leading 万 to give "壹佰万零壹仟元整", and the "万零X仟" cleanup
                        // further down turns this into "壹佰万壹仟元整".
                        result = digit + unit + "万零" + result.Substring(1, result.Length - 1);
                    }
                    else if (j == 11)//当处理到亿位的时候
                    {
                        // At place 11 a leading 万 left from an all-zero 万 group is dropped in
                        // favour of 亿, and 零 is added when the next part starts with a 仟 digit.
                        if (fenDigits[i - 1] == '0' && result[0] == '万' && result[2] == '仟')
                        {
                            result = "亿零" + result.Substring(1, result.Length - 1);
                        }
                        else if (fenDigits[i - 1] == '0' && result[0] == '万' && result[2] != '仟')
                        {
                            result = "亿" + result.Substring(1, result.Length - 1);
                        }
                        else if (result[0] == '万' && result[2] == '仟')
                        {
                            result = digit + unit + "零" + result.Substring(1, result.Length - 1);
                        }
                        else if (result[0] == '万' && result[2] != '仟')
                        {
                            result = digit + unit + result.Substring(1, result.Length - 1);
                        }
                        else
                        {
                            result = digit + unit + result;
                        }
                    }
                    else if (j < 15 && j > 11 && fenDigits[i - 1] == '0' && result[0] != '零' && result[0] != '亿')//当10和15之间的数值为0的时候
                    {
                        // The 十亿 to 千亿 places handle zeros the same way as the lower groups: one 零
                        // per run, and none right after 亿.
                        result = "零" + result;
                    }
                    else if (j < 15 && j > 11 && fenDigits[i - 1] == '0' && result[0] == '亿')//前面是"亿"时不补"零"
                    {
                    }
                    else if (j < 15 && j > 11 && fenDigits[i - 1] == '0' && result[0] == '零')//前面已是"零"时不再补
                    {
                    }
                    else if (j < 15 && j > 11 && fenDigits[i - 1] != '0' && result[0] == '零' && result[1] == '亿' && result[3] != '仟')//当15位数上面有千亿位的时候
                    {
                        // A nonzero digit whose result starts with "零亿" drops that leading 零, so
                        // the unit goes straight in front of 亿.
                        result = digit + unit + result.Substring(1, result.Length - 1);
                    }
                    else if (j < 15 && j > 11 && fenDigits[i - 1] != '0' && result[0] == '零' && result[1] == '亿' && result[3] == '仟')//当15位数上面有千亿位的时候,刚好出现亿和仟
                    {
                        result = digit + unit + "亿零" + result.Substring(2, result.Length - 2);
                    }
                    else
                    {
                        result = digit + unit + result;
                    }
                    // Dropping the last character moves the next digit into the fen-string
                    // position i - 1; the loop ends once the string is empty.
                    fenDigits = fenDigits.Substring(0, i - 1);
                    i = fenDigits.Length;
                }

                if (result.Substring(0, 1) == "元")
                {
                    result = result.Substring(1);
                }
                if (result.Substring(0, 1) == "零")
                {
                    // Removes a leading 零 so the output never starts with a zero word.
                    result = result.Substring(1);
                }
                if (result == "整")
                {
                    // Reached when a nonzero value has no whole fen, for example "0.001", whose
                    // fen string is "0".
                    result = "零元整";
                }
                string[] nonZeroDigits = { "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };
                // These replacements run in this order on the whole string, after the digit loop
                // has finished.
                result = result.Replace("亿万", "亿");                //当数字在1万亿1千万元这种情况时应读成1万亿1千万元，而不是1万亿零1千万元，特加此语句 
                result = result.Replace("零亿", "亿");                //负责句中有“零亿”的直接去掉“零” 
                result = result.Replace("零万", "万");                //负责句中有“零万”的直接去掉“零” 
                result = result.Replace("零仟", "零");				//负责句中有“零千”的改成“零” 
                result = result.Replace("零元", "元");				//负责句中有“零元”的直接改为“元” 
                foreach (string nonZeroDigit in nonZeroDigits)
                {
                    result = result.Replace(string.Format("万零{0}仟", nonZeroDigit), string.Format("万{0}仟", nonZeroDigit));  //负责句中有“万零X千”的改成“万X千”
                    // "亿零X仟" loses its 零 only when a 万 appears somewhere after that match.
                    if (result.Contains(string.Format("亿零{0}仟", nonZeroDigit)) && result.Substring(result.IndexOf(string.Format("亿零{0}仟", nonZeroDigit))).Contains("万"))                              //负责含有亿亿
                    {
                        result = result.Replace(string.Format("亿零{0}仟", nonZeroDigit), string.Format("亿{0}仟", nonZeroDigit));
                    }
                }
                // Any 零 left at the end of the text is removed.
                result = result.TrimEnd('零');
                return result;
            }
            catch
            {
                // Every exception in the conversion ends here, including the overflow from very
                // large values.
                return "非数字形式！";
            }
            #endregion
        }
    }
}
