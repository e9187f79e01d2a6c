// Stand-in for the maker's BelneVel.KRLDom library (KRL values), which cannot be had here.
// It holds only the members that the kinematics library calls, and the parser of KRL literals
// with which the stand-in's variable table reads its data file and its writes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace BelneVel.KRLDom
{
    /// <summary>
    /// A KRL value: an integer, a real (double), a string, an enum value (its text with the
    /// leading '#'), a struct or an array.
    /// </summary>
    public class ADSValue
    {
        readonly object value;
        readonly bool quoted;

        internal ADSValue(object value, bool quoted)
        {
            this.value = value;
            this.quoted = quoted;
        }

        public object Value
        {
            get { return value; }
        }

        public bool IsStruct
        {
            get { return this is StructValue; }
        }

        /// <summary>
        /// The value as KRL text: strings in double quotes, enum values with their '#', numbers in
        /// invariant culture.
        /// </summary>
        public override string ToString()
        {
            if (quoted)
                return "\"" + value + "\"";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses one KRL literal: 12, -1.5, "text", #NAME or {FIELD value,FIELD value}.
        /// </summary>
        internal static ADSValue Parse(string text)
        {
            int pos = 0;
            ADSValue value = ParseValue(text, ref pos);
            SkipBlanks(text, ref pos);
            if (pos != text.Length)
                throw new FormatException("Unexpected text after the KRL value: " + text);
            return value;
        }

        static ADSValue ParseValue(string text, ref int pos)
        {
            SkipBlanks(text, ref pos);
            if (pos < text.Length && text[pos] == '"')
            {
                int end = text.IndexOf('"', pos + 1);
                if (end < 0)
                    throw new FormatException("Unterminated string: " + text);
                string s = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return new ADSValue(s, true);
            }
            if (pos < text.Length && text[pos] == '{')
            {
                List<StructField> fields = new List<StructField>();
                pos++;
                SkipBlanks(text, ref pos);
                while (pos < text.Length && text[pos] != '}')
                {
                    string name = ReadToken(text, ref pos);
                    fields.Add(new StructField(name, ParseValue(text, ref pos)));
                    SkipBlanks(text, ref pos);
                    if (pos < text.Length && text[pos] == ',')
                    {
                        pos++;
                        SkipBlanks(text, ref pos);
                    }
                }
                if (pos >= text.Length)
                    throw new FormatException("Unterminated struct: " + text);
                pos++;
                return new StructValue(fields.ToArray());
            }

            string token = ReadToken(text, ref pos);
            int integer;
            double real;
            if (token.StartsWith("#"))
                return new ADSValue(token, false);
            if (int.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
                return new IntegerValue(integer);
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                return new ADSValue(real, false);
            throw new FormatException("Not a KRL value: " + token);
        }

        static string ReadToken(string text, ref int pos)
        {
            SkipBlanks(text, ref pos);
            int start = pos;
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && "{},\"".IndexOf(text[pos]) < 0)
                pos++;
            if (pos == start)
                throw new FormatException("KRL value expected at " + start + ": " + text);
            return text.Substring(start, pos - start);
        }

        static void SkipBlanks(string text, ref int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }
    }

    /// <summary>
    /// A KRL INT value; Value holds an int.
    /// </summary>
    public class IntegerValue : ADSValue
    {
        internal IntegerValue(int value)
            : base(value, false)
        {
        }
    }

    /// <summary>
    /// One field of a KRL struct value.
    /// </summary>
    public class StructField
    {
        public readonly string Name;
        public readonly ADSValue Value;

        internal StructField(string name, ADSValue value)
        {
            this.Name = name;
            this.Value = value;
        }
    }

    /// <summary>
    /// A KRL struct value; its fields in the order they were given.
    /// </summary>
    public class StructValue : ADSValue
    {
        readonly StructField[] fields;

        internal StructValue(StructField[] fields)
            : base(fields, false)
        {
            this.fields = fields;
        }

        public StructField[] Fields
        {
            get { return fields; }
        }

        /// <summary>
        /// The value of the field named fieldName, null where there is none.
        /// </summary>
        public ADSValue this[string fieldName]
        {
            get
            {
                foreach (StructField field in fields)
                {
                    if (field.Name == fieldName)
                        return field.Value;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// A KRL array value; Value is an ArrayList of the element values, element 1 at index 0.
    /// </summary>
    public class ArrayValue : ADSValue
    {
        readonly ArrayList elements;

        internal ArrayValue(ArrayList elements)
            : base(elements, false)
        {
            this.elements = elements;
        }

        public int Count
        {
            get { return elements.Count; }
        }

        public ADSValue this[int index]
        {
            get { return (ADSValue)elements[index]; }
        }
    }
}
