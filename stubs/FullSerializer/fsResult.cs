// Stand-in for FullSerializer's fsResult (the library's core is not in the project): success or
// failure of a (de)serialization step with its messages; results add up with +.
using System;
using System.Collections.Generic;

namespace FullSerializer {
    public struct fsResult {
        bool failed;
        List<string> messages;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string message) {
            return new fsResult { failed = true, messages = new List<string> { message } };
        }

        public static fsResult operator +(fsResult a, fsResult b) {
            if (b.messages == null && !b.failed) return a;
            var all = new List<string>();
            if (a.messages != null) all.AddRange(a.messages);
            if (b.messages != null) all.AddRange(b.messages);
            return new fsResult { failed = a.failed || b.failed, messages = all };
        }

        public bool Failed => failed;
        public bool Succeeded => !failed;
        public string FormattedMessages => messages == null ? "" : string.Join(",\n", messages);

        /// <summary>Throws when the result failed.</summary>
        public fsResult AssertSuccess() {
            if (failed) throw new Exception(FormattedMessages);
            return this;
        }
    }
}
