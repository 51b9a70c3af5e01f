// Stand-in for FullSerializer (FullSerializer.fsData): a JSON value; the As* accessors throw on another kind.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public sealed class fsData
    {
        // null, bool, long, double, string, List<fsData> or Dictionary<string, fsData>.
        private readonly object value;

        public fsData()
        {
        }

        public fsData(bool value)
        {
            this.value = value;
        }

        public fsData(long value)
        {
            this.value = value;
        }

        public fsData(double value)
        {
            this.value = value;
        }

        public fsData(string value)
        {
            this.value = value;
        }

        public fsData(List<fsData> value)
        {
            this.value = value;
        }

        public fsData(Dictionary<string, fsData> value)
        {
            this.value = value;
        }

        public static fsData CreateList()
        {
            return new fsData(new List<fsData>());
        }

        public static fsData CreateDictionary()
        {
            return new fsData(new Dictionary<string, fsData>());
        }

        public fsDataType Type
        {
            get
            {
                if (value == null) return fsDataType.Null;
                if (value is bool) return fsDataType.Boolean;
                if (value is long) return fsDataType.Int64;
                if (value is double) return fsDataType.Double;
                if (value is string) return fsDataType.String;
                if (value is List<fsData>) return fsDataType.Array;
                return fsDataType.Object;
            }
        }

        public bool IsNull
        {
            get { return value == null; }
        }

        public bool IsList
        {
            get { return value is List<fsData>; }
        }

        public bool IsDictionary
        {
            get { return value is Dictionary<string, fsData>; }
        }

        public bool AsBool
        {
            get { return As<bool>(); }
        }

        public long AsInt64
        {
            get { return As<long>(); }
        }

        public double AsDouble
        {
            get { return As<double>(); }
        }

        public string AsString
        {
            get { return As<string>(); }
        }

        public List<fsData> AsList
        {
            get { return As<List<fsData>>(); }
        }

        public Dictionary<string, fsData> AsDictionary
        {
            get { return As<Dictionary<string, fsData>>(); }
        }

        private T As<T>()
        {
            if (value is T typed)
            {
                return typed;
            }
            throw new InvalidCastException("fsData holds " + Type + ", not " + typeof(T).Name + ".");
        }
    }
}
