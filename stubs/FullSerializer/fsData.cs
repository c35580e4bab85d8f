// Stand-in for FullSerializer's fsData (the library's core is not in the project): one JSON value,
// which is null, a bool, a double, a long, a string, a list or a dictionary.
using System.Collections.Generic;

namespace FullSerializer {
    public sealed class fsData {
        readonly object value;

        public fsData() { }
        public fsData(bool boolean) { value = boolean; }
        public fsData(double f) { value = f; }
        public fsData(long i) { value = i; }
        public fsData(string str) { value = str; }
        public fsData(List<fsData> list) { value = list; }
        public fsData(Dictionary<string, fsData> dict) { value = dict; }

        public bool IsNull => value == null;
        public bool IsString => value is string;
        public bool IsList => value is List<fsData>;
        public bool IsDictionary => value is Dictionary<string, fsData>;

        public string AsString => (string)value;
        public List<fsData> AsList => (List<fsData>)value;
        public Dictionary<string, fsData> AsDictionary => (Dictionary<string, fsData>)value;

        /// <summary>The held value as it is (null, bool, double, long, string, list or dictionary).</summary>
        internal object RawValue => value;
    }
}
