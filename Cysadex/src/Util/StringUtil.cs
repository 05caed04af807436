/*
 * Holds punctuation constants and two extension methods that change the case of a string's first
 * character after trimming it.
 */
using System;

namespace Cysadex.Util
{
	/// <summary>
	/// StringUtil类提供字符串操作工具方法。
	/// </summary>
	public static class StringUtil
	{
        public const char Dot = '.';

        public const char Underline = '_';

        /// <summary>
        /// 字符串逗号分隔符
        /// </summary>
        public const string Comma = ",";

        /// <summary>
        /// 带有空格的逗号分隔符
        /// </summary>
        public const string CommaSpace = ", ";

        /// <summary>
        /// 字符串左圆括号
        /// </summary>
        public const string OpenParentheses = "(";

        /// <summary>
        /// 字符串右圆括号
        /// </summary>
        public const string ClosedParentheses = ")";

        /// <summary>
        /// 字符串单引号
        /// </summary>
        public const char SingleQuote = '\'';

		#region Methods

        /// <summary> 
        /// 返回首字母小写的字符串 
        /// </summary> 
        /// <param name="s">要格式化的字符串</param> 
        /// <returns>返回首字母小写的字符串</returns> 
        public static string ToLowerFirstChar(this string s)
        {
            // Null, empty and whitespace-only input all yield an empty string rather than
            // throwing.
            if (string.IsNullOrWhiteSpace(s))
            {
                return string.Empty;
            }
            // The result is trimmed on both sides and only its first character changes, so " Abc "
            // gives "abc"; ToLower here uses the current culture.
            return s.Trim().Substring(0, 1).ToLower() + s.Trim().Substring(1, s.Trim().Length - 1);
        }

        /// <summary> 
        /// 返回首字母大写的字符串 
        /// </summary> 
        /// <param name="s">要格式化的字符串</param> 
        /// <returns>返回首字母大写的字符串</returns> 
        public static string ToUpperFirstChar(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return string.Empty;
            }
            // Mirrors ToLowerFirstChar with ToUpper, so " name " gives "Name"; a one-character
            // string works because Substring(1, 0) is empty.
            return s.Trim().Substring(0, 1).ToUpper() + s.Trim().Substring(1, s.Trim().Length - 1);
        }
		#endregion		
	}
}
