/*
 * One setting: an upper-cased keyword, a value kept as a string, and a comment. The typed
 * properties convert that string on every read and store a string on every write, so the same
 * setting can be read as text or as a number. Static helpers check whether text is numeric and
 * whether a value lies within inclusive bounds.
 */
using System;
using System.Linq;
using System.Globalization;


namespace PrisaVel
{
    public class IniParam
    {
        /// <summary>
        /// bool.ToString gives "True" or "False"; the Bool getter lower-cases the value before
        /// comparing, so both forms read back correctly.
        /// </summary>
        public IniParam(string KeyWord, bool DefValue, string Comment)
            : this(KeyWord, DefValue.ToString(), Comment)
        {
        }

        // construct
        internal string KeyWord = "";
        internal string m_Value = "";
        internal string Comment = "";

        public IniParam(string KeyWord, string DefValue, string Comment)
        {
            // Upper-casing here makes the keyword the dictionary key in ParamFile, so lookups
            // there must use the upper-case form.
            this.KeyWord = KeyWord.ToUpper();
            m_Value = DefValue;
            this.Comment = Comment;
        }

        // value return
        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public float Float
        {
            // The getters parse with the current culture and throw FormatException when the text
            // does not parse.
            get { return Convert.ToSingle(m_Value); }
            set { m_Value = value.ToString(); }
        }

        public double Double
        {
            get { return Convert.ToDouble(m_Value); }
            set { m_Value = value.ToString(); }
        }

        public DateTime DateTime
        {
            get { return Convert.ToDateTime(m_Value); }
            set { m_Value = value.ToString(); }
        }

        public int Integer
        {
            get { return Convert.ToInt32(m_Value); }
            set { m_Value = value.ToString(); }
        }

        public bool Bool
        {
            // Any value other than "true" in some letter case reads as false, including "1" or
            // "yes".
            get { return (m_Value.ToLower() == "true"); }
            set { m_Value = value.ToString().ToLower(); }
        }

        // 숫자형식 확인 static
        public static bool IsNumeric(string Value)
        {
            double result;
            // NumberStyles.Any with the current culture also accepts, for example, thousands
            // separators, a currency symbol or parentheses for a negative number.
            return double.TryParse(Value, NumberStyles.Any, null, out result);
        }

        // 정수 및 실수 범위확인        
        public static bool IsRange( double value, double min, double max )
        { return ( (value >= min) && (value <= max));}

        // 정수 및 실수 범위확인        
        public static bool IsRange(int value, int min, int max)
        { return ((value >= min) && (value <= max)); }

        // 실수 범위확인                
        public static bool IsRange(string value, double min, double max)
        { 
            // Bounds are inclusive; text that does not parse throws, so callers check IsNumeric
            // first.
            double Value = System.Convert.ToDouble(value); 
            return Value >= min && Value <= max; 
        }

        // 정수 범위확인        
        public static bool IsRange(string value, int min, int max)
        { 
            int Value = System.Convert.ToInt32(value); 
            return Value >= min && Value <= max; 
        }
    }
    
}
