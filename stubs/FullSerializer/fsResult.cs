// Stand-in for FullSerializer (FullSerializer.fsResult): success or failure of a (de)serialization step.
using System;

namespace FullSerializer
{
    public struct fsResult
    {
        public static readonly fsResult Success = new fsResult();

        private string error;

        public static fsResult Fail(string error)
        {
            return new fsResult { error = error ?? "Failed." };
        }

        public bool Succeeded
        {
            get { return error == null; }
        }

        public bool Failed
        {
            get { return error != null; }
        }

        // No step here records warnings, so this throws only on failure.
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (Failed)
            {
                throw new Exception(error);
            }
            return this;
        }
    }
}
