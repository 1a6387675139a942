// Stand-in for SimpleJSON's JObject.cs, which the in-tree SimpleJSON library (JSONDecoder, JSONEncoder) lacks.
// Written from its callers: a JSON value of one JObjectKind, built by the decoder's Create* calls.
using System;
using System.Collections.Generic;

namespace SimpleJSON
{
    public class JObject
    {
        public JObjectKind Kind { get; private set; }
        public Dictionary<string, JObject> ObjectValue { get; private set; }
        public List<JObject> ArrayValue { get; private set; }
        public string StringValue { get; private set; }
        public bool BooleanValue { get; private set; }
        public bool IsNegative { get; private set; }
        public bool IsFractional { get; private set; }
        public ulong ULongValue { get; private set; }
        public long LongValue { get; private set; }
        public double DoubleValue { get; private set; }

        public JObject this[string key]
        {
            get { return ObjectValue[key]; }
        }

        public static explicit operator string(JObject obj)
        {
            return obj.StringValue;
        }

        public static JObject CreateString(string str)
        {
            return new JObject { Kind = JObjectKind.String, StringValue = str };
        }

        public static JObject CreateBoolean(bool b)
        {
            return new JObject { Kind = JObjectKind.Boolean, BooleanValue = b };
        }

        public static JObject CreateNull()
        {
            return new JObject { Kind = JObjectKind.Null };
        }

        public static JObject CreateArray(List<JObject> list)
        {
            return new JObject { Kind = JObjectKind.Array, ArrayValue = list };
        }

        public static JObject CreateObject(Dictionary<string, JObject> dict)
        {
            return new JObject { Kind = JObjectKind.Object, ObjectValue = dict };
        }

        public static JObject CreateNumber(bool isNegative, bool isFractional, bool negativeExponent, ulong integerPart, ulong fractionalPart, int fractionalPartLength, ulong exponent)
        {
            var obj = new JObject { Kind = JObjectKind.Number, IsNegative = isNegative, IsFractional = isFractional };
            double value = integerPart + fractionalPart / Math.Pow(10, fractionalPartLength);
            value *= Math.Pow(10, negativeExponent ? -(double)exponent : exponent);
            obj.DoubleValue = isNegative ? -value : value;
            if (!isFractional)
            {
                obj.ULongValue = integerPart;
                obj.LongValue = isNegative ? -(long)integerPart : (long)integerPart;
            }
            return obj;
        }
    }
}
